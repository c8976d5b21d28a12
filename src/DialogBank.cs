/*
 * Shop dialog selling two gold-key packages and a remove-ads package. Init wires each button using
 * names built from the package number. A click shows a wait message from the info dialog, whose
 * callback starts the purchase, and success hides that message before adding keys or removing ads.
 * Show and HideEnd move the gold-key panel into the dialog and back, and toggle the banner in the
 * level scene.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogBank : MonoBehaviour
{
	/// <summary>
	/// Packages are numbered from 1 to packageCount, and number 3 is treated as the remove-ads
	/// package.
	/// </summary>
	int packageCount = 3;
	GameObject objActive;
	Animator mainAnimator;
	GameObject pnlGoldKey;
	DialogInfo dlgInfo;
	Transform ParentPnlGoldKey;
	
	ModelLogic modelLogic;
	ModelGoldkey modelGoldkey;
	Purchaser modelPurchasing;
    RewardsAds modelAds;

	bool isShown;
	int currentKeysAdd;
	System.Action funcSucces;
	string currentId = string.Empty;

	void Start()
	{
		mainAnimator = gameObject.GetComponent<Animator>();
		pnlGoldKey = GameObject.Find("int_panel_goldkey");		
		dlgInfo = GameObject.Find("dlg_info").GetComponent<DialogInfo>();
		
		modelLogic = GameObject.Find("model_logic").GetComponent<ModelLogic>();
		modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();	
		modelPurchasing = GameObject.Find("model_purchasing").GetComponent<Purchaser>();
        modelAds = GameObject.Find("model_ads").GetComponent<RewardsAds>();
	
		// GameObject.Find only returns active objects, so Init runs before Activate(false)
		// deactivates the dialog's content.
		Init();

		GetComponent<RectTransform>().localPosition = new Vector2(GetComponent<RectTransform>().localPosition.x, 0);
		
		objActive = GameObject.Find(gameObject.name + "_active");
		Activate(false);
	}
	
	private void Init()
	{
		for(int i = 1; i <= packageCount; i++)
		{
			// Each iteration gets its own copy, because lambdas capturing i directly would all see
			// its final value, 4.
			int number = i;
            if(i == 3){
                GameObject btn = GameObject.Find("btn_bank_package_" + number);
			    btn.GetComponent<Button>().onClick.AddListener(() => 
			    {
				    ClkPackRemoveAds("bank_package_" + number);
			    });
            }
			else
            {
                int count = 0;
                // The key count comes from the logic model and is captured for this button's
                // click.
                modelLogic.GetParameter("bank_package_" + number, "count", out count);				
			
			    Text txt = GameObject.Find("txt_bank_package_" + number + "_goldkey").GetComponent<Text>();
			    txt.text = count.ToString();
                GameObject btn = GameObject.Find("btn_bank_package_" + number);
			    btn.GetComponent<Button>().onClick.AddListener(() => 
			    {
				    ClkPack("bank_package_" + number, count);
			    });
                
            }
		}

        TryDisablePackage3();
	}
	
	public void Show()
	{
		if(!isShown)
		{
            Debug.Log("Show remove  = " + modelAds.IsRemoveInterstitialAndBanner());
			Activate(true);
			
			// The panel's parent is saved so HideEnd can put it back; passing false keeps its
			// local layout under the new parent.
			ParentPnlGoldKey = pnlGoldKey.transform.parent;
			pnlGoldKey.transform.SetParent(gameObject.transform, false);
			mainAnimator.SetBool("show", true);
			if (SceneManager.GetActiveScene().name == "level") { modelAds.ShowBanner(); }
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
		if (SceneManager.GetActiveScene().name == "level") { modelAds.HideBanner(); }
	}
    
    /// <summary>
    /// Once ads are removed, package 3 is hidden and packages 1 and 2 are placed at x -133 and 133.
    /// </summary>
    public void TryDisablePackage3()
	{
        if(modelAds.IsRemoveInterstitialAndBanner()){
            GameObject pack3 = GameObject.Find("obj_bank_package_3");
            pack3.SetActive(false);
            GameObject pack1 = GameObject.Find("obj_bank_package_1");
            pack1.transform.localPosition = new Vector3(-133, pack1.transform.localPosition.y, pack1.transform.localPosition.z);
            GameObject pack2 = GameObject.Find("obj_bank_package_2");
            pack2.transform.localPosition = new Vector3(133, pack2.transform.localPosition.y, pack2.transform.localPosition.z);
        }
    }

	/// <summary>
	/// Only one purchase is held at a time: a new click overwrites currentId, currentKeysAdd and
	/// funcSucces.
	/// </summary>
	public void ClkPack(string id, int count_key_add, Action func_succes = null)
	{
		dlgInfo.Show("str_info_purchasing_wait", true, TryBuy);
		currentKeysAdd = count_key_add;
        currentId = id;
		funcSucces = func_succes;		
	}
	
	private void TryBuy()
	{
		modelPurchasing.BuyMethod(currentId, FuncBuySucces, FuncBuyFail);
	}

	private void FuncBuySucces()
	{
		dlgInfo.Hide(FuncAddGoldKeys);
	}
	
	private void FuncBuyFail()
	{
		dlgInfo.Hide();
	}
	
	private void FuncAddGoldKeys()
	{		
		// ChangeCount returns the new total, which the panel then shows.
		int newcount = modelGoldkey.ChangeCount(currentKeysAdd);
		pnlGoldKey.GetComponent<PanelGoldkey>().UpdateCount(newcount);		
		if (funcSucces != null) { funcSucces(); }
		
		AudioSource aud_get_key = GameObject.Find("aud_get_key").GetComponent<AudioSource>();
		aud_get_key.Play();
	}
    
    public void ClkPackRemoveAds(string id)
	{
		dlgInfo.Show("str_info_purchasing_wait", true, TryBuyRemoveAds);
        // Only currentId is set here, because this path never reads the key count or funcSucces.
        currentId = id;
	}
	
	private void TryBuyRemoveAds()
	{
		modelPurchasing.BuyMethod(currentId, FuncBuySuccesRemoveAds, FuncBuyFail);
	}

	private void FuncBuySuccesRemoveAds()
	{
		dlgInfo.Hide(FuncRemoveAdsBunner);
	}
	
	private void FuncRemoveAdsBunner()
	{
		modelAds.RemoveInterstitialAndBanner();
        TryDisablePackage3();
        
        AudioSource aud_get_key = GameObject.Find("aud_get_key").GetComponent<AudioSource>();
		aud_get_key.Play();
	}

	private void Activate(bool active)
	{
		objActive.SetActive(active);
		isShown = active;
	}
}
