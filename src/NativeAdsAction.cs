using UnityEngine;

public class NativeAdsAction : MonoBehaviour {

	private ModelChartboost modelChartboost;

	// Use this for initialization
	void Start () {
		modelChartboost = GameObject.Find ("Chartboost").GetComponent<ModelChartboost>();
		Texture2D newTexture = modelChartboost.Show ();
		// Takes a fixed 256x256 region from the texture. The pivot is passed in normalized units,
		// so (128,128) places it far outside the sprite rather than at its centre.
		gameObject.GetComponent<SpriteRenderer>().sprite = Sprite.Create(newTexture, new Rect(0, 0, 256, 256), new Vector2(128, 128));
	}
	
	// Update is called once per frame
	void Update () {
	}
}
