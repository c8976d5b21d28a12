/*
 * Shows the gold key count and can animate a gain one key per step. Each step plays the panel
 * animation and a sound, while an optional second Text counts the remaining keys down.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelGoldkey : MonoBehaviour {
	
	public Text goldkeyCount;

	private DialogBank dlgBank;
	private Animator mainAnimator;
	private int currentCount;

	private int diffCount;
	private Text alienCounter;
	private float timeStep;
	private bool isUpdatedState;

	// Use this for initialization
	void Start () {
		int goldkeys = GameObject.Find ("model_goldkey").GetComponent<ModelGoldkey> ().GetCount ();
		mainAnimator = gameObject.GetComponent<Animator> ();
		dlgBank = GameObject.Find ("dlg_bank").GetComponent<DialogBank> ();
		UpdateCount (goldkeys);
	}

	public void UpdateCount (int goldkey_count)
	{
		currentCount = goldkey_count;
		goldkeyCount.text = goldkey_count.ToString ();
	}

	public void UpdateCountAnimated (int diff, Text counter = null, float time_step = 0.3f, float delay = 0.5f)
	{
		// A call during a running animation folds the unplayed keys into currentCount at once and
		// leaves one step. For example, count 10 with 3 keys left plus 5 more gives 17, and the
		// last step shows 18.
		if (isUpdatedState) {
			currentCount = currentCount + diffCount + diff - 1;
			diffCount = 1;
			if (alienCounter != null) {
				// The previous second counter is set to 0 because it no longer tracks the
				// animation.
				alienCounter.text = "0";
			}
			alienCounter = counter;
			timeStep = time_step;
		} else {
			diffCount = diff;
			alienCounter = counter;
			timeStep = time_step;
			isUpdatedState = true;
			Invoke ("UpdateStep", delay);
		}
	}

	public void ShowDialogBank ()
	{
		dlgBank.Show ();
	}

	private void UpdateStep ()
	{
		currentCount++;
		diffCount--;
		
		goldkeyCount.text = currentCount.ToString ();
		if (alienCounter != null) {
			alienCounter.text = diffCount.ToString ();
		}
		mainAnimator.Play ("Static");
		mainAnimator.SetTrigger ("update");
		AudioSource auSource = GameObject.Find ("aud_get_key").GetComponent<AudioSource>();
		auSource.Play ();
		
		if (diffCount > 0) {
			Invoke ("UpdateStep", timeStep);
		} else {
			isUpdatedState = false;
		}
	}
}
