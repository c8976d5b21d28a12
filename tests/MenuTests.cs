/*
 * Exercises the menu's meta features through the Game harness: the daily bonus and free-reward
 * timers, the key bank and store, unlocking worlds with stars and keys, the settings and credits
 * dialogs, ads, SDK sessions, scene blackouts, the debug overlay and the logo sound. Tests seed
 * save data with Save, then drive the game with Run scripts of call, click, wait, touch, key,
 * mouse and pause steps. They then read saved values, UI text, scene objects and the harness log
 * Out. Static switches such as Store.Pays and Store.Receipts are set before the action that reads
 * them.
 */
using System;
using System.Linq;
using Ads;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Whole seconds from local DateTime ticks, the scale of the saved bonus 'second' value. Checks
    /// allow a five-second window because the game reads its clock at a slightly different moment.
    /// </summary>
    static long Now()
    {
        return DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
    }

    /// <summary>Max level 16 with the given stars (3 a level from level 1) and keys.</summary>
    static void AtWorld2Lock(Game g, int stars, int keys)
    {
        g.Save("player_info", "max_level", 16);
        // Stars go three to a level from level1 on. For example, 21 saves 3 on each of levels 1 to
        // 7, and 20 would end with 2 on level 7 via Math.Min. With zero stars the loop saves
        // nothing.
        for (int i = 1; stars > 0; i++, stars -= 3) g.Save("level" + i, "stars_count", Math.Min(3, stars));
        g.Save("player_info", "goldkey_count", keys);
        g.ReloadMenu();
    }

    /// <summary>
    /// Saves a reward timer's start as separate local date fields plus the seconds left. Tests pass
    /// a start in the past to simulate time that passed while the game was closed.
    /// </summary>
    static void SaveRewardStart(Game g, DateTime start, int counter)
    {
        g.Save("reward", "year", start.Year);
        g.Save("reward", "month", start.Month);
        g.Save("reward", "day", start.Day);
        g.Save("reward", "hour", start.Hour);
        g.Save("reward", "minute", start.Minute);
        g.Save("reward", "second", start.Second);
        g.Save("reward", "counter", counter);
    }

    static void FailScreen(Game g)
    {
        // Kills the player by touching the head collider to obj_die_down, then skips the continue
        // offer with HideContinue so that the fail dialog's reward area is shown.
        g.Run("touch player_collider_head obj_die_down", "call dlg_fail HideContinue", "wait 0.5");
    }

    [Fact]
    public void TheDailyBonusGivesOneToThreeKeysBehindALockThenWaitsTwelveHours()
    {
        using (Game g = new Game())
        {
            // On a fresh save the bonus is ready: the take button shows and there is no wait
            // indicator.
            Assert.NotNull(g.Find("btn_bonus_take"));
            Assert.Null(g.Find("obj_bonus_wait"));
            // ChoiseBonus picks the key amount and saves it at once, before the take button is
            // pressed.
            g.Run("call dlg_bonus Show", "wait 0.5", "call dlg_bonus ChoiseBonus");
            int keys = int.Parse(g.Saved("player_info", "goldkey_count"));
            Assert.InRange(keys, 1, 3);
            Assert.Equal(keys.ToString(), g.Text("txt_bonus_count"));
            Assert.NotNull(g.Find("Lock"));
            // Taking the bonus locks input behind a Lock object, which is gone after the 3-second
            // wait along with the take button.
            g.Run("click btn_bonus_take");
            Assert.Contains("[host] input locked", g.Out);
            g.Wait(3);
            Assert.Null(g.Find("Lock"));
            Assert.Null(g.Find("dlg_bonus_active"));
            Assert.Null(g.Find("btn_bonus_take"));
            // The wait is 43200 seconds (12 hours). After 3 seconds the timer already reads 11:59,
            // and a local notification is scheduled for the same delay.
            Assert.StartsWith("11:59:", g.Text("txt_bonus_timer"));
            Assert.Equal(keys.ToString(), g.Text("txt_panel_goldkey_count"));
            Assert.Contains("[notification] #1 in 43200 s: ", g.Out);
            Assert.Contains("Your daily bonus is ready!", g.Out);
            Assert.Equal("43200", g.Saved("bonus", "counter"));
            Assert.InRange(long.Parse(g.Saved("bonus", "second")), Now() - 5, Now());
        }
    }

    [Fact]
    public void TheDailyBonusTimerCountsOnFromItsSavedStartAfterARestart()
    {
        using (Game g = new Game())
        {
            // The bonus started one hour ago: 43200 - 3600 = 39600 seconds remain, shown as 10:59.
            // The counter is re-saved as the remaining time and the start reset to now, so the
            // next launch counts from this point.
            g.Save("bonus", "second", Now() - 3600);
            g.Save("bonus", "counter", 43200);
            g.ReloadMenu();
            Assert.Null(g.Find("btn_bonus_take"));
            Assert.StartsWith("10:59:", g.Text("txt_bonus_timer"));
            Assert.InRange(double.Parse(g.Saved("bonus", "counter")), 39590, 39600);
            Assert.InRange(long.Parse(g.Saved("bonus", "second")), Now() - 5, Now());

            // 43196 seconds elapsed leaves 4: a wait indicator shows until the timer runs out, and
            // then the take button appears.
            g.Save("bonus", "second", Now() - 43196);
            g.Save("bonus", "counter", 43200);
            g.ReloadMenu();
            Assert.NotNull(g.Find("obj_bonus_wait"));
            g.Wait(3);
            Assert.NotNull(g.Find("btn_bonus_take"));
            Assert.Null(g.Find("obj_bonus_wait"));

            // Past 43200 seconds the bonus is ready at once, with no wait indicator.
            g.Save("bonus", "second", Now() - 43201);
            g.Save("bonus", "counter", 43200);
            g.ReloadMenu();
            Assert.NotNull(g.Find("btn_bonus_take"));
            Assert.Null(g.Find("obj_bonus_wait"));
        }
    }

    [Fact]
    public void APaidBankPackageAddsItsKeysAfterTheWaitMessage()
    {
        using (Game g = new Game())
        {
            // Store.Pays makes purchases succeed.
            Store.Pays = true;
            g.Run("call int_panel_goldkey ShowDialogBank", "wait 0.5");
            Assert.Equal("10", g.Text("txt_bank_package_1_goldkey"));
            Assert.Equal("30", g.Text("txt_bank_package_2_goldkey"));
            g.Run("click btn_bank_package_1");
            // The wait message has no close button, so it cannot be dismissed before the store
            // answers.
            Assert.Equal("Please wait, the store is answering...", g.Text("txt_info_message"));
            Assert.Null(g.Find("btn_info_close"));
            g.Wait(1);
            Assert.Contains("[store] bank_package_1 paid", g.Out);
            Assert.Null(g.Find("dlg_info_active"));
            Assert.Equal("10", g.Saved("player_info", "goldkey_count"));
            // Package 2 adds 30 to the 10 already held, and the key panel shows the new total.
            g.Run("click btn_bank_package_2", "wait 1");
            Assert.Equal("40", g.Saved("player_info", "goldkey_count"));
            Assert.Equal("40", g.Text("txt_panel_goldkey_count"));

            // The logged line carries product, quantity, price and currency; the localized price
            // string is not part of it.
            g.Get<ModelDev2Dev>("model_dev2dev").AnalyticsInAppPurchases("t1", "bank_package_2", 1, 49999m, "IDR", "Rp 49.999");
            Assert.Contains("[analytics] in-app purchase bank_package_2 x1 49999 IDR", g.Out);
        }
    }

    [Fact]
    public void AnUnpaidPurchaseAddsNoKeysAndClosesTheWaitMessage()
    {
        using (Game g = new Game())
        {
            g.Save("player_info", "goldkey_count", 4);
            // Without Store.Pays the purchase fails, logs the failure and still closes the wait
            // message.
            g.Run("call int_panel_goldkey ShowDialogBank", "wait 0.5", "click btn_bank_package_2", "wait 1");
            Assert.Contains("[store] purchase of bank_package_2 failed: not paid", g.Out);
            Assert.Null(g.Find("dlg_info_active"));
            // Neither direct call changes state: the harness reports ChangeCount as not wired, so
            // the count stays 4. After the failed purchase of package 3 its package object and the
            // banner both remain.
            g.Run("call model_goldkey ChangeCount 50", "call model_ads RemoveInterstitialAndBanner");
            Assert.Contains("[host] model_goldkey has no wired ChangeCount; it offers: nothing", g.Out);
            Assert.Equal("4", g.Saved("player_info", "goldkey_count"));
            g.Run("click btn_bank_package_3", "wait 1");
            Assert.NotNull(g.Find("obj_bank_package_3"));
            Assert.True(AdNetwork.BannerVisible);
        }
    }

    [Fact]
    public void RemovingAdsHidesTheBannerThePackageAndEveryInterstitial()
    {
        using (Game g = new Game())
        {
            Store.Pays = true;
            // Package 3 removes ads: once it is paid for, its package object and the banner are
            // gone.
            g.Run("call int_panel_goldkey ShowDialogBank", "wait 0.5", "click btn_bank_package_3", "wait 1");
            Assert.Null(g.Find("obj_bank_package_3"));
            Assert.False(AdNetwork.BannerVisible);
            // Thirty seconds of play, a return to the menu and a retry are all places an
            // interstitial would show, and none does.
            g.Play(1);
            g.Wait(30);
            g.Run("call obj_common LoadMenu true", "wait 2");
            g.Play(1);
            g.Run("touch player_collider_head obj_die_down", "call dlg_fail GoRetry", "wait 2");
            Assert.DoesNotContain("[ads] interstitial shown", g.Out);
            g.Run("call int_panel_goldkey ShowDialogBank", "wait 0.5");
            Assert.NotNull(g.Find("dlg_bank_active"));
            Assert.False(AdNetwork.BannerVisible);
        }
        using (Game g = new Game(false))
        {
            // The second session starts with a receipt for bank_package_3 already in
            // Store.Receipts. Within 2 seconds ads are removed without any purchase: the package
            // is hidden and the banner stays off.
            Store.Receipts.Add("bank_package_3");
            g.Wait(2);
            g.Run("call int_panel_goldkey ShowDialogBank", "wait 0.5");
            Assert.Null(g.Find("obj_bank_package_3"));
            Assert.False(AdNetwork.BannerVisible);
        }
    }

    [Fact]
    public void TheDeficitDialogEarnsTwoKeysByVideoOrBuysTheFirstPackage()
    {
        using (Game g = new Game())
        {
            // 21 stars meet the 20 needed, but 1 key is 4 short of the 5 needed, so TryOpenWorld
            // opens the deficit dialog.
            AtWorld2Lock(g, 21, 1);
            g.Run("click scr_2_lock", "wait 0.5", "call dlg_opening TryOpenWorld", "wait 0.5");
            Assert.Equal("4", g.Text("txt_deficit_dialog_goldkey"));
            Assert.Equal("10", g.Text("txt_deficit_buy_goldkey"));
            Assert.Equal("2", g.Text("txt_deficit_earn_goldkey"));
            // Earn plays a rewarded video and adds 2 keys: 1 + 2 = 3, shown as 3/5. The deficit
            // dialog then closes.
            g.Run("call dlg_deficit Earn", "wait 0.5");
            Assert.Contains("[ads] rewarded video shown", g.Out);
            Assert.Equal("3", g.Saved("player_info", "goldkey_count"));
            Assert.Equal("3/5", g.Text("txt_opening_goldkey"));
            Assert.Null(g.Find("dlg_deficit_active"));

            Store.Pays = true;
            // Buy purchases the first package of 10 keys: 3 + 10 = 13, again behind the store's
            // wait message.
            g.Run("call dlg_opening TryOpenWorld", "wait 0.5", "call dlg_deficit Buy", "wait 0.1");
            Assert.Equal("Please wait, the store is answering...", g.Text("txt_info_message"));
            g.Wait(1);
            Assert.Equal("13", g.Saved("player_info", "goldkey_count"));
            Assert.Equal("13/5", g.Text("txt_opening_goldkey"));
        }
    }

    [Fact]
    public void OpeningWorld2SpendsItsKeysAndUnlocksLevel16AfterTheDialogHides()
    {
        using (Game g = new Game())
        {
            // 21 stars and 7 keys meet both requirements, shown as 21/20 and 7/5.
            AtWorld2Lock(g, 21, 7);
            Assert.False(g.Get<Button>("btn_lvl_16").interactable);
            g.Run("click scr_2_lock", "wait 0.5");
            Assert.Equal("7/5", g.Text("txt_opening_goldkey"));
            Assert.Equal("21/20", g.Text("txt_opening_stars"));
            // The keys are spent and the unlock saved at once (7 - 5 = 2, world_unlock True), but
            // the lock stays until the dialog has hidden. After 0.5 s the lock is removed, the
            // unlock effect plays and level 16 becomes playable.
            g.Run("call dlg_opening TryOpenWorld");
            Assert.Equal("2", g.Saved("player_info", "goldkey_count"));
            Assert.Equal("True", g.Saved("world2", "world_unlock"));
            Assert.NotNull(g.Find("scr_2_lock"));
            g.Wait(0.5f);
            Assert.Null(g.Find("dlg_opening_active"));
            Assert.Null(g.Find("scr_2_lock"));
            Assert.NotNull(g.Find("fx_unlock_world"));
            Assert.Equal("2", g.Text("txt_panel_goldkey_count"));
            Assert.True(g.Get<Button>("btn_lvl_16").interactable);
            // After a reload the unlock is read back from the save.
            g.ReloadMenu();
            Assert.Null(g.Find("scr_2_lock"));
            Assert.True(g.Get<Button>("btn_lvl_16").interactable);
        }
    }

    [Fact]
    public void AWorldChecksStarsBeforeKeys()
    {
        using (Game g = new Game())
        {
            // 18 stars are short of 20, so TryOpenWorld shows the stars message and never reaches
            // the key check.
            AtWorld2Lock(g, 18, 0);
            g.Run("click scr_2_lock", "wait 0.5", "call dlg_opening TryOpenWorld", "wait 0.5");
            Assert.Equal("You need more stars to open this world.", g.Text("txt_info_message"));
            Assert.Null(g.Find("dlg_deficit_active"));
            // Even with 9 keys, enough for the price, the star shortage blocks again: the keys are
            // unchanged and world_unlock is never written, so Saved reads it as an empty string.
            g.Save("player_info", "goldkey_count", 9);
            g.Run("call dlg_info Hide", "wait 0.5", "call dlg_opening TryOpenWorld", "wait 0.5");
            Assert.NotNull(g.Find("dlg_info_active"));
            Assert.Equal("9", g.Saved("player_info", "goldkey_count"));
            Assert.Null(g.Find("dlg_deficit_active"));
            Assert.Equal("", g.Saved("world2", "world_unlock"));
        }
    }

    [Fact]
    public void SettingsTogglesShowSavesAndMuteTheirSounds()
    {
        using (Game g = new Game())
        {
            // With musik saved as false before the reload, the music toggle starts off and the
            // menu theme is muted; the other toggles default to on.
            g.Save("settings", "musik", false);
            g.ReloadMenu();
            g.Run("call dlg_settings Show", "wait 0.5");
            Assert.False(g.Get<Toggle>("chk_settings_toggle_musik").isOn);
            Assert.True(g.Get<Toggle>("chk_settings_toggle_sound").isOn);
            Assert.True(g.Get<Toggle>("chk_settings_toggle_recording").isOn);
            Assert.True(g.Get<AudioSource>("aud_menu_theme").mute);
            // Turning sound off saves False and mutes every effect source. Music is separate:
            // re-enabling it unmutes only the theme, while aud_logo stays muted.
            g.Run("click chk_settings_toggle_sound");
            Assert.Equal("False", g.Saved("settings", "sound"));
            Assert.All(new[] { "aud_logo", "aud_fx", "aud_get_key", "aud_revert" }, n => Assert.True(g.Get<AudioSource>(n).mute));
            g.Run("click chk_settings_toggle_musik");
            Assert.Equal("True", g.Saved("settings", "musik"));
            Assert.False(g.Get<AudioSource>("aud_menu_theme").mute);
            Assert.True(g.Get<AudioSource>("aud_logo").mute);
            // These three buttons open the community page, an external store page and the support
            // dialog.
            g.Run("call dlg_settings EveryplayShow", "call dlg_settings SteamShow", "call dlg_settings SupportShow");
            Assert.Contains("[everyplay] community opened", g.Out);
            Assert.Contains("[engine] open url http://store.steampowered.com/", g.Out);
            Assert.NotNull(g.Find("dlg_support_active"));
        }
    }

    [Fact]
    public void CreditsRollUpWhileShownAndFadeOnCloseAndSupportLinksOpen()
    {
        using (Game g = new Game())
        {
            g.Run("call dlg_support Show", "wait 0.5", "call dlg_support ShowCredits", "wait 0.5");
            // The credits have eight rows in heading/name pairs and no ninth row.
            string[] rows = Enumerable.Range(0, 8).Select(i => g.Text("txt_credits_row_" + i)).ToArray();
            Assert.Equal(new[] { "Game design", "The design team", "Programming", "The programming team", "Art", "The art team", "Thanks", "Everyone who played" }, rows);
            Assert.Null(g.Find("txt_credits_row_8"));
            // The rows roll upward while shown, so their parent's local y grows between frames.
            Transform all = g.Find("obj_credits_rows").transform;
            float y = all.localPosition.y;
            g.Wait(0.1f);
            Assert.True(all.localPosition.y > y);
            // Hide fades the rows, with alpha below 1 after 0.1 s, and the dialog is gone by 0.5
            // s.
            g.Run("call dlg_credits Hide", "wait 0.1");
            Assert.True(g.Get<Text>("txt_credits_row_0").color.a < 1f);
            g.Wait(0.5f);
            Assert.Null(g.Find("dlg_credits_active"));
            g.Run("call dlg_support OpenEmailWindow", "call dlg_support OpenTermsOfUse", "call dlg_support OpenPrivacyPolicy");
            Assert.Contains("[engine] open url http://studio.example/game-support/", g.Out);
            Assert.Contains("[engine] open url http://studio.example/terms-of-use/", g.Out);
            Assert.Contains("[engine] open url http://studio.example/privacy-policy/", g.Out);
            // Reopening the credits resets alpha to fully opaque within one frame, so an earlier
            // fade does not carry over.
            g.Run("call dlg_support ShowCredits", "wait 0.02");
            Assert.Equal(1f, g.Get<Text>("txt_credits_row_0").color.a);
        }
    }

    [Fact]
    public void TheBannerShowsOutsidePlayAndTheInterstitialComesOnlyAfter30Seconds()
    {
        using (Game g = new Game())
        {
            // The banner shows in the menu and hides during play. It shows again while a dialog
            // such as the bank is open over the level and hides when that dialog closes.
            Assert.True(AdNetwork.BannerVisible);
            g.Play(1);
            Assert.False(AdNetwork.BannerVisible);
            g.Run("call int_panel_goldkey ShowDialogBank", "wait 0.5");
            Assert.True(AdNetwork.BannerVisible);
            g.Run("call dlg_bank Hide", "wait 0.5");
            Assert.False(AdNetwork.BannerVisible);
            // Returning to the menu right after starting a level shows no interstitial; after 30
            // seconds of play one shows.
            g.Run("call obj_common LoadMenu true", "wait 2");
            Assert.Equal(0, g.Count("[ads] interstitial shown"));
            g.Play(1);
            g.Wait(30);
            g.Run("call obj_common LoadMenu true", "wait 2");
            Assert.Equal(1, g.Count("[ads] interstitial shown"));
            Assert.True(AdNetwork.BannerVisible);
            // Death shows the banner under the fail dialog. After that, a retry and the win
            // dialog's next level each show an interstitial too, with no further 30-second wait.
            g.Play(1);
            g.Run("touch player_collider_head obj_die_down");
            Assert.True(AdNetwork.BannerVisible);
            g.Run("call dlg_fail GoRetry", "wait 2");
            Assert.Equal(2, g.Count("[ads] interstitial shown"));
            Assert.False(AdNetwork.BannerVisible);
            g.Run("touch player_collider_head door1_trigger", "wait 1");
            Assert.True(AdNetwork.BannerVisible);
            g.Run("call dlg_win GoNextLevel", "wait 2");
            Assert.Equal(3, g.Count("[ads] interstitial shown"));
        }
    }

    [Fact]
    public void TheNativeAdTakesTheCachedIconAndMoreGamesOpensTheStorePage()
    {
        using (Game g = new Game())
        {
            // GoMoreGames opens the developer's store page, logs an analytics event and shows an
            // in-play ad. The ad's cached icon becomes obj_native_ad's sprite, a 256x256 rect with
            // a centred pivot.
            g.Run("call btn_more_games GoMoreGames");
            Assert.Contains("[engine] open url https://play.google.com/store/apps/developer?id=", g.Out);
            Assert.Contains("[analytics] event Go to 'More games'", g.Out);
            Assert.Contains("[chartboost] in-play ad shown", g.Out);
            Sprite icon = g.Get<SpriteRenderer>("obj_native_ad").sprite;
            Assert.Equal("in-play icon", icon.texture.name);
            Assert.Equal(new Rect(0, 0, 256, 256), icon.rect);
            Assert.Equal(new Vector2(0.5f, 0.5f), icon.pivot);
        }
    }

    [Fact]
    public void SdkSessionsStartOncePerLaunchAndAgainOnResume()
    {
        using (Game g = new Game())
        {
            // Across a play, a menu reload and a pause/resume cycle, the analytics session starts
            // only once. The session measurement and app-open request run at launch and again on
            // resume, so each counts 2.
            g.Play(1);
            Assert.Contains("[analytics] event Start Level (Level=1)", g.Out);
            g.ReloadMenu();
            g.Run("pause on", "pause off");
            Assert.Equal(2, g.Count("[tune] session measured for com.example.bones"));
            Assert.Equal(1, g.Count("[analytics] session started"));
            Assert.Equal(2, g.Count("[playhaven] app open requested"));
        }
    }

    [Fact]
    public void EachSceneOpensBehindABlackoutThatLocksInputUntilItFades()
    {
        using (Game g = new Game(false))
        {
            while (g.Find("btn_lvl_1") == null) g.Wait(0.02f);
            // The menu opens behind obj_blackout: a click during it is refused with input locked.
            // After the fade the same click starts level 1, whose own blackout likewise refuses
            // btn_jump.
            g.Run("click btn_lvl_1");
            Assert.Contains("[host] input locked", g.Out);
            Assert.NotNull(g.Find("obj_blackout"));
            g.Wait(1);
            Assert.Null(g.Find("obj_blackout"));
            Assert.Null(g.Find("Lock"));
            g.Run("click btn_lvl_1");
            while (g.Find("btn_jump") == null) g.Wait(0.02f);
            g.Run("click btn_jump");
            Assert.Equal(2, g.Count("[host] input locked"));
            Assert.NotNull(g.Find("obj_blackout"));
            g.Wait(1);
            Assert.Null(g.Find("obj_blackout"));
            Assert.Null(g.Find("Lock"));
            // Leaving a level and starting one again, including pressing Escape right after the
            // level loads, must leave no stray Lock behind, so the next click still starts the
            // level.
            g.Run("key Escape", "wait 4", "click btn_lvl_1");
            while (g.Find("player") == null) g.Wait(0.02f);
            g.Run("key Escape", "wait 4");
            Assert.Null(g.Find("Lock"));
            g.Run("click btn_lvl_1", "wait 2");
            Assert.NotNull(g.Find("player"));
        }
    }

    [Fact]
    public void TheDebugOverlayDrawsTheLastTenTracedLines()
    {
        using (Game g = new Game())
        {
            for (int i = 1; i <= 11; i++) g.Run("call obj_debug Trace line " + i);
            g.Wait(0.02f);
            Assert.Equal(Enumerable.Range(2, 10).Select(i => "line " + i), GUI.Labels);
        }
    }

    [Fact]
    public void TheLogoPlaysItsSoundThenStartsTheMenuTheme()
    {
        using (Game g = new Game(false))
        {
            while (g.Find("canvas_menu") == null) g.Wait(0.02f);
            // Neither sound plays at first. By 0.5 s the logo sound plays without the theme, and
            // by 1.1 s the theme has started.
            AudioSource logo = g.Get<AudioSource>("aud_logo"), theme = g.Get<AudioSource>("aud_menu_theme");
            Assert.False(logo.isPlaying || theme.isPlaying);
            g.Wait(0.5f);
            Assert.True(logo.isPlaying);
            Assert.False(theme.isPlaying);
            g.Wait(0.6f);
            Assert.True(theme.isPlaying);
        }
    }

    [Fact]
    public void TheFreeRewardTimerStartsAtFiveMinutesAndCountsOnAfterARestart()
    {
        using (Game g = new Game())
        {
            // Playing with no saved reward starts a 300-second timer. The fail screen shows the
            // remaining time, 0h 5m, instead of the earn option.
            g.Play(1);
            Assert.InRange(double.Parse(g.Saved("reward", "counter")), 299, 300);
            FailScreen(g);
            Assert.NotNull(g.Find("obj_fail_reward_time"));
            Assert.Null(g.Find("obj_fail_earn"));
            Assert.Equal("0h 5m", g.Text("txt_fail_reward_time"));

            // Started 120 seconds ago with 300 to run, so about 180 remain (saved within 170 to
            // 181), shown as 0h 3m.
            SaveRewardStart(g, DateTime.Now.AddSeconds(-120), 300);
            g.ReloadMenu();
            g.Play(1);
            Assert.InRange(double.Parse(g.Saved("reward", "counter")), 170, 181);
            FailScreen(g);
            Assert.Equal("0h 3m", g.Text("txt_fail_reward_time"));

            // 301 seconds elapsed is past 300, so the reward is ready: the earn option shows and
            // the timer is hidden.
            SaveRewardStart(g, DateTime.Now.AddSeconds(-301), 300);
            g.ReloadMenu();
            g.Play(1);
            FailScreen(g);
            Assert.NotNull(g.Find("obj_fail_earn"));
            Assert.Null(g.Find("obj_fail_reward_time"));
        }
    }
}
