/*
 * Gives typed access to entries of the saves/config file through the level data owned by the Menu
 * in the menu scene and by GameController elsewhere. Each getter returns its default when the
 * stored string is empty and otherwise parses it; each setter stores the value's ToString. The
 * reference is taken in Awake, so it is set before Start runs on components in the loaded scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ModelLevel : MonoBehaviour {

	private MainXml.LevelXmlParser levelData;
	private string typeFile = "saves";
	private string nameFile = "config";
	
	void Awake () {
		if (SceneManager.GetActiveScene().name == "menu") {
			levelData = GameObject.Find("obj_common").GetComponent<Menu>().levelData;
		} else {
			levelData = GameObject.Find("obj_common").GetComponent<GameController>().levelData;
		}
	}
	
	public bool GetValue (string level_name, string variable, bool default_value) {
		string _outString = levelData.GetValue(typeFile, nameFile, level_name, variable);
		bool value = default_value;
		// bool.Parse accepts the "True"/"False" text that the bool UpdateValue writes.
		if (_outString != string.Empty) value = bool.Parse(_outString); 

		return value;
	}
	public int GetValue (string level_name, string variable, int default_value) {
		string _outString = levelData.GetValue(typeFile, nameFile, level_name, variable);
		int value = default_value;
		if (_outString != string.Empty) value = int.Parse(_outString);
		
		return value;
	}
	public float GetValue (string level_name, string variable, float default_value) {
		string _outString = levelData.GetValue(typeFile, nameFile, level_name, variable);
		float value = default_value;
		if (_outString != string.Empty) value = float.Parse(_outString);
		
		return value;
	}
	//перегрузка чтоб под разными именеами вызывалось
	public double GetValue (string level_name, string variable, double default_value, bool is_double) {
		string _outString = levelData.GetValue(typeFile, nameFile, level_name, variable);
		double value = default_value;
		if (_outString != string.Empty) value = double.Parse(_outString);
		
		return value;
	}
	public string GetValue (string level_name, string variable, string default_value) {
		string _outString = levelData.GetValue(typeFile, nameFile, level_name, variable);
		if (_outString == string.Empty) _outString = default_value;
		
		return _outString;
	}
	
	//здесь вообще неважно, что в нем, главное бы сохранить значения из виртуального дока в реальный
	public void UpdateValue (string level_name, string variable, bool value) {
		levelData.UpdateData(typeFile, nameFile, level_name, variable, value.ToString());
	}
	public void UpdateValue (string level_name, string variable, int value) {
		levelData.UpdateData(typeFile, nameFile, level_name, variable, value.ToString());
	}
	public void UpdateValue (string level_name, string variable, float value) {
		levelData.UpdateData(typeFile, nameFile, level_name, variable, value.ToString());
	}
	public void UpdateValue (string level_name, string variable, string value) {
		levelData.UpdateData(typeFile, nameFile, level_name, variable, value);
	}
}
