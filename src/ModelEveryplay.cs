using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Wraps Everyplay gameplay recording. It only starts or stops when the settings entry named by
/// recordName is on.
/// </summary>
public class ModelEveryplay : MonoBehaviour {
	
	private ModelSettings modelSettings;
	private string categoryName;
	/// <summary>
	/// Tracks this wrapper's own start/stop. It is not reset when Everyplay ends a recording
	/// itself.
	/// </summary>
	private bool isRec = false;
	
	public void DebugLog (string message) {
	}

	void Start () {
		modelSettings = GameObject.Find ("model_settings").GetComponent<ModelSettings>();
		categoryName = modelSettings.recordName;
		// Recording is capped at 7 minutes.
		Everyplay.SetMaxRecordingMinutesLength(7);
		this.DebugLog("model Start");
	}
	
	public bool TryRecordStart () {
		//запуск при включенной настройке(modelSettings) и перед отправкой видео или другим окном сисемного вызова Android системы
		if (this.IsEnabled() && !isRec) {
			Everyplay.StartRecording();
			isRec = true;
			this.DebugLog("Start support = " + Everyplay.IsSupported() + "  rec support = " + Everyplay.IsRecordingSupported()) ;
			return true;
			
		}
		return false;
	}
	
	public void TryRecordStop () {
		//остановка записи при окончании сессии и переходе в главное меню
		if (this.IsEnabled() && isRec) {
			Everyplay.StopRecording();
			isRec = false;
			this.DebugLog("Stop")  ;
		}
	}
	//остановка при переходе в фон
	public void TryRecordPause (bool pauseStatus) {
		// Pause and resume skip the IsEnabled check, so a recording already running follows
		// background changes even if the setting was turned off.
		if (pauseStatus) {
			if (isRec && Everyplay.IsRecording()) {
				Everyplay.PauseRecording();
				this.DebugLog("  Pause Recording");
			}
		} else {
			if (isRec && Everyplay.IsPaused()) {
				Everyplay.ResumeRecording();
				this.DebugLog("Resume Recording");
			}
		}
	}
	
	public void OpenEveryplay () {
		Everyplay.Show();
		this.DebugLog("Open Everyplay");
	}
	
	public bool EditVideo () {
		// This checks only whether recording is supported, not whether a last recording exists.
		if (Everyplay.IsRecordingSupported()) {
			Everyplay.PlayLastRecording();
			this.DebugLog("Edit Video");
			return true;
		}
		this.DebugLog("Not Ready");
		return false;
	}
	
	public void SetMetaData(Dictionary<string, object> parameters) {
		Everyplay.SetMetadata(parameters);
	}
	
	private void OnApplicationPause(bool pauseStatus) {
		TryRecordPause(pauseStatus);
	}
	
	//проверка ON запись игры, просмотр видео и системные вызовы Android системы
	public bool IsEnabled () {
		return modelSettings.IsOn(categoryName);
	}
}
