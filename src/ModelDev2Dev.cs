using UnityEngine;
using System;

/// <summary>
/// Analytics wrapper that persists across scenes. Only the first instance is meant to stay alive.
/// </summary>
public class ModelDev2Dev : MonoBehaviour {
	
	private string androidAppKey = "YOUR_DEVTODEV_APP_KEY";
	private string androidAppSecret = "YOUR_DEVTODEV_APP_SECRET";
	
	void Awake () {
		//сохранить обьект при переходе сцены
		DontDestroyOnLoad (this);
		//уничтожать мусор, т.е. след обьекты с одинаковыми скриптами и именами не создавать
		if (FindObjectsOfType(GetType()).Length > 1) {
			// Destroy takes effect at the end of the frame, so the duplicate leaves before it
			// initializes the SDK again.
			Destroy(gameObject);
			return;
		}
		
		DevToDev.Analytics.Initialize(androidAppKey, androidAppSecret);
	}
	
	/// <summary>
	/// Only "vk" and "fb" are mapped. Any other name is ignored.
	/// </summary>
	public void AnalyticsConnectingSocialNetwork (string name) {
		if (name == "vk") {
			DevToDev.Analytics.SocialNetworkConnect(DevToDev.SocialNetwork.Vk);
		} else if (name == "fb") {
			DevToDev.Analytics.SocialNetworkConnect(DevToDev.SocialNetwork.Facebook);
		}
	}
	
	public void AnalyticsPostingSocialNetwork (string name, string reason) {
		if (name == "vk") {
			DevToDev.Analytics.SocialNetworkPost(DevToDev.SocialNetwork.Vk, reason);
		} else if (name == "fb") {
			DevToDev.Analytics.SocialNetworkPost(DevToDev.SocialNetwork.Facebook, reason);
		}
	}
	
	public void AnalyticsInAppPurchases(string purchaseId, string purchaseType, int purchaseAmount, decimal purchasePrice, string purchaseCurrency, string localizedPriceString) {
		// The price goes to the SDK as Int32, rounded to the nearest even value, so 1.5 becomes 2
		// and 2.5 becomes 2. The custom event keeps the price as a float.
		DevToDev.Analytics.InAppPurchase (purchaseId, purchaseType, purchaseAmount, Convert.ToInt32 (purchasePrice), purchaseCurrency);
		
		string eventName = "CustomEventInAppPurchases";
		var eventParams = new DevToDev.CustomEventParams();
		eventParams.AddParam("purchaseId", purchaseId);
		eventParams.AddParam("purchaseType", purchaseType);
		eventParams.AddParam("purchasePrice", (float)purchasePrice);
		eventParams.AddParam("purchaseCurrency", purchaseCurrency);
		eventParams.AddParam("localizedPriceString", localizedPriceString);
		DevToDev.Analytics.CustomEvent(eventName, eventParams);
	}
}
