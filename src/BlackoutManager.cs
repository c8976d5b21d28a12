/*
 * Full-screen black overlay: Start colours it black, zeroes its local Y and fetches its Locking
 * component; Show locks and starts the hide animation, and Stop unlocks and deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlackoutManager: MonoBehaviour
{
	Locking objLock;
	
	void Start()
	{
		gameObject.GetComponent<Image>().color = Color.black;
		gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 0);
		
		objLock = gameObject.GetComponent<Locking>();
	}
	
	public void Show()
	{
		objLock.Lock();
		gameObject.GetComponent<Animator>().SetBool("hide", true);
	}
	
	public void Stop() 
	{
		objLock.Unlock();
		gameObject.SetActive(false);
	}
}
