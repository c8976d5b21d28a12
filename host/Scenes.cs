// The host's part of the editor: the scenes "loading", "menu" and "level" built in code from blank
// placeholders, named as the scripts look them up, with the inspector's fields set, and the
// placeholder prefabs the level clones (tags and components that the scripts read).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Time, in seconds, of the show and hide end events that ClipEvents puts on each dialog's
    /// clips.
    /// </summary>
    const float ShowTime = 0.25f;

    /// <summary>
    /// What the scenes wire, as the inspector's event lists would: "source: object Method [arg]". A
    /// click on the built button or toggle named as the source runs its lines, in order (a side
    /// button's pointer down, then up). The source "-" is a drag, or a button whose art is missing
    /// so the host doesn't build it. `call` reaches these methods and nothing else.
    /// </summary>
    public static readonly string[] Wired =
    {
        "btn_arrow_left: obj_common ScrollMoveLeft",
        "btn_arrow_right: obj_common ScrollMoveRight",
        "-: obj_common ScrollStartDrag",
        "-: obj_common ScrollEndDrag",
        "btn_bonus_take: dlg_bonus Show",
        "-: dlg_bonus ChoiseBonus",
        "btn_more_games: btn_more_games GoMoreGames",
        "btn_opening_open: dlg_opening TryOpenWorld",
        "-: dlg_opening Hide",
        "-: dlg_settings Show",
        "-: dlg_settings Hide",
        "chk_settings_toggle_sound: dlg_settings ChangeToggle sound",
        "chk_settings_toggle_musik: dlg_settings ChangeToggle musik",
        "chk_settings_toggle_recording: dlg_settings ChangeToggle recording",
        "btn_settings_vk: dlg_settings VKAuthShow",
        "btn_settings_fb: dlg_settings FBAuthShow",
        "-: dlg_settings EveryplayShow",
        "-: dlg_settings SupportShow",
        "-: dlg_settings SteamShow",
        "-: dlg_support Show",
        "-: dlg_support Hide",
        "-: dlg_support ShowCredits",
        "-: dlg_support OpenEmailWindow",
        "-: dlg_support OpenTermsOfUse",
        "-: dlg_support OpenPrivacyPolicy",
        "-: dlg_credits Hide",
        "-: obj_cheats Show",
        "-: obj_cheats WinLevel",
        "-: obj_cheats AddGoldKey",
        "-: obj_cheats UnlockSection",
        "-: int_panel_goldkey ShowDialogBank",
        "-: dlg_bank Hide",
        "btn_info_close: dlg_info Hide",
        "-: dlg_deficit Buy",
        "-: dlg_deficit Earn",
        "-: dlg_deficit Hide",
        "obj_canvas_tutorial_clk: dlg_tutorial Hide",
        "btn_authentication_vk: dlg_authentication ShowVKLogin",
        "btn_authentication_fb: dlg_authentication ShowFBLogin",
        "-: dlg_authentication Hide",
        "btn_side: obj_common PlayerSideDown 1",
        "btn_side: obj_common PlayerSideUp",
        "-: obj_common PlayerSideNavigation",
        "btn_jump: obj_common PlayerJump",
        "btn_use: obj_common PlayerUse",
        "obj_canvas_button_retry: obj_common RestartLevel",
        "-: obj_common LoadMenu",
        "btn_hint_use: int_panel_hint TryShowCurrent",
        "btn_win_replay: dlg_win WatchReplay",
        "btn_win_share_vk: dlg_win SendPostVK",
        "btn_win_share_fb: dlg_win SendPostFB",
        "btn_win_social: dlg_win ShowDialogAuth",
        "-: dlg_win GoNextLevel",
        "-: dlg_win GoRetry",
        "btn_fail_earn: dlg_fail Earn",
        "btn_fail_continue_key: dlg_fail TryContinueKey",
        "btn_fail_continue_earn: dlg_fail TryContinueEarn",
        "-: dlg_fail HideContinue",
        "-: dlg_fail GoRetry",
        "-: dlg_fail GoMenu",
        "-: obj_common UpdateBorderGround",
        "-: obj_debug Trace",
    };

    public static void Setup()
    {
        // The builders are stored, not run; Host.Boot calls Setup before Engine.Start("loading").
        Engine.Scenes["loading"] = BuildLoading;
        Engine.Scenes["menu"] = BuildMenu;
        Engine.Scenes["level"] = BuildLevel;
        // The project's script execution order: the input lock first, then the scene controllers
        // (they create the saves the others read), the player after the tutorial dialog it uses.
        Engine.ExecutionOrder[typeof(Locking)] = -200;
        // BlackoutManager shares -200 with Locking, and both sit on obj_blackout, which Opening
        // builds.
        Engine.ExecutionOrder[typeof(BlackoutManager)] = -200;
        Engine.ExecutionOrder[typeof(Menu)] = -100;
        Engine.ExecutionOrder[typeof(GameController)] = -100;
        // PlayerController at 100 is the only positive entry, so it comes after every other type
        // given an order here.
        Engine.ExecutionOrder[typeof(PlayerController)] = 100;
    }

    static GameObject Make(string name, GameObject parent = null, params Type[] types)
    {
        // The constructor adds the components listed in types. SetParent with false keeps the
        // local position, rotation and scale rather than the world ones.
        GameObject go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Ui(string name, GameObject parent = null)
    {
        // Every UI object gets a RectTransform at creation; Label, Btn and Dialog all build on
        // this.
        return Make(name, parent, typeof(RectTransform));
    }

    static Text Label(string name, GameObject parent)
    {
        // Returns the Text, not its object; callers that need the object take .gameObject, as
        // txtPagesCount does.
        return Ui(name, parent).AddComponent<Text>();
    }

    static GameObject Btn(string name, GameObject parent)
    {
        // Image and Button together make an object that Host.Click can press, since it looks only
        // for a Button or a Toggle.
        GameObject b = Ui(name, parent);
        b.AddComponent<Image>();
        b.AddComponent<Button>();
        return b;
    }

    static GameObject Off(GameObject go)
    {
        // Returns its argument so a build step can be wrapped inline, as obj_all_lock and
        // check_not_fit_foot are.
        go.SetActive(false);
        return go;
    }

    static GameObject Trigger(string name, GameObject parent, string tag, bool isTrigger = true)
    {
        // The tag is what the scripts read; the collider is a trigger unless isTrigger is passed
        // as false.
        GameObject go = Make(name, parent);
        go.tag = tag;
        go.AddComponent<BoxCollider2D>().isTrigger = isTrigger;
        return go;
    }

    static AudioSource Sound(string name, GameObject parent, string tag)
    {
        GameObject go = Make(name, parent);
        // Callers tag music "musik" and effects "sound", the same words the settings toggles pass
        // to ChangeToggle.
        go.tag = tag;
        return go.AddComponent<AudioSource>();
    }

    static void SetPrivate(object target, string field, object value)
    {
        // With these flags, GetField finds only instance fields declared on the target's own type,
        // not private fields of a base class. A wrong name gives null and the call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>The animation events the missing clips would fire, for the methods the script has.</summary>
    static void ClipEvents(Animator animator, Type script)
    {
        // For "show" the methods looked for are ShowEnd and HideEnd; for "show_continue" they are
        // ShowContinueEnd and HideContinueEnd.
        foreach (string p in new[] { "show", "show_continue" })
        {
            string suffix = p == "show" ? "" : "Continue";
            // GetMethod sees public methods only. Each method found becomes an event at ShowTime,
            // the Show one with true and the Hide one with false; a script with neither gets no
            // events.
            if (script.GetMethod("Show" + suffix + "End") != null) animator.AddEvent(p, true, "Show" + suffix + "End", ShowTime);
            if (script.GetMethod("Hide" + suffix + "End") != null) animator.AddEvent(p, false, "Hide" + suffix + "End", ShowTime);
        }
    }

    /// <summary>A dialog: its script, an animator and the "_active" child holding its content.</summary>
    static T Dialog<T>(GameObject canvas, string name, out GameObject content) where T : MonoBehaviour
    {
        // The dialog is a child of the canvas. Its Animator gets the events before the script is
        // added, and the content child is made last.
        GameObject d = Ui(name, canvas);
        ClipEvents(d.AddComponent<Animator>(), typeof(T));
        T script = d.AddComponent<T>();
        // The content is named after the dialog plus "_active"; dlg_bonus is built by hand with
        // the same naming.
        content = Ui(name + "_active", d);
        return script;
    }

    /// <summary>
    /// The opening both scenes share: the canvas with the input lock and the blackout, obj_common
    /// with the scene's controller and the text parser, the models, and the sounds' holder.
    /// </summary>
    static T Opening<T>(string scene, out GameObject canvas, out BlackoutManager blackout, out GameObject sounds) where T : MonoBehaviour
    {
        // The canvas is a root object named canvas_menu or canvas_level.
        canvas = Ui("canvas_" + scene);
        // Lock is built active, and Host.Click refuses every press while an active object of this
        // name exists.
        Ui("Lock", canvas);
        GameObject b = Ui("obj_blackout", canvas);
        b.AddComponent<Image>();
        // The blackout's "hide" clip fires Stop at half a second, with the true flag.
        b.AddComponent<Animator>().AddEvent("hide", true, "Stop", 0.5f);
        b.AddComponent<Locking>();
        blackout = b.AddComponent<BlackoutManager>();
        // Most wires in Scenes.Wired target obj_common, and SendMessage reaches every component on
        // it: the controller added here and, in the level, the PlayerController added later.
        GameObject common = Make("obj_common");
        T controller = common.AddComponent<T>();
        common.AddComponent<GameXmlParser>();
        // The purchasing model is built for the menu only, not the level.
        Models(scene == "level");
        sounds = Make("obj_sounds");
        return controller;
    }

    static void Models(bool level)
    {
        Make("model_level").AddComponent<ModelLevel>();
        Make("model_logic").AddComponent<ModelLogic>();
        Make("model_goldkey").AddComponent<ModelGoldkey>();
        Make("model_settings").AddComponent<ModelSettings>();
        Make("model_everyplay").AddComponent<ModelEveryplay>();
        Make("model_notification").AddComponent<ModelNotification>();
        Make("model_connection").AddComponent<ModelConnection>();
        Make("model_ads").AddComponent<RewardsAds>();
        if (!level) Make("model_purchasing").AddComponent<Purchaser>();
    }

    static void GoldkeyPanel(GameObject canvas)
    {
        GameObject p = Ui("int_panel_goldkey", canvas);
        p.AddComponent<Animator>();
        // The count label is a child of the panel and is handed to PanelGoldkey directly.
        p.AddComponent<PanelGoldkey>().goldkeyCount = Label("txt_panel_goldkey_count", p);
    }

    /// <summary>The dialogs both the menu and the level have.</summary>
    static void CommonDialogs(GameObject canvas)
    {
        GameObject c;
        // One content variable is reused: each Dialog call overwrites c with that dialog's
        // "_active" child, so the labels after it land in that dialog.
        DialogInfo info = Dialog<DialogInfo>(canvas, "dlg_info", out c);
        Label("txt_info_message", c);
        // btn_info_close is both stored on the script and wired to dlg_info Hide, so a host click
        // runs Hide after the press.
        info.btnClose = Btn("btn_info_close", c);

        Dialog<DialogDeficit>(canvas, "dlg_deficit", out c);
        Label("txt_deficit_dialog_goldkey", c);
        Label("txt_deficit_buy_goldkey", c);
        Label("txt_deficit_earn_goldkey", c);

        Dialog<DialogBank>(canvas, "dlg_bank", out c);
        for (int i = 1; i <= 3; i++)
        {
            GameObject pack = Ui("obj_bank_package_" + i, c);
            Btn("btn_bank_package_" + i, pack);
            // Packages 1 and 2 get a goldkey label, while package 3 gets only its button.
            if (i < 3) Label("txt_bank_package_" + i + "_goldkey", pack);
        }

        Dialog<DialogTutorial>(canvas, "dlg_tutorial", out c);
        Label("txt_tutorial_dialog_message", c);
        Ui("spr_tutorial_dialog", c);
        Btn("spr_tutorial_frame", c);
        // obj_canvas_tutorial_clk is a button, so a click can reach its dlg_tutorial Hide wire.
        Btn("obj_canvas_tutorial_clk", c);

        Dialog<DialogAuthentication>(canvas, "dlg_authentication", out c);
        Btn("btn_authentication_vk", c);
        Btn("btn_authentication_fb", c);
    }

    static void BuildLoading()
    {
        // The loading scene is built without Opening: it has no Lock, blackout or obj_common, so
        // no blocker stops clicks there.
        Make("obj_global").AddComponent<GlobalManager>();
        Make("model_dev2dev").AddComponent<ModelDev2Dev>();
        // Playhaven shares the kept object of the attribution SDK: one app open a launch and one a resume.
        GameObject tune = Make("model_tune");
        tune.AddComponent<ModelTune>();
        tune.AddComponent<PlayhavenController>();
        GameObject wechat = Make("model_wechat");
        // The plugin component is added to the same object and stored in the model's private field
        // through SetPrivate.
        SetPrivate(wechat.AddComponent<ModelWechat>(), "m_weChatShareObject", wechat.AddComponent<WeChatPluginScript>());
        Make("model_fb").AddComponent<FBHandler>();
        Make("model_vk").AddComponent<VKHandler>();
        Make("obj_debug").AddComponent<DebugBones>();
        GameObject canvas = Ui("canvas_loading");
        // Loading sits on the canvas itself, with its fill image, percent label and animator as
        // direct children.
        Loading loading = canvas.AddComponent<Loading>();
        loading.progressFill = Ui("img_loading_fill", canvas).AddComponent<Image>();
        loading.progressPercent = Label("txt_loading_percent", canvas);
        loading.mainAnimator = Ui("anim_loading_skeleton", canvas).AddComponent<Animator>();
    }

    static void BuildMenu()
    {
        GameObject canvas, sounds;
        BlackoutManager blackout;
        Menu menu = Opening<Menu>("menu", out canvas, out blackout, out sounds);
        Make("Chartboost").AddComponent<ModelChartboost>();
        AudioSource theme = Sound("aud_menu_theme", sounds, "musik");
        AudioSource logoSound = Sound("aud_logo", sounds, "sound");
        Sound("aud_fx", sounds, "sound");
        Sound("aud_get_key", sounds, "sound");
        Sound("aud_revert", sounds, "sound");

        // The level pages: panel_pages slides, the pages hang under panel_scroll inside it.
        RectTransform pages = (RectTransform)Ui("panel_pages", canvas).transform;
        // The pages panel is 1280 by 720. centerPages is that same RectTransform, and panel_scroll
        // is its child.
        pages.sizeDelta = new Vector2(1280, 720);
        menu.objCanvas = canvas;
        menu.panelPages = pages.gameObject;
        menu.panelScroll = Ui("panel_scroll", pages.gameObject);
        menu.centerPages = pages;
        menu.txtPagesCount = Label("txt_pages_count", canvas).gameObject;
        menu.txtPagesCaption = Label("txt_pages_caption", canvas).gameObject;
        menu.btnArrowLeft = Btn("btn_arrow_left", canvas);
        menu.btnArrowRight = Btn("btn_arrow_right", canvas);
        menu.objBlackout = blackout;
        // Four 128 by 128 sprites with a centred pivot, named world1 to world4.
        menu.sprWorldButtons = Enumerable.Range(1, 4).Select(i => Sprite.Create(new Texture2D(128, 128) { name = "world" + i }, new Rect(0, 0, 128, 128), new Vector2(0.5f, 0.5f))).ToList();
        menu.sprStarActive = Sprite.Create(new Texture2D(32, 32) { name = "star" }, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));
        menu.fxFanfare = Engine.Asset(Make("fx_fanfare"));
        menu.fxOpenWorld = Engine.Asset(Make("fx_open_world"));
        menu.fxUnlockWorld = Engine.Asset(Make("fx_unlock_world"));
        // Built inactive because obj_all_lock is one of Host's blockers; while active, it stops
        // every click.
        menu.objAllLock = Off(Ui("obj_all_lock", canvas));
        menu.buttonsAnims = Make("anim_level_button").AddComponent<Animator>();
        // The controller carries only its name; no clip or state is attached.
        menu.buttonsAnims.runtimeAnimatorController = new RuntimeAnimatorController { name = "level_button_pulse" };

        // The samples the menu copies; it hides them when it is done.
        GameObject samples = Make("Samples");
        // screen_sample gets the children screen_levels_Sample and screen_lock_Sample, the latter
        // a button.
        menu.screenSample = Ui("screen_sample", samples);
        Ui("screen_levels_Sample", menu.screenSample);
        Btn("screen_lock_Sample", menu.screenSample);
        menu.lastScreenSample = Ui("screen_last_sample", samples);
        menu.pnlPageSample = Ui("page_sample", samples);
        menu.buttonLevelSample = Btn("btn_level_sample", samples);
        Label("txt_btn_level_Sample", menu.buttonLevelSample);
        // The level button sample holds its label, three star images and a goldkey child, all
        // named with the _Sample suffix.
        for (int i = 1; i <= 3; i++) Ui("btn_level_star_" + i + "_Sample", menu.buttonLevelSample).AddComponent<Image>();
        Ui("btn_level_goldkey_Sample", menu.buttonLevelSample);

        GoldkeyPanel(canvas);
        GameObject bonus = Ui("int_panel_bonus", canvas);
        PanelBonus panelBonus = bonus.AddComponent<PanelBonus>();
        // objActive is btn_bonus_take, which is wired to dlg_bonus Show; objNotActive holds the
        // timer label.
        panelBonus.objActive = Btn("btn_bonus_take", bonus);
        panelBonus.objNotActive = Ui("obj_bonus_wait", bonus);
        panelBonus.txtTimer = Label("txt_bonus_timer", panelBonus.objNotActive);

        GameObject logo = Make("obj_logo");
        Animator logoAnimator = logo.AddComponent<Animator>();
        // Neither logo event names a clip: SoundFxStart comes at 0.3 s and ThemeStart at 1 s.
        // LogoBonesAnims gets logoSound and the menu theme as its sources.
        logoAnimator.AddEvent(null, false, "SoundFxStart", 0.3f);
        logoAnimator.AddEvent(null, false, "ThemeStart", 1f);
        LogoBonesAnims logoAnims = logo.AddComponent<LogoBonesAnims>();
        logoAnims.sound = logoSound;
        logoAnims.theme = theme;
        // The components go to the constructor here, so the SpriteRenderer and NativeAdsAction
        // exist from creation.
        Make("obj_native_ad", null, typeof(SpriteRenderer), typeof(NativeAdsAction));
        // The button carries its own script, and its wire sends GoMoreGames to itself.
        Btn("btn_more_games", canvas).AddComponent<PanelMoreGames>();
        // Cheats is built in both scenes. Every Cheater wire has a "-" source, so those methods
        // are reached through call, not click.
        Cheats(canvas);

        // The shared dialogs come before the menu-only ones, all as children of the same canvas.
        CommonDialogs(canvas);
        GameObject c;
        DialogUniversal universal = Dialog<DialogUniversal>(canvas, "dlg_universal", out c);
        universal.txtMessage = Label("txt_universal_message", c);
        universal.btnLeft = Btn("btn_universal_left", c);
        universal.btnRight = Btn("btn_universal_right", c);
        universal.txtLeft = Label("txt_universal_left", universal.btnLeft);
        universal.txtRight = Label("txt_universal_right", universal.btnRight);

        DialogOpening opening = Dialog<DialogOpening>(canvas, "dlg_opening", out c);
        opening.txtGoldkeyCount = Label("txt_opening_goldkey", c);
        opening.txtStarsCount = Label("txt_opening_stars", c);
        Btn("btn_opening_open", c);

        DialogSettings settings = Dialog<DialogSettings>(canvas, "dlg_settings", out c);
        // The settings toggles have a Toggle but no Image or Button. A click flips isOn and then
        // sends ChangeToggle with "sound", "musik" or "recording".
        foreach (string toggle in new[] { "sound", "musik", "recording" }) Ui("chk_settings_toggle_" + toggle, c).AddComponent<Toggle>();
        settings.btnVKAuth = Btn("btn_settings_vk", c);
        settings.btnFBAuth = Btn("btn_settings_fb", c);
        // txtLogout stores the label's object, not its Text.
        settings.txtLogout = Label("txt_settings_logout", c).gameObject;

        Dialog<DialogSupport>(canvas, "dlg_support", out c);
        DialogCredits credits = Dialog<DialogCredits>(canvas, "dlg_credits", out c);
        credits.allRows = Ui("obj_credits_rows", c).transform;
        credits.rowSample = Label("txt_credits_row_sample", c).gameObject;
        // rowSample is a sibling of obj_credits_rows inside the content, not a child of it.
        credits.beginPosition = new Vector2(0, -100);

        // Unlike Dialog<T>, this dialog also gets a Locking component, added after the Animator
        // and before DialogBonus; its content keeps the "_active" naming.
        GameObject bonusDialog = Ui("dlg_bonus", canvas);
        ClipEvents(bonusDialog.AddComponent<Animator>(), typeof(DialogBonus));
        bonusDialog.AddComponent<Locking>();
        DialogBonus dialogBonus = bonusDialog.AddComponent<DialogBonus>();
        dialogBonus.objActive = Ui("dlg_bonus_active", bonusDialog);
        dialogBonus.objAllBonus = Ui("obj_bonus_all", dialogBonus.objActive);
        dialogBonus.objKey = Ui("obj_bonus_key", dialogBonus.objActive);
        // The count label sits in obj_bonus_key, a sibling of obj_bonus_all under the content.
        dialogBonus.txtCount = Label("txt_bonus_count", dialogBonus.objKey);
    }

    static void Cheats(GameObject canvas)
    {
        // obj_cheats holds the Cheater script; the win and section groups are children of
        // obj_cheat_buttons.
        GameObject panel = Ui("obj_cheats", canvas);
        Cheater cheater = panel.AddComponent<Cheater>();
        cheater.objButtons = Ui("obj_cheat_buttons", panel);
        cheater.objButtonsWins = Ui("obj_cheat_wins", cheater.objButtons);
        cheater.objButtonsSection = Ui("obj_cheat_section", cheater.objButtons);
    }

    static void BuildLevel()
    {
        GameObject canvas, sounds;
        BlackoutManager blackout;
        GameController game = Opening<GameController>("level", out canvas, out blackout, out sounds);
        // PlayerController shares obj_common with GameController, so wires such as obj_common
        // PlayerJump reach it through SendMessage.
        PlayerController player = game.gameObject.AddComponent<PlayerController>();
        // Only the level theme is played at build time; the other sounds are created but not
        // played.
        Sound("aud_level_theme", sounds, "musik").Play();
        foreach (string s in new[] { "aud_level_fail", "aud_level_win", "aud_jump", "aud_get_item", "aud_fell_down", "aud_destroy_2", "aud_get_key", "aud_fx" })
            Sound(s, sounds, "sound");

        // gameController is obj_common itself; BuildPlayer copies it to the player script and to
        // the jump animation event.
        game.gameController = game.gameObject;
        game.objBlackout = blackout;
        Make("obj_field_game");
        Make("fx_player_train");
        game.objStartPlace = Make("obj_start_place");
        // A root trigger tagged Die; the borders below are plain colliders with no tag set.
        game.dieDown = Trigger("obj_die_down", null, "Die");
        game.borderLeft = Make("obj_border_left", null, typeof(BoxCollider2D));
        game.borderRight = Make("obj_border_right", null, typeof(BoxCollider2D));
        // The camera is built after the player because follow.player reads game.objPlayer, which
        // BuildPlayer sets.
        Prefabs(game);
        BuildPlayer(game, player);

        GameObject camera = Make("main_camera");
        // An orthographic size of 4 is half the view height, so the camera sees 8 world units from
        // top to bottom.
        camera.AddComponent<Camera>().orthographicSize = 4f;
        CameraController2 follow = camera.AddComponent<CameraController2>();
        follow.gameController = game;
        follow.player = game.objPlayer;
        follow.objPlane1 = Make("obj_background").transform;
        game.objCamera = camera;

        // The three control buttons sit on the canvas and are handed to the player script; their
        // wires target obj_common.
        player.button_side = Btn("btn_side", canvas);
        player.button_jump = Btn("btn_jump", canvas);
        player.button_use = Btn("btn_use", canvas);
        Btn("obj_canvas_button_retry", canvas);
        GoldkeyPanel(canvas);
        GameObject hint = Ui("int_panel_hint", canvas);
        PanelHint panelHint = hint.AddComponent<PanelHint>();
        panelHint.btnUse = Btn("btn_hint_use", hint);
        // The price label is a child of the hint button.
        Label("txt_panel_price", panelHint.btnUse);
        panelHint.objArrowPanel = Ui("obj_hint_arrow_panel", hint);
        panelHint.objArrow = Ui("obj_hint_arrow", panelHint.objArrowPanel);

        GameObject stars = Ui("int_panel_stars", canvas);
        PanelStars panelStars = stars.AddComponent<PanelStars>();
        // The bars, stars and timer sit under int_panel_stars_active, not directly under the
        // panel.
        GameObject starsContent = Ui("int_panel_stars_active", stars);
        panelStars.barFill1 = Ui("img_stars_bar_1", starsContent).AddComponent<Image>();
        panelStars.barFill2 = Ui("img_stars_bar_2", starsContent).AddComponent<Image>();
        panelStars.barFill3 = Ui("img_stars_bar_3", starsContent).AddComponent<Image>();
        panelStars.objStar1 = Ui("obj_stars_star_1", starsContent);
        panelStars.objStar2 = Ui("obj_stars_star_2", starsContent);
        panelStars.objStar3 = Ui("obj_stars_star_3", starsContent);
        panelStars.timerValue = Label("txt_stars_timer", starsContent);
        Cheats(canvas);

        CommonDialogs(canvas);
        GameObject c;
        DialogWin win = Dialog<DialogWin>(canvas, "dlg_win", out c);
        // The three star fills are black at half alpha, so Look marks them "[dim]".
        for (int i = 1; i <= 3; i++) Ui("spr_win_star_" + i + "_fill", c).AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        Ui("obj_win star_frame_tutorial", c);
        win.objInfo = Ui("obj_win_info", c);
        win.txtTimeCurrent = Label("txt_win_time_current", win.objInfo);
        win.txtTimeTarget = Label("txt_win_time_target", win.objInfo);
        win.txtRewardCount = Label("txt_win_reward_count", c);
        // The back image is stored as its RectTransform.
        win.objDialogBack = (RectTransform)Ui("spr_win_back", c).transform;
        win.btnWatchReplay = Btn("btn_win_replay", c);
        win.btnShareVK = Btn("btn_win_share_vk", c);
        win.btnShareFB = Btn("btn_win_share_fb", c);
        win.btnSocial = Btn("btn_win_social", c);

        DialogFail fail = Dialog<DialogFail>(canvas, "dlg_fail", out c);
        Btn("btn_fail_earn", Ui("obj_fail_earn", c));
        Label("txt_fail_reward_time", Ui("obj_fail_reward_time", c));
        Label("txt_fail_get_count", Ui("obj_fail_get", c));
        // The continue part hangs from the dialog object itself, beside dlg_fail_active rather
        // than inside it.
        GameObject cont = Ui("dlg_fail_continue_active", fail.gameObject);
        // The key count label is a child of btn_fail_continue_key.
        Label("txt_fail_continue_key_count", Btn("btn_fail_continue_key", cont));
        Btn("btn_fail_continue_earn", cont);
    }

    static void BuildPlayer(GameController game, PlayerController p)
    {
        // The body is a root object with a Rigidbody2D; both the game and the player script hold
        // it as objPlayer.
        GameObject body = Make("player", null, typeof(Rigidbody2D));
        game.objPlayer = p.objPlayer = body;
        p.gameController = game.gameController;
        Make("player_center", body);
        GameObject colliders = Make("player_colliders", body);
        // The three effect prefabs are built once and shared by all five colliders.
        GameObject portal = Engine.Asset(Make("fx_portal_win")), getkey = Engine.Asset(Make("fx_get_key")), respawn = Engine.Asset(Make("fx_respawn"));
        // The array keeps the order of the names, so cs[0] is head and cs[4] is
        // head_body_hand_foot, matching the assignments below.
        GameObject[] cs = new[] { "head", "head_body", "head_body_hand", "head_body_foot", "head_body_hand_foot" }.Select(n =>
        {
            GameObject col = Make("player_collider_" + n, colliders, typeof(BoxCollider2D));
            PlayerCollision pc = col.AddComponent<PlayerCollision>();
            pc.objPlayer = body;
            pc.PrfFxPortalWin = portal;
            pc.PrfFxGetkey = getkey;
            pc.PrfFxRespown = respawn;
            return col;
        }).ToArray();
        p.colliderHead = cs[0];
        p.colliderHeadBody = cs[1];
        p.colliderHeadBodyHand = cs[2];
        p.colliderHeadBodyFoot = cs[3];
        p.colliderHeadBodyHandFoot = cs[4];
        GameObject checks = Make("player_check_ground", body);
        // gs follows its names the same way, gs[0] head through gs[4] hand_foot, and each check is
        // an untagged trigger with CheckGround.
        GameObject[] gs = new[] { "head", "trunk", "hand", "foot", "hand_foot" }.Select(n =>
        {
            GameObject check = Trigger("check_ground_" + n, checks, "Untagged");
            check.AddComponent<CheckGround>();
            return check;
        }).ToArray();
        p.groundCheckHead = gs[0];
        p.groundCheckTrunk = gs[1];
        p.groundCheckHand = gs[2];
        p.groundCheckFoot = gs[3];
        p.groundCheckHandFoot = gs[4];
        // check_not_fit_foot is a trigger on the body, built inactive; CheckNotFitFoot is added
        // after the object is deactivated.
        p.colliderCheckNotFitFoot = Off(Trigger("check_not_fit_foot", body, "Untagged"));
        p.colliderCheckNotFitFoot.AddComponent<CheckNotFitFoot>();

        GameObject anim = Make("player_anim", body);
        p.animatorPlayer = anim.AddComponent<Animator>();
        // The jump_state event fires PlayerJumpStartCheck at 0.1 s and is given
        // game.gameController, the obj_common object that carries PlayerController.
        p.animatorPlayer.AddEvent("jump_state", true, "PlayerJumpStartCheck", 0.1f, game.gameController);
        p.animatorPlayerHead = Make("player_anim_head", anim).AddComponent<Animator>();
        p.part_body = Make("part_body", anim);
        p.part_body_foot_1 = Make("part_body_foot_1", anim);
        p.part_body_foot_2 = Make("part_body_foot_2", anim);
        p.part_body_hand_1 = Make("part_body_hand_1", anim);
        p.part_body_hand_2 = Make("part_body_hand_2", anim);
        // The hands Animator sits on part_body_hand_2, which is also the parent of the held-item
        // object.
        p.animatorPlayerHands = p.part_body_hand_2.AddComponent<Animator>();
        p.part_body_hand_2_item = Make("part_body_hand_2_item", p.part_body_hand_2);
        p.hand_items_4 = Engine.Asset(Make("hand_items_4"));
        p.hand_items_5 = Engine.Asset(Make("hand_items_5"));
    }

    /// <summary>A ground tile prefab: its border sprites are children named after it.</summary>
    static GameObject Tile(string name, bool cover = false, string trigger = null)
    {
        // Tile("ground1", true) adds ground1_left, _right, _up, _down and ground1_cover, each with
        // a SpriteRenderer. Tile("ground10", false, "Viscous") adds the four sides and a
        // ground10_trigger tagged Viscous.
        GameObject tile = Make(name);
        foreach (string side in cover ? new[] { "left", "right", "up", "down", "cover" } : new[] { "left", "right", "up", "down" })
            Make(name + "_" + side, tile, typeof(SpriteRenderer));
        if (trigger != null) Trigger(name + "_trigger", tile, trigger);
        return Engine.Asset(tile);
    }

    /// <summary>A plain prefab, with a tagged trigger where the scripts read one.</summary>
    static GameObject Prefab(string name, string tag = "Untagged")
    {
        GameObject go = Make(name, null, typeof(SpriteRenderer));
        // Untagged means no trigger child: torch gets none, while bed gets bed_trigger tagged
        // SpawnPlace.
        if (tag != "Untagged") Trigger(name + "_trigger", go, tag);
        return Engine.Asset(go);
    }

    static GameObject Item(int n)
    {
        // The box collider becomes a trigger and the polygon collider stays solid. The tag is Item
        // plus the number, so Item(3) is tagged Item3.
        GameObject item = Make("item" + n, null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(PolygonCollider2D));
        item.tag = "Item" + n;
        item.GetComponent<BoxCollider2D>().isTrigger = true;
        Make("item" + n + "_stars", item, typeof(ParticleSystem));
        return Engine.Asset(item);
    }

    static void Prefabs(GameController g)
    {
        GameObject poly = Make("ground_polygon", null, typeof(PolygonCollider2D));
        // The polygon prefab has no sprite, only its collider and the GroundCollider tag.
        poly.tag = "GroundCollider";
        g.prfGroundPolygon = Engine.Asset(poly);
        g.prfGround1 = Tile("ground1", true);
        g.prfGround2 = Prefab("ground2");
        g.prfGround4 = Tile("ground4");
        g.prfGround5 = Tile("ground5");
        g.prfGround6 = Tile("ground6");
        g.prfGround7 = Tile("ground7");
        g.prfGround8 = Tile("ground8");
        g.prfGround10 = Tile("ground10", false, "Viscous");
        g.prfGround11 = Tile("ground11");
        g.prfGround12 = Tile("ground12");
        g.prfTorch = Prefab("torch");
        g.prfGroundRespawn = Prefab("bed", "SpawnPlace");
        g.prfToxicDrop = Prefab("toxic_drop", "DieOnlyPlayer");
        g.prfGround1CoverExtra = Prefab("ground1_cover_extra");
        g.prfGround4Fossil = Prefab("ground4_fossil");
        g.prfGround4CoverExtra = Prefab("ground4_cover_extra");
        g.prfGround7CoverExtra = Prefab("ground7_cover_extra");
        g.prfGround8Stuck = Prefab("ground8_stuck");
        g.prfGround10Extra = Prefab("ground10_extra");
        g.prfDoor1 = Prefab("door1", "EndLevel");
        g.prfDoor2 = Prefab("door2", "EndLevel");
        g.prfDoor3 = Prefab("door3", "EndLevel");
        g.prfDoor4 = Prefab("door4", "EndLevel");
        // The box: clicking it scatters the items through a trigger two levels below it.
        GameObject box = Make("box1", null, typeof(BoxCollider2D));
        box.tag = "Box1";
        // The Scatter trigger is a grandchild of the box: box1, then box1_place, then
        // box1_scatter.
        Trigger("box1_scatter", Make("box1_place", box), "Scatter");
        g.prfBox1 = Engine.Asset(box);
        g.prfHazard1 = Prefab("hazard1", "Die");
        g.prfItem1 = Item(1);
        g.prfItem2 = Item(2);
        g.prfItem3 = Item(3);
        g.prfItem4 = Item(4);
        g.prfItem5 = Item(5);
        // The key prefab carries only a collider and the Goldkey tag, no sprite.
        GameObject key = Make("goldkey", null, typeof(BoxCollider2D));
        key.tag = "Goldkey";
        g.prfKey1 = Engine.Asset(key);
        g.prfWall1 = Prefab("wall1");
        g.prfWall2 = Prefab("wall2");
        g.prfWall3 = Prefab("wall3");
        g.prfWall4 = Prefab("wall4");
        g.prfWall5 = Prefab("wall5");
        g.prfFly1 = Prefab("fly_platform1", "NotDispersal");
        g.prfSecond_1 = Tile("second_1");
        g.prfSecond_4 = Tile("second_4");
        g.prfSecond_5 = Tile("second_5");
        g.prfSecond_7 = Tile("second_7");
        g.prfSecond_10 = Tile("second_10");
        g.prfSecond_10_2 = Prefab("second_10_2");
        g.prfSecond_10_3 = Prefab("second_10_3");
        g.prfSecondRockpaint = Prefab("second_rockpaint");
        g.prfSecondCrystal = Prefab("second_crystal");
        g.prfSecondTree = Prefab("second_tree");
        g.prfSecondTree2 = Prefab("second_tree2");
        g.prfSecondSwampTree = Prefab("second_swamp_tree");
        g.prfSecondSwampTree2 = Prefab("second_swamp_tree2");
        // Every hint prefab has the fog child that PanelHint reveals.
        foreach (FieldInfo f in typeof(GameController).GetFields().Where(f => f.Name.StartsWith("prfHint")))
        {
            // Substring(3) drops "prf", so a field prfHint1 would give an object Hint1 with the
            // child Hint1_fog.
            GameObject hint = Make(f.Name.Substring(3));
            Make(f.Name.Substring(3) + "_fog", hint, typeof(SpriteRenderer));
            // Only public fields are walked, and each gets its own prefab through Engine.Asset.
            f.SetValue(g, Engine.Asset(hint));
        }
    }
}
