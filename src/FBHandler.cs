/*
 * Keeps one persistent Facebook handler across scenes. Awake removes duplicates, and Start
 * initialises the SDK or reports app activation. LoginManual asks for publish permission and runs
 * a stored callback only after a successful login. SharePost shares a fixed store link and image,
 * and HandleResult reads the raw JSON result to skip cancelled shares; for a posted one it shows
 * an info dialog and logs analytics.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook;
using Facebook.Unity;

public class FBHandler : Singleton <FBHandler> {
	GameObject objInfo;
	DialogInfo dlgInfo;
	ModelDev2Dev modelDev2Dev;
	/// <summary>
	/// Callback set by LoginManual; it stays until the next LoginManual call replaces it.
	/// </summary>
	Action funcAfterLogin;

	private string linkStore = "http://studio.example/games/just-bones/";
	private string shareImage = "http://studio.example/wp-content/uploads/2016/07/just_bones_sn.png";

	/// <summary>
	/// The body is empty, so every trace call in this class does nothing.
	/// </summary>
	public void DebugTrace(string message)
	{
	}

	void Start () {
		modelDev2Dev = GameObject.Find("model_dev2dev").GetComponent<ModelDev2Dev>();
		objInfo = GameObject.Find("dlg_info");
		if (objInfo != null) {
			dlgInfo = objInfo.GetComponent<DialogInfo>();
		}
		FBStart();
	}

	public void Awake(){
		DontDestroyOnLoad(this);
		// If another instance of this type already exists, this object is destroyed, so only one
		// handler survives scene loads.
		if (FindObjectsOfType(GetType()).Length > 1) {
			Destroy(gameObject);
		}
	}

	//public methods similar to VkHandler
	public void LoginManual(Action func_after_login = null)
	{
		funcAfterLogin = func_after_login;
		CallFBLogin();
	}

	public void FBStart()
	{
	    // The SDK is initialised only once; later calls just report app activation.
	    if(!FB.IsInitialized)
		{
		    FB.Init(InitCallback, OnHideUnity);
		}
		else
		{
		    FB.ActivateApp();
		}
	}

	private void InitCallback()
	{
	    if (FB.IsLoggedIn)
		{
		    OnLoggedIn();
		}
		else
		{
            DebugTrace("[FACEBOOK][InitCallback] not login");
		}
	}

	private void OnHideUnity(bool isGameShow)
	{
		DebugTrace("[OnHideUnity]");
	}

	private void OnLoggedIn()
	{
		DebugTrace("[OnLoggedIn]");
	}
	
	private void RefreshCallback(IAccessTokenRefreshResult result){
	    if (FB.IsLoggedIn) {
			DebugTrace(result.AccessToken.ExpirationTime.ToString());
	    }
	}

    private void CallFBLogin() {
		DebugTrace("[CallFBLogin]");
	    List<string> perms = new List<string>();
	    // Only publish permission is requested, and the login result arrives in AuthCallback.
	    perms.Add("publish_actions");
		FB.LogInWithPublishPermissions(perms, AuthCallback);
	}

	private void AuthCallback(ILoginResult result) {
		DebugTrace("AuthCallback");
	    if (FB.IsLoggedIn) {
		   DebugTrace("AuthCallback Succes");
		   modelDev2Dev.AnalyticsConnectingSocialNetwork("fb");
		   // The stored callback runs only on a successful login.
		   if (funcAfterLogin != null) {
				funcAfterLogin.Invoke();
			}
	    }
		else
		{
		   DebugTrace("AuthCallback Fail");
	    }
	}

	public bool IsLogin() {
		return FB.IsLoggedIn;
	}

	public void LogOut(){
		FB.LogOut();
	}

	public void SharePost(string title, string message)
	{
		Uri uriStore = new Uri(linkStore);
		Uri uriImage = new Uri(shareImage);
		FB.ShareLink(uriStore, title + " " + message, string.Empty, uriImage, HandleResult);
	}

	void HandleResult(IResult result)
	{
		// A null result counts as a failed share.
		if (result == null)
		{
			DebugTrace("[FB HandleResult] SHARE FAIL");
			return;
		}

		DebugTrace("[FB HandleResult] SHARE DONE " + result.ToString());

		// The string check only filters; the parsed JSON field decides, and a cancelled value of
		// true ends handling.
		if (result.ToString().Contains("cancelled"))
		{
			var dict = FyberPlugin.LitJson.JsonMapper.ToObject(result.RawResult);
			bool isCanceled = Convert.ToBoolean(dict["cancelled"].ToString());
			if (isCanceled)
			{
				return;
			}
		}
		if (result.ToString().Contains("posted"))
		{
			var dict = FyberPlugin.LitJson.JsonMapper.ToObject(result.RawResult);
			bool isPosted = Convert.ToBoolean(dict["posted"].ToString());

			if (isPosted)
			{
				// Looked up again at share time because this handler persists across scene loads.
				objInfo = GameObject.Find("dlg_info");
				if (objInfo != null) {
					dlgInfo = objInfo.GetComponent<DialogInfo>();
					dlgInfo.Show("str_vkhandler_post");
				}
				modelDev2Dev.AnalyticsPostingSocialNetwork("fb", "Share Level Complete");
			}
		}
	}
}
