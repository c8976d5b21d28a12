using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MainXml;
using UnityEngine.UI;
using Random = UnityEngine.Random;


// Управляем логикой игры и подгружаем уровень в игровую сцену "Level1"
public class GameController : MonoBehaviour {


    /********** Данные уровня **********/
    // Имя элемента уровня в приоритете при создании
    private const string elemenName = "element";
    // Признак элемента заднего фона в имени
    private const string postfixSecondPlanName = "second_plan";
    // Генерируемая платформа пола
    private const string groundColliderName = "ground_line";
    // Генерируемая платформа стены
    private const string verticalPostfix = "_vertical";

    // Игровые префабы в приоритете
    public GameObject gameController;


    /********** Объекты сцены **********/
    public GameObject dieDown;        // за этим порогом смерть (игрок умирает)
    public GameObject borderLeft;      // левый предел карты
    public GameObject borderRight;     // правый предел карты
    public GameObject objPlayer;     // объект игрока
    public GameObject objCamera;     // объект камеры

    /********** Префабы элеметов уровня **********/
    public GameObject prfGroundPolygon;     // префаб платформы земли

    public GameObject prfGround1;           // префаб земля1 (темная)
    public GameObject prfGround2;           // префаб земля2 (комнатная)
    public GameObject prfGround4;           // префаб скелета динозавра
    public GameObject prfGround5;           // префаб формы земли синей
    public GameObject prfGround6;           // префаб формы земли желтой
    public GameObject prfGround7;           // префаб формы земли красной
    public GameObject prfGround8;           // префаб формы земли оранжевой
    public GameObject prfGround10;          // префаб формы земли изумрудной
    public GameObject prfGround11;          // префаб формы земли бирюзовой
    public GameObject prfGround12;          // префаб формы земли темносиней

    public GameObject prfTorch;             // префаб факела
    public GameObject prfGroundRespawn;     // префаб кровати
    public GameObject prfToxicDrop;         // префаб капля в воздухе

    public GameObject prfGround1CoverExtra; // префаб возможные верхние элементы 1-го типа земля
    public GameObject prfGround4Fossil;     // префаб ископаемые 4-го типа земля
    public GameObject prfGround4CoverExtra; // префаб возможные верхние элементы 4-го типа земля
    public GameObject prfGround7CoverExtra; // префаб возможные верхние элементы 7-го типа земля
    public GameObject prfGround8Stuck;      // префаб застрявшего куска а боксе 8-го типа земля
    public GameObject prfGround10Extra;     // префаб бонус за элемент 10-го типа земля

    public GameObject prfDoor1;             // префаб двери первой
    public GameObject prfDoor2;             // префаб двери второй
    public GameObject prfDoor3;             // префаб двери третьей
    public GameObject prfDoor4;             // префаб двери четвертой
    public GameObject prfBox1;              // префаб ящик1

    public GameObject prfHazard1;           // префаб препятствия1 (шипы)

    public GameObject prfItem1;             // префаб товар1 (хвост вал)
    public GameObject prfItem2;             // префаб товар2 (кисть папуса)
    public GameObject prfItem3;             // префаб товар3 (ловец душ)
    public GameObject prfItem4;             // префаб товар4 (кристалл)
    public GameObject prfItem5;             // префаб товар5 (ключ)
    public GameObject prfKey1;              // префаб ключ1

    public GameObject prfWall1;             // препятствие стена1
    public GameObject prfWall2;             // препятствие стена2
    public GameObject prfWall3;             // препятствие стена3
    public GameObject prfWall4;             // препятствие стена4
    public GameObject prfWall5;             // препятствие стена5

    public GameObject prfFly1;              // префаб летящая платформа1

    public GameObject prfSecond_1;          // префаб небо2
    public GameObject prfSecond_4;          // префаб второй план фон2 (окаменелость3)
    public GameObject prfSecond_5;          // префаб второй план фон3 (гора1)
    public GameObject prfSecond_7;          // префаб второй план фон5 (пустыня)
    public GameObject prfSecond_10;         // префаб второй план фон8 (болото)
    public GameObject prfSecond_10_2;       // префаб второй план фон8_2 (листья)
    public GameObject prfSecond_10_3;       // префаб второй план фон8_3 (грибы)
    public GameObject prfSecondRockpaint;   // префаб второй план наскальная живопись
    public GameObject prfSecondCrystal;     // префаб второй план кристалл
    public GameObject prfSecondTree;        // префаб второй план дерево 1
    public GameObject prfSecondTree2;       // префаб второй план дерево 2
    public GameObject prfSecondSwampTree;   // префаб второй план дерево болота 1
    public GameObject prfSecondSwampTree2;  // префаб второй план дерево болота 2

    public GameObject prfHintGetItem1;      // префаб подсказка с подбором предметов 1 type II
    public GameObject prfHintGetItem2;      // префаб подсказка с подбором предметов 2 type II
    public GameObject prfHintGetItem3;      // префаб подсказка с подбором предметов 3 type II
    public GameObject prfHintGetItem4;      // префаб подсказка с подбором предметов 4 type II
    public GameObject prfHintGetItem5;      // префаб подсказка с подбором предметов 5 type II
    public GameObject prfHintUseItem4;      // префаб подсказка с применением предмета 4
    public GameObject prfHintUseItem5;      // префаб подсказка с применением предмета 5 type IV
    public GameObject prfHintJump;          // префаб подсказка с прыжком на клавишу
    public GameObject prfHintThrowItems;    // префаб подсказка с выбрасыванием всех предметов
    public GameObject prfHintThrowItems2;   // префаб подсказка с выбрасыванием всех предметов при клике на ящик
    public GameObject prfHintDropItem1;     // префаб подсказка с выбрасыванием предмета 1 type II
    public GameObject prfHintDropItem2;     // префаб подсказка с выбрасыванием предмета 2 type II
    public GameObject prfHintDropItem3;     // префаб подсказка с выбрасыванием предмета 3 type II
    public GameObject prfHintDropItem4;     // префаб подсказка с выбрасыванием предмета 4 type IV
    public GameObject prfHintDropItem5;     // префаб подсказка с выбрасыванием предмета 5 type IV
    public GameObject prfHintMoveBox1;      // префаб подсказка с перемещением ящика 1
    public GameObject prfHintStuckSwamp1;   // префаб подсказка стука болота 1
    public GameObject prfHintStuckSwamp2;   // префаб подсказка стука болота 2 type II
    public GameObject prfHintMummy1;        // префаб подсказка с мумией 1
    public GameObject prfHintMummy2;        // префаб подсказка с мумией 2 type II
    public GameObject prfHintMummy3;        // префаб подсказка с мумией 3 type II
    public GameObject prfHintMummy4;        // префаб подсказка с мумией 4 type IV
    public GameObject prfHintMummy5;        // префаб подсказка с мумией 5 type IV

    public GameObject objInterfaceAnim;     // префаб анимированного интерфейса слева


    /********** XML файл с описанием уровня **********/
    public LevelXmlParser levelData = new LevelXmlParser();

    /********** Метки уровня **********/
    public int currentLevel;          // текущий уровень


    /********** Параметры **********/
    // порядковый номер для создания элемента
    private int numberElementsExtra = 1;


    /********** Скрипты **********/
    public BlackoutManager objBlackout; // скрипт анимации затемнения экрана
    public GameObject objStartPlace;    // объект обозначения старта уровня

    private GlobalManager objGlobal;    // скрипт глобальных параметров
    private GameObject fxPlayerTrain;   // место обучения игрока
    private ModelGoldkey modelGoldkey;  // модель
    private ModelEveryplay modelEveryplay; // модель everyplay
    private PanelHint pnlHint;          // панель подсказок
    private PanelGoldkey pnlGoldKey;    // панель золотого ключа
    private RewardsAds modelAds;        // модель реклама

    // таймер бесплатной награды 
    private bool freeRewardTimerWork = false; // работает ли таймер награды, для обновления данных каждый кадр
    private bool freeRewardAllowedTake = false; // можно ли сейчас взять награду
    private float freeRewardTime = 0f; // осталось до получения награды в секундах
    // таймер межстраничной рекламы
    private float interstitialCounter = 0f;
    private bool interstitialAllow = true;
    private bool interstitialNeedShow = false;


    // ************************** Методы **********************************



    // Вспомогательный метод для загрузки объектов уровня в сцену
    void Start() {
		DebugLog ("//////////////////////////////////////////////////////////////////////");

        /***** Ссылки на ресурсы игры *****/
        objGlobal = GameObject.Find("obj_global").GetComponent<GlobalManager>();
        modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
        modelEveryplay = GameObject.Find("model_everyplay").GetComponent<ModelEveryplay>();
        modelAds = GameObject.Find("model_ads").GetComponent<RewardsAds>();
        pnlGoldKey = GameObject.Find("int_panel_goldkey").GetComponent<PanelGoldkey>();
        fxPlayerTrain = GameObject.Find("fx_player_train");
        pnlHint = GameObject.Find("int_panel_hint").GetComponent<PanelHint>();
		DebugLog ("1 Получены ссылки ");

        SetActivePlayerTrain(false); // пусть играет и так, но кат-сцена, пока отключим
		DebugLog ("2 трейн");
        /***** 1. Загрузка данных уровня *****/
        levelData.LoadFromXml("saves", "config");
		DebugLog ("3 Загружено из xml");
        currentLevel = objGlobal.selectLevel;
        levelData.LoadLevelFromXml("level" + currentLevel);
		DebugLog ("4 Загружен уровень");

        /***** 2. Генерация уровня *****/
        InitLevel();
		DebugLog ("5 Генерация уровня");
        GenerateGroundColliders();
		DebugLog ("6 Генерация Коллаэдров платформ");
        /***** 3. Активация подсказки *****/
        pnlHint.CheckActiveButton();
		DebugLog ("7 Проверен хинт");
        /***** 4. Инициализация бесплатной награды ****/
        FreeRewardInit();
		DebugLog ("8 Инит бесплатной награды");
        /***** 5. Запуск рекламы *****/
        objBlackout.Show(); // затемненить экран
		DebugLog ("9 Запущена анимация затемнения");
        // Рекламный интерстишл
        interstitialCounter = 0f;
        interstitialAllow = true;
        interstitialNeedShow = false;
        // The first tick comes a second after start; each tick schedules the next.
        Invoke("TickTimerInterstitial", 1f);
        // Разрешить использовать подсказки
        if (objGlobal.isTutorialLevelsCompleted == false && GetPlayerMaxLevel() > 6)
        {
            objGlobal.isTutorialLevelsCompleted = true;
        }
        // Скрыть баннер
        modelAds.SetGamePlay(true);
        modelAds.HideBanner();
        // аналитика
        DevToDev.CustomEventParams p = new DevToDev.CustomEventParams();
        p.AddParam("Level", currentLevel);
        DevToDev.Analytics.CustomEvent("Start Level", p);
    }


	void DebugLog(string message){
	}


    /// <summary>
    /// Вызывается каждый кадр
    /// </summary>
    void Update()
    {
        // бесплатная награда, запускает или снимает разрешение
        FreeRewardTimer();

        // тестовое
        if (Input.GetKey(KeyCode.Escape))
        {
            LoadMenu();
        }
    }

    // Наполнение уровня
    private void InitLevel() {

        // Принимаем из локального xml файла
        int width = levelData.GetWidth();
        int height = levelData.GetHeight();

        /***************** First man second plan **********************/
        
        // фиксированное пространство в самом первом слое
       
        string[] elementGroupBesideA = {
            "G001",
            "G003",
            "G004",
            "G005",
            "G006",
            "G007",
            "G007_RESPAWN",
            "G008",
            "G009"
        };

        string[] elementGroupBesideB = {
            "G003",
            "G004"
        };

        string[] elementGroupBesideC = {
            "G003",
            "G004",
            "G005",
            "G006",
            "G008",
            "G009"
        };

        string[] elementGroupBesideD = {
            "G003",
            "G004",
            "G006",
            "G008",
            "G009"
        };

        string[] elementGroupBesideE = {
            "G003",
            "G004",
            "G005",
            "G006",
            "G007",
            "G007_RESPAWN",
            "G009"
        };

        string[] elementGroupBesideF = {
            "G003",
            "G004",
            "G007",
            "G007_RESPAWN",
            "G008",
            "G009"
        };

        string[] elementGroupBesideI = {
            "G010"
        };

        string[] elementGroupBesideK = {
            "G010",
            "G011"
        };

        string[] elementGroupBesideL = {
            "G010",
            "G011",
            "G012"
        };

        /***** Генерация первого слоя платформ *****/
        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {

                // Выбираем элемент в зависимости от переданной метки
                string tag = levelData.GetElementId(i, j);
                if (tag == string.Empty) {
                    continue;
                }

                // i is the column and j is the row; the world y is negative so row 0 is at the
                // top.
                float pos_x = i;
                float pos_y = j;

                // готовим переменные для уникального наименования элементов
                float conjunct_x = pos_x * 1.28f;
                float conjunct_y = -pos_y * 1.28f;
                // These names like "_3_5" carry the grid cell; UpdateBorderGround,
                // EnableBorderGround and hint targets rebuild the cell from them.
                string element_name = "_" + i + "_" + j;

                // G001 Земля
                if (tag == "G001")
                {
                    // The last two numbers are percent chances (1..100) for the extra object and
                    // the top decoration.
                    CloneSpecialGround(element_name, prfGround1, pos_x, pos_y, 0, 0, elementGroupBesideA, null, prfGround1CoverExtra, 0, 50);
                }

                // G002 Комнатный пол
                else if (tag == "G002")
                {
                    CloneElement(element_name, prfGround2, conjunct_x, conjunct_y);
                }


                // G003 Окаменелость скелет в левой трети
                else if (tag == "G003")
                {
                    CloneSpecialGround(element_name, prfGround4, pos_x, pos_y, 0, 0, elementGroupBesideB, prfTorch, prfGround4CoverExtra, 100, 30);
                }

                // G004 Окаменелость позвоночник в правой трети
                else if (tag == "G004")
                {
                    CloneSpecialGround(element_name, prfGround4, pos_x, pos_y, 0, 0, elementGroupBesideB, prfGround4Fossil, prfGround4CoverExtra, 20, 30);
                }

                // G005 Синяя земля
                else if (tag == "G005")
                {
                    CloneSpecialGround(element_name, prfGround5, pos_x, pos_y, 0, 0, elementGroupBesideC);
                }

                // G006 Желтая земля
                else if (tag == "G006")
                {
                    CloneSpecialGround(element_name, prfGround6, pos_x, pos_y, 0, 0, elementGroupBesideD);
                }

                // G007 Красная земля
                else if (tag == "G007")
                {
                    CloneSpecialGround(element_name, prfGround7, pos_x, pos_y, 0, 0, elementGroupBesideE, null, prfGround7CoverExtra, 0, 90);
                }

                // G007_RESPAWN Красная земля
                else if (tag == "G007_RESPAWN")
                {
                    CloneSpecialGround(element_name, prfGround7, pos_x, pos_y, 0, 0, elementGroupBesideE, prfGroundRespawn, prfGround7CoverExtra, 100, 90);
                }

                // G008 Оранжевая земля
                else if (tag == "G008")
                {
                    CloneSpecialGround(element_name, prfGround8, pos_x, pos_y, 0, 0, elementGroupBesideF);
                }

                // G009 Оранжевая земля
                else if (tag == "G009")
                {
                    CloneSpecialGround(element_name, prfGround8, pos_x, pos_y, 0, 0, elementGroupBesideF, prfToxicDrop);
                }

                // G010 Изумрудная земля
                else if (tag == "G010")
                {
                    CloneSpecialGround(element_name, prfGround10, pos_x, pos_y, 0, 0, elementGroupBesideI);
                }


                // G011 Бирюзовая земля
                else if (tag == "G011")
                {
                    CloneSpecialGround(element_name, prfGround11, pos_x, pos_y, 0, 0, elementGroupBesideK);
                }

                // G012 Темносиняя земля
                else if (tag == "G012")
                {
                    CloneSpecialGround(element_name, prfGround12, pos_x, pos_y, 0, 0, elementGroupBesideL);
                }

                // D001 Дверь первая
                else if (tag == "D001")
                {
                    CloneElement(element_name, prfDoor1, conjunct_x, conjunct_y);
                }

                // D002 Дверь вторая
                else if (tag == "D002")
                {
                    CloneElement(element_name, prfDoor2, conjunct_x, conjunct_y);
                }

                // D003 Дверь третья
                else if (tag == "D003")
                {
                    CloneElement(element_name, prfDoor3, conjunct_x, conjunct_y);
                }

                // D004 Дверь четвертая
                else if (tag == "D004")
                {
                    CloneElement(element_name, prfDoor4, conjunct_x, conjunct_y);
                }

                // B001 Ящик первый
                else if (tag == "B001")
                {
                    CloneElement(element_name, prfBox1, conjunct_x, conjunct_y);
                }

                // H001 Шипы первое препятствие
                else if (tag == "H001")
                {
                    CloneElement(element_name, prfHazard1, conjunct_x, conjunct_y, -0.025f, 0);
                }

                // I001 Предмет 1-ый хвост
                else if (tag == "I001")
                {
                    CloneElement(element_name, prfItem1, conjunct_x, conjunct_y);
                }

                // I002 Предмет 2-ый кисть
                else if (tag == "I002")
                {
                    CloneElement(element_name, prfItem2, conjunct_x, conjunct_y, 0, -0.29f);
                }

                // I003 Предмет 3-ый ловец душ
                else if (tag == "I003")
                {
                    CloneElement(element_name, prfItem3, conjunct_x, conjunct_y, 0, -0.05f);
                }

                // I004 Предмет 4-ый кристалл
                else if (tag == "I004")
                {
                    CloneElement(element_name, prfItem4, conjunct_x, conjunct_y, 0, -0.05f);
                }

                // I005 Предмет 5-ый ключ
                else if (tag == "I005")
                {
                    CloneElement(element_name, prfItem5, conjunct_x, conjunct_y);
                }

                // K001 Ключ первый для открытия дверей
                else if (tag == "K001")
                {
                    CloneRemovedElement(element_name, prfKey1, conjunct_x, conjunct_y);
                }

                // WALL001 Препятствие первая стена
                else if (tag == "WALL001")
                {
                    CloneElement(element_name, prfWall1, conjunct_x, conjunct_y);
                }

                // WALL002 Препятствие вторая стена
                else if (tag == "WALL002")
                {
                    CloneElement(element_name, prfWall2, conjunct_x, conjunct_y);
                }

                // WALL003 Препятствие третья стена
                else if (tag == "WALL003")
                {
                    CloneElement(element_name, prfWall3, conjunct_x, conjunct_y);
                }

                // WALL004 Препятствие четвертая стена
                else if (tag == "WALL004")
                {
                    CloneElement(element_name, prfWall4, conjunct_x, conjunct_y);
                }

                // WALL005 Препятствие пятая стена
                else if (tag == "WALL005")
                {
                    CloneElement(element_name, prfWall5, conjunct_x, conjunct_y);
                }

                // FLY_PLATFORM_001 Летящая платформа 1-ая 
                else if (tag == "FLY_PLATFORM_001")
                {
                    CloneElement(element_name, prfFly1, conjunct_x, conjunct_y);
                }

                // P001 Игрок, стоит перед выходом из вагонетки
                else if (tag == "P001")
                {               
                    // The player, camera and start marker are set to this cell. If the layout has
                    // several P001 cells, the last one read wins.
                    SetPosElement(objPlayer, conjunct_x, conjunct_y);
                    SetActivePlayerTrain(true);
                    SetTargetCamera(objCamera, objPlayer);
                    SetPosElement(objStartPlace, conjunct_x, conjunct_y);
                }
            }
        }


        
        /***************** Second plan **********************/
        string[] elementSecondBeside = {
            "SECOND_1",
            "SECOND_4"
        };

        string[] elementSecondBesideB = {
            "SECOND_4"
        };

        string[] elementSecondBesideC = {
            "SECOND_1",
            "SECOND_4",
            "SECOND_5",
            "SECOND_7"
        };

        string[] elementSecondBesideD = {
            "SECOND_1",
            "SECOND_4",
            "SECOND_7"
        };

        string[] elementSecondBesideE = {
            "SECOND_1",
            "SECOND_4",
            "SECOND_7",
            "SECOND_10"
        };

        /***** Генерация второго слоя платформ *****/
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // Выбираем элемент в зависимости от переданной метки
                string tag = levelData.GetSecondPlanId(i, j);
                if (tag == string.Empty)
                {
                    continue;
                }

                float pos_x = i;
                float pos_y = j;

                // готовим переменные для уникального наименования элементов
                float conjunct_x = pos_x * 1.28f;
                float conjunct_y = -pos_y * 1.28f;
                // The "second_plan" part is what IsGroundElement checks to read neighbours from
                // the second-plan grid.
                string element_name = "_second_plan_" + i + "_" + j;

                // SECOND_1 Небо
                if (tag == "SECOND_1")
                {
                    CloneSpecialGround(element_name, prfSecond_1, pos_x, pos_y, 0, 0, elementSecondBeside);
                }

                // SECOND_4 Второй план окаменелость
                else if (tag == "SECOND_4")
                {
                    // The torch-like extra here has a 10% chance; no cover extra is passed.
                    CloneSpecialGround(element_name, prfSecond_4, pos_x, pos_y, 0, 0, elementSecondBesideB, prfSecondRockpaint, null, 10);
                }

                // SECOND_5 Второй план гора
                else if (tag == "SECOND_5")
                {
                    CloneSpecialGround(element_name, prfSecond_5, pos_x, pos_y, 0, 0, elementSecondBesideC);
                }

                // SECOND_7 Второй план пустыня
                else if (tag == "SECOND_7")
                {
                    CloneSpecialGround(element_name, prfSecond_7, pos_x, pos_y, 0, 0, elementSecondBesideD);
                }

                // SECOND_10 Второй план болото
                else if (tag == "SECOND_10")
                {
                    CloneSpecialGround(element_name, prfSecond_10, pos_x, pos_y, 0, 0, elementSecondBesideE, prfGround10Extra, null, 40);
                }

                // SECOND_10_2 Второй план листья
                else if (tag == "SECOND_10_2")
                {
                    CloneElement(element_name, prfSecond_10_2, conjunct_x, conjunct_y);
                }

                // SECOND_10_3 Второй план грибы
                else if (tag == "SECOND_10_3")
                {
                    CloneElement(element_name, prfSecond_10_3, conjunct_x, conjunct_y);
                }

                // SECOND_CRYSTAL_1 Второй план пример 1 кристалл
                else if (tag == "SECOND_CRYSTAL_1")
                {
                    CloneElement(element_name, prfSecondCrystal, conjunct_x, conjunct_y);
                }

                // SECOND_TREE_1 Второй план пример 2
                else if (tag == "SECOND_TREE_1")
                {
                    CloneElement(element_name, prfSecondTree, conjunct_x, conjunct_y);
                }

                // SECOND_TREE_2 Второй план пример 3
                else if (tag == "SECOND_TREE_2")
                {
                    CloneElement(element_name, prfSecondTree2, conjunct_x, conjunct_y);
                }

                // SECOND_SWAMP_TREE_1 Второй план пример 4 болото
                else if (tag == "SECOND_SWAMP_TREE_1")
                {
                    CloneElement(element_name, prfSecondSwampTree, conjunct_x, conjunct_y);
                }

                // SECOND_SWAMP_TREE_2 Второй план пример 5 болото
                else if (tag == "SECOND_SWAMP_TREE_2")
                {
                    CloneElement(element_name, prfSecondSwampTree2, conjunct_x, conjunct_y);
                }

            }
        }


        /***************** Hint **********************/

        // зачитываем xml файл с подсказками
        List<levelData> hintList = levelData.GetHintList();


        /***** Генерация гайдов уровня *****/
        for (int i = 0; i < hintList.Count; i++)
        {
            // Выбираем подсказку в зависимости от переданной метки
            string tag = hintList[i].Id;

            // готовим переменные для уникального наименования параметра
            string element_name = "_hint_" + i;

            // HINT_GET_ITEM_1 Предмет 1
            if (tag == "HINT_GET_ITEM_1")
            {
                CloneHintElement(element_name, prfHintGetItem1, hintList[i]);
            }

            // HINT_GET_ITEM_2 Предмет 2
            else if (tag == "HINT_GET_ITEM_2")
            {
                CloneHintElement(element_name, prfHintGetItem2, hintList[i]);
            }

            // HINT_GET_ITEM_3 Предмет 3
            else if (tag == "HINT_GET_ITEM_3")
            {
                CloneHintElement(element_name, prfHintGetItem3, hintList[i]);
            }

            // HINT_GET_ITEM_4 Предмет 4
            else if (tag == "HINT_GET_ITEM_4")
            {
                CloneHintElement(element_name, prfHintGetItem4, hintList[i]);
            }

            // HINT_GET_ITEM_5 Предмет 5
            else if (tag == "HINT_GET_ITEM_5")
            {
                CloneHintElement(element_name, prfHintGetItem5, hintList[i]);
            }

            // HINT_USE_ITEM_4 Применение предмета 4
            else if (tag == "HINT_USE_ITEM_4")
            {
                CloneHintElement(element_name, prfHintUseItem4, hintList[i]);
            }

            // HINT_USE_ITEM_5 Применение предмета 5
            else if (tag == "HINT_USE_ITEM_5")
            {
                CloneHintElement(element_name, prfHintUseItem5, hintList[i]);
            }

            // HINT_JUMP Прыжок
            else if (tag == "HINT_JUMP")
            {
                CloneHintElement(element_name, prfHintJump, hintList[i]);
            }

            // HINT_THROW_ITEMS Выброс предметов
            else if (tag == "HINT_THROW_ITEMS")
            {
                CloneHintElement(element_name, prfHintThrowItems, hintList[i]);
            }

            // HINT_THROW_ITEMS_2 Выброс предметов 2
            else if (tag == "HINT_THROW_ITEMS_2")
            {
                CloneHintElement(element_name, prfHintThrowItems2, hintList[i]);
            }

            // HINT_DROP_ITEM_1 Выброс предмета 1
            else if (tag == "HINT_DROP_ITEM_1")
            {
                CloneHintElement(element_name, prfHintDropItem1, hintList[i]);
            }

            // HINT_DROP_ITEM_2 Выброс предмета 2
            else if (tag == "HINT_DROP_ITEM_2")
            {
                CloneHintElement(element_name, prfHintDropItem2, hintList[i]);
            }

            // HINT_DROP_ITEM_3 Выброс предмета 3
            else if (tag == "HINT_DROP_ITEM_3")
            {
                CloneHintElement(element_name, prfHintDropItem3, hintList[i]);
            }

            // HINT_DROP_ITEM_4 Выброс предмета 4
            else if (tag == "HINT_DROP_ITEM_4")
            {
                CloneHintElement(element_name, prfHintDropItem4, hintList[i]);
            }

            // HINT_DROP_ITEM_5 Выброс предмета 5
            else if (tag == "HINT_DROP_ITEM_5")
            {
                CloneHintElement(element_name, prfHintDropItem5, hintList[i]);
            }
            // HINT_MOVE_BOX_1 Перемещение ящика
            else if (tag == "HINT_MOVE_BOX_1")
            {
                CloneHintElement(element_name, prfHintMoveBox1, hintList[i]);
            }

            // HINT_STUCK_SWAMP_1 Остановка на болоте
            else if (tag == "HINT_STUCK_SWAMP_1")
            {
                CloneHintElement(element_name, prfHintStuckSwamp1, hintList[i]);
            }

            // HINT_STUCK_SWAMP_2 Остановка на болоте (2)
            else if (tag == "HINT_STUCK_SWAMP_2")
            {
                CloneHintElement(element_name, prfHintStuckSwamp2, hintList[i]);
            }
            
            // HINT_MUMMY_ITEM_1 Мумия
            else if (tag == "HINT_MUMMY_ITEM_1")
            {
                CloneHintElement(element_name, prfHintMummy1, hintList[i]);
            }

            // HINT_MUMMY_ITEM_2 Мумия 2
            else if (tag == "HINT_MUMMY_ITEM_2")
            {
                CloneHintElement(element_name, prfHintMummy2, hintList[i]);
            }
            // HINT_MUMMY_ITEM_3 Мумия 3
            else if (tag == "HINT_MUMMY_ITEM_3")
            {
                CloneHintElement(element_name, prfHintMummy3, hintList[i]);
            }
            // HINT_MUMMY_ITEM_4 Мумия 4
            else if (tag == "HINT_MUMMY_ITEM_4")
            {
                CloneHintElement(element_name, prfHintMummy4, hintList[i]);
            }
            // HINT_MUMMY_ITEM_5 Мумия 5
            else if (tag == "HINT_MUMMY_ITEM_5")
            {
                CloneHintElement(element_name, prfHintMummy5, hintList[i]);
            }
        }

        /**** Статичные элементы ****/
        dieDown.transform.position = new Vector3(width * 1.28f / 2, -(height + 1) * 1.28f);
        // The borders sit half a cell outside the outer columns, since tile centres are at x*1.28.
        borderLeft.transform.position = new Vector3(-0.64f, -height * 1.28f / 2f);
        borderRight.transform.position = new Vector3((width * 1.28f)- 0.64f, -height * 1.28f / 2f);
    }

    /// <summary>
    /// Клонирует объект в сцену
    /// </summary>
    /// <param name="id"></param>
    /// <param name="element"></param>
    /// <param name="pos_x"></param>
    /// <param name="pos_y"></param>
    /// <param name="offset_x"></param>
    /// <param name="offset_y"></param>
    private GameObject CloneElement(string id, GameObject sample, float pos_x, float pos_y, float offset_x = 0, float offset_y = 0)
    {
        // Keeps the prefab's own z so layering between prefabs survives placement.
        Vector3 new_position = new Vector3(pos_x + offset_x, pos_y + offset_y, sample.transform.position.z);
        // Looked up on every call; obj_field_game must exist in the scene or this throws.
        Transform parentTransform = GameObject.Find("obj_field_game").transform;
        GameObject current_element = Instantiate(sample);
        current_element.name = elemenName + id;
        // With false, the clone keeps its local values and the position set next is local to
        // obj_field_game.
        current_element.transform.SetParent(parentTransform, false);
        current_element.transform.localPosition = new_position;
        return current_element;
    }


    /// <summary>
    /// Клонирует специальную землю в сцену
    /// </summary>
    /// <param name="id"></param>
    /// <param name="element"></param>
    /// <param name="element_beside"></param>
    /// <param name="sample_plus"></param>
    /// <param name="pos_x"></param>
    /// <param name="pos_y"></param>
    /// <param name="offset_x"></param>
    /// <param name="offset_y"></param>
    /// <param name="extra_probability"></param>
    /// <param name="cover_extra_probability"></param>
    private GameObject CloneSpecialGround (string id, GameObject sample, float pos_x, float pos_y, float offset_x, float offset_y, string[] element_beside, GameObject sample_plus = null, GameObject sample_cover_extra = null, int extra_probability = 100, int cover_extra_probability = 100)
    {
        float conjunct_x = pos_x * 1.28f;
        float conjunct_y = -pos_y * 1.28f;

        GameObject current_element = CloneElement(id, sample, conjunct_x, conjunct_y, offset_x, offset_y);

        // дополнительный бонус
        if (sample_plus != null)
        {      
            // Gives 1..100, so a probability of 100 always spawns and 0 never does. Example: 30
            // spawns on about 30% of tiles.
            int number = Random.Range(0, 100) + 1;
            if (number <= extra_probability)
            {
                CloneGroundExtra(sample_plus, current_element, "_plus");
            }
        }

        // нахождение спрайтов для скрытия
        GameObject spriteLeft = GameObject.Find(sample.name + "_left");
        GameObject spriteRight = GameObject.Find(sample.name + "_right");
        GameObject spriteTop = GameObject.Find(sample.name + "_up");
        GameObject spriteBottom = GameObject.Find(sample.name + "_down");

        // The cover child is optional; when present it replaces the top edge sprite.
        GameObject spriteCover = GameObject.Find(sample.name + "_cover");

        spriteLeft.name = current_element.name + "_left";
        spriteRight.name = current_element.name + "_right";
        spriteTop.name = current_element.name + "_up";
        spriteBottom.name = current_element.name + "_down";

        // округление значений для сравнения с массивом
        int integer_x = (int)pos_x;
        int integer_y = (int)pos_y;

        // скрытие тех элементов, которые не заканчиваются
        if (integer_x > 0)
        {
            if (IsGroundElement(id, integer_x - 1, integer_y, element_beside))
            {
                spriteLeft.SetActive(false);
            }
        }

        if (integer_x < levelData.GetWidth() - 1)
        {
            if (IsGroundElement(id, integer_x + 1, integer_y, element_beside))
            {
                spriteRight.SetActive(false);
            }
        }

        // закрытие травового покрытия если имеется
        if (spriteCover != null)
        {
            spriteCover.name = current_element.name + "_cover";
            spriteTop.SetActive(false);
        }
        
        // Row y-1 is the cell above, because y grows downward in the scene.
        if (integer_y > 0)
        {
            if (IsGroundElement(id, integer_x, integer_y - 1, element_beside))
            {
                if (spriteCover != null)
                {
                    spriteCover.SetActive(false);
                }
                else
                {
                    spriteTop.SetActive(false);
                }
            }
            else
            {
                // возможный доп верх
                if (sample_cover_extra != null)
                {
                    // Extra top decoration is added only when the cell above is empty in the
                    // first-layer grid; this reads the first layer even for second-plan tiles,
                    // which never pass a cover extra.
                    if (levelData.GetElementId(integer_x, integer_y - 1) == string.Empty)
                    {
                        int number = Random.Range(0, 100) + 1;
                        if (number <= cover_extra_probability)
                        {
                            CloneGroundExtra(sample_cover_extra, current_element, "_cover_plus");
                        }
                    }
                }
            }
        }

        if (integer_y < levelData.GetHeight() - 1)
        {
            if (IsGroundElement(id, integer_x, integer_y + 1, element_beside))
            {
                spriteBottom.SetActive(false);
            }
        }

        return current_element;
    }


    /// <summary>
    /// Клонирует элемент в сцену, если он еще не был подобран
    /// </summary>
    /// <param name="id"></param>
    /// <param name="element"></param>
    /// <param name="pos_x"></param>
    /// <param name="pos_y"></param>
    /// <param name="offset_x"></param>
    /// <param name="offset_y"></param>
    private void CloneRemovedElement(string id, GameObject sample, float pos_x, float pos_y, float offset_x = 0, float offset_y = 0)
    {
        string levelname = "level" + currentLevel;
        List<string> removedElements = levelData.GetListData("saves", "config", levelname, "removed_element");
        bool isContains = false;
        for (int i = 0; i < removedElements.Count; i++)
        {
            // Saved names include the "element" prefix, as SaveRemovedElement receives the full
            // object name; a match means the key was already picked up and is not spawned again.
            if (removedElements[i] == elemenName + id)
            {
                isContains = true;
                break;
            }
        }
        if (isContains == false)
        {
            CloneElement(id, sample, pos_x, pos_y, offset_x, offset_y);
        }
    }


    /// <summary>
    /// Вызывается, когда игрок подобрал удаляемый элемент
    /// </summary>
    public void SaveRemovedElement(string element_name)
    {
        // добавляем удаляемый элемент в список
        string levelname = "level" + currentLevel;
        // Each call adds another entry, so calling it twice for one object stores it twice;
        // collected_keys counts every call.
        levelData.AddData("saves", "config", levelname, "removed_element", element_name); // удалять по заданному списку

        // учитываем подобранные ключи
        string val = levelData.GetValue("saves", "config", levelname, "collected_keys");
        int collected_keys = 0;
        if (val != string.Empty)
        {
            // int.Parse throws if the saved value is not a whole number.
            collected_keys = int.Parse(val);
        }
        collected_keys++;
        levelData.UpdateData("saves", "config", levelname, "collected_keys", collected_keys.ToString());
    }


    /// <summary>
    /// Клонирует объект в сцену подсказку игроку
    /// </summary>
    /// <param name="id"></param>
    /// <param name="element"></param>
    /// <param name="element"></param>
    /// <param name="element_data"></param>
    private GameObject CloneHintElement(string id, GameObject sample, levelData element_data)
    {
        // PosX and PosY go straight in as local position, without the 1.28 grid scaling used for
        // tiles.
        GameObject current_element = CloneElement(id, sample, element_data.PosX, element_data.PosY);

        // ищем обьект который является адресом
        GameObject current_target_element = GameObject.Find("element_" + element_data.TargetX + "_" + element_data.TargetY);

        // привяжем указатель на экран к подсказкам
        pnlHint.Add(element_data.Id, current_element, current_target_element);

        return current_element;
    }


    /// <summary>
    /// Клонирует дополнительный объект и делает его дочерним к элементу
    /// </summary>
    /// <param name="sample"></param>
    /// <param name="parent_element"></param>
    /// <param name="posfix"></param>
    private void CloneGroundExtra(GameObject sample, GameObject parent_element, string posfix)
    {
        Transform parentTransform = parent_element.transform;
        GameObject current_element = Instantiate(sample);
        current_element.name = parent_element.name + posfix;
        current_element.transform.SetParent(parentTransform, false);
    }



    /// <summary>
    /// Переопределяет позицию элемента
    /// </summary>
    /// <param name="id"></param>
    /// <param name="element"></param>
    /// <param name="pos_x"></param>
    /// <param name="pos_y"></param>
    private void SetPosElement(GameObject element, float pos_x, float pos_y)
    {
        Vector3 new_position = new Vector3(pos_x, pos_y, element.GetComponent<Transform>().position.z);
        element.GetComponent<Transform>().position = new_position;
    }


    /// <summary>
    /// Ставит камеру на игрока
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="target"></param>
    private void SetTargetCamera(GameObject camera, GameObject target)
    {
        camera.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, camera.transform.position.z);
    }

    // Вернуть высоту текущего уровня
    public float GetLevelHeight()
    {
        return levelData.GetHeight();
    }

    // Вернуть ширину текущего уровня
    public float GetLevelWidth()
    {
        return levelData.GetWidth();
    }

    // Вернуть объект начала уровня
    public GameObject GetStartPlace()
    {
        return objStartPlace;
    }

    /// <summary>
    /// Проверяет, верные ли соседи у элемента
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target_pos_x"></param>
    /// <param name="target_pos_y"></param>
    /// <param name="element_beside"></param>
    /// <returns></returns>
    private bool IsGroundElement(string id, int target_pos_x, int target_pos_y, string[] element_beside)
    {
        string target_element;
        // Second-plan tiles have "second_plan" in their id, so their neighbours are read from the
        // second-plan grid instead of the element grid.
        if (id.Contains(postfixSecondPlanName))
        {
            target_element = levelData.GetSecondPlanId(target_pos_x, target_pos_y);
        }
        else
        {
            target_element = levelData.GetElementId(target_pos_x, target_pos_y);
        }
        for (int i = 0; i < element_beside.Length; i++)
        {
            if (target_element == element_beside[i])
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Разрешить видимость границ платформ
    /// </summary>
    /// <param name="pos_x"></param>
    /// <param name="pos_y"></param>
    /// <param name="postfix"></param>
    private void EnableBorderGround(int pos_x, int pos_y, string postfix)
    {
        GameObject element_ground_2 = GameObject.Find(elemenName + "_" + pos_x + "_" + pos_y);
        if (element_ground_2)
        {
            Transform[] children_2 = element_ground_2.GetComponentsInChildren<Transform>(true);

            foreach (Transform child_2 in children_2)
            {
                if (child_2.name == element_ground_2.name + postfix)
                {
                    child_2.gameObject.SetActive(true);
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Вызывается, когда игрок ломает блок
    /// </summary>
    public void UpdateBorderGround(string ground_name)
    {
        // Expects a name like "element_X_Y": part 1 is X and part 2 is Y. Other shapes throw on
        // parse or index.
        string[] words = ground_name.Split('_');
        int pos_x = int.Parse(words[1]);
        int pos_y = int.Parse(words[2]);

        // вниз
        if (levelData.CompareElements(pos_x,pos_y,pos_x,pos_y-1) )
        {
            EnableBorderGround(pos_x, pos_y - 1, "_down");
        }

        // вверх
        if (levelData.CompareElements(pos_x, pos_y, pos_x, pos_y + 1))
        {
            EnableBorderGround(pos_x, pos_y + 1, "_up");
        }

        // влево
        if (levelData.CompareElements(pos_x, pos_y, pos_x - 1, pos_y))
        {
            EnableBorderGround(pos_x - 1, pos_y, "_right");
        }

        // вправо
        if (levelData.CompareElements(pos_x, pos_y, pos_x + 1, pos_y))
        {
            EnableBorderGround(pos_x + 1, pos_y, "_left");
        }


        // This passes true, so the cell is blanked before the colliders are rebuilt; without it
        // the rebuild would still see ground there.
        RegenerateGroundColliders(pos_x, pos_y, true);

        // зафиксировать ближнюю все платформы
        FixGroundColliders(pos_x - 1, pos_y);
        FixGroundColliders(pos_x + 1, pos_y);
        FixGroundColliders(pos_x , pos_y - 1);
        FixGroundColliders(pos_x , pos_y + 1);
    }


    /// <summary>
    /// Регенерация платформ
    /// </summary>
    /// <param name="pos_x"></param>
    /// <param name="pos_y"></param>
    private void RegenerateGroundColliders(int pos_x, int pos_y, bool need_fix_value = false)
    {
        // целевой одиночный
        int x_target_h, y_target_h, size_target_h;
        // Both runs through the cell are measured before it is cleared, so they describe the old
        // colliders to delete.
        GetPosAndSizeLine(pos_x, pos_y, 1, 0, out x_target_h, out y_target_h, out size_target_h);

        // целевой одиночный вертикальный
        int x_target_v, y_target_v, size_target_v;
        GetPosAndSizeLine(pos_x, pos_y, 0, 1, out x_target_v, out y_target_v, out size_target_v);

        if (need_fix_value)
        {
            // The cell is cleared only after measuring and before regenerating, so the new lines
            // split around the hole.
            levelData.SetElement(pos_x, pos_y, string.Empty); // сразу зафиксировать если надо
        }


        // The old colliders are found by the name of the run's start cell and removed. Destroy
        // takes effect at frame end, so new objects with the same name exist alongside them until
        // then.
        DeleteOneLine(x_target_h, y_target_h);

        DeleteOneLine(x_target_v, y_target_v, verticalPostfix);


        // перезаселение
        GenerateHorizontalLine(y_target_h, x_target_h, x_target_h + size_target_h);
        GenerateVerticalLine(x_target_v, y_target_v, y_target_v + size_target_v);
    }


    /// <summary>
    /// Фиксация платформ (только для изменившихся) (можно конечно регенерировать нахаляву одну платформу но зачем как сделал так и отфиксим)
    /// </summary>
    /// <param name="pos_x"></param>
    /// <param name="pos_y"></param>
    private void FixGroundColliders(int pos_x, int pos_y)
    {
        string target_name = levelData.GetElementId(pos_x, pos_y);
        // A neighbour that is not ground has no collider to adjust.
        if (!IsConstainsGround(target_name))
        {
            return;
        }

        // горизонтальные платформы
        int x_target_h, y_target_h, size_target_h;
        GetPosAndSizeLine(pos_x, pos_y, 1, 0, out x_target_h, out y_target_h, out size_target_h);

        // вертикальные платформы
        int x_target_v, y_target_v, size_target_v;
        GetPosAndSizeLine(pos_x, pos_y, 0, 1, out x_target_v, out y_target_v, out size_target_v);

        // отфиксировать их
        FixHorizontalLine(x_target_h, y_target_h, size_target_h);

        FixVerticalLine(x_target_v, y_target_v, size_target_v); 
    }


    /// <summary>
    /// Генерация платформ
    /// </summary>
    private void GenerateGroundColliders()
    {
        int height = levelData.GetHeight();
        int width = levelData.GetWidth();

        // генерация всех горизонтальных линий
        for (int i = 0; i < height; i++)
        {
            GenerateHorizontalLine(i);
        }

        // генерация всех вертикальных линий
        for (int i = 0; i < width; i++)
        {
            GenerateVerticalLine(i);
        }
    }


    /// <summary>
    /// Генерация горизонтальных линий
    /// </summary>
    /// <param name="y"></param>
    /// <param name="x_beg"></param>
    /// <param name="x_end"></param>
    private void GenerateHorizontalLine(int y, int x_beg = 0, int x_end = -1)
    {
        if (x_end == -1)
        {
            x_end = levelData.GetWidth();
        }
        

        Transform parentTransform = GameObject.Find("obj_field_game").transform;

        for (int i = x_beg; i < x_end; i++)
        {
            string name = levelData.GetElementId(i, y);
            
            if (IsConstainsGround(name))
            {
                int size_line = GetSizeHorizontalLine(i, y);

                // A lone block with ground above it gets no horizontal collider; the vertical
                // collider of its column already covers it.
                if (size_line == 1)
                {
                    // если одинарный блок но над ним есть еще, то пропустить его
                    string name_up = levelData.GetElementId(i, y - 1);
                    if (!IsConstainsGround(name_up))
                    {
                        CreatePolygonHorizontal(i, y, size_line, parentTransform);
                    }
                }
                else if (size_line >= 2)
                {
                    CreatePolygonHorizontal(i, y, size_line, parentTransform);
                }

                // перепрыгнуть блоки в строке
                i += size_line;
            }
        }
    }


    /// <summary>
    /// Генерация вертикальных линий
    /// </summary>
    /// <param name="x"></param>
    /// <param name="size_y"></param>
    private void GenerateVerticalLine(int x, int y_beg = 0, int y_end = -1)
    {
        if (y_end == -1)
        {
            y_end = levelData.GetHeight();
        }


        Transform parentTransform = GameObject.Find("obj_field_game").transform;

        for (int i = y_beg; i < y_end; i++)
        {
            string name = levelData.GetElementId(x, i);

            if (IsConstainsGround(name))
            {
                int size_line = GetSizeVerticalLine(x, i);

                if (size_line >= 1)
                {
                    CreatePolygonVertical(x, i, size_line, parentTransform);
                }

                // перепрыгнуть блоки в строке
                i += size_line;
            }
        }
    }


    // удаляем одинарную линию (ту что регенерировать)
    void DeleteOneLine(int x, int y, string postfix = "")
    {
        GameObject target_object = GameObject.Find(groundColliderName + "_" + x + "_" + y + postfix);
        if (target_object != null)
        {
            Destroy(target_object);
        }
    }


    /// <summary>
    /// Размер блоков в строке
    /// </summary>
    /// <returns></returns>
    int GetSizeHorizontalLine(int x, int y)
    {
        string target = levelData.GetElementId(x, y);
        if (IsConstainsGround(target))
        {
            // Recursion depth equals the run length, so the deepest call is one cell past the run;
            // it depends on out-of-range cells reading as non-ground.
            return 1 + GetSizeHorizontalLine(x + 1, y);
        }
        else
        {
            return 0;
        }
    }


    /// <summary>
    /// Размер блоков в столбце
    /// </summary>
    /// <returns></returns>
    int GetSizeVerticalLine(int x, int y)
    {
        string target = levelData.GetElementId(x, y);
        if (IsConstainsGround(target))
        {
            // Recursion depth equals the column length; it relies on cells below the map reading
            // as non-ground.
            return 1 + GetSizeVerticalLine(x, y + 1);
        }
        else
        {
            return 0;
        }
    }

    // получить координаты крайней левой и правой позиции, с его учетом
    void GetPosAndSizeLine(int x, int y, int delta_x, int delta_y, out int target_x, out int target_y, out int target_size)
    {
        // получить начальную позицию
        int _x = x;
        int _y = y;
        int count_back = 0;
        string target_id;
        // The loops run until GetElementId returns a non-ground id, so they rely on out-of-range
        // coordinates giving an id without "G".
        do
        {
            count_back++;
            _x -= delta_x;
            _y -= delta_y;
            target_id = levelData.GetElementId(_x, _y);
        }
        while (IsConstainsGround(target_id));

        // The backward walk stops on the first non-ground cell, so stepping forward once gives the
        // first ground cell of the run.
        target_x = _x + delta_x;
        target_y = _y + delta_y;

        // получить конечную позицию
        _x = x;
        _y = y;
        // count_forward starts at -1 so the first forward step, which always runs, counts as zero
        // extra cells when the next cell is not ground.
        int count_forward = -1;
        do
        {
            count_forward++;
            _x += delta_x;
            _y += delta_y;
            target_id = levelData.GetElementId(_x, _y);
        }
        while (IsConstainsGround(target_id));

        // Size counts the start cell plus ground cells found in both directions. Example: ground
        // at x=3..6, start x=5: the left walk stops at x=2 (count_back=3) and the right walk at
        // x=7 (count_forward=1), so target_x is 3 and size is 4.
        target_size = count_back + count_forward;
    }


    /// <summary>
    /// Проверка, что полученное наименование является землей
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private bool IsConstainsGround(string id)
    {
        // Any id containing the letter "G" counts as ground, including "G007_RESPAWN" and
        // "SECOND_…" names, so new tags must avoid that letter unless they are meant to be solid.
        return id.Contains("G");
    }


    /// <summary>
    /// Создает коллайдер земли горизонтально
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="size_x"></param>
    /// <param name="parent_tr"></param>
    private void CreatePolygonHorizontal(int x, int y, int size_x, Transform parent_tr)
    {
        // создание и привязывание к родителю
        GameObject thePoly = Instantiate(prfGroundPolygon);
        // Named by its leftmost cell; DeleteOneLine and FixHorizontalLine rebuild this name to
        // find the collider, so both must use the run's start cell.
        thePoly.name = groundColliderName + "_" + x + "_" + y;
        thePoly.transform.SetParent(parent_tr);

        FixHorizontalLine(x, y, size_x, thePoly);
    }


    /// <summary>
    /// Создает коллайдер земли вертикально
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="size_y"></param>
    /// <param name="parent_tr"></param>
    private void CreatePolygonVertical(int x, int y, int size_y, Transform parent_tr)
    {
        // создание и привязывание к родителю
        GameObject thePoly = Instantiate(prfGroundPolygon);
        // The vertical collider is untagged, unlike the horizontal one, which keeps the prefab's
        // tag; code that checks the prefab tag treats only horizontal colliders as floor.
        thePoly.tag = "Untagged";
        // The "_vertical" suffix keeps this name apart from the horizontal collider at the same
        // cell; DeleteOneLine and FixVerticalLine find the collider by this name.
        thePoly.name = groundColliderName + "_" + x + "_" + y + verticalPostfix;
        thePoly.transform.SetParent(parent_tr);

        FixVerticalLine(x, y, size_y, thePoly);
    }


    /// <summary>
    /// Фиксация горизонтальной платформы
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="size_x"></param>
    private void FixHorizontalLine(int x, int y, int size_x, GameObject obj = null)
    {
        GameObject thePoly = obj;
        if (thePoly == null)
        {
            // If no collider starts at this cell, nothing is adjusted.
            thePoly = GameObject.Find(groundColliderName + "_" + x + "_" + y);
            if (thePoly == null)
            {
                return;
            }
        }

        // установка местоположения платформы к началу блоков
        float polyPos = (size_x - 1f) / 2f;
        // Each cell is 1.28 units; rows grow downward, hence the negative y.
        thePoly.transform.position = new Vector3((x + polyPos) * 1.28f, -y * 1.28f);

        // подготовка
        string target_up_left = levelData.GetElementId(x, y - 1);
        string target_up_right = levelData.GetElementId(x + size_x - 1, y - 1);

        string target_down_left = levelData.GetElementId(x, y + 1);
        string target_down_right = levelData.GetElementId(x + size_x - 1, y + 1);

        // тюнинг платформ
        float left_up = 0.5f;
        float right_up = 0.5f;
        float right_down = 0.5f;
        float left_down = 0.5f;

        if (IsConstainsGround(target_up_left))
        {
            left_up = 0f;
        }

        if (IsConstainsGround(target_up_right))
        {
            right_up = 0f;
        }

        if (IsConstainsGround(target_down_left))
        {
            left_down = 0f;
        }

        if (IsConstainsGround(target_down_right))
        {
            right_down = 0f;
        }

        // видоизменение треугольников правильное
        Vector2[] pointsPoly = new Vector2[4];
        // Vertices are local to the centre: the top edge is at +0.64 and the bottom at -0.64,
        // which is half of 1.28. Example: polyPos 1 with both upper corners free spans ±1.5 cells
        // = ±1.92 units.
        pointsPoly[0] = new Vector2(-(left_up + polyPos) * 1.28f, 0.64f);
        pointsPoly[1] = new Vector2((right_up + polyPos) * 1.28f, 0.64f);
        pointsPoly[2] = new Vector2((right_down + polyPos) * 1.28f, -0.64f);
        pointsPoly[3] = new Vector2(-(left_down + polyPos) * 1.28f, -0.64f);

        // применение к табличке
        thePoly.GetComponent<PolygonCollider2D>().points = pointsPoly;
    }


    /// <summary>
    /// Фиксация вертикальной платформы
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="size_y"></param>
    private void FixVerticalLine(int x, int y, int size_y, GameObject obj = null)
    {
        GameObject thePoly = obj;
        if (thePoly == null)
        {
            thePoly = GameObject.Find(groundColliderName + "_" + x + "_" + y + verticalPostfix);
            if (thePoly == null)
            {
                return;
            }
        }


        // установка местоположения платформы к началу блоков
        float polyPos = (size_y - 1f) / 2f;
        thePoly.transform.position = new Vector3(x * 1.28f, -(y + polyPos) * 1.28f);

        // подготовка
        string target_left_up = levelData.GetElementId(x - 1, y );
        string target_left_down = levelData.GetElementId(x - 1, y + size_y - 1);

        string target_right_up = levelData.GetElementId(x + 1, y );
        string target_right_down = levelData.GetElementId(x + 1, y + size_y - 1);

        // тюнинг платформ
        float left_up = 0.5f;
        float right_up = 0.5f;
        float left_down = 0.5f;
        float right_down = 0.5f;

        if (IsConstainsGround(target_left_up))
        {
            left_up = 0f;
        }

        if (IsConstainsGround(target_right_up))
        {
            right_up = 0f;
        }

        if (IsConstainsGround(target_left_down))
        {
            left_down = 0f;
        }

        if (IsConstainsGround(target_right_down))
        {
            right_down = 0f;
        }

        // видоизменение треугольников
        Vector2[] pointsPoly = new Vector2[4];
        pointsPoly[0] = new Vector2(-0.64f, (left_up + polyPos) * 1.28f);
        pointsPoly[1] = new Vector2(0.64f, (right_up + polyPos) * 1.28f);
        pointsPoly[2] = new Vector2(0.64f, -(right_down + polyPos) * 1.28f);
        pointsPoly[3] = new Vector2(-0.64f, -(left_down + polyPos) * 1.28f);

        // применение к табличке
        thePoly.GetComponent<PolygonCollider2D>().points = pointsPoly;
    }


    /// <summary>
    /// Бросить предметы
    /// True - ничего не осталось
    /// </summary>
    public bool ThrowItems(bool only_part = false, bool items_stuck = false)
    {
        float playerPosX = objPlayer.transform.position.x;
        float playerPosY = objPlayer.transform.position.y;
        float playerDirX = objPlayer.transform.localScale.x;

        // gameController must hold a PlayerController; GetAllowed tells which body parts and
        // inventory item the player has.
        PresencePartsBody have_allowed = gameController.GetComponent<PlayerController>().GetAllowed();
        // The map size goes into dropped item names, like "_W_H_N", so with the counter they
        // cannot match grid names "_X_Y".
        string posfix = "_" + levelData.GetWidth() + "_" + levelData.GetHeight() + "_";
        bool is_empty = true;

        // сбрасывать ли все предметы
        bool items_all = true;
        // With only_part the feet item still drops but the body and hands items and inventory are
        // kept.
        if (only_part && have_allowed.Foots == true)
        {
            items_all = false; // предмет не сбрасывается, остаемся в состоянии болота
        }

        if (have_allowed.Foots == true)
        {

            pnlHint.Done("HINT_STUCK_SWAMP_1");
        }
        else if (have_allowed.Trunk == true)
        {
            pnlHint.Done("HINT_STUCK_SWAMP_2");
        }
        

        // Each drop uses numberElementsExtra and then increases it, keeping names of dropped items
        // unique within the scene.
        if (have_allowed.Trunk == true && items_all)
        {
            GameObject current_item = CloneElement(posfix + numberElementsExtra, prfItem1, playerPosX, playerPosY, 0f, -0.4f);
            if (items_stuck)
            {
                ItemStuck(current_item);
            }
            numberElementsExtra++;
            is_empty = false;
        }

        if (have_allowed.Hands == true && items_all)
        {
            GameObject current_item = CloneElement(posfix + numberElementsExtra, prfItem2, playerPosX, playerPosY, 0f, 0.05f);
            if (items_stuck)
            {
                ItemStuck(current_item);
            }
            else
            {
                // немного сместить вправо
                current_item.transform.position = new Vector3(current_item.transform.position.x + 0.2f, current_item.transform.position.y, current_item.transform.position.z);
            }
            numberElementsExtra++;
            is_empty = false;
        }

        if (have_allowed.Foots == true)
        {
            GameObject current_item = CloneElement(posfix + numberElementsExtra, prfItem3, playerPosX, playerPosY, 0.08f * playerDirX, -1f);
            // The item is mirrored against the player's facing, using the sign of localScale.x.
            current_item.transform.localScale = new Vector3(current_item.transform.localScale.x * (-playerDirX), current_item.transform.localScale.y, current_item.transform.localScale.z);
            if (items_stuck)
            {
                ItemStuck(current_item);
            }
            else
            {
                // немного сместить влево
                current_item.transform.position = new Vector3(current_item.transform.position.x - 0.2f, current_item.transform.position.y, current_item.transform.position.z);
            }

            numberElementsExtra++;
            is_empty = false;
        }

        // предмет из инвентаря
        if (have_allowed.Item != 0 && items_all)
        {
            // CloneInventary returns null for item numbers outside 1..5; is_empty still turns
            // false in that case.
            GameObject current_item = CloneInventary(have_allowed.Item);
            if (items_stuck && current_item != null)
            {
                ItemStuck(current_item);
            }
            is_empty = false;
        }

        // если был какой то сброс то запустить звук соответствующий
        if (!is_empty)
        {
            AudioSource fell_down_sound;
            if (items_stuck)
            {
                fell_down_sound = GameObject.Find("aud_destroy_2").GetComponent<AudioSource>();

            }
            else
            {
                fell_down_sound = GameObject.Find("aud_fell_down").GetComponent<AudioSource>();
            }
            fell_down_sound.Play();
        }

        return is_empty;
    }


    /// <summary>
    /// Выбрасыватель предметов только из инвентаря
    /// </summary>
    /// <returns></returns>
    public GameObject CloneInventary(int number_item)
    {
        float playerPosX = objPlayer.transform.position.x;
        float playerPosY = objPlayer.transform.position.y;
        float playerDirX = objPlayer.transform.localScale.x;
        string posfix = "_" + levelData.GetWidth() + "_" + levelData.GetHeight() + "_";
        GameObject current_item = null;

        if (number_item == 1)
        {
            current_item = CloneElement(posfix + numberElementsExtra, prfItem1, playerPosX, playerPosY, 0f, -0.4f);
        }
        else if (number_item == 2)
        {
            current_item = CloneElement(posfix + numberElementsExtra, prfItem2, playerPosX, playerPosY, 0f, 0.05f);
        }
        else if (number_item == 3)
        {
            current_item = CloneElement(posfix + numberElementsExtra, prfItem3, playerPosX, playerPosY, 0.08f * playerDirX, -1f);
        }
        else if (number_item == 4)
        {
            current_item = CloneElement(posfix + numberElementsExtra, prfItem4, playerPosX, playerPosY, -0.3f * playerDirX, 0f);
            // An upward push of 600 on the Rigidbody2D; ElementForce uses the default force mode.
            ElementForce(current_item, 0, 600);
        }
        else if (number_item == 5)
        {
            current_item = CloneElement(posfix + numberElementsExtra, prfItem5, playerPosX, playerPosY, -0.3f * playerDirX, 0f);
            ElementForce(current_item, 0, 600);
        }
        // The counter increases even when no item was created.
        numberElementsExtra++;
        return current_item;
    }


    /// <summary>
    /// Застрявший предмет в коробке
    /// </summary>
    public void ItemStuck(GameObject item)
    {
        ParticleSystem[] particles = item.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            Destroy(particle.gameObject); // удалить звездочки
        }

        item.tag = "Untagged";
        // A large mass with colliders off keeps the stuck item from being pushed around.
        item.GetComponent<Rigidbody2D>().mass = 1000;
        Transform item_trans = item.transform;
        // Both colliders must exist on the item prefab or GetComponent returns null and this
        // throws.
        item.GetComponent<BoxCollider2D>().enabled = false; // выключить все физические коллайдеры у предметов
        item.GetComponent<PolygonCollider2D>().enabled = false;
        GameObject current_ground = Instantiate(prfGround8Stuck);
        // Set before parenting with worldPositionStays false, so these values act as local offsets
        // on the item.
        current_ground.transform.position = new Vector3(0, 0.3f, item_trans.position.z - 0.5f);
        current_ground.transform.SetParent(item_trans, false);
    }



    // Обновить данные в config файле
    public void UpdateConfigData(string type_xml, string document, string group, string variable, string value)
    {
        levelData.UpdateData(type_xml, document, group, variable, value); 
    }


    // записано в файле сохранения максимальный уровень сохранения
    public int GetPlayerMaxLevel()
    {
        return levelData.GetPlayerMaxLevel();
    }


    // бросить елемент в направлении
    void ElementForce(GameObject item, float force_x, float force_y)
    {
        item.GetComponent<Rigidbody2D>().AddForce(new Vector2(force_x, force_y));
    }


    public void SetActivePlayerTrain(bool active)
    {
        fxPlayerTrain.SetActive(active);
    }

    // Перегрузить уровень
    public void RestartLevel()
    {
        modelEveryplay.TryRecordStop();
        objGlobal.sceneLoad = "level";
        SceneManager.LoadScene("loading");
    }

    // Переправить на сцену меню
    public void LoadMenu(bool ad_show = false)
    {
        modelEveryplay.TryRecordStop();
        objGlobal.sceneLoad = "menu";
        objGlobal.unlockLevel = 0;
        // The interstitial is flagged for the loading scene only when the caller asks and 30
        // seconds have passed in this level.
        if (ad_show && interstitialNeedShow)
        {
            objGlobal.needShowInterstitial = true;
        }
        SceneManager.LoadScene("loading");
    }


    public void LoadNextLevel()
    {
        
        // Goes to the menu scene, the same as LoadMenu, but without stopping recording or
        // resetting unlockLevel.
        objGlobal.sceneLoad = "menu";
        SceneManager.LoadScene("loading");
    }


    /// <summary>
    /// Инициализация таймера бесплатной награды
    /// </summary>
    private void FreeRewardInit()
    {
        // взять сохранения
        string val_year = levelData.GetValue("saves", "config", "reward", "year");
        string val_month = levelData.GetValue("saves", "config", "reward", "month");
        string val_day = levelData.GetValue("saves", "config", "reward", "day");
        string val_hour = levelData.GetValue("saves", "config", "reward", "hour");
        string val_minute = levelData.GetValue("saves", "config", "reward", "minute");
        string val_second = levelData.GetValue("saves", "config", "reward", "second");
        string val_counter = levelData.GetValue("saves", "config", "reward", "counter"); // ограничитель таймера бесплатной награды

        // подготовка
        int year, month, day, hour, minute, second;
        DateTime saved_time;
        double save_counter;
        // All seven saved values are needed; if any is missing the timer restarts at the full
        // counter and is saved.
        if (val_year != string.Empty && val_month != string.Empty && val_day != string.Empty && val_hour != string.Empty && val_minute != string.Empty && val_second != string.Empty && val_counter != string.Empty)
        {
            // формат 2017.08.09 19:52:28
            year = int.Parse(val_year);
            month = int.Parse(val_month);
            day = int.Parse(val_day);
            hour = int.Parse(val_hour);
            minute = int.Parse(val_minute);
            second = int.Parse(val_second);
            save_counter = double.Parse(val_counter);
            // Saved fields are local time from DateTime.Now; a clock change between sessions
            // shifts the remaining time.
            saved_time = new DateTime(year, month, day, hour, minute, second);
        }
        else
        {
            // взять текущее время и ограничение
            year = DateTime.Now.Year;
            month = DateTime.Now.Month;
            day = DateTime.Now.Day;
            hour = DateTime.Now.Hour;
            minute = DateTime.Now.Minute;
            second = DateTime.Now.Second;
            save_counter = FreeRewardGetCounterTime();
            saved_time = new DateTime(year, month, day, hour, minute, second);

            // обновить данные в файл а таймер запустить
            FreeRewardUpdateSaves(year, month, day, hour, minute, second, save_counter);
        }

        // проверить сколько прошло времени
        DateTime now = DateTime.Now;
        TimeSpan TimeSinceSave = now - saved_time;
        // Remaining seconds. Example: a 300 s counter saved 120 s ago leaves 180 s.
        double last_counter = save_counter - TimeSinceSave.TotalSeconds;

        // если время еще не пришло
        if (last_counter > 0)
        {
            // обновиться по таймеру
            FreeRewardUpdateSaves(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, last_counter);

            // запустить таймер
            freeRewardTime = (float)last_counter;
            freeRewardTimerWork = true;
        }
        else
        {
            // время уже пришло, награда доступна
            FreeRewarSetAvailable(true);
        }
    }


    /// <summary>
    /// Таймер бесплатной награды (вызывается каждый кадр, пока работает таймер показа кнопки бесплатной награды)
    /// </summary>
    void FreeRewardTimer()
    {
        if (freeRewardTimerWork)
        {
            // Time.deltaTime follows Time.timeScale, so the countdown stops while the game is
            // paused with timeScale 0.
            freeRewardTime -= Time.deltaTime;
            if (freeRewardTime <= 0f)
            {
                freeRewardTime = 0f;
                freeRewardTimerWork = false;
                FreeRewarSetAvailable(true);
            }
        }
    }


    /// <summary>
    /// Разрешить награду
    /// </summary>
    /// <param name="available"></param>
    void FreeRewarSetAvailable(bool available)
    {
        freeRewardAllowedTake = available;
    }


    /// <summary>
    /// Можно сейчас получить бесплатную награду или нет?
    /// </summary>
    /// <returns></returns>
    public bool FreeRewardGetAvailable()
    {
        return freeRewardAllowedTake;
    }


    /// <summary>
    /// Время таймера 
    /// </summary>
    /// <returns></returns>
    double FreeRewardGetCounterTime()
    {
        // Five minutes equals 300 seconds.
        TimeSpan target = new TimeSpan(0, 5, 0); // 5 min
        return target.TotalSeconds;
    }


    /// <summary>
    /// Взять награду, перезапустить таймер и выдать ключи
    /// </summary>
    public void FreeRewardTake(int count, Text alienCounter = null)
    {
        // новое время
        double save_counter = FreeRewardGetCounterTime();
        DateTime now = DateTime.Now;

        // обновить данные в файл а таймер запустить
        FreeRewardUpdateSaves(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, save_counter);

        // запуск таймера
        FreeRewarSetAvailable(false);
        freeRewardTime = (float)save_counter;
        freeRewardTimerWork = true;

        // выдаем награду
        if (count > 0)
        {
            GoldkeyAdd(count, 0.5f, alienCounter);
        }
    }


    /// <summary>
    /// Сохранить данные о времени в файл
    /// </summary>
    private void FreeRewardUpdateSaves(int year, int month, int day, int hour, int minute, int second, double counter)
    {
        levelData.UpdateData("saves", "config", "reward", "year", year.ToString());
        levelData.UpdateData("saves", "config", "reward", "month", month.ToString());
        levelData.UpdateData("saves", "config", "reward", "day", day.ToString());
        levelData.UpdateData("saves", "config", "reward", "hour", hour.ToString());
        levelData.UpdateData("saves", "config", "reward", "minute", minute.ToString());
        levelData.UpdateData("saves", "config", "reward", "second", second.ToString());
        // double.ToString uses the current culture; FreeRewardInit reads it back with double.Parse
        // under the same culture.
        levelData.UpdateData("saves", "config", "reward", "counter", counter.ToString());
    }

    /// <summary>
    /// Сколько осталось до выдачи последующей награды
    /// </summary>
    /// <returns></returns>
    public float FreeRewardGetTime()
    {
        return freeRewardTime;
    }


    /// <summary>
    /// Добавить золотого ключа
    /// </summary>
    public int GoldkeyAdd(int count, float delay = 0.5f, Text alienCounter = null)
    {
        int total = modelGoldkey.ChangeCount(count);
        pnlGoldKey.UpdateCountAnimated(count, alienCounter, 0.3f, delay);
        return total;
    }

    public string TimeFormat(int time)
    {
        // Example: 125 gives "2:05".
        int minutes = time / 60;
        int seconds = time % 60;
        string sec = seconds.ToString();
        if (seconds < 10)
        {
            sec = "0" + sec;
        }


        return "" + minutes + ":" + sec;
    }

    public void TickTimerInterstitial()
    {
        if (interstitialAllow)
        {
            // The count starts at 0 and goes up by 1 each second, so it equals 30 exactly after 30
            // ticks; after that the ad is marked as due and ticking stops.
            if (interstitialCounter == 30f)
            {
                interstitialAllow = false;
                interstitialNeedShow = true;
            }
            else
            {
                interstitialCounter ++;
                Invoke("TickTimerInterstitial", 1f);
            }
        }
    }
}
