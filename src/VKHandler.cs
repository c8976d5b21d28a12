using System;
using UnityEngine;
using VK;

/// <summary>
/// VK login and sharing, as FBHandler does for Facebook; one instance outlives scene loads.
/// </summary>
public class VKHandler : Singleton <VKHandler> {
	ModelDev2Dev modelDev2Dev;
	Action funcAfterLogin;

	void Start () {
		modelDev2Dev = GameObject.Find("model_dev2dev").GetComponent<ModelDev2Dev>();
	}

	public void Awake(){
		DontDestroyOnLoad(this);
		if (FindObjectsOfType(GetType()).Length > 1) {
			Destroy(gameObject);
		}
	}

	public bool IsLoggedIn() {
		return VKSdk.IsLoggedIn;
	}

	public void VKLoginManual(Action func_after_login = null) {
		funcAfterLogin = func_after_login;
		VKSdk.Login(new string[] { "wall" }, LoginCallback);
	}

	private void LoginCallback(bool success) {
		if (success) {
			modelDev2Dev.AnalyticsConnectingSocialNetwork("vk");
			if (funcAfterLogin != null) {
				funcAfterLogin.Invoke();
			}
		}
	}

	public void VKLogOut() {
		VKSdk.Logout();
	}

	public void VkShare(string message) {
		VKSdk.WallPost(message, PostCallback);
	}

	private void PostCallback(bool posted) {
		if (posted) {
			// Looked up now, because the dialog of the scene where this started may be gone.
			GameObject objInfo = GameObject.Find("dlg_info");
			if (objInfo != null) {
				objInfo.GetComponent<DialogInfo>().Show("str_vkhandler_post");
			}
			modelDev2Dev.AnalyticsPostingSocialNetwork("vk", "Share Level Complete");
		}
	}
}
