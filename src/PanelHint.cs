/*
 * Manages an ordered list of level hints once the level reaches levelActive. Each hint has a main
 * object, whose first differently named child is the hidden visual, and an optional target.
 * TryShowCurrent reveals the first unfinished hint, free once per player and afterwards for a gold
 * key price. Done marks a matching hint finished. While a hint is shown, Update turns an arrow
 * toward that hint's main object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelHint : MonoBehaviour {
	
	public GameObject btnUse;
	public GameObject objArrowPanel;
	public GameObject objArrow;

	private GameController objController;
	private ModelLevel modelLevel;
	private ModelLogic modelLogic;
	private ModelGoldkey modelGoldkey;
	private PanelGoldkey pnlGoldKey;
	private DialogDeficit dlgDeficit;
	private Text txtPrice;

	public struct HintData
	{
		public string type;
		public bool done;
		public GameObject objMain;
		public GameObject objChild;
		public GameObject objTarget;
	}

	private List<HintData> levelHintList = new List<HintData>();
	private int hintPrice;
	private bool hintFreeDone;
	private bool arrowActive;
	private int levelActive = 7;

	// Use this for initialization
	void Start () {
		objController = GameObject.Find ("obj_common").GetComponent<GameController>();
		// Below levelActive the panel hides its button and arrow and skips setup, leaving the
		// other references unset.
		if (objController.currentLevel < levelActive) {
			btnUse.SetActive (false);
			objArrowPanel.SetActive (false);
			return;
		}
		modelLevel = GameObject.Find ("model_level").GetComponent<ModelLevel> ();
		modelLogic = GameObject.Find ("model_logic").GetComponent<ModelLogic> ();
		modelGoldkey = GameObject.Find ("model_goldkey").GetComponent<ModelGoldkey> ();
		pnlGoldKey = GameObject.Find ("int_panel_goldkey").GetComponent<PanelGoldkey> ();
		dlgDeficit = GameObject.Find ("dlg_deficit").GetComponent<DialogDeficit> ();
		txtPrice = GameObject.Find ("txt_panel_price").GetComponent<Text> ();
		Init ();
		ArrowSetActive (false);
	}

	void Update ()
	{
		UpdateArrow ();
	}
	
	private void Init () {
		hintFreeDone = modelLevel.GetValue ("player_info", "hint_free_done", false);
		// If the parameter is missing, hintPrice becomes 0.
		modelLogic.GetParameter ("common", "hint_price", out hintPrice);
		if (hintFreeDone) {
			txtPrice.text = hintPrice.ToString ();
		} else {
			txtPrice.text = "0";
		}
	}

	public void Add (string type, GameObject obj_hint, GameObject obj_target = null) {
		HintData elemData;

		elemData = new HintData();
		// The result includes the object itself and inactive children, so the first transform with
		// a different name becomes the child to show.
		Transform[] childs = obj_hint.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in childs) {
			if (child.gameObject.name != obj_hint.name) {
				elemData.objChild = child.gameObject;
				break;
			}
		}
		
		elemData.objMain = obj_hint;
		elemData.type = type;
		elemData.done = false;
		elemData.objTarget = obj_target;
		elemData.objChild.SetActive (false);

		levelHintList.Add (elemData);
	}

	/// <summary>
	/// Marks the first unfinished hint of this type that matches obj_hint, when obj_hint is given,
	/// and the entry's own target, when the entry has one.
	/// </summary>
	public void Done (string type, GameObject obj_hint = null, GameObject obj_target = null, bool done_only_in_queue = false) {
		int current = GetNumberCurrent ();
		for (int i = 0; i < levelHintList.Count; i++) {
			if (!levelHintList [i].done) {
				if (levelHintList [i].type == type) {
					if (obj_hint != null) {
						if (levelHintList [i].objMain != obj_hint) {
							continue;
						}
					}
					if (levelHintList [i].objTarget != null) {
						if (levelHintList [i].objTarget != obj_target) {
							continue;
						}
					}
					// With done_only_in_queue, a match that is not the current hint ends the
					// search without marking anything.
					if (done_only_in_queue) {
						if (i != current) {
							break;
						}
					}
					// Finishing the current hint hides the arrow and brings the use button back.
					if (i == current) {
						ArrowSetActive (false);
					}
					// HintData is a struct, so the entry is copied, changed and stored back into
					// the list.
					HintData elemData = levelHintList [i];
					elemData.objMain.SetActive (false);
					elemData.done = true;
					levelHintList [i] = elemData;
					break;
				}
			}
		}

		CheckActiveButton ();
	}

	public void TryShowCurrent ()
	{
		int number = GetNumberCurrent ();
		if (number != -1) {
			int goldkeyCur = modelGoldkey.GetCount();
			// The free use also switches the price label to the real price. Later uses need at
			// least hintPrice keys; otherwise the deficit dialog gets the shortfall, e.g. price 5
			// with 2 keys asks for 3.
			if (!hintFreeDone) {
				levelHintList [number].objChild.SetActive (true);
				ArrowSetActive (true);
				hintFreeDone = true;
				modelLevel.UpdateValue ("player_info", "hint_free_done", hintFreeDone);
				txtPrice.text = hintPrice.ToString ();
			} else if (goldkeyCur >= hintPrice) {
				levelHintList [number].objChild.SetActive (true);
				int newCounter = modelGoldkey.ChangeCount (- hintPrice);
				pnlGoldKey.UpdateCount (newCounter);
				ArrowSetActive (true);
			} else {
				int diff = hintPrice - goldkeyCur;
				dlgDeficit.Show (diff, null);
			}
		}
	}

	public void CheckActiveButton ()
	{
		// This is the only place that changes interactable, and it only ever disables the button.
		if (levelHintList.Count == 0 || GetNumberCurrent () == -1) {
			btnUse.GetComponent<Button> ().interactable = false;
		}
	}

	private int GetNumberCurrent ()
	{
		for (int i = 0; i < levelHintList.Count; i++) {
			if (!levelHintList [i].done) {
				return i;
			}
		}
		return -1;
	}

	private void ArrowSetActive (bool active)
	{
		objArrowPanel.SetActive (active);
		btnUse.SetActive (!active);
		arrowActive = active;
	}

	private void UpdateArrow ()
	{
		if (arrowActive) {
			int number = GetNumberCurrent ();
			GameObject objHintFog = levelHintList [number].objMain;
			if (number != -1) {

				float x1 = objHintFog.transform.position.x;
				float y1 = objHintFog.transform.position.y;
				float x2 = objArrow.transform.position.x;
				float y2 = objArrow.transform.position.y;

				// Atan2 gives the direction from the hint to the arrow, and adding π reverses it
				// toward the hint. For example, a hint straight below the arrow gives 90° + 180° =
				// 270°.
				float angleDeg = (Mathf.Atan2 (y2 - y1, x2 - x1) + Mathf.PI) * 180 / Mathf.PI;
				objArrow.transform.rotation = Quaternion.Euler (new Vector3 (0f, 0f, angleDeg));
			}
		}
	}
}
