using System;
using UnityEngine;
using UnityEngine.UI;
using Ads;

/// <summary>
/// Banner, interstitial and rewarded video through the ad network. ShowBanner and HideBanner decide
/// the banner; after the ad-removal purchase no banner or interstitial shows.
/// </summary>
public class RewardsAds : MonoBehaviour {

	// Static so the purchase holds across scene loads; every scene has its own model_ads.
	private static bool isRemoved = false;

	/// <summary>The callers pair this with ShowBanner or HideBanner, which decide the banner.</summary>
	public void SetGamePlay (bool game_play) {
	}

	public void ShowBanner () {
		if (!isRemoved) {
			AdNetwork.ShowBanner ();
		}
	}

	public void HideBanner () {
		AdNetwork.HideBanner ();
	}

	public void ShowInterstitial () {
		if (!isRemoved) {
			AdNetwork.ShowInterstitial ();
		}
	}

	/// <summary>
	/// After the rewarded video ends, count keys are added as GameController.GoldkeyAdd does, then
	/// func runs.
	/// </summary>
	public void Earn (int count, Text counter, Action func) {
		AdNetwork.ShowRewardedVideo (finished => {
			if (!finished) {
				return;
			}
			if (count > 0) {
				GameObject.Find ("model_goldkey").GetComponent<ModelGoldkey> ().ChangeCount (count);
				GameObject.Find ("int_panel_goldkey").GetComponent<PanelGoldkey> ().UpdateCountAnimated (count, counter);
			}
			if (func != null) {
				func ();
			}
		});
	}

	public void RemoveInterstitialAndBanner () {
		isRemoved = true;
		AdNetwork.HideBanner ();
	}

	public bool IsRemoveInterstitialAndBanner () {
		return isRemoved;
	}
}
