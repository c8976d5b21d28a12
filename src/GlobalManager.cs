using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State that lives through every scene load: the scene the loading screen opens next, the chosen
/// and the newly unlocked level, the interstitial flag and the tutorials shown so far.
/// </summary>
public class GlobalManager : MonoBehaviour {

	public string sceneLoad = "menu";
	public int selectLevel = 1;
	public int unlockLevel = 0;
	public bool needShowInterstitial = false;
	public bool isTutorialLevelsCompleted = false;

	private static GlobalManager instance;
	private List<string> tutorials = new List<string>();

	void Awake () {
		// A scene loaded later brings its own copy; it hides at once so that Find never returns it.
		if (instance != null && instance != this) {
			gameObject.SetActive (false);
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (this);
	}

	public void TutorialAdd (string id) {
		if (!tutorials.Contains (id)) {
			tutorials.Add (id);
		}
	}

	public bool TutorialIsDone (string id) {
		return tutorials.Contains (id);
	}
}
