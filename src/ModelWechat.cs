/*
 * Keeps a single persistent holder for the WeChat share plugin and tracks a login flag that only
 * LoginManual and LogOut change.
 */
using System;
using UnityEngine;

public class ModelWechat : MonoBehaviour {

	[SerializeField]
	private WeChatPluginScript m_weChatShareObject;

	private bool isLogined = false;

	void Start () {
		// Moments sharing is switched off when the plugin reports it unsupported.
		if (!m_weChatShareObject.m_isMomentsSupported) {
			m_weChatShareObject.m_isMoments = false;
		}
	}

	public void Awake() 
	{
		DontDestroyOnLoad(this);
		// DontDestroyOnLoad runs first, so a copy arriving with a new scene finds the older
		// instance as well and destroys itself.
		if (FindObjectsOfType(GetType()).Length > 1) 
		{
			Destroy(gameObject);
		}	
	}

	private void setupThumbAndMoments()
	{
		m_weChatShareObject.m_thumbType = WeChatPluginScript.imageUploadType.TYPE_TEXTURE;

		// prepare messages
		m_weChatShareObject.m_title = "test title";
		m_weChatShareObject.m_desc = "test desc";
	}

	public void LoginManual (System.Action func_after_login = null)
	{
		isLogined = true;
		if (func_after_login != null) {
			func_after_login ();
		}
	}

	public void LogOut ()
	{
		isLogined = false;
	}
	
	public bool IsLogin ()
	{ 
		return isLogined;
	}
}
