/*
 * Opens the store listing page and records a custom analytics event.
 */
using UnityEngine;
using DevToDev;

public class PanelMoreGames : MonoBehaviour {
	
	public void GoMoreGames() {
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Sample%20Studio");
		Analytics.CustomEvent("Go to 'More games'");
	}
}
