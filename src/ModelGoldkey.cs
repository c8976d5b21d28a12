/*
 * Stores the player's gold key count as a string in the player_info entry of saves/config. It uses
 * the level data of the Menu or the GameController on obj_common, depending on the scene. GetCount
 * treats an empty value as 0. ChangeCount adds a delta (3 and -1 saves "2") and returns the new
 * total.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ModelGoldkey : MonoBehaviour {
	
	private MainXml.LevelXmlParser levelData;
	
	void Start () {
		if (SceneManager.GetActiveScene().name == "menu") {
			levelData = GameObject.Find("obj_common").GetComponent<Menu>().levelData;
		} else {
			levelData = GameObject.Find("obj_common").GetComponent<GameController>().levelData;
		}
	}
	
	public int ChangeCount (int count) {
		int currValue = GetCount ();
		currValue += count;
		levelData.UpdateData( "saves", "config", "player_info", "goldkey_count", currValue.ToString ());
		return currValue;
	}
	
	public int GetCount () {
		string _outString = levelData.GetValue("saves", "config", "player_info", "goldkey_count");
		int value = 0;
		if (_outString != string.Empty)
			value = int.Parse(_outString);
		return value;
	}
}
