/*
 * Shows a level timer with three fill bars, plus star objects that disappear as time passes
 * per-level thresholds read from the logic parameters. The panel works only after level 6 and not
 * on a level's first play; otherwise it hides its active object and stops the timer. Update
 * accumulates time and redraws near whole seconds. GetPlayerStarsCount grades the last whole
 * second recorded.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelStars : MonoBehaviour {

	public Image barFill1;
	public Image barFill2;
	public Image barFill3;

	public GameObject objStar1;
	public GameObject objStar2;
	public GameObject objStar3;

	public Text timerValue;

	private GameObject objActive;
	private GameController objController;
	private ModelLevel modelLevel;
	private ModelLogic modelLogic;
	private int currentLevel;
	private float currentTime;
	private int currentRoundTime;
	private bool isTimerWork = true;
	
	/// <summary>
	/// These defaults hold until SetDefault reads the level's values; a missing parameter sets its
	/// threshold to 0.
	/// </summary>
	private float timeStars3 = 1.00f;
	private float timeStars2 = 2.00f;
	private float timeStars1 = 3.00f;

	private int levelActive = 6;

	// Use this for initialization
	void Start () {
		objController = GameObject.Find ("obj_common").GetComponent<GameController>();
		modelLevel = GameObject.Find ("model_level").GetComponent<ModelLevel> ();
		modelLogic = GameObject.Find ("model_logic").GetComponent<ModelLogic> ();
		currentLevel = objController.currentLevel;
		objActive = GameObject.Find (gameObject.name + "_active");

		if (CheckActivePanel ()) {
			SetDefault ();
		}
	}

	void Update ()
	{
		TimerTick ();
	}

	public void SetTimerActive (bool active)
	{
		isTimerWork = active;
	}

	public int GetLevelActive ()
	{
		return levelActive;
	}

	public int GetTime ()
	{
		return currentRoundTime;
	}

	public int GetTargetTime ()
	{
		return Mathf.RoundToInt (timeStars3);
	}

	public int GetPlayerStarsCount ()
	{
		// With thresholds 20/40/60, 20 s gives 3 stars, 35 s gives 2, and anything over 40 s gives
		// 1.
		if (currentRoundTime <= timeStars3) {
			return 3;
		}
		if (currentRoundTime <= timeStars2) {
			return 2;
		}
		return 1;
	}

	private bool CheckActivePanel ()
	{
		string currentLevelKey = "level" + currentLevel;
		bool firstPlay = modelLevel.GetValue (currentLevelKey, "first_play", true);
		if (currentLevel <= levelActive || firstPlay) {
			SetTimerActive (false);
			objActive.SetActive (false);
			return false;
		}
		return true;
	}

	private void SetDefault ()
	{
		string currentLevelKey = "level" + currentLevel;
		modelLogic.GetParameter (currentLevelKey, "time_stars_3", out timeStars3);
		modelLogic.GetParameter (currentLevelKey, "time_stars_2", out timeStars2);
		modelLogic.GetParameter (currentLevelKey, "time_stars_1", out timeStars1);

		barFill1.fillAmount = 0.0f;
		barFill2.fillAmount = 0.0f;
		barFill3.fillAmount = 0.0f;
		
		timerValue.text = objController.TimeFormat (0);
	}

	private void TimerTick ()
	{
		if (currentLevel <= levelActive) {
			return;
		}
		if (isTimerWork) {
			int roundTime = Mathf.RoundToInt(currentTime);
			// A redraw happens only in frames within 0.04 s of a whole second, so a frame longer
			// than 0.08 s can pass a second without redrawing it.
			if (Mathf.Abs (currentTime - roundTime) < 0.04) {
				UpdateTime();
				currentRoundTime = roundTime;
			}
		
			currentTime += Time.deltaTime;
		}
	}

	private void UpdateTime ()
	{
		int roundTime = Mathf.RoundToInt (currentTime);

		// Each bar fills across its own interval. At 30 s with thresholds 20/40/60, bar 1 is full,
		// bar 2 is (30-20)/(40-20) = 0.5 and bar 3 is empty.
		if (currentTime <= timeStars3) {
			barFill1.fillAmount = currentTime / timeStars3;
			barFill2.fillAmount = 0.0f;
			barFill3.fillAmount = 0.0f;
		} else if (currentTime <= timeStars2) {
			barFill1.fillAmount = 1.0f;
			barFill2.fillAmount = (currentTime-timeStars3)/(timeStars2-timeStars3);
			barFill3.fillAmount = 0.0f;
		} else if (currentTime <= timeStars1) {
			barFill1.fillAmount = 1.0f;
			barFill2.fillAmount = 1.0f;
			barFill3.fillAmount = (currentTime-timeStars2)/(timeStars1-timeStars2);
		} else if (currentTime > timeStars1) {
			barFill1.fillAmount = 1.0f;
			barFill2.fillAmount = 1.0f;
			barFill3.fillAmount = 1.0f;
		}
		// Stars are only hidden here, never shown again, once the rounded time passes their
		// threshold.
		if (roundTime > timeStars3) {
			objStar3.SetActive (false);
		}
		if (roundTime > timeStars2) {
			objStar2.SetActive (false);
		}
		timerValue.text = objController.TimeFormat (roundTime);
	}
}
