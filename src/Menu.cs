/*
 * Builds the level-select menu and drives its paged horizontal scroll. Start loads saved progress
 * into levelData, creates one page object per screen, and fills each page with a screen of level
 * buttons cloned from hidden samples. It then jumps to the player's furthest screen. Each frame
 * the page panel eases toward the current page, which the arrows and swipes change; changing page
 * also removes any unlock effect. Half a second after Start, it plays the unlock effect named by
 * the global manager and may open the key tutorial or the login dialog. Choosing a level button
 * stores that level globally and loads the loading scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Menu : MonoBehaviour {

	/// <summary>
	/// Shared save data: ModelLevel and ModelGoldkey take this same instance from the Menu
	/// component on obj_common in the menu scene, so their reads and writes use what Start loads
	/// here.
	/// </summary>
	public MainXml.LevelXmlParser levelData = new MainXml.LevelXmlParser ();
	private const int scrColumnCount = 1; //кол-во миров
	private const int scrRowsCount = 1; //кол-во миров
	private const int lvlColumnCount = 5;//кол-во колонок на один мир
	private const int lvlRowsCount = 3; //кол-во строк на один мир
	private const float scrDeltaX = 3.5f; //расстояние по оси х между экранами с уровнями
	private const float scrOffsetX = 1.8f; //ширина одного экрана минус ширина одного уровня на х
	private const float scrDeltaY = 1.7f; //расстояние по оси у между экранами с уровнями
	private const float lvlDeltaX = 1.85f; //расстояние по оси х между уровнями
	private const float lvlDeltaY = 1.7f; //расстояние по оси у между уровнями
	/// <summary>
	/// Subtracted from the text colour of locked levels: white minus this gives (0.3, 0.3, 0.3, 1),
	/// so alpha stays unchanged.
	/// </summary>
	private Color notActiveColorDelta = new Color (0.7f, 0.7f, 0.7f, 0f); //величена, на которую уменьшаем яркось уровня, который закрыт. Положительная
	private const float extraScreenProportional = 1.7786459f; //специальная пропорция, для реального экрана
	//объекты со сцены
	public GameObject objCanvas;
	public GameObject screenSample; //экран с уровнями
	public GameObject lastScreenSample ; //экран с уровнями
	public GameObject pnlPageSample;
	public GameObject buttonLevelSample; //кнопка уровня
	public GameObject buttonsScreen; //родительский объект для всех экранов мира
	public GameObject txtPagesCount;
	public GameObject txtPagesCaption;
	public GameObject btnArrowLeft;
	public GameObject btnArrowRight;
	public BlackoutManager objBlackout;
	public List<Sprite> sprWorldButtons;
	public Sprite sprStarActive;
	public GameObject panelPages; //панель страниц экранов
	public GameObject panelScroll; //окно прокрутки
	public GameObject fxFanfare;
	public GameObject fxOpenWorld;
	public GameObject fxUnlockWorld;
	public GameObject objAllLock; //или тутор
	public RectTransform centerPages;
	public Animator buttonsAnims;
	private GlobalManager objGlobal;
	private DialogOpening dlgOpening;
	private DialogTutorial dlgTutorial;
	private DialogAuthentication dlgAuthentication;
	private DialogUniversal dlgUniversal;
	private ModelLevel modelLevel ;
	private RewardsAds modelAds ;
	private float mouseScrollX1; //для тача
	private float mouseScrollX2; //для тача
	//уровней на одном экране
	private int oneScreenLevelCount;
	//общее количество экранов
	private int scrCount;
	//количество экранов на странице
	private int scrOnePageCount;
	//количество страниц скролла
	private int scrPageCount;
	private int maxPlayerLevel;
	private int maxPlayerScreen;
	//самаое большое колличество звезд у игрока
	private int allStarsCountPlayer;
	//flat - буферный массив картинок для прокрутки
	private GameObject[] imagesPages;
	//координаты нажатия мышки при скролле
	private float PageCursorPossX1;
	private float PageCursorPossX2;
	//расстояние между производными ьюджета панели <panel_pages>
	private float distanceBetweenPages;
	//расстояние от призводного 
	private float distanceCenter;
	//текущий номер страницы
	private int currentPageNumber;
	//двигается ли скролл
	private bool draggingScroll;
	//номер экрана перешли или нет
	private bool scrollPageChanged;
	//ректтранс производного <panel_pages>
	private RectTransform panelPagesRectTr;
	private int numCurrentScreen = 1; 
	/// <summary>
	/// -1 means no tutorial is pending; ChectTutorial sets it and ShowTutorial reads it and resets
	/// it.
	/// </summary>
	private int tutorialLevel = -1;
	
	/// <summary>
	/// Order matters: ScrollInit creates the page_N objects that LeveLButtonsInit looks up by name.
	/// With 15 levels per screen, scrCount = 60/15+1 = 5 and scrPageCount = (5-1)/1+1 = 5, so there
	/// is one screen per page.
	/// </summary>
	void Start () {
		levelData.LoadFromXml ("saves", "config");
		objGlobal = GameObject.Find ("obj_global").GetComponent<GlobalManager> ();
		modelLevel = GameObject.Find ("model_level").GetComponent<ModelLevel> ();
		modelAds = GameObject.Find ("model_ads").GetComponent<RewardsAds> ();
		dlgOpening = GameObject.Find ("dlg_opening").GetComponent<DialogOpening> ();
		dlgTutorial = GameObject.Find ("dlg_tutorial").GetComponent<DialogTutorial> ();
		dlgAuthentication = GameObject.Find ("dlg_authentication").GetComponent<DialogAuthentication> ();
		dlgUniversal = GameObject.Find ("dlg_universal").GetComponent<DialogUniversal> ();
		oneScreenLevelCount = lvlColumnCount * lvlRowsCount;
		scrCount = 60/oneScreenLevelCount + 1;
		scrOnePageCount = scrColumnCount * scrRowsCount; //кол-во экраанов на странице в скроллинге
		scrPageCount = (scrCount-1)/scrOnePageCount+1;
		ScrollInit ();
		LeveLButtonsInit (); 
		// Forces the first ScrollUpdate to write the page caption and the arrow states.
		scrollPageChanged = true;
		CurrentScreenShow ();
		HideSamples ();
		CheckActiveWorldLock ();
		// Runs the unlock effect and the login check 0.5 s after Start rather than during it.
		Invoke ("AfterShowAnim", 0.5f);
		objBlackout.Show ();
		// The flag is cleared after one interstitial, so later menu loads show none until the flag
		// is set again.
		if (objGlobal.needShowInterstitial) {
			modelAds.ShowInterstitial ();
			objGlobal.needShowInterstitial = false;
		}
		modelAds.ShowBanner ();
	}
	
	private void AfterShowAnim() {
		CheckUnlockAnim ();
		CheckShowAuthentication ();
	}
	
	void Update () {
		ScrollUpdate ();
		// GetKeyDown is true only on the frame the key goes down, so holding Escape shows the
		// dialog once.
		if (Input.GetKeyDown(KeyCode.Escape )) { 
			List<ButtonSettings> buttons = new List<ButtonSettings>();
			ButtonSettings btn1;
			btn1.Id = "left";
			btn1.TextID = "str_quit_quit";
			btn1.Func = Application.Quit;
			buttons.Add(btn1);
			dlgUniversal.Show("str_quit_caption", buttons);
		}
	}
	
	/// <summary>
	/// Each clone of a sample carries children whose names end in _Sample. After each
	/// GameObject.Find by such a name, the found object is renamed, so the next Find returns the
	/// next unrenamed child of a new copy. The samples are deactivated first, so Find, which sees
	/// only active objects, never returns the samples' own children. Also totals the player's stars
	/// into allStarsCountPlayer.
	/// </summary>
	private void LeveLButtonsInit () {
		string name_txt_btn = "txt_btn_level" + "_Sample";
		string name_btn_star = "btn_level_star" + "_";
		string name_btn_goldkey = "btn_level_goldkey" + "_Sample";
		string name_scr_lock = "screen_lock" + "_Sample";
		string name_all_levels= "screen_levels" + "_Sample";
		Transform backPositionButton = buttonLevelSample.transform;
		Dictionary<string, string> coupleStars = levelData.GetCoupleData( "saves", "config", "stars_count");
		Dictionary<string, string> coupleGoldKeys = levelData.GetCoupleData( "strings", "logic", "goldkey_inside");
		Dictionary<string, string> coupleCollectedKeys = levelData.GetCoupleData( "saves", "config", "collected_keys");
		buttonLevelSample.SetActive(false);
		screenSample.SetActive(false);
		buttonLevelSample.transform.localScale = objCanvas.transform.localScale;
		maxPlayerLevel = levelData.GetPlayerMaxLevel ();
		// Screen that holds the furthest level: level 16 gives 15/15+1 = 2, and level 15 gives
		// 14/15+1 = 1.
		maxPlayerScreen = (maxPlayerLevel - 1)/ oneScreenLevelCount + 1;
		allStarsCountPlayer = 0;
		for (int scr_number = 1; scr_number <= scrCount; scr_number++) {
			// The final screen is cloned from lastScreenSample and gets no level buttons or lock;
			// the loop ends there.
			if(scr_number == scrCount)
			{
				GameObject _lastSampleScreen = Instantiate (lastScreenSample);
				_lastSampleScreen.SetActive(true);
				_lastSampleScreen.name = "scr_" + scr_number;
				_lastSampleScreen.transform.SetParent (GameObject.Find ("page_" + scr_number).transform, false) ;
				break;
			}
			GameObject _newSampleScreen = Instantiate (screenSample);
			_newSampleScreen.SetActive(true);
			_newSampleScreen.name = "scr_" + scr_number;
			//добавить экран к панели страниц
			_newSampleScreen.transform.SetParent (GameObject.Find ("page_" + scr_number).transform, false) ;
			//имя панели всех уровней
			GameObject allLevelScreen = GameObject.Find (name_all_levels);
			allLevelScreen.name = _newSampleScreen.name + "_all_levels";
			//панель блока
			GameObject openScreenLock = GameObject.Find (name_scr_lock);
			//закрепить к новому родителю и переместиться относительно него
			openScreenLock.transform.SetParent (_newSampleScreen.transform);
			openScreenLock.name = _newSampleScreen.name + "_lock";
			// A for-loop variable is shared by all iterations, so the lambda captures this
			// per-iteration copy; level_number below is declared inside the loop body and needs no
			// copy.
			int scr_number_copy = scr_number;
			//назначить функцию, на закрытую панель блока
			openScreenLock.GetComponent<Button>().onClick.AddListener(() => { TryScreenShow (scr_number_copy); } );
			// Locks on screens the player has reached are hidden; locks beyond the furthest screen
			// stay visible but can't be clicked. CheckActiveWorldLock may show a reached screen's
			// lock again.
			if (scr_number <= maxPlayerScreen) {
				openScreenLock.SetActive(false);
			} else if (scr_number > maxPlayerScreen) {
				openScreenLock.GetComponent<Button>().interactable = false;
			}
			for (int lvl_number = 1; lvl_number <= oneScreenLevelCount; lvl_number++) {
				// Global level number: screen 2, slot 3 gives 15+3 = 18.
				int level_number = (scr_number - 1) * oneScreenLevelCount + lvl_number;
				if(level_number > 61) break;
				float scale = objCanvas.transform.localScale.x;
				float versionDelta = 1.0f;
				float posX = -3.7f;
				float posY = 1.7f;
				// Grid of 5 columns: slot 7 gives x = 1*1.85 and y = -6/5*1.7 = -1.7, with the
				// integer division done before the float multiply, so the button lands in the
				// second column of the second row.
				float x = (lvl_number - 1) % lvlColumnCount * lvlDeltaX;
				float y = -(lvl_number - 1) / lvlColumnCount * lvlDeltaY;
				// Coordinates are divided by the canvas scale; SetParent with false below keeps
				// them as local coordinates.
				Vector3 position = new Vector3 ((posX + x)/scale, (posY + y)/scale);
				Quaternion rotation = backPositionButton.rotation;
				//реальный компьютер
				if (IsScreenProportional(extraScreenProportional)) versionDelta = 0.9f;
				GameObject _newButton = Instantiate (buttonLevelSample, position, rotation);
				_newButton.SetActive(true);
				_newButton.name = "btn_lvl_" + level_number;
				_newButton.transform.SetParent (allLevelScreen.transform, false);
				_newButton.transform.localScale = new Vector3 (backPositionButton.localScale.x/scale*versionDelta, backPositionButton.localScale.y/scale*versionDelta);
				//назначить функцию
				_newButton.GetComponent<Button> ().onClick.AddListener (() => { StartLevel(level_number); });
				_newButton.GetComponent <Image>().sprite = GetButtonBack(scr_number);
				//номер на кнопке
				GameObject newTxtButton = GameObject.Find(name_txt_btn);
				newTxtButton.GetComponent<Text>().text = level_number.ToString();
				newTxtButton.GetComponent<Text>().color = GetButtonTextCollor(scr_number);
				newTxtButton.name = "txt_btn_lvl_" + level_number;
				string outStringStars = string.Empty;
				// A missing entry counts as 0 stars; a present entry is read with int.Parse.
				bool flagStars = coupleStars.TryGetValue("level" + level_number, out outStringStars);
				int stars_count = 0;
				if (flagStars) stars_count = int.Parse(outStringStars); 
				allStarsCountPlayer += stars_count;
				//звезды на кнопке
				for (int i = 1; i <= 3; i++) {
					//звезды
					GameObject starButton = GameObject.Find(name_btn_star + i + "_Sample");
					//новое имя
					starButton.name = "btn_lvl_" + level_number + "_star_" + i;
					if (i <= stars_count) {//количество зведзд
						starButton.GetComponent<Image>().sprite = sprStarActive;
						starButton.GetComponent<Image>().SetNativeSize();
					}
					if (stars_count == 0) { //нет звезд
						starButton.SetActive(false);
					}
				}
				//ключ на кнопке
				GameObject newbtn_goldkey = GameObject.Find(name_btn_goldkey);
				//новое имя
				newbtn_goldkey.name = "btn_lvl_key_" + level_number;
				string outStringGoldKeys = string.Empty;
				bool flagGoldKeys = coupleGoldKeys.TryGetValue("level" + level_number, out outStringGoldKeys);
				int goldkey_count = 0;
				if (flagGoldKeys) goldkey_count = int.Parse(outStringGoldKeys); //количество ключей на уровне
				string outStringCollectedKeys = string.Empty;
				bool flagCollectedKeys = coupleCollectedKeys.TryGetValue("level" + level_number, out outStringCollectedKeys);
				int collectedKeys = 0;
				if (flagCollectedKeys) collectedKeys = int.Parse(outStringCollectedKeys);
				// The key icon shows only when the level has keys, not all of them are collected,
				// and it is not the player's current level.
				if (goldkey_count == 0 ||collectedKeys >= goldkey_count || level_number == maxPlayerLevel) { //нет ключов или собраны
					newbtn_goldkey.SetActive(false);
				}
				// Locked levels can't be clicked, get dimmed text and never show a key. The
				// current level gets an Animator that uses buttonsAnims' controller.
				if (level_number > maxPlayerLevel) { //неактивные
					_newButton.GetComponent<Button>().interactable = false;
					newTxtButton.GetComponent<Text>().color = GetButtonTextCollor(scr_number) - notActiveColorDelta;
					newbtn_goldkey.SetActive(false);
				} else if (level_number == maxPlayerLevel) { 
					Animator anim = _newButton.AddComponent<Animator>();
					anim.runtimeAnimatorController = buttonsAnims.runtimeAnimatorController;
				}
			}
		}
	}
	
	/// <summary>
	/// Zeroing unlockLevel means CheckUnlockAnim plays nothing on the next menu load unless the
	/// value is set again first.
	/// </summary>
	private void StartLevel(int number_level) {
		objGlobal.selectLevel = number_level;
		objGlobal.unlockLevel = 0;
		objGlobal.sceneLoad = "level";
		SceneManager.LoadScene("loading");
	}
	
	/// <summary>
	/// Jumps without easing; with one screen per page, screen n is page n.
	/// </summary>
	private void CurrentScreenShow() {
		ScrollSetPages (maxPlayerScreen);
	}
	
	/// <summary>
	/// Opens the world-opening dialog only for a locked world other than the first; world_unlock
	/// defaults to false when it isn't saved.
	/// </summary>
	private void TryScreenShow(int number_screen) {
		bool flag = modelLevel.GetValue("world" + number_screen, "world_unlock", false);
		if(!flag && number_screen != 1)
			dlgOpening.Show(number_screen);
	}
	
	/// <summary>
	/// Does nothing when the button isn't found, since GameObject.Find skips inactive objects.
	/// </summary>
	private void SetActiveLevelButton(int number_level, int number_screen, bool active) {
		GameObject btnCurLevel = GameObject.Find ("btn_lvl_" + number_level);
		if (btnCurLevel != null) {
			Color textColor = GetButtonTextCollor (number_screen);
			if (!active)
				textColor = GetButtonTextCollor (number_screen) - notActiveColorDelta;
			btnCurLevel.GetComponent<Button> ().interactable = active;
			GameObject.Find ("txt_btn_lvl_" + number_level).GetComponent<Text>().color = textColor;
		}
	}
	
	/// <summary>
	/// When the furthest level is the first of its screen (16 % 15 == 1) and that world isn't
	/// unlocked, the lock that LeveLButtonsInit hid is shown again and the level's button is
	/// disabled. The lock is inactive, so it is searched with GetComponentsInChildren(true) rather
	/// than GameObject.Find.
	/// </summary>
	private void CheckActiveWorldLock() {
		bool flag = modelLevel.GetValue("world" + maxPlayerScreen, "world_unlock", false);
		if (maxPlayerLevel % oneScreenLevelCount == 1 && !flag && maxPlayerLevel != 1) { 
			Transform[] tr = panelScroll.GetComponentsInChildren <Transform>(true);
			foreach (Transform t in tr) {
				if (t.name == ("scr_" + maxPlayerScreen + "_lock")) {
					t.gameObject.SetActive (true);
					break;
				}
			}
			SetActiveLevelButton (maxPlayerLevel, maxPlayerScreen, false);
		}
	}
	
	/// <summary>
	/// Re-enables the furthest level's button, hides the world lock, and plays an effect and a
	/// sound at the lock's position; the effect is destroyed after 5 s. If the lock isn't active,
	/// only the button changes.
	/// </summary>
	public void UnlockWorldAnim(int number_world) {
		SetActiveLevelButton (maxPlayerLevel, maxPlayerScreen, true);
		GameObject worldLock = GameObject.Find ("scr_" + number_world + "_lock");
		if (worldLock != null) {
			worldLock.SetActive(false);
			Vector3 pos = new Vector3 (worldLock.transform.position.x, worldLock.transform.position.y, worldLock.transform.position.z);
			Quaternion rot = worldLock.transform.rotation;
			GameObject fx_revert = Instantiate (fxOpenWorld, pos, rot);
			fx_revert.name = "fx_unlock_world";
			Destroy (fx_revert, 5.0f);
			AudioSource aud = GameObject.Find("aud_revert").GetComponent<AudioSource>();
			aud.Play();
		}
	}
	
	/// <summary>
	/// Screen n uses sprite n-1; screens past the end of the list fall back to the first sprite.
	/// </summary>
	private Sprite GetButtonBack(int number) {
		if (number <= sprWorldButtons.Count)
			return sprWorldButtons [number - 1];
		else
			return sprWorldButtons [0];
	}
	
	private Color GetButtonTextCollor(int number) {
		return Color.white;
	}
	
	/// <summary>
	/// Stays 0 until LeveLButtonsInit has run in Start.
	/// </summary>
	public int GetAllStarsPlayer() {
		return allStarsCountPlayer;
	}
	
	/// <summary>
	/// distanceCenter is the panel width in its own units and is used for anchored positions.
	/// distanceBetweenPages is that width times the canvas scale and places the pages side by side
	/// in world space, starting from screenSample's position.
	/// </summary>
	private void ScrollInit() {
		//массив страниц со скринами, 
		imagesPages = new GameObject[scrPageCount];
		panelPagesRectTr = panelPages.GetComponent<RectTransform>();
		//расстояние на которое должны сдвинуться панели <page> при нажатии на кнопку или свайпе
		distanceCenter = panelPages.GetComponent<RectTransform>().rect.width;
		distanceBetweenPages = distanceCenter * objCanvas.transform.localScale.x;
		pnlPageSample.transform.localScale = objCanvas.transform.localScale;
		//создаем производные от объекта <page>, который весит на панели <panel_pages>
		for (int i = 1; i <= scrPageCount; i++) {
			float posX = (i - 1) * distanceBetweenPages;
			Transform backPosition = screenSample.transform;
			Vector3 position = new Vector3 (backPosition.position.x + posX, backPosition.position.y, backPosition.position.z);
			Quaternion rotation = backPosition.rotation;
			//старый добрыф instantiate
			GameObject newObj = Instantiate (pnlPageSample, position, rotation);
			//оопределить как дочернего к объекту <panel_scroll>
			newObj.name = "page_" + i;
			newObj.transform.SetParent (panelScroll.transform);
			imagesPages[i-1] = newObj;
		}
	}
	
	
	/// <summary>
	/// While a drag is in progress the panel is left alone. Otherwise it eases toward page
	/// currentPageNumber: page index 2 targets -2*distanceCenter. The caption, the 1-based counter
	/// and the arrows refresh once per page change.
	/// </summary>
	private void ScrollUpdate() {
		if (!draggingScroll) {
			ScrollLerpToPages (-distanceCenter * (currentPageNumber));
			if (scrollPageChanged) {
				txtPagesCount.GetComponent<Text> ().text = "- " + (currentPageNumber + 1) + " -";
				txtPagesCaption.GetComponent<Text> ().text = "str_screen_" + (currentPageNumber + 1);
				GameObject.Find ("obj_common").GetComponent<GameXmlParser> ().UpdateText (txtPagesCaption);
				CheckButtonLeftRight ();
				scrollPageChanged = false;
			}
		}
	}
	
	//позиция панели должна измениться только по оси <x>, т.е. <y> сохраняем
	private void ScrollLerpToPages(float position) {
		//Lerp меняет аргумент <движ.5уровни f> и отчет времени <Time.deltaTime>
		float x = Mathf.Lerp(panelPagesRectTr.anchoredPosition.x, position, Time.deltaTime * 5f);
		Vector2 pos = new Vector2(x, panelPagesRectTr.anchoredPosition.y);
		panelPagesRectTr.anchoredPosition = pos;
	}
	
	private void ScrollSetPages(int number_page) {
		// Pages are 1-based here, but currentPageNumber is 0-based.
		Vector2 pos = new Vector2 (-distanceCenter * (number_page - 1), panelPagesRectTr.anchoredPosition.y);
		panelPagesRectTr.anchoredPosition = pos;
		currentPageNumber = number_page - 1;
	}
	
	
	public void ScrollStartDrag() {
		draggingScroll = true;
		PageCursorPossX1 = Input.mousePosition.x;
	}
	
	public void ScrollEndDrag() {
		draggingScroll = false;
		//координаты нажатия
		PageCursorPossX2 = Input.mousePosition.x;
		//расстояние слвига
		float distance = PageCursorPossX2 - PageCursorPossX1;
		//если расстояние больше произвольного, то перевести на след/пред
		if (Mathf.Abs (distance) > 25) {
			if (distance < 0) {
				ScrollMoveRight ();
			} else if (distance > 0) {
				ScrollMoveLeft ();
			} 
		}
	}
	
	/// <summary>
	/// Stops at the first page; any unlock effect is removed when the page changes.
	/// </summary>
	public void ScrollMoveLeft() {
		if (currentPageNumber > 0) {
			currentPageNumber--;
			scrollPageChanged = true;
			TryDestroyUnlockAnim ();
		}
	}
	
	/// <summary>
	/// Stops at the last page, index scrPageCount-1.
	/// </summary>
	public void ScrollMoveRight() {
		if (currentPageNumber < scrPageCount - 1) {
			currentPageNumber++;
			scrollPageChanged = true;
			TryDestroyUnlockAnim ();
		}
	}
	
	/// <summary>
	/// Arrows are hidden at the ends: with 5 pages both show on index 2, and the right arrow is
	/// hidden on index 4.
	/// </summary>
	public void CheckButtonLeftRight() {
		if (currentPageNumber > 0) {
			btnArrowLeft.SetActive(true);
		} else { //если он крайний левый, то кнопка влево не активна
			btnArrowLeft.SetActive(false);
		}
		if (currentPageNumber < scrPageCount - 1) {
			btnArrowRight.SetActive(true);
		} else {
			btnArrowRight.SetActive(false);
		}
	}
	
	//спрятать объекты - образцы для копирования
	private void HideSamples() {
		// GameObject.Find returns only active objects, so Samples must still be active when this
		// runs.
		GameObject.Find ("Samples").SetActive(false);
	}
	
	bool IsScreenProportional (float proportion) {
		// The cast avoids integer division: 1920×1080 gives 1.7778, which is within the 0.01
		// tolerance of 1.7786.
		float xy = (float)Screen.width / Screen.height;
		if (Mathf.Abs(xy - proportion) < 0.01) { 
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// For levels 10 and up, when the key tutorial isn't done and the previous level's key icon is
	/// still active, objAllLock is shown and the tutorial opens 2.5 s later.
	/// </summary>
	private void ChectTutorial(int number_level) {
		tutorialLevel = number_level;
		if (tutorialLevel >= 10 && !objGlobal.TutorialIsDone ("key_inside_level") && GameObject.Find ("btn_lvl_key_" + (tutorialLevel - 1)) != null) {
			objAllLock.SetActive(true);
			Invoke("ShowTutorial", 2.5f);
		}
	}
	
	/// <summary>
	/// Uses the level stored by ChectTutorial, checks again that the key icon exists, points the
	/// tutorial at it, and resets tutorialLevel to -1 either way.
	/// </summary>
	private void ShowTutorial() {
		objAllLock.SetActive(false);
		if (tutorialLevel >= 10) {
			GameObject curKeyButton = GameObject.Find("btn_lvl_key_" + (tutorialLevel - 1));
			if (curKeyButton != null) {
				RectTransform rectTrs = curKeyButton.GetComponent<RectTransform>();
				dlgTutorial.Show ("key_inside_level", new Vector2(50,200), new Vector2(600,255), new Vector2(rectTrs.position.x,rectTrs.position.y), 
				                  new Vector2(rectTrs.sizeDelta.x, rectTrs.sizeDelta.y), null);
			}
		}
		tutorialLevel = -1;
	}
	
	/// <summary>
	/// unlockLevel 0 means nothing was unlocked. A level that starts a screen (value % 15 == 1)
	/// plays the world effect over that screen; any other level plays a fanfare on its button and
	/// may start the key tutorial. Both effects are named fx_unlock_level, so TryDestroyUnlockAnim
	/// removes them after 2.5 s or on a page change.
	/// </summary>
	private void CheckUnlockAnim() {
		int value = objGlobal.unlockLevel;
		float duration = 2.5f;
		if (value != 0) {
			if (value % oneScreenLevelCount == 1) { 
				// The world the unlocked level opens: level 31 opens "scr_3".
				GameObject openScreen = GameObject.Find("scr_" + ((value - 1) / oneScreenLevelCount + 1));
				if (openScreen != null) {
					Vector3 pos = new Vector3(openScreen.transform.position.x, openScreen.transform.position.y, openScreen.transform.position.z);
					Quaternion rot = openScreen.transform.rotation;
					GameObject fx_unlock_world = Instantiate(fxUnlockWorld, pos, rot);			
					fx_unlock_world.name = "fx_unlock_level";
					Invoke("TryDestroyUnlockAnim", duration);
				}
			} else {
				GameObject unlockLvl = GameObject.Find("btn_lvl_" + value);
				Vector3 pos = new Vector3(unlockLvl.transform.position.x, unlockLvl.transform.position.y, unlockLvl.transform.position.z);
				Quaternion rot = unlockLvl.transform.rotation;
				GameObject fx_fanfare = Instantiate(fxFanfare, pos, rot);
				fx_fanfare.name = "fx_unlock_level";
				Invoke("TryDestroyUnlockAnim", duration);
				ChectTutorial(value);
			}
		}
	}
	
	private void TryDestroyUnlockAnim() {
		// Find returns a single active match, so each call destroys at most one effect.
		Object buf = GameObject.Find("fx_unlock_level");
		if (buf != null)
			Destroy(buf);
	}
	
	/// <summary>
	/// Acts only when level 7 was just unlocked and the player isn't logged in; the unlock effect
	/// is removed as the dialog opens.
	/// </summary>
	private void CheckShowAuthentication() {
		if (objGlobal.unlockLevel == 7
		    && dlgAuthentication.IsNotLogin()) {
			dlgAuthentication.Show();
			TryDestroyUnlockAnim();
		}
	}
}
