/*
 * Shows a loading screen: starts a walk animation, jumps the bar to a random 40 to 59 percent,
 * then loads the scene named by GlobalManager.sceneLoad asynchronously and fills the rest of the
 * bar from its progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour {

	public Image progressFill;
	public Text progressPercent;
	public Animator mainAnimator;

    private GlobalManager objGlobal;

	AsyncOperation async;

	float beginProgress;

	// Use this for initialization
	void Start () 
	{
        objGlobal = GameObject.Find("obj_global").GetComponent<GlobalManager>();

        mainAnimator.SetBool("walk",true);

		beginProgress = Mathf.CeilToInt(Random.Range(40, 60));

		SetProgressBar(beginProgress);

		StartCoroutine("StartLevel");
	}

	void Update()
	{
		// Scales load progress into the span left above the random start; for example, start 50
		// with progress 0.5 gives ceil(50 + 0.5 * 50) = 75.
		int progress = Mathf.CeilToInt(beginProgress+(async.progress*(100f-beginProgress)));
		SetProgressBar(progress);
	}

	void SetProgressBar(float progress)
	{
		progressFill.fillAmount = progress/100f;
		progressPercent.text = progress + "%";
	}

	IEnumerator StartLevel()
	{
        async = SceneManager.LoadSceneAsync(objGlobal.sceneLoad);
		yield return async;
	}
}
