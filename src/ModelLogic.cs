/*
 * Reads numeric tuning values from level data. Start takes the parser from the menu or the game
 * controller depending on the active scene, so it must run before either GetParameter overload.
 * Both overloads look up the "strings"/"logic" entry for a category and variable, and their result
 * says whether it exists.
 */
using MainXml;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ModelLogic : MonoBehaviour {

	private LevelXmlParser levelData;

	private string typeFile = "strings";
	private string nameFile = "logic";

	void Start () {
		if (SceneManager.GetActiveScene().name == "menu") {
			levelData = GameObject.Find ("obj_common").GetComponent<Menu> ().levelData;
		} else {
			levelData = GameObject.Find ("obj_common").GetComponent<GameController> ().levelData;
		}
	}

	public bool GetParameter(string category_name, string variable, out int value)
	{
		string parStr = levelData.GetValue (typeFile, nameFile, category_name, variable);
		// A missing entry comes back empty. Value is then set to 0, which overwrites whatever the
		// caller's variable held.
		if (parStr != string.Empty) {
			value = int.Parse (parStr);
			return true;
		} else {
			value = 0;
			return false;
		}
	}

	public bool GetParameter(string category_name, string variable, out float value)
	{
		string parStr = levelData.GetValue (typeFile, nameFile, category_name, variable);
		if (parStr != string.Empty) {
			// The file is read with the invariant culture, whatever the device's locale.
			value = float.Parse (parStr, System.Globalization.CultureInfo.InvariantCulture);
			return true;
		} else {
			value = 0.0f;
			return false;
		}
	}

}
