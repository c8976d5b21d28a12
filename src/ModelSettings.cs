/*
 * Keeps the on/off state of music, sound and recording, loads it from the level store in Start and
 * applies it at once. Change mutes or unmutes every AudioSource under obj_sounds whose tag equals
 * the category name. It then writes the new state back under "settings".
 */
using UnityEngine;

public class ModelSettings : MonoBehaviour {

	private ModelLevel modelLevel;

	public string recordName = "recording";
	public string musikName = "musik";
	public string soundName = "sound";

	private GameObject allSounds;

	private bool musikOn = true;
	private bool soundOn = true;
	private bool recordOn = true;

	void Start () {
		modelLevel = GameObject.Find ("model_level").GetComponent<ModelLevel>();
		allSounds = GameObject.Find("obj_sounds");

		UpdateOn ();

		Change (musikName, musikOn);
		Change (soundName, soundOn);
		Change (recordName, recordOn);
	}

	public void Change (string category, bool is_on)
	{
		// Only music and sound map to audio tags; recording changes just the flag and the saved
		// value.
		if (category == musikName || category == soundName) {
			AudioSource[] allSoundScr = allSounds.GetComponentsInChildren<AudioSource> ();
			foreach (AudioSource soundItem in allSoundScr) {
				if (soundItem.gameObject.tag == category) {
					soundItem.mute = !is_on;
				}
			}
		}
		if (category == musikName) {
			musikOn = is_on;
		} else if (category == soundName) {
			soundOn = is_on;
		} else if (category == recordName) {
			recordOn = is_on;
		}
		modelLevel.UpdateValue ("settings", category, is_on);
	}

	public bool IsOn (string category)
	{
		if (category == musikName) {
			return musikOn;
		}
		if (category == soundName) {
			return soundOn;
		}
		if (category == recordName) {
			return recordOn;
		}
		// Unknown categories read as off.
		return false;
	}

	/// <summary>
	/// Each setting defaults to on when nothing is saved.
	/// </summary>
	private void UpdateOn ()
	{
		// Get values on off
		musikOn = modelLevel.GetValue ("settings", musikName, true);
		soundOn = modelLevel.GetValue ("settings", soundName, true);
		recordOn = modelLevel.GetValue ("settings", recordName, true);
	}
}
