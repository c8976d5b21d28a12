/*
 * Free bonus dialog: Show opens it with all bonus choices visible and the gold-key panel moved
 * inside. ChoiseBonus draws 1 to 3 keys, credits them, animates the panel and locks input;
 * ChoiseBonusEnd then unlocks, closes the dialog and restarts the bonus panel's free reward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogBonus : MonoBehaviour
{
	public GameObject objActive;
	public GameObject objAllBonus;
	public GameObject objKey;
	public Text txtCount;
	Animator mainAnimator;
	bool isShown;
	ModelGoldkey modelGoldkey;
	List<int> packages = new List<int>();
	PanelGoldkey pnlGoldKey;
	PanelBonus pnlBonus;
	
	Transform ParentPnlGoldKey;	
	Locking objLock;	
	
	// Use this for initialization
	void Start() 
	{
		modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
		pnlGoldKey = GameObject.Find("int_panel_goldkey").GetComponent<PanelGoldkey>();
		pnlBonus = GameObject.Find("int_panel_bonus").GetComponent<PanelBonus>();
		objLock = gameObject.GetComponent<Locking>();
		mainAnimator = gameObject.GetComponent<Animator>();
		GetComponent<RectTransform>().localPosition = new Vector2(GetComponent<RectTransform>().localPosition.x, 0);
		
		packages.Add(1);
		packages.Add(2);
		packages.Add(3);
		
		Activate(false);
	}
	
	public void Show()
	{
		if(!isShown)
		{
			Activate(true);
			objAllBonus.SetActive(true);
			objKey.SetActive(false);
			
			ParentPnlGoldKey = pnlGoldKey.transform.parent;
			pnlGoldKey.transform.SetParent(gameObject.transform, false);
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
	
	private void Activate(bool active)
	{
		objActive.SetActive(active);
		isShown = active;
	}
	
	public void ChoiseBonus()
	{
		float delay = 0.5f;
		float timeStep = 0.3f;
		// Integer Random.Range excludes the upper bound, so r is 0, 1 or 2, and each package is
		// equally likely.
		int r = Random.Range(0, 3);
		int count = packages[r];

		// For example, 3 keys give 0.5 + 0.3 * 3 = 1.4 seconds before ChoiseBonusEnd runs.
		float duration = delay + timeStep * count;
		
		objLock.Lock();
		objAllBonus.SetActive(false);
		objKey.SetActive(true);
		txtCount.text = count.ToString();
		
		// The model is credited at once; only the panel display waits on the animation.
		modelGoldkey.ChangeCount(count);
		pnlGoldKey.UpdateCountAnimated(count, null, timeStep, delay);
		
		// The call is made by method name, so ChoiseBonusEnd must keep this exact name.
		Invoke("ChoiseBonusEnd", duration);
	}
	
	public void ChoiseBonusEnd()
	{
		objLock.Unlock();
		Hide();
		pnlBonus.FreeRewardRestart();
	}
}
