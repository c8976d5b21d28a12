/*
 * Generic message dialog with a fixed close button on the right and an optional left button set up
 * for each call. Start wires the right button to Hide. Show sets the localized message and scans
 * the list of button settings. For an entry with the id left, it enables the left button, sets its
 * text and makes it run that entry's action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogUniversal : MonoBehaviour {
    public Text txtMessage;
    public GameObject btnLeft;
    public GameObject btnRight;
    public Text txtLeft;
    public Text txtRight;

    GameXmlParser   allTexts;

    GameObject  objActive;  //this dialog window
    Animator    mainAnimator;

    bool isShown;
    
    void Start () {
        mainAnimator = gameObject.GetComponent<Animator>();
        
        allTexts = GameObject.Find("obj_common").GetComponent<GameXmlParser>();

        transform.GetComponent<RectTransform>().localPosition = new Vector2 (transform.GetComponent<RectTransform> ().localPosition.x, 0);

        //Dialog
        objActive = GameObject.Find(gameObject.name + "_active");

        txtRight.text = allTexts.GetRowText("str_universal_close");
        // Listeners are cleared first so the right button does nothing but hide this dialog.
        btnRight.GetComponent<Button>().onClick.RemoveAllListeners();
        btnRight.GetComponent<Button>().onClick.AddListener(() =>
        {
            Hide();
        });

        Activate(false);
    }

    public void Show(string id, List<ButtonSettings> buttons_list) {
        if (!isShown)
        {
            Activate(true);
            //Load text
            txtMessage.text = allTexts.GetRowText(id);
            //Load button params
            
            btnLeft.SetActive(false);
            // Entries with any other id are ignored. If several entries are left, the last one's
            // text and action remain; an empty list leaves only the close button.
            foreach (ButtonSettings btn in buttons_list)
            {
                if (btn.Id == "left")
                {
                    btnLeft.SetActive(true);
                    txtLeft.text = allTexts.GetRowText(btn.TextID);
                    // The old listener is removed so an action from a previous Show does not fire
                    // as well.
                    btnLeft.GetComponent<Button>().onClick.RemoveAllListeners();
                    btnLeft
                        .GetComponent<Button>()
                        .onClick
                        .AddListener(() =>
                        {
                            // Clicking runs the action but does not hide the dialog by itself.
                            btn.Func();
                        });
                }
            }

            mainAnimator.SetBool("show", true);
        }
    }
    public void Hide() {
        mainAnimator.SetBool("show", false);
    }
    public void HideEnd() {
        Activate(false);
    }

    void Activate(bool active) {
        objActive.SetActive(active);
        isShown = active;
    }
}
