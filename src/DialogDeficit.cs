/*
 * Shortage dialog shown when the player lacks gold keys, offering to buy the first bank package or
 * to earn keys through ads. Show stores a callback from the caller, which Buy hands to the bank
 * purchase and Earn hands to the ads model.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogDeficit : MonoBehaviour
{
	const string firstPackageName = "bank_package_1";
	GameObject objActive;
	Animator mainAnimator;
	GameObject pnlGoldKey;
	DialogBank dlgBank;
	Transform ParentPnlGoldKey;
	
	ModelLogic modelLogic;
    RewardsAds modelAds;

	int buyCount;
	int earnCount;
	Text txtGoldkeyDiff;
	Text txtGoldkeyBuy;
	Text txtGoldkeyEarn;
	System.Action funcSuccesClose;
	bool isShown;
	
	// Use this for initialization
	void Start() 
    {
		mainAnimator = gameObject.GetComponent<Animator>();
		pnlGoldKey = GameObject.Find("int_panel_goldkey");		
		dlgBank = GameObject.Find("dlg_bank").GetComponent<DialogBank>();
		
		modelLogic = GameObject.Find("model_logic").GetComponent<ModelLogic>();
        modelAds = GameObject.Find("model_ads").GetComponent<RewardsAds>();

		// These lookups run before Activate(false), since GameObject.Find skips inactive objects.
		txtGoldkeyDiff = GameObject.Find("txt_deficit_dialog_goldkey").GetComponent<Text>();
		txtGoldkeyBuy = GameObject.Find("txt_deficit_buy_goldkey").GetComponent<Text>();
		txtGoldkeyEarn = GameObject.Find("txt_deficit_earn_goldkey").GetComponent<Text>();

		Init();

		GetComponent<RectTransform>().localPosition = new Vector2(GetComponent<RectTransform>().localPosition.x, 0);	
		objActive = GameObject.Find(gameObject.name + "_active");
		
		Activate(false);
	}

    /// <summary>
    /// Reads the per-ad key reward and the first package's key count and shows them; it is public,
    /// so it can be rerun to refresh them.
    /// </summary>
    public void Init()
    {        
        modelLogic.GetParameter("common", "one_earn_count", out earnCount);		
        modelLogic.GetParameter(firstPackageName, "count", out buyCount);		
			
		txtGoldkeyEarn.text = earnCount.ToString();
		txtGoldkeyBuy.text = buyCount.ToString();       
    }
	
	/// <summary>
	/// Ignored while the dialog is already shown, so a second call doesn't replace the stored
	/// callback.
	/// </summary>
	public void Show(int goldkeys_diff, System.Action func_succes_close = null)
	{
		if(!isShown)
		{
			Activate(true);
			
			txtGoldkeyDiff.text = goldkeys_diff.ToString();
			
			ParentPnlGoldKey = pnlGoldKey.transform.parent;
			pnlGoldKey.transform.SetParent(gameObject.transform, false);
			
			funcSuccesClose = func_succes_close;
			mainAnimator.SetBool("show", true);
		}
	}
	
	public void Hide()
	{
		mainAnimator.SetBool("show", false);
	}
	
	public void HideEnd()
	{
		pnlGoldKey.transform.SetParent(ParentPnlGoldKey, false);			
		Activate(false);
	}
	
	public void Buy()
	{
		Hide();
		// The bank reuses package 1's count, and after a successful purchase it runs
		// funcSuccesClose once the keys are added.
		dlgBank.ClkPack(firstPackageName, buyCount, funcSuccesClose);
	}
	
	public void Earn()
	{
		// The callback goes to the ads model unchanged, and the dialog closes right after handing
		// it over.
		modelAds.Earn(earnCount, null, funcSuccesClose);   
        Hide();
	}
	
	private void Activate(bool active)
	{
		objActive.SetActive(active);
		isShown = active;
	}
}
