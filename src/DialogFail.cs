/*
 * Drives the level-failure flow in two stages: a continue panel that offers a respawn for gold
 * keys or for a rewarded ad, and then the fail window with menu, retry and a free-reward box.
 * ShowContinue pauses the stars timer, recording and theme music and shows a banner. RespawnPlayer
 * or HideContinue then animates the panel out, and HideContinueEnd either resumes play after a
 * respawn or falls through to Show. Both stages borrow the gold-key panel by moving it under this
 * dialog and keep its former parent in ParentPnlGoldKey. needResume is the flag shared between the
 * respawn path and HideContinueEnd.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogFail : MonoBehaviour {
	GameObject        objActive;		//this dialog window
	Animator          mainAnimator;

	GameObject        objGoldKey; //pnl_goldkey
	PanelGoldkey      pnlGoldKey; 
	PanelStars        pnlStars;

	GameController    objController;
	ModelLogic        modelLogic;
	ModelGoldkey      modelGoldkey;
	ModelNotification modelNotification;
	ModelEveryplay    modelEveryplay;
	RewardsAds        modelAds;
	DialogDeficit     dlgDeficit;
	/// <summary>
	/// Parent the gold-key panel had before one of the two stages borrowed it; HideContinueEnd puts
	/// the panel back there.
	/// </summary>
	Transform         ParentPnlGoldKey;

	int currentLevel;

	bool isShown;
	bool needResume;    //sign to continue game play

	//Continue
	GameObject objActiveCont;
	bool isShownCont;

	AudioSource soundTheme;
	AudioSource soundFail;

	public void DebugLog(string message) {
	}
	void Start () {
		mainAnimator = gameObject.GetComponent<Animator> ();

		objGoldKey = GameObject.Find("int_panel_goldkey");
		pnlGoldKey = GameObject.Find ("int_panel_goldkey").GetComponent<PanelGoldkey> ();
		pnlStars   = GameObject.Find ("int_panel_stars").GetComponent<PanelStars> ();

		objController    = GameObject.Find ("obj_common").GetComponent<GameController> ();
		modelLogic       = GameObject.Find ("model_logic").GetComponent<ModelLogic> ();
		modelGoldkey     = GameObject.Find ("model_goldkey").GetComponent<ModelGoldkey> ();
		modelNotification= GameObject.Find ("model_notification").GetComponent<ModelNotification> ();
		modelEveryplay   = GameObject.Find ("model_everyplay").GetComponent<ModelEveryplay> ();
		modelAds         = GameObject.Find ("model_ads").GetComponent<RewardsAds> ();
		dlgDeficit       = GameObject.Find ("dlg_deficit").GetComponent<DialogDeficit> ();

		soundTheme = GameObject.Find ("aud_level_theme").GetComponent<AudioSource> ();
		soundFail  = GameObject.Find ("aud_level_fail").GetComponent<AudioSource> ();

		// The level number is read once here and later sent with the analytics event in
		// ShowContinue.
		currentLevel = objController.currentLevel;

		// Init runs after modelLogic is set, because it reads the prices from it.
		Init ();

		transform.GetComponent<RectTransform> ().localPosition = new Vector2 (transform.GetComponent<RectTransform> ().localPosition.x, 0);

		//Dialog
		objActive = GameObject.Find (gameObject.name+"_active");

		//Dialog Continue
		objActiveCont = GameObject.Find (gameObject.name+"_continue_active");

		// Deactivation comes last because GameObject.Find returns only active objects, so every
		// lookup above, including those in Init and the _active children, has to happen while they
		// are still active.
		Activate (false);
		ActivateCont (false);
	}

	/// <summary>
	/// Keys charged per respawn, read from the common parameters in Init and also written onto the
	/// continue button.
	/// </summary>
	int respawnPriceCount;
	/// <summary>
	/// Amount granted by one free reward, shown in the reward-get text and passed to the ad call in
	/// Earn.
	/// </summary>
	int oneEarnCount;
	//Initialization additional variables
	void Init() {
		objEarn          = GameObject.Find ("obj_fail_earn");
		objRewardTime    = GameObject.Find ("obj_fail_reward_time");
        objRewardGet = GameObject.Find("obj_fail_get");
        txtRewardTime    = GameObject.Find ("txt_fail_reward_time").GetComponent<Text>();
        txtGetCount = GameObject.Find("txt_fail_get_count").GetComponent<Text>();

		txtRespawnCount       = GameObject.Find ("txt_fail_continue_key_count").GetComponent<Text>();
        btnEarn = GameObject.Find("btn_fail_earn");

        modelLogic.GetParameter("common","respawn_price",out respawnPriceCount);
        modelLogic.GetParameter("common","one_earn_count",out oneEarnCount);

        //button
        txtRespawnCount.text = respawnPriceCount.ToString();
    }
    #region Actions
    //Actions
    GameObject objEarn;
    
    GameObject objRewardTime;
    GameObject objRewardGet;
    GameObject objPlayerActiveCol;

    Text txtRewardTime;
    Text txtRespawnCount;
    Text txtGetCount;

    GameObject btnEarn;

    /// <summary>
    /// Name of the analytics custom event sent each time the continue panel opens.
    /// </summary>
    string analitics_event_name = "Fail";
    public void Show() {
		if (!isShown) {
			DebugLog ("Show");
			Activate (true);

            // The parent saved here is the panel's own one, because HideContinueEnd returns the
            // panel there before it calls Show.
            ParentPnlGoldKey = objGoldKey.transform.parent;
		    objGoldKey.transform.SetParent(gameObject.transform,false);

            //rewatd time
            UpdateRewardTimer();
            // All three reward views are hidden first, so exactly one of the earn button or the
            // recharge timer is left visible.
            objRewardTime.SetActive(false);
            objEarn.SetActive(false);
            objRewardGet.SetActive(false);
            if (objController.FreeRewardGetAvailable())
                objEarn.SetActive(true);
            else
                objRewardTime.SetActive(true);
     
           mainAnimator.SetBool ("show", true);
		}
	}
	public void ShowEnd() {
	}
	public void Hide() {
    }
    
	public void HideEnd() {
    }


    public void ShowContinue() {
        // The guard makes repeated calls do nothing while the panel is open, so the event is sent
        // and the sounds are switched once per failure.
        if (!isShownCont)
        {
		    DebugLog ("ShowContinue");
		    ActivateCont (true);
		    mainAnimator.SetBool ("show_continue", true);

            ParentPnlGoldKey = objGoldKey.transform.parent;
		    objGoldKey.transform.SetParent(gameObject.transform,false);

            var properties = new DevToDev.CustomEventParams();
            properties.AddParam("Level", currentLevel);
            DevToDev.Analytics.CustomEvent(analitics_event_name, properties);

            pnlStars.SetTimerActive (false);

		    modelEveryplay.TryRecordPause (true);

		    // The collider of the current player shape is looked up now and kept for
		    // RespawnPlayer; it is null if none of the names is found.
		    objPlayerActiveCol = GetPlayerCol();
		    soundTheme.Pause();
		    soundFail.Play();
		    // Cleared so that closing the panel without a respawn leads HideContinueEnd on to the
		    // fail window.
		    needResume = false;
            
            modelAds.ShowBanner();
            modelAds.SetGamePlay(false);
            
        }
	}
	public void ShowContinueEnd() {
		DebugLog ("ShowContinueEnd");
	}
	public void HideContinue() {
		DebugLog ("HideContinue");
		mainAnimator.SetBool ("show_continue", false);
	}
	/// <summary>
	/// Ends the continue stage: returns the gold-key panel, then resumes recording and ad gameplay
	/// and hides the banner if RespawnPlayer ran, or otherwise opens the fail window through Show.
	/// </summary>
	public void HideContinueEnd() {
		DebugLog ("HideContinueEnd");
		ActivateCont (false);
        
        objGoldKey.transform.SetParent(ParentPnlGoldKey,false);

        if (needResume) {
            modelEveryplay.TryRecordPause(false);
            modelAds.SetGamePlay(true);
            modelAds.HideBanner();
        }
        else {
			Show();
		}
	}


	public void TryContinueKey() {
		DebugLog ("TryContinue Key");
		int count = modelGoldkey.GetCount();

		// Example: with a price of 3 and 5 keys, 3 are taken and the panel shows the returned
		// count; with 1 key the deficit dialog opens asking for 2, with no callback.
		if ( count >= respawnPriceCount) {
			count = modelGoldkey.ChangeCount(-respawnPriceCount);
			pnlGoldKey.UpdateCount (count);
            RespawnPlayer();
        }
		else {
            int deficit = respawnPriceCount - count;
            dlgDeficit.Show(deficit, null);
		}
	}   

    public void TryContinueEarn()
    {
        DebugLog("TryContinue Earn");
        // RespawnPlayer is handed over as the completion callback, so the respawn happens only
        // when the ad call invokes it.
        modelAds.Earn(0,null,RespawnPlayer);
    }

    //action
    public void RespawnPlayer() { 	//Continue
		// The player train is switched off while ContinueLevel runs on the stored collider and is
		// switched back on afterwards.
		objController.SetActivePlayerTrain (false);
        objPlayerActiveCol.GetComponent<PlayerCollision>().ContinueLevel();
        objController.SetActivePlayerTrain (true);

        // Tells HideContinueEnd to resume play instead of opening the fail window.
        needResume = true;

		pnlStars.SetTimerActive (true);

		// Starts the exit animation; the resume steps that follow are in HideContinueEnd.
		HideContinue ();

		soundTheme.UnPause ();
		soundFail.Stop ();
    }
    void ActivateCont(bool active)
    {
	    objActiveCont.SetActive (active);
	    isShownCont		= active;
    }

    /// <summary>
    /// Takes the free reward, swaps the earn button for the reward-get view showing oneEarnCount,
    /// then asks the ad model to grant that amount with EarnEnd as its callback.
    /// </summary>
    public void Earn()
    {
        UpdateRewardTimer();
        objController.FreeRewardTake(0, null);

        btnEarn.SetActive(false);
        objRewardGet.SetActive(true);
        txtGetCount.text = oneEarnCount.ToString();

        modelAds.Earn(oneEarnCount,null,EarnEnd);
    }

    public void EarnEnd()
    {
        // Passing 0 shows the minutes without the extra one that the default delta adds. The
        // returned remaining time is truncated by the int cast and sent with the notification key.
        float timeToRecharge = UpdateRewardTimer(0);
        modelNotification.Send("str_notification_get_free_reward", (int)timeToRecharge);
    }

    public void GoMenu() {
        modelAds.ShowInterstitial();
        objController.LoadMenu(false);
    }
    public void GoRetry() {
        modelAds.ShowInterstitial();
        objController.RestartLevel ();
    }
	
	void Activate(bool active) {
		objActive.SetActive (active);
		isShown		= active;
	}

    #endregion

    #region Extra actions
    //Обновить таймер перезарядки коробки с наградой
    float UpdateRewardTimer(int delta = 1)
    {
        // delta is added to the minute figure: Show and Earn use the default of 1, and EarnEnd
        // passes 0. The method returns the raw value from FreeRewardGetTime.
        float timeToRecharge = objController.FreeRewardGetTime();

        DateTime dt = new DateTime((long)timeToRecharge);
        dt = dt.AddSeconds(timeToRecharge);

        txtRewardTime.text = dt.Hour + "h " + (dt.Minute+delta) + "m";

        return timeToRecharge;
    }

    /// <summary>
    /// Tries five collider names in order and returns the first one found, or null when none is
    /// present in the scene.
    /// </summary>
    GameObject GetPlayerCol() {
	    GameObject objCurrent = GameObject.Find ("player_collider_head");

	    if (objCurrent == null)
		    objCurrent = GameObject.Find ("player_collider_head_body");
	    if (objCurrent == null)
		    objCurrent = GameObject.Find ("player_collider_head_body_hand");
	    if (objCurrent == null)
		    objCurrent = GameObject.Find ("player_collider_head_body_foot");
	    if (objCurrent == null)
		    objCurrent = GameObject.Find ("player_collider_head_body_hand_foot");

	    return objCurrent;
    }
    
    /// <summary>
    /// Reports only the fail window; the continue panel's state is kept in isShownCont.
    /// </summary>
    public bool isActive() {
        return isShown;
    }
    #endregion
}
