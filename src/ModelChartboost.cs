/*
 * Shows Chartboost in-play ads. Start asks the SDK to cache one for the default location, and
 * while the component is enabled it logs the cache and load-failure callbacks. Show fetches the
 * cached ad, displays it and returns its app icon, or null when no ad is ready.
 */
using UnityEngine;
using ChartboostSDK;

public class ModelChartboost : MonoBehaviour {
	
	private CBInPlay inPlayAd;
	
	
	void Start () {
		Chartboost.cacheInPlay(CBLocation.Default);
	}
	
	//этот метод включается при вызове
	void OnEnable () {
		Chartboost.didCacheInPlay += didCacheInPlay;
		Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;
	}
	
	void OnDisable () {
		Chartboost.didCacheInPlay -= didCacheInPlay;
		Chartboost.didFailToLoadInPlay -= didFailToLoadInPlay;
	}
	
	//проверка есть ли картинка и её загрузка
	public Texture2D Show () {
		inPlayAd = Chartboost.getInPlay(CBLocation.Default);
		if (inPlayAd != null) {
			inPlayAd.show();
		}
		return inPlayAd != null ? inPlayAd.appIcon : null; //после inPlayAd
	}
	
	
	void didCacheInPlay(CBLocation location) {
		Debug.Log("didCacheInPlay called: " + location);
	}
	
	void didFailToLoadInPlay(CBLocation location, CBImpressionError error) {
		Debug.Log("didCacheInPlay called: " + location + " " + error);
	}
}
