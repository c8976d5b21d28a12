/*
 * Covers finishing a level and what follows: door wins, stars and key rewards by time, retries,
 * menu unlock effects, social login and sharing, tutorials, level recording and the cheat panel.
 * Door, WaitTimer, Shows and WinStars wrap the shared steps: reaching the exit, advancing game
 * time to a timer text, checking which tutorial message is open and counting filled win stars.
 * Results are read from the saved profile, UI text, object presence and log lines in Out. Several
 * tests seed saves or static settings before Play to pick the starting situation.
 */
using System.Linq;
using MainXml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WinTests
{
    static void Door(Game g)
    {
        // Levels name their exit door1_trigger to door4_trigger. This touches the first one
        // present and waits 1 s for the win dialog; First throws if none exists.
        g.Run("touch player_collider_head " + new[] { 1, 2, 3, 4 }.Select(i => "door" + i + "_trigger").First(n => g.Find(n) != null), "wait 1");
    }

    static void WaitTimer(Game g, string shown)
    {
        // Advances game time in 0.02 s steps until the stars timer shows the given text, stopping
        // after 10000 steps (200 s). A text that never appears therefore fails the assertion
        // instead of hanging.
        for (int i = 0; i < 10000 && g.Text("txt_stars_timer") != shown; i++) g.Wait(0.02f);
        Assert.Equal(shown, g.Text("txt_stars_timer"));
    }

    static bool Shows(Game g, string tutorial)
    {
        // True only when the tutorial dialog is open and its message equals the localized row
        // str_tutorial_ plus the name. A different open tutorial counts as false.
        return g.Find("dlg_tutorial_active") != null
            && g.Text("txt_tutorial_dialog_message") == g.Get<GameXmlParser>("obj_common").GetRowText("str_tutorial_" + tutorial);
    }

    static int WinStars(Game g)
    {
        // A star counts only when its fill image is exactly white; any other colour counts as
        // unfilled.
        return new[] { 1, 2, 3 }.Count(i => g.Get<Image>("spr_win_star_" + i + "_fill").color == Color.white);
    }

    [Fact]
    public void TheDoorOfLevel1WinsThreeStarsFourKeysAndTheMenuAnimatesLevel2Unlocked()
    {
        using (Game g = new Game())
        {
            g.Play(1);
            g.Run("call dlg_tutorial Hide", "wait 0.5");
            Door(g);
            Assert.NotNull(g.Find("dlg_win_active"));
            Assert.Equal(3, WinStars(g));
            Assert.Equal("4", g.Text("txt_win_reward_count"));
            // Level 1 pays 4 keys for 3 stars and raises max_level to 2. The panel count is
            // checked only after the 2 s wait.
            Assert.Contains("[analytics] event Win (Level=1, Stars=3, Time=-)", g.Out);
            Assert.Equal("3", g.Saved("level1", "stars_count"));
            Assert.Equal("4", g.Saved("level1", "reward_count"));
            Assert.Equal("4", g.Saved("player_info", "goldkey_count"));
            Assert.Equal("2", g.Saved("player_info", "max_level"));
            g.Wait(2);
            Assert.Equal("4", g.Text("txt_panel_goldkey_count"));
            g.Run("call dlg_win GoNextLevel", "wait 1");
            Assert.True(g.Get<Button>("btn_lvl_2").interactable);
            // The unlock effect is placed exactly on the newly opened level button.
            Assert.Equal(g.Find("btn_lvl_2").transform.position, g.Find("fx_unlock_level").transform.position);
        }
    }

    [Fact]
    public void RetriesPayOnlyTheKeysAboveWhatTheLevelPaidAndStarsNeverDrop()
    {
        using (Game g = new Game())
        {
            // Level 7 pays at most 4 keys in total. The first win pays 1, the next 3-star win pays
            // 4 - 1 = 3, and a 1-star win at 1:01 pays 0. The saved stars stay at their best of 3.
            g.Play(7);
            Door(g);
            Assert.Equal("1", g.Text("txt_win_reward_count"));
            g.Run("call dlg_win GoRetry", "wait 2");
            Assert.Null(g.Find("dlg_win_active"));
            Assert.Equal(2, g.Count("[analytics] event Start Level (Level=7)"));
            Door(g);
            Assert.Equal(3, WinStars(g));
            Assert.Equal("3", g.Text("txt_win_reward_count"));
            Assert.Equal("4", g.Saved("level7", "reward_count"));
            Assert.Equal("4", g.Saved("player_info", "goldkey_count"));
            g.Run("call dlg_win GoRetry", "wait 2");
            WaitTimer(g, "1:01");
            Door(g);
            Assert.Equal(1, WinStars(g));
            Assert.Equal("0", g.Text("txt_win_reward_count"));
            Assert.Equal("3", g.Saved("level7", "stars_count"));
            Assert.Equal("4", g.Saved("level7", "reward_count"));
            Assert.Equal("4", g.Saved("player_info", "goldkey_count"));
        }
    }

    [Fact]
    public void LaterPlaysGiveThreeStarsUpTo30Seconds2UpTo60And1Beyond()
    {
        using (Game g = new Game())
        {
            // first_play false makes level 7 score by time from the start. Each round waits for a
            // timer text, wins and retries. 0:30 still gives 3 stars, 0:31 and 1:00 give 2, and
            // 1:01 gives 1, with 0:30 always shown as the target.
            g.Save("level7", "first_play", false);
            g.Play(7);
            foreach (var (shown, stars) in new[] { ("0:30", 3), ("0:31", 2), ("1:00", 2), ("1:01", 1) })
            {
                WaitTimer(g, shown);
                Door(g);
                Assert.Contains("[analytics] event Win (Level=7, Stars=" + stars + ", Time=" + shown + ")", g.Out);
                Assert.Equal(shown, g.Text("txt_win_time_current"));
                Assert.Equal("0:30", g.Text("txt_win_time_target"));
                g.Run("call dlg_win GoRetry", "wait 2");
            }
        }
    }

    [Fact]
    public void TheStarsPanelIsHiddenOnTheFirstPlayAndLaterFillsItsBarsAndDropsStarsWithTime()
    {
        using (Game g = new Game())
        {
            g.Play(7);
            // On the first play of level 7 the stars panel is absent; it appears only after a win
            // and retry.
            Assert.Null(g.Find("int_panel_stars_active"));
            Door(g);
            g.Run("call dlg_win GoRetry", "wait 2");
            Assert.NotNull(g.Find("int_panel_stars_active"));
            // At 0:45, halfway through the 0:30 to 1:00 two-star span, bar 1 is full, bar 2 is
            // near half, bar 3 is empty and the third star is gone. By 1:31 bar 3 is full and only
            // one star remains.
            WaitTimer(g, "0:45");
            Assert.Equal(1f, g.Get<Image>("img_stars_bar_1").fillAmount);
            Assert.InRange(g.Get<Image>("img_stars_bar_2").fillAmount, 0.45f, 0.55f);
            Assert.Equal(0f, g.Get<Image>("img_stars_bar_3").fillAmount);
            Assert.Null(g.Find("obj_stars_star_3"));
            Assert.NotNull(g.Find("obj_stars_star_2"));
            WaitTimer(g, "1:31");
            Assert.Equal(1f, g.Get<Image>("img_stars_bar_3").fillAmount);
            Assert.Null(g.Find("obj_stars_star_2"));
            Assert.NotNull(g.Find("obj_stars_star_1"));
        }
    }

    [Fact]
    public void UnlockingTheFirstLevelOfAWorldPlaysTheEffectOnThatWorldsScreen()
    {
        using (Game g = new Game())
        {
            // Winning level 30 unlocks the first level of the next world, so the effect must
            // appear on scr_3 rather than scr_2.
            g.Play(30);
            Door(g);
            g.Run("call dlg_win GoNextLevel", "wait 1");
            Vector3 fx = g.Find("fx_unlock_level").transform.position;
            Assert.Equal(g.Find("scr_3").transform.position, fx);
            Assert.NotEqual(g.Find("scr_2").transform.position, fx);
        }
    }

    [Fact]
    public void AWinLoggedInFromItsDialogIsSharedOnVKAndFacebook()
    {
        using (Game g = new Game())
        {
            g.Play(2);
            Door(g);
            // The win dialog opens the login dialog, and logging in closes it. Sharing then posts
            // the level, stars and time, logs a social post event and shows the localized
            // confirmation.
            g.Run("call dlg_win ShowDialogAuth", "wait 0.5");
            Assert.NotNull(g.Find("dlg_authentication_active"));
            g.Run("call dlg_authentication ShowVKLogin", "wait 0.5");
            Assert.Contains("[vk] logged in", g.Out);
            Assert.Null(g.Find("dlg_authentication_active"));
            g.Run("call dlg_win SendPostVK", "wait 0.5");
            Assert.Contains("[vk] post shared: Win level 2, stars: 3, time: -", g.Out);
            Assert.Contains("[analytics] social post Vk", g.Out);
            Assert.Equal(g.Get<GameXmlParser>("obj_common").GetRowText("str_vkhandler_post"), g.Text("txt_info_message"));
            g.Run("call dlg_info Hide", "wait 0.5", "call dlg_win ShowDialogAuth", "wait 0.5", "call dlg_authentication ShowFBLogin", "wait 0.5");
            Assert.Contains("[facebook] logged in", g.Out);
            g.Run("call dlg_win SendPostFB", "wait 0.5");
            // The second network's post may carry text before the win line, hence a pattern match
            // instead of a substring.
            Assert.Matches(@"\[facebook\] post shared: .*Win level 2, stars: 3, time: -", g.Out);
            Assert.Contains("[analytics] social post Facebook", g.Out);
            Assert.NotNull(g.Find("dlg_info_active"));
        }
    }

    [Fact]
    public void TheWinDialogSharesOnlyOnlineAndOffersTheShareButtonOfTheNetworkLoggedIn()
    {
        using (Game g = new Game())
        {
            g.Play(2);
            Door(g);
            // Reachability is switched off after the win, so the share attempt shows the localized
            // error and nothing is posted.
            Application.internetReachability = NetworkReachability.NotReachable;
            g.Run("call dlg_win SendPostVK", "wait 0.5");
            Assert.Equal(g.Get<GameXmlParser>("obj_common").GetRowText("str_info_vk_error"), g.Text("txt_info_message"));
            Assert.DoesNotContain("[vk] post", g.Out);
        }
        using (Game g = new Game())
        {
            // A second Game logs in from settings before playing. The win dialog then offers only
            // that network's share button and no generic social button.
            g.Run("call dlg_settings VKAuthShow", "wait 0.5");
            g.Play(2);
            Door(g);
            Assert.NotNull(g.Find("btn_win_share_vk"));
            Assert.Null(g.Find("btn_win_share_fb"));
            Assert.Null(g.Find("btn_win_social"));
        }
    }

    [Fact]
    public void SettingsLogInAndOutOfVKAndFacebook()
    {
        using (Game g = new Game())
        {
            // Each auth action toggles. The first call logs in and hides the other network's
            // button, and the second logs out and restores it. For the second network the login
            // dialog and connect event appear once, and logging out does not reopen the dialog.
            g.Run("call dlg_settings Show", "call dlg_settings VKAuthShow", "wait 0.5");
            Assert.Contains("[analytics] social connect Vk", g.Out);
            Assert.Null(g.Find("btn_settings_fb"));
            Assert.NotNull(g.Find("txt_settings_logout"));
            g.Run("call dlg_settings VKAuthShow", "wait 0.5");
            Assert.Contains("[vk] logged out", g.Out);
            Assert.NotNull(g.Find("btn_settings_fb"));
            Assert.Null(g.Find("txt_settings_logout"));
            g.Run("call dlg_settings FBAuthShow", "wait 0.5");
            Assert.Null(g.Find("btn_settings_vk"));
            Assert.Equal(1, g.Count("[facebook] login dialog"));
            Assert.Equal(1, g.Count("[analytics] social connect Facebook"));
            g.Run("call dlg_settings FBAuthShow", "wait 0.5");
            Assert.Contains("[facebook] logged out", g.Out);
            Assert.Equal(1, g.Count("[facebook] login dialog"));
            Assert.NotNull(g.Find("btn_settings_vk"));
        }
    }

    [Fact]
    public void UnlockingLevel7OffersTheLoginDialogOnlyToAPlayerNotLoggedIn()
    {
        using (Game g = new Game())
        {
            g.Play(6);
            Door(g);
            // Reaching level 7 the first time opens the login dialog instead of the unlock effect.
            // After logging in, max_level is reset to 6 to replay the unlock, and the dialog no
            // longer appears.
            g.Run("call dlg_win GoNextLevel", "wait 3");
            Assert.NotNull(g.Find("dlg_authentication_active"));
            Assert.Null(g.Find("fx_unlock_level"));
            g.Run("call dlg_authentication ShowVKLogin", "wait 0.5");
            g.Save("player_info", "max_level", 6);
            g.ReloadMenu();
            g.Play(6);
            Door(g);
            g.Run("call dlg_win GoNextLevel", "wait 3");
            Assert.Equal("7", g.Saved("player_info", "max_level"));
            Assert.Null(g.Find("dlg_authentication_active"));
        }
    }

    [Fact]
    public void ATutorialShowsOncePerPlayerAndIsSaved()
    {
        using (Game g = new Game())
        {
            // Seeding the saved list with jump makes level 1 show arrows. Hiding it appends arrows
            // to that list, read back from the saves file. After that, neither level 1 nor level
            // 2, whose jump tutorial was seeded as done, shows a tutorial.
            g.Save("tutorials", "tutorial", "jump");
            g.Play(1);
            Assert.True(Shows(g, "arrows"));
            g.Run("call dlg_tutorial Hide", "wait 0.5");
            Assert.Contains("arrows", new LevelXmlParser().GetListData("saves", "config", "tutorials", "tutorial"));
            g.ReloadMenu();
            g.Play(1);
            Assert.Null(g.Find("dlg_tutorial_active"));
            g.ReloadMenu();
            g.Play(2);
            Assert.Null(g.Find("dlg_tutorial_active"));
        }
    }

    [Fact]
    public void EachOfTheFirstLevelsShowsItsOwnTutorialWhenItsItemIsReached()
    {
        using (Game g = new Game())
        {
            // Each tuple gives a level, the item to touch first (null when the tutorial opens on
            // arrival) and the expected tutorial. The menu is reloaded before each round.
            foreach (var (level, item, tutorial) in new[] { (2, null, "jump"), (3, "element_3_2", "body"), (4, "element_4_2", "hand"),
                (5, "element_4_2", "foot"), (6, "element_5_2", "any_item"), (7, null, "hint_free") })
            {
                g.ReloadMenu();
                g.Play(level);
                if (item != null) g.Run("touch player_collider_head " + item, "wait 0.1");
                Assert.True(Shows(g, tutorial), tutorial);
            }
            // Closing the level 7 hint_free tutorial brings up button_retry next.
            g.Run("call dlg_tutorial Hide", "wait 0.5");
            Assert.True(Shows(g, "button_retry"));
        }
    }

    [Fact]
    public void AFirstWinOnLevel7OffersRepassingAndTheReplayExplainsTheStarsPanelBeforeItsTimerRuns()
    {
        using (Game g = new Game())
        {
            g.Play(7);
            // Two tutorials are dismissed before reaching the door on level 7.
            g.Run("call dlg_tutorial Hide", "wait 0.5", "call dlg_tutorial Hide", "wait 0.5");
            Door(g);
            Assert.True(Shows(g, "repassing_level"));
            g.Run("call dlg_tutorial Hide", "wait 0.5", "call dlg_win GoRetry", "wait 2");
            Assert.True(Shows(g, "panel_stars"));
            // While the panel_stars tutorial is open, the timer stays at 0:00 for 3 s. It starts
            // only once the tutorial is hidden.
            g.Wait(3);
            Assert.Equal("0:00", g.Text("txt_stars_timer"));
            g.Run("call dlg_tutorial Hide", "wait 3");
            Assert.NotEqual("0:00", g.Text("txt_stars_timer"));
        }
    }

    [Fact]
    public void TheMenuPointsAtAKeyLeftInTheLevelBeforeOnlyFromLevel10On()
    {
        using (Game g = new Game())
        {
            g.Play(9);
            Door(g);
            g.Run("call dlg_win GoNextLevel", "wait 1");
            // After level 10 unlocks, obj_all_lock covers the menu during the effect and is gone
            // after 3 s, when key_inside_level shows.
            Assert.NotNull(g.Find("obj_all_lock"));
            g.Wait(3);
            Assert.Null(g.Find("obj_all_lock"));
            Assert.True(Shows(g, "key_inside_level"));
        }
        // Taking the key on level 12, or finishing level 6, below the level 10 threshold, shows no
        // such tutorial.
        foreach (var (level, takeKey) in new[] { (12, true), (6, false) })
        {
            using (Game g = new Game())
            {
                g.Play(level);
                if (takeKey) g.Run("touch player_collider_head element_8_0");
                Door(g);
                g.Run("call dlg_win GoNextLevel", "wait 4");
                Assert.False(Shows(g, "key_inside_level"));
            }
        }
    }

    [Fact]
    public void ALevelIsRecordedPausedOnDeathAndStoppedOnWinWithItsMetadata()
    {
        using (Game g = new Game())
        {
            g.Play(2);
            // Recording starts with the level and stops on a win with level, stars, time and state
            // metadata. After a retry a second recording starts, and it pauses on death.
            Assert.Contains("[everyplay] recording started", g.Out);
            Door(g);
            Assert.Contains("[everyplay] recording stopped", g.Out);
            Assert.Contains("[everyplay] metadata Level=2, Stars=3, Time=-, State=Win", g.Out);
            g.Run("call dlg_win WatchReplay");
            Assert.Contains("[everyplay] playing the last recording", g.Out);
            g.Run("call dlg_win GoRetry", "wait 2", "touch player_collider_head obj_die_down", "wait 1");
            Assert.Equal(2, g.Count("[everyplay] recording started"));
            Assert.Contains("[everyplay] recording paused", g.Out);
        }
    }

    [Fact]
    public void NothingIsRecordedWithTheSettingOffAndAReplayTheDeviceCannotPlayIsExplained()
    {
        using (Game g = new Game())
        {
            // With the recording setting off nothing is logged and the replay button is absent.
            // With recording unsupported, the replay attempt shows the localized not-ready
            // message.
            g.Save("settings", "recording", false);
            g.Play(2);
            Door(g);
            Assert.DoesNotContain("[everyplay] recording", g.Out);
            Assert.Null(g.Find("btn_win_replay"));
        }
        using (Game g = new Game())
        {
            Everyplay.RecordingSupported = false;
            g.Play(2);
            Door(g);
            g.Run("call dlg_win WatchReplay", "wait 0.5");
            Assert.Equal(g.Get<GameXmlParser>("obj_common").GetRowText("str_info_everyplay_not_ready"), g.Text("txt_info_message"));
        }
    }

    [Fact]
    public void TheCheatPanelTogglesAddsKeysUnlocksTheNextWorldAndWinsALevelWithGivenStars()
    {
        using (Game g = new Game())
        {
            // In the menu the cheat panel offers the section unlock but not wins. Adding 5 keys
            // updates both save and panel. Unlocking the section sets max_level to 16 and marks
            // world2 unlocked.
            Assert.Null(g.Find("obj_cheat_buttons"));
            g.Run("call obj_cheats Show");
            Assert.NotNull(g.Find("obj_cheat_section"));
            Assert.Null(g.Find("obj_cheat_wins"));
            g.Run("call obj_cheats AddGoldKey 5");
            Assert.Equal("5", g.Saved("player_info", "goldkey_count"));
            Assert.Equal("5", g.Text("txt_panel_goldkey_count"));
            g.Run("call obj_cheats UnlockSection", "wait 2");
            Assert.Equal("16", g.Saved("player_info", "max_level"));
            Assert.Equal("True", g.Saved("world2", "world_unlock"));
            Assert.True(g.Get<Button>("btn_lvl_16").interactable);
            g.Play(7);
            // Inside a level the panel drops the section button. WinLevel 2 wins with exactly 2
            // stars, saves them and hides the cheat buttons.
            g.Run("call obj_cheats Show");
            Assert.Null(g.Find("obj_cheat_section"));
            g.Run("call obj_cheats WinLevel 2", "wait 1");
            Assert.Equal(2, WinStars(g));
            Assert.Equal("2", g.Saved("level7", "stars_count"));
            Assert.Null(g.Find("obj_cheat_buttons"));
        }
    }
}
