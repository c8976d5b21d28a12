/*
 * Settings window that mirrors the sound, music and recording toggles into ModelSettings and
 * manages the two social login buttons. Start copies the stored settings onto the toggles and
 * picks the button layout from the login state. When a social handler is logged in, it shows one
 * centered button with a logout label; otherwise it shows both buttons side by side. The auth
 * buttons either log out or log in, and the login call receives the matching layout method as its
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogSettings : MonoBehaviour {
	public GameObject btnVKAuth;
	public GameObject btnFBAuth;
	public GameObject txtLogout;

	GameObject objActive;	//this dialog window
	Animator   mainAnimator;

	bool       isShown;

	ModelSettings modelSettings;
	DialogSupport dlgSupport;
	VKHandler     vkHandler;
	FBHandler     fbHandler;

	void Start () {
		mainAnimator = gameObject.GetComponent<Animator> ();

		modelSettings = GameObject.Find ("model_settings").GetComponent<ModelSettings>();
		dlgSupport    = GameObject.Find ("dlg_support").GetComponent<DialogSupport> ();
		vkHandler	  = GameObject.Find ("model_vk").GetComponent<VKHandler>();
		fbHandler	  = GameObject.Find("model_fb").GetComponent<FBHandler>();

		UpdateToggle (modelSettings.soundName);
		UpdateToggle (modelSettings.musikName);
		UpdateToggle (modelSettings.recordName);

		//Update social auth
		if (vkHandler.IsLoggedIn())
			ShowVKSocial ();
		else if (fbHandler.IsLogin ())
			ShowFBSocial ();
		else
			ShowAllSocial ();

		transform.GetComponent<RectTransform> ().localPosition = new Vector2 (transform.GetComponent<RectTransform> ().localPosition.x, 0);

		//Dialog
		objActive = GameObject.Find (gameObject.name+"_active");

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


    public void ChangeToggle(string category) {	//sound, musik, record
		// The toggle is found by a name built from the category, so it has to be active in the
		// scene; its new state is written to the model.
		bool isOn = GameObject.Find ("chk_settings_toggle_"+category).GetComponent<Toggle> ().isOn;

	    modelSettings.Change(category, isOn);

	    // Only switching sound on plays the effect source once; switching it off, or changing any
	    // other category, plays nothing.
	    if (category == "sound" && isOn)
	    {
		    AudioSource music_fx = GameObject.Find ("aud_fx").GetComponent<AudioSource>();
		    music_fx.Play();
	    }
    }

    public void UpdateToggle(string category) {
		bool isOn = modelSettings.IsOn (category);

		GameObject objCurrent = GameObject.Find ("chk_settings_toggle_"+category);
		// A toggle that is not found is skipped without error.
		if (objCurrent != null) {
			objCurrent.GetComponent<Toggle> ().isOn = isOn;
		}
	}

	/// <summary>
	/// Both buttons are hidden before the chosen one is shown, so only it stays visible, moved to x
	/// 0 with its height kept.
	/// </summary>
	public void ShowOneSocial(GameObject btnSocial) {
		//Show button
		btnVKAuth.SetActive	(false);
		btnFBAuth.SetActive	(false);
		btnSocial.SetActive	(true);
		txtLogout.SetActive (true);

		//Positioning
		btnSocial.transform.localPosition = new Vector2 (0, btnSocial.transform.localPosition.y);
	}
	public void ShowVKSocial() {
		ShowOneSocial (btnVKAuth);
	}
	public void ShowFBSocial() {
		ShowOneSocial (btnFBAuth);
	}
	public void ShowAllSocial() {
		// The two buttons sit 80 units left and right of centre, and the logout label is hidden.
		float x = 80;

		btnVKAuth.SetActive	(true);
		btnFBAuth.SetActive	(true);
		txtLogout.SetActive (false);

		btnVKAuth.transform.localPosition = new Vector2 (-x, btnVKAuth.transform.localPosition.y);
		btnFBAuth.transform.localPosition = new Vector2 (x, btnFBAuth.transform.localPosition.y);
	}

	public void EveryplayShow() {
		Everyplay.Show ();
	}
	public void SupportShow() {
		dlgSupport.Show();
	}
	public void VKAuthShow() {
		// When logged in, the button logs out and restores both buttons; otherwise it starts a
		// manual login that calls ShowVKSocial when it completes.
		if (vkHandler.IsLoggedIn ()) {
			vkHandler.VKLogOut ();
			ShowAllSocial ();
		} else
			vkHandler.VKLoginManual(ShowVKSocial);
	}
	public void FBAuthShow() {
		if (fbHandler.IsLogin ()) {
			fbHandler.LogOut ();
			ShowAllSocial();
		} else
			fbHandler.LoginManual(ShowFBSocial);
	}
	public void SteamShow() {
		Application.OpenURL ("http://store.steampowered.com/app/470030");
	}

	void Activate(bool active) {
		objActive.SetActive (active);
		isShown		= active;
	}

}
