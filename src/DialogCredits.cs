/*
 * Scrolling credits dialog. Init clones a row template for each credit line read from the text
 * parser and stacks the rows downward. Once the open animation ends, ShowEnd makes Update scroll
 * the rows up with wrap-around. Hide fades them until HideEnd resets position and alpha and
 * deactivates the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogCredits : MonoBehaviour
{
	/// <summary>
	/// Caps how many rows are read and also pads the scroll limit.
	/// </summary>
	const float maxCountRows = 50f;
	
	public Transform allRows;
	public GameObject rowSample;
	public int titleSize = 30;
	public float titleDeltaY = 92f;
	public Color titleColor = Color.white;
	public int Size = 26;
	public Vector2 beginPosition;
	public float deltaY = 64f;
	public Color Color = Color.white;
	public float speedAnim = 100;
	
	GameXmlParser allTexts;
	GameObject objActive;
	Animator mainAnimator;
	bool isShown;
	
	List<string> textList = new List<string>();
	bool isMoved;
	bool isHideAlp;
	/// <summary>
	/// Subtracted once per frame while hiding, so text becomes transparent in about 20 frames,
	/// however long those frames take.
	/// </summary>
	Color deltaAlp = new Color(0, 0, 0, 0.05f);
	float maxHeight;
	
	// Use this for initialization
	void Start() 
	{
		mainAnimator = gameObject.GetComponent<Animator>();
		
		allTexts = GameObject.Find("obj_common").GetComponent<GameXmlParser>();
		
		GetComponent<RectTransform>().localPosition = new Vector2(GetComponent<RectTransform>().localPosition.x, 0);
		
		objActive = GameObject.Find(gameObject.name + "_active");
		
		Init();
		
		Activate(false);
	}
	
	// Update is called once per frame
	void Update() 
	{
		if(isMoved){
			ChangePositionTexts();
		}
		
		if(isHideAlp){
			AnimHideAlp();
		}
	}
	
	public void Show()
	{
		if(!isShown)
		{
			Activate(true);
			mainAnimator.SetBool("show", true);
		}
	}
	
	public void ShowEnd()
	{
		isMoved = true;
	}
	
	public void Hide()
	{
		isHideAlp = true;
		mainAnimator.SetBool("show", false);
	}
	
	public void HideEnd()
	{
		isMoved = false;
		isHideAlp = false;
		SetDefaultTexts();
		Activate(false);
	}
	
	private void Init()
	{
		GetAllTexts();
        
		float y = beginPosition.y;
		
		for(int i = 0; i < textList.Count; i++)
		{
			GameObject row = Instantiate(rowSample);
			row.name = "txt_credits_row_" + i;
			row.transform.SetParent(allRows.transform, false);
			
			string str = textList[i];
			Text txt = row.GetComponent<Text>();

			// Rows marked '[Title]' lose the marker and get the title style and gap; for example,
			// starting from y 0, a title and then a plain line land at -92 and -156.
			if(str.Contains("[Title]"))
			{
				str = str.Replace("[Title]", string.Empty);
				txt.color = titleColor;
				txt.fontSize = titleSize;
				y -= titleDeltaY;
			}
			else
			{
				txt.color = Color;
				txt.fontSize = Size;
				y -= deltaY;
			}
			
			row.transform.localPosition = new Vector3(beginPosition.x, y, 0);
			txt.text = str;
		}
		
		// Scroll limit past the last row; for example, y -1000 on a 1080-pixel-high screen gives
		// 1000 + 540 + 50 = 1590.
		maxHeight = Mathf.Abs(y) + Screen.height / 2 + maxCountRows;
		// The template is hidden only after cloning, so the clones stay active.
		rowSample.SetActive(false);
	}
	
	private void GetAllTexts()
	{
		for (int i = 0; i < maxCountRows; i++)
		{
			string str = allTexts.GetRowText("str_credits_row_" + (i + 1));

			// Reading stops at the first row that comes back empty, so rows must be numbered from
			// 1 without gaps.
			if(str != string.Empty)
			{
				textList.Add(str);
			}
			else
			{
				break;
			}
		}
	}
	
	private void ChangePositionTexts()
	{
		// Rows move speedAnim * 10 units per second, which is 1000 with the default.
		float newHeight = allRows.transform.localPosition.y + speedAnim * Time.deltaTime * 10;
		
		if(newHeight >= maxHeight)
		{
			// Wraps back to the start position used by SetDefaultTexts once the limit is reached.
			newHeight = -Screen.height / 2;
		}
		
		allRows.transform.localPosition = new Vector3(allRows.transform.localPosition.x, newHeight, allRows.transform.localPosition.z);
	}
	
	private void AnimHideAlp()
	{
		for (int i = 0; i < textList.Count; i++)
		{
			Text txt = GameObject.Find("txt_credits_row_" + i).GetComponent<Text>();
						
			txt.color -= deltaAlp;
		}
	}
	
	private void SetDefaultTexts()
	{
		allRows.transform.localPosition = new Vector3(allRows.transform.localPosition.x, -Screen.height / 2f, allRows.transform.localPosition.z);
		
		for (int i = 0; i < textList.Count; i++)
		{
			Color color = GameObject.Find("txt_credits_row_" + i).GetComponent<Text>().color;
			color.a = 1f;
			GameObject.Find("txt_credits_row_" + i).GetComponent<Text>().color = color;
		}
	}
	
	private void Activate(bool active)
	{
		objActive.SetActive(active);
		isShown = active;
	}
}
