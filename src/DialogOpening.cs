/*
 * Handles unlocking a world in the menu: shows the gold-key and star prices against what the
 * player has, and charges keys when both are enough. Show reads the prices for the given world.
 * TryOpenWorld checks stars before keys, opens an info or deficit dialog when the player is short,
 * or else pays, saves the unlock and hides. HideEnd returns the borrowed gold-key panel to its
 * parent and, only after a purchase, starts the world's unlock animation in the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogOpening : MonoBehaviour {
    public Text txtGoldkeyCount;
    public Text txtStarsCount;

    GameObject objActive;   //this dialog window
    Animator   mainAnimator;

    GameObject pnlGoldKey; //pnl_goldkey
    DialogDeficit dlgDeficit;
    DialogInfo dlgInfo;
    ModelLevel modelLevel;
    ModelLogic modelLogic;
    ModelGoldkey modelGoldkey;

	Menu objMenu;

    int currentWorld;
    int priceUnlock;
    int priceStarsUnlock;
	/// <summary>
	/// The star total is read once in Start and is not refreshed while the dialog is open.
	/// </summary>
	int allStarsPlayer;

    bool needShowUnlocking;

    Transform ParentPnlGoldKey;

    bool isShown;
    void Start()
    {
        mainAnimator = gameObject.GetComponent<Animator>();

        pnlGoldKey   = GameObject.Find("int_panel_goldkey");
        dlgDeficit   = GameObject.Find("dlg_deficit").GetComponent<DialogDeficit>();
        dlgInfo      = GameObject.Find("dlg_info").GetComponent<DialogInfo>();
		objMenu      = GameObject.Find ("obj_common").GetComponent<Menu> ();
        modelLevel   = GameObject.Find("model_level").GetComponent<ModelLevel>();
        modelLogic   = GameObject.Find("model_logic").GetComponent<ModelLogic>();
        modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();

        allStarsPlayer = objMenu.GetAllStarsPlayer();

        transform.GetComponent<RectTransform>().localPosition = new Vector2 (transform.GetComponent<RectTransform> ().localPosition.x, 0);

        //Dialog
        objActive = GameObject.Find (gameObject.name + "_active");

        Activate(false);
    }

	public void Show (int number_world) {
		if (!isShown) {
			Activate (true);

            currentWorld = number_world;

            int price;
            int priceStars;
            // Prices come from the section named world plus the number; for example, world 2 reads
            // section world2.
            modelLogic.GetParameter("world" + currentWorld, "price_unlock", out price);
            modelLogic.GetParameter("world" + currentWorld, "price_stars_unlock", out priceStars);
            priceUnlock = price;
            priceStarsUnlock = priceStars;

            //GoldKey count
            txtGoldkeyCount.text = modelGoldkey.GetCount() + "/" + price;

            //Stars count
            txtStarsCount.text = allStarsPlayer+ "/" + priceStars;
            
            // The gold-key panel is moved under this dialog while it is shown; HideEnd puts it
            // back.
            ParentPnlGoldKey = pnlGoldKey.transform.parent;
            pnlGoldKey.transform.SetParent(gameObject.transform, false);

            mainAnimator.SetBool ("show", true);
		}
    }
    public void Hide ()
    {
        mainAnimator.SetBool("show", false);
    }
    public void HideEnd()
    {
        Activate (false);

        pnlGoldKey.transform.SetParent(ParentPnlGoldKey, false);

        // Set only by a successful purchase and cleared before use, so a plain close never plays
        // an unlock.
        if (needShowUnlocking)
        {
            needShowUnlocking = false;
            GameObject.Find("obj_common").GetComponent<Menu>().UnlockWorldAnim(currentWorld);
        }
    }
    
    public void TryOpenWorld()
    {
        int count = modelGoldkey.GetCount();
		// Stars are checked first: with 20 of 30 stars the info message is shown even if there are
		// enough keys.
		if (allStarsPlayer < priceStarsUnlock) {
			dlgInfo.Show("str_info_deficit_stars");
		}
		else if ( count < priceUnlock ) {
            // Example: a price of 10 with 7 keys gives a deficit of 3. UpdateGoldkey is passed so
            // the key text can be refreshed.
            int deficit = priceUnlock - count;
            dlgDeficit.Show(deficit, UpdateGoldkey);
		} 
        else {
            // The count returned by ChangeCount is shown on the panel, and the unlock is stored
            // before the hide animation starts.
            count = modelGoldkey.ChangeCount(-priceUnlock);
            pnlGoldKey.GetComponent<PanelGoldkey>().UpdateCount(count);
            modelLevel.UpdateValue("world"+currentWorld, "world_unlock", true);
            needShowUnlocking = true;
            Hide ();
        }
    }

    void Activate(bool active) {
        objActive.SetActive (active);
        isShown = active;
    }

    void UpdateGoldkey() {
        txtGoldkeyCount.text = modelGoldkey.GetCount() + "/" + priceUnlock;
    }
}
