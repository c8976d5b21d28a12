/*
 * Shows one-time tutorial hints and records which ones have been seen. Start loads the saved list
 * of finished tutorials from the scene's level data into the global manager. Show refuses any id
 * already in that list, or any call while a hint is open; otherwise it sets the message, places
 * the dialog and the highlight frame, and plays the show animation. Hide marks the id as done in
 * both the manager and the saved data. HideEnd deactivates the window, may restart the stars timer
 * in a level, and runs the caller's end action.
 */
using UnityEngine;
using System.Collections.Generic;
using MainXml;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//*****	*****	*****	*****	*****	*****	*****	*****	
// Класс "Туториал"
//*****	*****	*****	*****	*****	*****	*****	*****	
public class DialogTutorial : MonoBehaviour {
	GameObject        objActive;	//this dialog window
	Animator          mainAnimator;
    GameObject        objController;
	GlobalManager objGlobal;
	  
	LevelXmlParser levelData;
	PanelStars        pnlStars;

	/// <summary>
	/// Id of the open tutorial; empty when none is shown.
	/// </summary>
	string currentId = string.Empty;

	bool isShown;

    System.Action funcAfterHide = null;

    //**** **** **** **** **** **** **** **** **** **** 
    //Инициализация текста диалогового окна
    //**** **** **** **** **** **** **** **** **** **** 
    GameObject objMessage;
	GameObject objDialog;
	GameObject objFrame;
    GameObject objFullScreenClk;

    //**** **** **** **** **** **** **** **** **** **** 
    //Запуск
    //**** **** **** **** **** **** **** **** **** **** 
    void Start () {
		objGlobal = GameObject.Find ("obj_global").GetComponent<GlobalManager>();
		objActive 			= GameObject.Find (gameObject.name+"_active");
		mainAnimator 		= gameObject.GetComponent<Animator> ();
        objController       = GameObject.Find("obj_common");
        // The stars panel exists only in some scenes, so pnlStars stays null when it is absent.
        GameObject curr_objStars    = GameObject.Find("int_panel_stars");
        if (curr_objStars != null)
        {
            pnlStars = curr_objStars.GetComponent<PanelStars>();
        }

        //Загрузить все описанные туториалы
        if (SceneManager.GetActiveScene().name == "menu") {
		levelData = GameObject.Find ("obj_common").GetComponent<Menu> ().levelData;
		} else {
		levelData = GameObject.Find ("obj_common").GetComponent<GameController> ().levelData;
		}
			List<string> allTutorials;
		allTutorials = levelData.GetListData ("saves", "config","tutorials", "tutorial");
		// Each saved id is registered as done, so Show will refuse it.
		for (int i=0;i <allTutorials.Count;i++)
		{
			objGlobal.TutorialAdd(allTutorials [i]);
		}

        objMessage = GameObject.Find("txt_tutorial_dialog_message");
        objDialog = GameObject.Find("spr_tutorial_dialog");
        objFrame = GameObject.Find("spr_tutorial_frame");
        objFullScreenClk = GameObject.Find("obj_canvas_tutorial_clk");

        transform.GetComponent<RectTransform> ().localPosition = new Vector2 (transform.GetComponent<RectTransform> ().localPosition.x, 0);

        Activate (false);
        SetActiveFullScreenClk(true);
    }

    public bool Show(string id, Vector2 dlg_pos, Vector2 dlg_size,
                                Vector2 frm_pos, Vector2 frm_size,
                                Action func_end = null) {
		// Returns false without changing anything when a hint is already open or the id is done.
		if (!isShown && !objGlobal.TutorialIsDone (id)) {
			Activate (true);

			currentId = id;
			funcAfterHide = func_end;
			//Подставить символы
			objMessage.GetComponent<Text>().text =  "str_tutorial_"+id;
            objController.GetComponent<GameXmlParser>().UpdateText(objMessage);

			//Задать размер и позицию
			objDialog.transform.localPosition = dlg_pos;
			objDialog.GetComponent<RectTransform>().sizeDelta = dlg_size;

			// The frame is placed by world position, unlike the dialog, which uses its local
			// position.
			objFrame.GetComponent<RectTransform> ().position = frm_pos;
			objFrame.GetComponent<RectTransform>().sizeDelta = frm_size;
            
			mainAnimator.SetBool ("show", true);

            return true;
        }

        return false;
    }
    public void Show(string id, Vector2 dlg_pos, Vector2 dlg_size,
                            Action func_end = null) {
		// Fixed frame position and size used when the caller gives none; the bool result of the
		// full overload is not used.
		Vector2 frm_pos = new Vector2(-5, -5);
		Vector2 frm_size = new Vector2(1, 1);
        Show(id,dlg_pos,dlg_size,frm_pos,frm_size,func_end);
    }
    public void Show(string id, Action func_end = null) {
		Vector2 dlg_pos = new Vector2(0, 0);
		// Places the dialog at the local origin with a size of 600 by 255.
		Vector2 dlg_size = new Vector2(600, 255);
		Show(id, dlg_pos, dlg_size, func_end);
    }
    public void Hide() {
		// The id is marked done before the hide animation, so a Show with the same id during the
		// animation is already refused.
		objGlobal.TutorialAdd(currentId);
		levelData.AddData ("saves", "config", "tutorials", "tutorial", currentId);
		mainAnimator.SetBool ("show", false);
	}
	public void HideEnd() {
        SetActiveFullScreenClk(true);
        Activate (false);

        //Если после этого туториала возобновляется игра, то запустить таймер
        if (SceneManager.GetActiveScene().name == "level")
        {
            var currentLevel = GameObject.Find("obj_common").GetComponent<GameController>().currentLevel;
            // Only the panel_stars tutorial restarts the stars timer, and only when the current
            // level is above the panel's active level.
            if (currentId == "panel_stars" && currentLevel > pnlStars.GetLevelActive())
            {
                pnlStars.SetTimerActive(true);
            }
        }

        // Cleared before the callback runs, so a Show called from inside the callback starts with
        // a clean id.
        currentId = string.Empty;
        if (funcAfterHide != null) {
            funcAfterHide();
		}
	}

    #region Tutorial scripts

    public void SetActiveFullScreenClk(bool active) {
        objFullScreenClk.SetActive(active);
    }

    public Button GetFrameButton() {
        return objFrame.GetComponent<Button>();
    }

    
    #endregion

    void Activate(bool active) {
		objActive.SetActive (active);
	    isShown		= active;
    }
}
