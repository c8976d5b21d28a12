/*
 * Support window opened from settings. It can open the credits dialog and open the support, terms
 * and privacy pages in the external browser. Show and Hide only set the animator flag, and HideEnd
 * deactivates the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogSupport : MonoBehaviour {
	GameObject objActive;	//this dialog window
	Animator   mainAnimator;

	bool       isShown;

	DialogCredits dlgCredits;
    
	void Start () {
		mainAnimator = gameObject.GetComponent<Animator> ();

		dlgCredits    = GameObject.Find ("dlg_credits").GetComponent<DialogCredits> ();

		transform.GetComponent<RectTransform> ().localPosition = new Vector2 (transform.GetComponent<RectTransform> ().localPosition.x, 0);

		//Dialog
		objActive = GameObject.Find (gameObject.name+"_active");

		// The window is hidden only after its _active child has been found, because
		// GameObject.Find skips inactive objects.
		Activate (false);
	}

	public void Show() {
		if (!isShown) {
			Activate (true);
			mainAnimator.SetBool ("show", true);
		}
	}
	public void Hide() {
		mainAnimator.SetBool ("show", false);
	}
	public void HideEnd() {
		Activate (false);
	}

	public void ShowCredits() {
		dlgCredits.Show ();
	}
	public void OpenEmailWindow() {
		Application.OpenURL ("http://studio.example/game-support/");
	}
	public void OpenTermsOfUse() {
		Application.OpenURL ("http://studio.example/terms-of-use/");
	}
	public void OpenPrivacyPolicy() {
		Application.OpenURL ("http://studio.example/privacy-policy/");
	}
    string EscapeURL(string url) {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
    void Activate(bool active) {
		objActive.SetActive (active);
		isShown		= active;
	}
}
