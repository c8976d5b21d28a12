using UnityEngine;

public class NativeAdsAction : MonoBehaviour {

	private ModelChartboost modelChartboost;

	// Use this for initialization
	void Start () {
		modelChartboost = GameObject.Find ("Chartboost").GetComponent<ModelChartboost>();
		Texture2D newTexture = modelChartboost.Show ();
		// Takes a fixed 256x256 region from the texture. The pivot is in normalized units, so
		// (0.5,0.5) is the sprite's centre.
		gameObject.GetComponent<SpriteRenderer>().sprite = Sprite.Create(newTexture, new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f));
	}
	
	// Update is called once per frame
	void Update () {
	}
}
