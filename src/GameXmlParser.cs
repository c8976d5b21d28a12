using UnityEngine;
using UnityEngine.UI;
using MainXml;

/// <summary>
/// The game's texts by id, from the "texts" document in StreamingAssets.
/// </summary>
public class GameXmlParser : MonoBehaviour {

	private LevelXmlParser levelData = new LevelXmlParser ();
	private string typeFile = "strings";
	private string nameFile = "texts";
	private string language = "english";

	/// <summary>
	/// string.Empty for an id the document lacks.
	/// </summary>
	public string GetRowText (string id) {
		return levelData.GetValue (typeFile, nameFile, language, id);
	}

	/// <summary>
	/// Replaces the id that the object's Text holds with its text.
	/// </summary>
	public void UpdateText (GameObject obj) {
		Text txt = obj.GetComponent<Text> ();
		txt.text = GetRowText (txt.text);
	}
}
