/*
 * Runs a 12-hour cooldown for a free reward, switching between the available and unavailable
 * objects. The start second and remaining counter are saved under "bonus". Start recomputes what
 * is left from the wall clock, and FixedUpdate counts it down and shows it. FreeRewardRestart
 * starts a new cycle and schedules a notification for when it ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelBonus : MonoBehaviour {

	public GameObject objActive;
	public GameObject objNotActive;

	public Text txtTimer;

	private bool freeRewardTimerWork = false;
	private float freeRewardTime;
	private ModelLevel modelLevel;
	private ModelNotification modelNotification;

	void Start () {
		modelLevel = GameObject.Find ("model_level").GetComponent<ModelLevel> ();
		modelNotification = GameObject.Find ("model_notification").GetComponent<ModelNotification>();

		double timeSave = modelLevel.GetValue ("bonus", "second", 0.0, false);
		double counterSave = modelLevel.GetValue ("bonus", "counter", 0.0, false);
		double timeNow = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
		// The remaining time is the saved counter minus the seconds elapsed since the save. For
		// example, a counter of 43200 saved 1000 s ago leaves 42200.
		double timeDiff = counterSave - (timeNow - timeSave);
		if (timeDiff > 0) {
			FreeRewarSetAvailable (false);
			// Resaving from now keeps the next Start's computation consistent with this point.
			FreeRewardUpdateSaves (timeNow, timeDiff);
			freeRewardTime = (float)timeDiff;
			freeRewardTimerWork = true;
		} else {
			FreeRewarSetAvailable (true);
		}
	}

	void FixedUpdate ()
	{
		if (freeRewardTimerWork) {
			freeRewardTime -= Time.deltaTime;
			int roundTime = Mathf.FloorToInt(freeRewardTime);
			// FloorToInt never exceeds the time, so the label refreshes only when the fractional
			// part is under 0.1 s.
			if (System.Math.Abs (roundTime - freeRewardTime) < 0.1f) {
				SetTextCounter (freeRewardTime);
			}
			if (freeRewardTime <= 0) {
				freeRewardTime = 0;
				freeRewardTimerWork = false;
				FreeRewarSetAvailable (true);
			}
		}
	}

	private void FreeRewarSetAvailable (bool available)
	{
		objActive.SetActive(available);
		objNotActive.SetActive (!available);
	}

	private double FreeRewardGetCounterTime ()
	{
		return (new TimeSpan (12, 0, 0)).TotalSeconds;
	}

	public void FreeRewardRestart ()
	{
		DateTime timeNow = DateTime.Now;
		double timeSec = timeNow.Ticks / TimeSpan.TicksPerSecond;
		double counterTime = FreeRewardGetCounterTime();

		FreeRewardUpdateSaves (timeSec, counterTime);

		SetTextCounter((float)counterTime);
		FreeRewarSetAvailable(false);
		freeRewardTime = (float)counterTime;
		freeRewardTimerWork = true;

		modelNotification.Send ("str_notification_daily_bonus", (int)counterTime);
	}

	public void SetTextCounter (float seconds)
	{
		DateTime res = new DateTime ((long)seconds * TimeSpan.TicksPerSecond);
		// The seconds become ticks so Hour, Minute and Second format the countdown without
		// zero-padding; 3725 s shows 1:2:5.
		txtTimer.text = res.Hour + ":" + res.Minute + ":" + res.Second;
	}

	private void FreeRewardUpdateSaves (double second, double counter)
	{
		modelLevel.UpdateValue ("bonus", "second", second.ToString());
		modelLevel.UpdateValue ("bonus", "counter", counter.ToString());
	}
}
