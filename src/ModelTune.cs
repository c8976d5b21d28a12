using UnityEngine;

public class ModelTune : MonoBehaviour {

	private string TUNE_ADVERTISER_ID = "YOUR_TUNE_ADVERTISER_ID";
	private string TUNE_CONVERSION_KEY = "YOUR_TUNE_CONVERSION_KEY";
	private string TUNE_PACKAGE_NAME = "com.example.bones";

	void Start () {
	}

	/// <summary>
	/// Keeps one instance across scene loads. A duplicate destroys itself and measures no session.
	/// </summary>
	public void Awake() 
	{
		DontDestroyOnLoad(this);
		if (FindObjectsOfType(GetType()).Length > 1) 
		{
			Destroy(gameObject);
			return;
		}	
		TuneSDK.Tune.Init(TUNE_ADVERTISER_ID, TUNE_CONVERSION_KEY);
		TuneSDK.Tune.SetPackageName (TUNE_PACKAGE_NAME);
		TuneSDK.Tune.MeasureSession();
	}

	void Update () {
	}

	/// <summary>
	/// A new session is measured each time the app resumes, not when it pauses.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus)
		{
			TuneSDK.Tune.MeasureSession();
		}
	}
}
