/*
 * Follows the player with an orthographic camera kept inside the level bounds and moves a
 * background plane for parallax. Start turns the level size into camera limits once; Update eases
 * toward the player, clamps, then places the plane.
 */
using UnityEngine;

public class CameraController2 : MonoBehaviour
{
	const float offsetY = 0.3f;
	const float maximumDistance = 2f;
	const float followSpeed = 16f;
	const float paralaxCount1 = 0.8f;
	public GameController gameController;
	public GameObject player;

	public Transform objPlane1;

	float movementX;
	float movementY;
	float newPosX;
	float newPosY;
	
	float levelBeginX;
	float levelWidth;
	float levelHeight;
	float sizeCameraX = 7.12f;
	float sizeCameraY = 4f;
	
	float minPosX;
	float minPosY;
	float maxPosX;
	float maxPosY;

	void Start()
	{
		levelWidth = gameController.GetLevelWidth();
		levelHeight = gameController.GetLevelHeight();
		// Half the visible width is the aspect ratio times the orthographic size; for example,
		// 1920x1080 with size 4 gives about 7.11.
		sizeCameraX = (float)Screen.width / Screen.height * GetComponent<Camera>().orthographicSize;
		sizeCameraY = GetComponent<Camera>().orthographicSize;
						
		minPosX = sizeCameraX - 0.64f;
		minPosY = -sizeCameraY + 0.64f + 3;
		maxPosX = levelWidth * 1.28f - sizeCameraX - 0.64f;
		maxPosY = -levelHeight * 1.28f + sizeCameraY + 0.64f;
	}
	
	void Update()
	{
		// Moves eight times the gap per second (half of followSpeed), an exponential follow whose
		// speed doesn't depend on frame rate.
		movementX = followSpeed * Time.deltaTime * (player.transform.position.x - transform.position.x) / 2;
		movementY = followSpeed * Time.deltaTime * (player.transform.position.y + offsetY - transform.position.y) / 2;			
		
		newPosX = transform.position.x + movementX;
		newPosY = transform.position.y + movementY;

		if (newPosX < minPosX) { newPosX = minPosX; }
		if (newPosX > maxPosX) { newPosX = maxPosX; }
		// Levels extend downward, so minPosY is the upper limit and maxPosY the lower one, and
		// these comparisons are inverted to match.
		if (newPosY > minPosY) { newPosY = minPosY; }
		if (newPosY < maxPosY) { newPosY = maxPosY; }
		
		transform.position = new Vector3(newPosX, newPosY, transform.position.z);
		
		// The plane sits at 0.8 of the camera position, so it drifts more slowly than the
		// foreground.
		objPlane1.position = new Vector3(newPosX * paralaxCount1, newPosY * paralaxCount1, objPlane1.position.z);
	}
}
