/*
 * Handles the player's triggers and collisions: Die and DieOnlyPlayer zones, the level exit, gold
 * keys, respawn places, Viscous zones, Scatter zones and items within reach. Items in reach and a
 * count of NotDispersal zones are kept in static state that other code reads. A hard landing,
 * judged by the vertical speed stored in LateUpdate, calls MeetHazard unless the player is inside
 * a NotDispersal zone. MeetDeath freezes the player and disables its parts; ContinueLevel brings
 * them back at the newest respawn place.
 */
using System.Collections.Generic;
using UnityEngine;

public struct ItemsCollision
{
	public string Name;
	public string Tag;
}

public class PlayerCollision : MonoBehaviour {

	public GameObject objPlayer;

	public GameObject PrfFxPortalWin;
	public GameObject PrfFxGetkey;
	public GameObject PrfFxRespown;

	private GameController gameController;
	private PlayerController playerController;
	private DialogWin dlgWin;
	private DialogFail dlgFail;
	private PanelHint pnlHint;

	private GameObject objPlayerCenter;
	private GameObject objPlayerAllColliders;
	private GameObject objPlayerAllCheckGround;

	/// <summary>
	/// These lists and the counter are static, so they outlive scene reloads and are shared by
	/// every instance. The item list and the counter are cleared through the static methods when a
	/// level restarts; respawn places of an unloaded level are dropped when read.
	/// </summary>
	private static List<ItemsCollision> itemsCollision = new List<ItemsCollision>();

	/// <summary>
	/// Counts the NotDispersal triggers the player is inside: entering adds one, exiting removes
	/// one, and ContinueLevel resets it to 0.
	/// </summary>
	private static int notDispersalCounter = 0;
	private float speedYPlayer;
	/// <summary>
	/// Respawn places are kept newest first, up to this many.
	/// </summary>
	private const int maxCountRespawnPlaces = 10;
	private static List<GameObject> respawnPlaces = new List<GameObject>();

	private void DebugTrace (string message) {
	}

	void Start () {
		gameController = GameObject.Find ("obj_common").GetComponent<GameController>();
		playerController = GameObject.Find ("obj_common").GetComponent<PlayerController>();
		dlgWin = GameObject.Find ("dlg_win").GetComponent<DialogWin>();
		dlgFail = GameObject.Find ("dlg_fail").GetComponent<DialogFail>();
		pnlHint = GameObject.Find ("int_panel_hint").GetComponent<PanelHint>();
		objPlayerCenter = GameObject.Find ("player_center");
		objPlayerAllColliders = GameObject.Find ("player_colliders");
		objPlayerAllCheckGround = GameObject.Find ("player_check_ground");
	}

	void LateUpdate () {
		// OnCollisionEnter2D compares this speed from the last frame, not the velocity left after
		// the physics step's contact response.
		speedYPlayer = objPlayer.GetComponent<Rigidbody2D> ().velocity.y;
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		string tagOther = col.gameObject.tag;
		switch (tagOther) {
		case "NotDispersal":
			notDispersalCounter++;
			DebugTrace ("notDispersalCounter++");
			break;
		case "Die":
			MeetDeath ();
			break;
		case "DieOnlyPlayer":
			MeetDeath ();
			break;
		case "EndLevel":
			GameObject objPortalWin = Instantiate (PrfFxPortalWin, objPlayer.transform.position, objPlayer.transform.rotation);
			Destroy (objPortalWin, 1f);
			dlgWin.Show (0);
			objPlayer.SetActive (false);
			break;
		case "Scatter":
			MeetHazard ();
			// The hint is matched against the scatter trigger's grandparent, which must be the
			// target registered with PanelHint.
			GameObject objScatterPlace = col.gameObject.transform.parent.gameObject;
			objScatterPlace = objScatterPlace.transform.parent.gameObject;
			pnlHint.Done ("HINT_THROW_ITEMS_2", null, objScatterPlace);
			break;
		case "Goldkey":
			gameController.GoldkeyAdd(1, 0f, null);
			// The key's name is saved before the object is destroyed.
			gameController.SaveRemovedElement (col.gameObject.name);
			GameObject objKeyEffect = Instantiate (PrfFxGetkey, col.gameObject.transform.position, col.gameObject.transform.rotation);
			playerController.UpdateActiveGroundObj ();
			Destroy (col.gameObject);
			Destroy (objKeyEffect, 0.5f);
			break;
		case "SpawnPlace":
			RespawnObjAdd (col.gameObject);
			break;
		case "Viscous":
			bool newItemsMeetViscous = gameController.ThrowItems (true, true);
			playerController.PripertyOnePartRemove (-1);
			playerController.InterfaceUpdateButton ();
			// ThrowItems' result decides whether a Viscous zone also kills the player.
			if (newItemsMeetViscous) {
				MeetDeath ();
			}
			break;
		default: 
			// Any other tag containing "Item" marks an object within reach.
			if (tagOther.Contains ("Item")) {
				AddItemCollisionToList (col.gameObject.name, col.gameObject.tag);
				playerController.InterfaceUpdateButton ();
			}
			break;
		}
	}

	void OnTriggerExit2D(Collider2D col)
	{
		string tagOther = col.gameObject.tag;
		switch (tagOther) {
		case "NotDispersal":
			notDispersalCounter--;
			DebugTrace ("notDispersalCounter--");
			break;
		default: 
			if (tagOther.Contains ("Item")) {
				RemoveItemCollisionToList (col.gameObject.name);
				playerController.InterfaceUpdateButton ();
			}
			break;
		}
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		DebugTrace("notDispersalCounter = " + notDispersalCounter);
		// A hazard needs a fall at -24.7 or faster, no NotDispersal zone, and a landing on ground,
		// Box1 or an item.
		if (speedYPlayer <= -24.7) {
			if (notDispersalCounter == 0) {
				if (col.gameObject.tag == "GroundCollider" || col.gameObject.tag == "Box1" || col.gameObject.tag.Contains ("Item")) {
					MeetHazard ();
				}
			}
		}
	}

	public GameObject GetRespawnObj ()
	{
		// Unity's == null is true for destroyed objects, which removes them here. An empty list
		// falls back to the start place.
		respawnPlaces.RemoveAll (place => place == null);
		if (respawnPlaces.Count == 0) {
			return gameController.GetStartPlace();
		} else {
			return respawnPlaces [0];
		}
	}

	public void RespawnObjDelete (GameObject obj)
	{
		if (respawnPlaces.Contains (obj)) {
			respawnPlaces.Remove (obj);
		}
	}

	private void RespawnObjAdd (GameObject obj)
	{
		// Re-entering a place moves it to the front; with 10 places stored, an 11th drops the
		// oldest at the end.
		if (respawnPlaces.Contains (obj)) {
			respawnPlaces.Remove (obj);
		}
		respawnPlaces.Insert (0, obj);
		if (respawnPlaces.Count > maxCountRespawnPlaces) {
			respawnPlaces.RemoveAt (respawnPlaces.Count - 1);
		}
	}

	private void MeetHazard () {
		gameController.ThrowItems (false, false);
		playerController.PripertyReset();
		playerController.InterfaceUpdateButton ();
	}

	public void MeetDeath () {
		dlgFail.ShowContinue ();
		// Making the body kinematic and zeroing its velocity holds the player still while the
		// continue dialog is up.
		objPlayer.GetComponent<Rigidbody2D> ().isKinematic = true;
		objPlayer.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
		objPlayerCenter.SetActive (false);
		objPlayerAllColliders.SetActive (false);
		playerController.UpdateActiveGroundObj();
		objPlayerAllCheckGround.SetActive (false);
	}

	public bool ContinueLevel ()
	{
		GameObject respawnObj = GetRespawnObj ();
		if (respawnObj != null) {
			objPlayer.GetComponent<Rigidbody2D> ().isKinematic = false;
			Vector3 pos = respawnObj.transform.position;
			float diffY = 0f;
			// With Foots allowed, the player appears 0.8 above the respawn point; z keeps the
			// player's own depth.
			if (playerController.GetAllowed ().Foots) {
				diffY = 0.8f;
			}
			objPlayer.transform.position = new Vector3 (pos.x, pos.y + diffY, objPlayer.transform.position.z);
			// The reset happens before the colliders are re-enabled, so zones entered at the
			// respawn point are counted from zero.
			ClearDispersalCounter ();
			DebugTrace ("ClearDispersalCounter");
			objPlayerCenter.SetActive (true);
			objPlayerAllColliders.SetActive (true);
			objPlayerAllCheckGround.SetActive (true);
			GameObject objRespawnEffect = Instantiate (PrfFxRespown, objPlayer.transform.position, objPlayer.transform.rotation);
			Destroy (objRespawnEffect, 1.5f);
			return true;
		} else {
			// Returns false when no place exists, which includes a null start place.
			return false;
		}
	}

	public static void ClearDispersalCounter() {
		notDispersalCounter = 0;
	}

	public static List<ItemsCollision> GetCollisionList ()
	{
		return itemsCollision;
	}

	private void AddItemCollisionToList (string name, string tag) {
		bool alreadyItem = false;
		for (int i=0; i<itemsCollision.Count; i++) {
			if (itemsCollision [i].Name == name) {
				alreadyItem = true;
				break;
			}
		}
		// A name already listed is not added twice.
		if (!alreadyItem) {
			ItemsCollision elem;
			elem.Name = name;
			elem.Tag = tag;
			itemsCollision.Add (elem);
		}
	}

	/// <summary>
	/// Checks whether any item within reach carries the given tag.
	/// </summary>
	public bool FindItemCollisionByLayer (string tag)
	{
		for (int i=0; i<itemsCollision.Count; i++) {
			if (itemsCollision [i].Tag == tag) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes only the first entry with that name, which is enough because AddItemCollisionToList
	/// keeps names unique.
	/// </summary>
	public static void RemoveItemCollisionToList (string name) {
		for (int i=0; i<itemsCollision.Count; i++) {
			if (itemsCollision [i].Name == name) {
				itemsCollision.RemoveAt (i);
				break;
			}
		}
	}

	public static void ClearItemCollisionToList () {
		itemsCollision.Clear ();
	}

}
