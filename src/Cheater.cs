/*
 * Debug panel whose button group is toggled by Show; its buttons open the win dialog, add gold
 * keys or unlock the next level section. Start looks up the models and menu by object name, then
 * hides whichever button group doesn't fit the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cheater : MonoBehaviour
{
	public GameObject objButtons;
	public GameObject objButtonsWins;
	public GameObject objButtonsSection;
	
	ModelGoldkey modelGoldkey;
	ModelLevel modelLevel;
	
	Menu objMenu;
	/// <summary>
	/// Starts true, so the Show call at the end of Start leaves the buttons hidden.
	/// </summary>
	bool isShown = true;
	GameObject pnlGoldKey;
	
	// Use this for initialization
	void Start() 
	{
		pnlGoldKey = GameObject.Find("int_panel_goldkey");
		
		modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
		modelLevel = GameObject.Find("model_level").GetComponent<ModelLevel>();
		objMenu = GameObject.Find("obj_common").GetComponent<Menu>();
			
		GetComponent<RectTransform>().localPosition = new Vector2(GetComponent<RectTransform>().localPosition.x, 0);
		ButtonsSort();
		Show();
	}
	
	public void Show()
	{
		if (!isShown)
		{
			objButtons.SetActive(true);
			isShown = true;
		}
		else
		{
			objButtons.SetActive(false);
			isShown = false;
		}		
	}
	
	public void WinLevel(int count_stars)
	{		
		GameObject.Find("dlg_win").GetComponent<DialogWin>().Show(count_stars);
		Show();
	}
	
	public void AddGoldKey(int count)
	{
		int newcount = modelGoldkey.ChangeCount(count);
		pnlGoldKey.GetComponent<PanelGoldkey>().UpdateCount(newcount);
	}
	
	public void UnlockSection()
	{	
		int old_player_level = objMenu.levelData.GetPlayerMaxLevel();
		int count_total_level = 61;		
		// Sections hold 15 levels; for example, max level 20 gives section 2, a new max level of
		// 31 and section 3.
		int old_section_number = (old_player_level - 1) / 15 + 1;
		int new_player_level = old_section_number * 15 + 1;
		int new_section_number = old_section_number + 1;
		
		// At the end, max level 61 gives 76, which is capped to 61, and the section number is
		// stepped back to 5.
		if (new_player_level > count_total_level)
		{
			new_player_level = count_total_level;
			new_section_number--;
		}
		
		modelLevel.UpdateValue("player_info", "max_level", new_player_level);
		modelLevel.UpdateValue("world" + new_section_number, "world_unlock", true);
		SceneManager.LoadScene("loading");
	}
	
	void ButtonsSort()
	{
		if (SceneManager.GetActiveScene().name == "menu")
		{			
			objButtonsWins.SetActive(false);
		}
		else
		{
			objButtonsSection.SetActive(false);
		}		
	}
}
