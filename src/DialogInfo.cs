/*
 * Shows a single localized message looked up by text id, optionally without its close button, and
 * runs one-shot callbacks when the show or hide animation completes. Show stores the after-show
 * action, and ShowEnd runs it and clears it. Hide with an action stores it for HideEnd, which
 * first deactivates the window and then runs and clears the action.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogInfo : MonoBehaviour {
	public GameObject btnClose;

	GameObject objActive;	//this dialog window
	Animator   mainAnimator;

	bool       isShown;

	GameXmlParser allTexts;
	Text   txtMessage;

	System.Action funcAfterHide = null;
	System.Action funcAfterShow = null;

	void Start () {
		mainAnimator = gameObject.GetComponent<Animator> ();

		txtMessage = GameObject.Find ("txt_info_message").GetComponent<Text>();

		allTexts = GameObject.Find ("obj_common").GetComponent<GameXmlParser> ();

		transform.GetComponent<RectTransform> ().localPosition = new Vector2 (transform.GetComponent<RectTransform> ().localPosition.x, 0);

		//Dialog
		objActive = GameObject.Find (gameObject.name+"_active");

		Activate (false);
	}

	/// <summary>
	/// Calls made while the dialog is already shown are ignored, together with their callback.
	/// </summary>
	public void Show(string id, bool hide_close = false, System.Action func_after_show = null) {
		if (!isShown) {
			Activate (true);

			//Load text
			txtMessage.text = allTexts.GetRowText(id);
		    // Passing hide_close as true removes the close button for this showing.
		    btnClose.SetActive(!hide_close);

            funcAfterShow = func_after_show;

			mainAnimator.SetBool ("show", true);
		}
	}


	public void ShowEnd() {
        if (funcAfterShow != null)
        {
            funcAfterShow();
            funcAfterShow = null;
        }
	}
	/// <summary>
	/// The action replaces any action stored earlier.
	/// </summary>
	public void Hide(System.Action func_after_hide) {
		funcAfterHide = func_after_hide;

		Hide ();
	}
	public void Hide() {
		mainAnimator.SetBool ("show", false);
	}
	public void HideEnd() {
		Activate (false);

		if (funcAfterHide != null) {
			funcAfterHide();
			funcAfterHide = null;
		}
	}


	void Activate(bool active) {
		objActive.SetActive (active);
		isShown		= active;
	}

}
