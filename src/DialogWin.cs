/*
 * Runs the level-complete dialog. Start finds its collaborators by scene object name, reads the
 * level's reward table and stored progress, lays out the share and replay buttons, hides the
 * dialog and starts replay recording. Show picks a star count, saves any better stars or reward,
 * grants the extra gold keys, fills the time texts, sends an analytics event, and plays the win
 * animation and sound. It runs only once per dialog. ShowEnd then animates the key panel and may
 * open a tutorial. Show also fills a metadata dictionary that the delayed replay stop and both
 * share methods read, so sharing depends on Show having run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogWin : MonoBehaviour {

	/// <summary>
	/// Child object named after this one plus "_active"; toggling it is how the dialog is shown or
	/// hidden.
	/// </summary>
	private GameObject objActive;

	public Text txtTimeCurrent;
	public Text txtTimeTarget;
	public Text txtRewardCount;

	public RectTransform objDialogBack;
	public GameObject objInfo;

	public GameObject btnWatchReplay;
	public GameObject btnShareVK;
	public GameObject btnShareFB;
	public GameObject btnSocial;

	private GameObject objGoldKey;
	private GameController objController;
	private GlobalManager objGlobal;
	private PanelGoldkey pnlGoldKey;
	private PanelStars pnlStars;
	private ModelLevel modelLevel;
	private ModelLogic modelLogic;
	private ModelGoldkey modelGoldkey;
	private ModelEveryplay modelEveryplay;
	private VKHandler vkHandler;
	private FBHandler fbHandler;
	private ModelConnection modelConnection;
	private RewardsAds modelAds;
	private DialogFail dlgFail;
	private DialogTutorial dlgTutorial;
	private DialogInfo dlgInfo;
	private DialogAuthentication dlgAuthentication;

	private Animator mainAnimator;

	private int currentLevel;
	private bool isShown;

	private bool needUpdateKey;
	private bool needShowTutorial;

	private int diffKeysCount;

	/// <summary>
	/// Gold keys per star, read per level from the logic model. Rewards add up, so two stars earn
	/// the first two amounts together.
	/// </summary>
	private int rewardStars3;
	private int rewardStars2;
	private int rewardStars1;

	/// <summary>
	/// Stars and reward already stored for this level, read once in Start so Show can save only
	/// improvements.
	/// </summary>
	private int oldStarsCount;
	private int oldRewardCount;

	private AudioSource soundTheme;
	private AudioSource soundWin;

	private string analitics_event_name = "Win";
	/// <summary>
	/// Holds the Level, Stars and Time entries added in Show, plus State added later; the share
	/// methods build their message text from it.
	/// </summary>
	private Dictionary<string,object> everyplayMetadata = new Dictionary<string,object>();

	private float heigthSmall = 400f;
	private float heigthBig = 400f;

	void Start() {
		objGoldKey = GameObject.Find("int_panel_goldkey");
		mainAnimator = this.gameObject.GetComponent<Animator>();
		pnlGoldKey = GameObject.Find("int_panel_goldkey").GetComponent<PanelGoldkey>();
		objController = GameObject.Find("obj_common").GetComponent<GameController>();
		objGlobal = GameObject.Find("obj_global").GetComponent<GlobalManager>();
		pnlStars = GameObject.Find("int_panel_stars").GetComponent<PanelStars>();
		modelLevel = GameObject.Find("model_level").GetComponent<ModelLevel>();
		modelLogic = GameObject.Find("model_logic").GetComponent<ModelLogic>();
		modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
		modelEveryplay = GameObject.Find("model_everyplay").GetComponent<ModelEveryplay>();
		vkHandler = GameObject.Find("model_vk").GetComponent<VKHandler>();
		fbHandler = GameObject.Find("model_fb").GetComponent<FBHandler>();
		modelConnection = GameObject.Find("model_connection").GetComponent<ModelConnection>();
		modelAds = GameObject.Find("model_ads").GetComponent<RewardsAds>();
		dlgFail = GameObject.Find("dlg_fail").GetComponent<DialogFail>();
		dlgTutorial = GameObject.Find("dlg_tutorial").GetComponent<DialogTutorial>();
		dlgInfo = GameObject.Find("dlg_info").GetComponent<DialogInfo>();
		dlgAuthentication = GameObject.Find("dlg_authentication").GetComponent<DialogAuthentication>();
		soundTheme = GameObject.Find("aud_level_theme").GetComponent<AudioSource>();
		soundWin = GameObject.Find("aud_level_win").GetComponent<AudioSource>();
		// Init builds its keys from currentLevel, so it must be read before Init runs.
		currentLevel = objController.currentLevel;

		Init();

		// Sets the local y to 0 and keeps the current x.
		gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 0);
		objActive = GameObject.Find(this.gameObject.name + "_active");
		// Hides the dialog and clears isShown, so Show can run later.
		Activate(false);
		modelEveryplay.TryRecordStart();
		modelAds.SetGamePlay(true);
	}

	private void Init() {
		string name = "level" + currentLevel;

		// Keys are grouped under the level name, e.g. level 7 reads from "level7".
		modelLogic.GetParameter(name, "reward_stars_3", out rewardStars3);
		modelLogic.GetParameter(name, "reward_stars_2", out rewardStars2);
		modelLogic.GetParameter(name, "reward_stars_1", out rewardStars1);

		oldStarsCount = modelLevel.GetValue(name, "stars_count", 0);
		oldRewardCount = modelLevel.GetValue(name, "reward_count", 0);

		bool enableEveryPlay = modelEveryplay.IsEnabled();
		bool isLogInVK = vkHandler.IsLoggedIn();
		bool isLoginFB = fbHandler.IsLogin();

		// Counts the buttons that will be visible, so the row can be centred with 160 units
		// between button centres.
		float count = 0;
		if (enableEveryPlay) {
			count++;
		}
		// This condition is always true, so the social slot is always counted: a share button or
		// the social button takes it, and with both networks logged in the second share button
		// takes one more.
		if (isLogInVK || isLoginFB || (!isLogInVK && !isLoginFB)) {
			count++;
		}
		if (isLogInVK && isLoginFB) {
			count++;
		}
		// Example: VK and FB both logged in with replay enabled gives count 3 and center 1, so VK
		// sits at -160, FB at 0 and replay at 160. With no login and no replay, count 1 puts the
		// social button at 0.
		float center = (count-1)/2;
		float current = 0;

		// Buttons take slots in the fixed order VK, FB, social, replay; a hidden button takes no
		// slot.
		if (!isLogInVK) {
			btnShareVK.SetActive(false);
		} else {
			btnShareVK.transform.localPosition = new Vector3((current - center) * 160, btnShareVK.transform.localPosition.y, btnShareVK.transform.localPosition.z);
			current++;
		}

		if (!isLoginFB) {
			btnShareFB.SetActive(false);
		} else {
			btnShareFB.transform.localPosition = new Vector3((current - center) * 160, btnShareFB.transform.localPosition.y, btnShareFB.transform.localPosition.z);
			current++;
		}

		if (isLogInVK || isLoginFB) {
			btnSocial.SetActive(false);
		} else {
			btnSocial.transform.localPosition = new Vector3((current - center) * 160, btnSocial.transform.localPosition.y, btnSocial.transform.localPosition.z);
			current++;
		}

		if (!enableEveryPlay) {
			btnWatchReplay.SetActive(false);
		} else {
			btnWatchReplay.transform.localPosition = new Vector3((current - center) * 160, btnWatchReplay.transform.localPosition.y, btnWatchReplay.transform.localPosition.z);
			current++;
		}
	}

	public void Show(int need_stars_count = 0) {
		// Blocks a second run and any run while the fail dialog is active.
		if (!isShown && !dlgFail.isActive()) {
			Activate(true);
			// Moves the gold key panel under this dialog, keeping its local position values.
			objGoldKey.transform.SetParent(gameObject.transform, false);

			// Cleared first because Dictionary.Add throws on a duplicate key.
			everyplayMetadata.Clear();

			DevToDev.CustomEventParams eventParams = new DevToDev.CustomEventParams();
			string level_name = "level" + currentLevel;

			bool first_play = modelLevel.GetValue(level_name, "first_play", true);
			eventParams.AddParam("Level", currentLevel);
			everyplayMetadata.Add("Level", currentLevel);

			int stars = 1;

			// Order of choice: an explicit count above 0 wins; a level not above the panel's
			// GetLevelActive value gets 3; a first play gets 1 and marks the level as played;
			// otherwise the panel's player star count is used.
			if (need_stars_count > 0) {
				stars = need_stars_count;
				modelLevel.UpdateValue(level_name, "first_play", false);
			} else if (currentLevel <= pnlStars.GetLevelActive()) {
				stars = 3;
			} else if (first_play) {
				stars = 1;
				modelLevel.UpdateValue(level_name, "first_play", false);
				if (currentLevel == 7) {
					// show dialog help with bones like a star
					needShowTutorial = true;
				}
			} else {
				stars = pnlStars.GetPlayerStarsCount();
			}

			eventParams.AddParam("Stars", stars);
			everyplayMetadata.Add("Stars", stars);

			// Whites out star images 1 to stars, looked up by name, so each of those objects must
			// exist in the scene.
			for (int i = 1; i <= stars; i++) {
				Image img = GameObject.Find("spr_win_star_" + i + "_fill").GetComponent<Image>();
				img.color = Color.white;
			}

			// The stored star count only ever rises.
			if (stars > oldStarsCount) {
				modelLevel.UpdateValue(level_name, "stars_count", stars);
			}

			int newRewardCount = 0;

			// Any star count outside 1 to 3 leaves the reward at 0.
			switch (stars) {
			case 1:
				newRewardCount = rewardStars1;
				break;
			case 2:
				newRewardCount = rewardStars1+rewardStars2;
				break;
			case 3:
				newRewardCount = rewardStars1+rewardStars2+rewardStars3;
				break;
			}

			// Only the increase is paid. For example, a stored reward of 3 and a new total of 5
			// grant 2 keys, while a replay with no improvement shows 0.
			int diff = newRewardCount - oldRewardCount;

			if (diff > 0) {
				modelLevel.UpdateValue(level_name, "reward_count", newRewardCount);
				modelGoldkey.ChangeCount(diff);
				// ShowEnd reads these two fields to animate the key panel.
				needUpdateKey = true;
				diffKeysCount = diff;
				txtRewardCount.text = diff.ToString();
			} else {
				txtRewardCount.text = "0";
			}

			// Times are shown only for levels above GetLevelActive that are not a first play.
			// Otherwise the info block is hidden and "-" is logged as the time.
			if (currentLevel > pnlStars.GetLevelActive() && !first_play) {
				string time = objController.TimeFormat(pnlStars.GetTime());
				txtTimeCurrent.text = time;
				txtTimeTarget.text = objController.TimeFormat(pnlStars.GetTargetTime());

				objDialogBack.sizeDelta = new Vector2(objDialogBack.sizeDelta.x, heigthBig);
				eventParams.AddParam("Time", time);
				everyplayMetadata.Add("Time", time);
			} else {
				objInfo.SetActive(false);
				objDialogBack.sizeDelta = new Vector2(objDialogBack.sizeDelta.x, heigthSmall);
				eventParams.AddParam("Time", "-");
				everyplayMetadata.Add("Time", "-");
			}

			pnlStars.SetTimerActive(false);

			DevToDev.Analytics.CustomEvent(analitics_event_name, eventParams);

			// Recording stops half a second later in StopReplay, which also attaches the metadata
			// gathered above.
			Invoke("StopReplay", 0.5f);
			SaveDataNextLevel();
			modelAds.ShowBanner();
			modelAds.SetGamePlay(false);
			mainAnimator.SetBool("show", true);

			soundTheme.Stop();
			soundWin.Play();

			isShown = true;
		}
	}

	/// <summary>
	/// Finishing step after Show: it uses the flags Show set to animate the gold key count and, in
	/// the level 7 first-play case, to point the tutorial at the star frame.
	/// </summary>
	public void ShowEnd() {
		if (needUpdateKey) {
			pnlGoldKey.UpdateCountAnimated(diffKeysCount, null);
		}
		if (needShowTutorial) {
			RectTransform obj = GameObject.Find("obj_win star_frame_tutorial").GetComponent<RectTransform>();
			dlgTutorial.Show("repassing_level", new Vector2(0, -100), new Vector2(600, 255), new Vector2(obj.position.x,obj.position.y), new Vector2(obj.sizeDelta.x,obj.sizeDelta.y));
		}
	}

	private void Activate(bool active) {
		objActive.SetActive(active);
		isShown = active;
	}

	/// <summary>
	/// Both navigation buttons request an interstitial ad before the controller loads the next
	/// scene.
	/// </summary>
	public void GoNextLevel() {
		modelAds.ShowInterstitial();
		objController.LoadNextLevel();
	}

	public void GoRetry() {
		modelAds.ShowInterstitial();
		objController.RestartLevel();
	}

	/// <summary>
	/// Uses the global selected level, not the field read in Start. The stored max level is only
	/// raised, and only while the next level is at most 61.
	/// </summary>
	public void SaveDataNextLevel() {
		int currentLevel = objGlobal.selectLevel;
		int nextLevel = currentLevel + 1;

		if (nextLevel <= 61) {
			int maxLevel = objController.GetPlayerMaxLevel();
			if (nextLevel > maxLevel) {
				modelLevel.UpdateValue("player_info", "max_level", nextLevel);
				objGlobal.unlockLevel = nextLevel;
			}
		}
	}

	public void WatchReplay() {
		// If EditVideo returns false, an info message saying the replay is not ready is shown
		// instead.
		if (!modelEveryplay.EditVideo()) {
			dlgInfo.Show("str_info_everyplay_not_ready");
		}
	}

	/// <summary>
	/// Called by name from Show. It can add State because Show cleared the dictionary first.
	/// </summary>
	private void StopReplay() {
		modelEveryplay.TryRecordStop();
		everyplayMetadata.Add("State", analitics_event_name);
		modelEveryplay.SetMetaData(everyplayMetadata);
	}

	public void ShowDialogAuth() {
		dlgAuthentication.Show();
	}

	/// <summary>
	/// Builds the message from the metadata Show stored, e.g. "Win level 7, stars: 3, time: -",
	/// then hides the button so it can be pressed only once.
	/// </summary>
	public void SendPostVK() {
		if (modelConnection.IsNetworkAvailable()) {
			string level_number = "-";
			string stars_count = "-";
			string time = "-";

			object value;
			everyplayMetadata.TryGetValue("Level", out value);
			level_number = value.ToString();
			everyplayMetadata.TryGetValue("Stars", out value);
			stars_count = value.ToString();
			everyplayMetadata.TryGetValue("Time", out value);
			time = value.ToString();

			string message =  analitics_event_name + " level " + level_number + ", stars: " + stars_count + ", time: " + time;
			vkHandler.VkShare(message);
			btnShareVK.SetActive(false);
		} else {
			dlgInfo.Show("str_info_vk_error");
		}
	}

	/// <summary>
	/// Posts the same message as SendPostVK with the application's product name as the title;
	/// offline it shows the same info key.
	/// </summary>
	public void SendPostFB() {
		if (modelConnection.IsNetworkAvailable()) {
			string level_number = "-";
			string stars_count = "-";
			string time = "-";

			object value;
			everyplayMetadata.TryGetValue("Level", out value);
			level_number = value.ToString();
			everyplayMetadata.TryGetValue("Stars", out value);
			stars_count = value.ToString();
			everyplayMetadata.TryGetValue("Time", out value);
			time = value.ToString();

			string message =  analitics_event_name + " level " + level_number + ", stars: " + stars_count + ", time: " + time;
			fbHandler.SharePost(Application.productName, message);
			btnShareFB.SetActive(false);
		} else {
			dlgInfo.Show("str_info_vk_error");
		}
	}
}
