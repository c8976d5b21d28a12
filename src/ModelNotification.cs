/*
 * Schedules a local notification after the given number of seconds, titled with the product name,
 * using the text looked up by id.
 */
using MainXml;
using UnityEngine;

public class ModelNotification : MonoBehaviour {

	private GameXmlParser texts;

	void Start () {
		texts = GameObject.Find ("obj_common").GetComponent<GameXmlParser> ();
	}

	public void Send (string id, int seconds)
	{
		string text = texts.GetRowText (id);

		LocalNotification.SendNotification (1, seconds, Application.productName, text);
	}
}
