/*
 * Exercises the player through a scripted Game. Each test opens a level with Play and drives it
 * with command strings passed to Run (touch, leave, hit, call, velocity, move, pause, wait). It
 * then checks velocities, which named objects exist, UI text, saved values and log lines in Out.
 * The static helpers wrap recurring steps: Take is a touch followed by PlayerUse, Field and Stuck
 * filter the objects lying on the field, and Die touches the kill zone. Several tests seed saved
 * values with Save before Play, so the level starts from a known profile.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Ground collider name used wherever a test needs the player to stand on something. A ground
    /// check touches it before PlayerJump, and body colliders hit it for landings.
    /// </summary>
    const string Ground = "ground_line_0_3";

    /// <summary>
    /// Reads the live Rigidbody2D velocity of the object named player. Callers compare x with the
    /// 6.5 walking speed and y with jump speeds.
    /// </summary>
    static Vector2 Velocity(Game g)
    {
        return g.Get<Rigidbody2D>("player").velocity;
    }

    /// <summary>
    /// Puts a player collider in contact with an item, presses use, then waits 0.1 s so the pickup
    /// completes before the caller inspects the scene. The collider must be the player's current
    /// outer one, e.g. player_collider_head_body once the trunk is on.
    /// </summary>
    static void Take(Game g, string collider, string item)
    {
        g.Run("touch " + collider + " " + item, "call obj_common PlayerUse", "wait 0.1");
    }

    /// <summary>
    /// Returns the direct children of obj_field_game that match the predicate, visiting them by
    /// index over childCount. Deeper descendants are never visited. With no match the array is
    /// empty, which is how tests assert that nothing was dropped.
    /// </summary>
    static GameObject[] Field(Game g, Func<GameObject, bool> which)
    {
        Transform field = g.Find("obj_field_game").transform;
        return Enumerable.Range(0, field.childCount).Select(i => field.GetChild(i).gameObject).Where(which).ToArray();
    }

    /// <summary>
    /// Selects field objects that are untagged, have a Rigidbody2D of mass exactly 1000 and a
    /// direct child named ground8_stuck. The swamp test counts these to see how many parts were
    /// left behind.
    /// </summary>
    static GameObject[] Stuck(Game g)
    {
        return Field(g, o => o.tag == "Untagged" && o.GetComponent<Rigidbody2D>() != null && o.GetComponent<Rigidbody2D>().mass == 1000f
            && Enumerable.Range(0, o.transform.childCount).Any(i => o.transform.GetChild(i).name == "ground8_stuck"));
    }

    /// <summary>
    /// Kills the player by touching the head collider to obj_die_down. The 0.1 s wait lets the fail
    /// dialog open.
    /// </summary>
    static void Die(Game g)
    {
        g.Run("touch player_collider_head obj_die_down", "wait 0.1");
    }

    /// <summary>
    /// Takes the latest banner line in the log, so a later hidden entry overrides an earlier shown
    /// one. Last throws when no such line exists, which fails the test.
    /// </summary>
    static string Banner(Game g)
    {
        return g.Out.Split('\n').Last(l => l.StartsWith("[ads] banner")).Trim();
    }

    /// <summary>
    /// Compares only x and y to three decimals. z is ignored, so a depth difference between the
    /// player and the marker does not matter.
    /// </summary>
    static void AssertAt(Game g, GameObject place)
    {
        Vector3 p = g.Find("player").transform.position, q = place.transform.position;
        Assert.Equal(q.x, p.x, 3);
        Assert.Equal(q.y, p.y, 3);
    }

    [Fact]
    public void TheSideButtonsMoveAndTurnThePlayerAndAGroundedJumpLaunchesIt()
    {
        using (Game g = new Game())
        {
            g.Play(2);
            Transform player = g.Find("player").transform;
            g.Run("call obj_common PlayerSideDown 1", "wait 0.1");
            Assert.Equal(6.5f, Velocity(g).x, 3);
            Assert.True(player.localScale.x > 0);
            // The pause on/off pair ends the held sideways motion, so x velocity reads 0
            // afterwards.
            g.Run("pause on", "pause off", "wait 0.1");
            Assert.Equal(0f, Velocity(g).x);
            g.Run("call obj_common PlayerSideDown -1", "wait 0.1");
            Assert.Equal(-6.5f, Velocity(g).x, 3);
            Assert.True(player.localScale.x < 0);
            g.Run("call obj_common PlayerSideNavigation 1", "wait 0.1");
            Assert.Equal(6.5f, Velocity(g).x, 3);
            Assert.True(player.localScale.x > 0);
            // After PlayerSideUp, a PlayerSideNavigation(-1) leaves velocity at 0 and does not
            // flip the scale, unlike the earlier PlayerSideDown(-1).
            g.Run("call obj_common PlayerSideUp", "call obj_common PlayerSideNavigation -1", "wait 0.1");
            Assert.Equal(0f, Velocity(g).x);
            Assert.True(player.localScale.x > 0);
            // The ground check must be touching ground for PlayerJump to act. The 0.02 s wait lets
            // one step apply the launch of about 10.66 upward.
            g.Run("touch check_ground_head " + Ground, "call obj_common PlayerJump", "wait 0.02");
            Assert.Equal(10.66f, Velocity(g).y, 2);
            Assert.True(g.Get<AudioSource>("aud_jump").isPlaying);
        }
    }

    [Fact]
    public void TheJumpNeedsGroundAndDoesNotRepeatWithinATenthOfASecond()
    {
        using (Game g = new Game())
        {
            g.Play(2);
            // With no ground contact the jump does nothing, even after 0.2 s.
            g.Run("call obj_common PlayerJump", "wait 0.2");
            Assert.Equal(0f, Velocity(g).y);
            // Zeroing the velocity between two jumps with no wait isolates the second call. That
            // call leaves y at 0 because it falls within 0.1 s of the first.
            g.Run("touch check_ground_head " + Ground, "call obj_common PlayerJump", "velocity player 0 0", "call obj_common PlayerJump");
            Assert.Equal(0f, Velocity(g).y);
            // After 0.2 s the repeat window has passed, and the ground check that is still
            // touching allows a new jump.
            g.Run("wait 0.2", "call obj_common PlayerJump");
            Assert.True(Velocity(g).y > 10f);
            // Leaving the ground removes the permission again, even though the repeat window is
            // long over.
            g.Run("leave check_ground_head " + Ground, "velocity player 0 0", "wait 0.2", "call obj_common PlayerJump");
            Assert.Equal(0f, Velocity(g).y);
        }
    }

    [Fact]
    public void TheUseButtonTakesTrunkHandsAndACrystalInTurn()
    {
        using (Game g = new Game())
        {
            g.Play(6);
            // Level 6 opens with the use button disabled. Touching an item enables it, and it is
            // disabled again after a body part is taken.
            Assert.False(g.Get<Button>("btn_use").interactable);
            g.Run("touch player_collider_head element_3_2");
            Assert.True(g.Get<Button>("btn_use").interactable);
            // Taking the trunk adds part_body, a body collider and a trunk ground check. Later
            // takes must touch through the newest collider name.
            g.Run("call obj_common PlayerUse", "wait 0.1");
            Assert.Null(g.Find("element_3_2"));
            Assert.NotNull(g.Find("part_body"));
            Assert.NotNull(g.Find("player_collider_head_body"));
            Assert.NotNull(g.Find("check_ground_trunk"));
            Assert.True(g.Get<AudioSource>("aud_get_item").isPlaying);
            Assert.False(g.Get<Button>("btn_use").interactable);
            Take(g, "player_collider_head_body", "element_4_2");
            Assert.Null(g.Find("element_4_2"));
            Assert.NotNull(g.Find("part_body_hand_1"));
            Assert.NotNull(g.Find("player_collider_head_body_hand"));
            // The crystal goes into the hand as hand_items_4. Afterwards the use button stays
            // interactable, and player_collider_head no longer exists.
            Take(g, "player_collider_head_body_hand", "element_5_2");
            Assert.Null(g.Find("element_5_2"));
            Assert.NotNull(g.Find("hand_items_4"));
            Assert.True(g.Get<Button>("btn_use").interactable);
            Assert.Null(g.Find("player_collider_head"));
        }
    }

    [Fact]
    public void TakingTheOtherItemDropsTheOneInTheHand()
    {
        using (Game g = new Game())
        {
            // Level 9 has a second item in reach. While hand_items_4 is held no Item4 lies on the
            // field. Taking element_6_2 replaces it with hand_items_5 and drops the old item back
            // as exactly one Item4 object.
            g.Play(9);
            Take(g, "player_collider_head", "element_4_2");
            Take(g, "player_collider_head_body", "element_3_2");
            Take(g, "player_collider_head_body_hand", "element_5_2");
            Assert.Empty(Field(g, o => o.tag == "Item4"));
            Take(g, "player_collider_head_body_hand", "element_6_2");
            Assert.Null(g.Find("element_6_2"));
            Assert.NotNull(g.Find("hand_items_5"));
            Assert.Null(g.Find("hand_items_4"));
            Assert.Single(Field(g, o => o.tag == "Item4"));
        }
    }

    [Fact]
    public void FeetJumpHigherAndAreDroppedWhenTheyDoNotFit()
    {
        using (Game g = new Game())
        {
            // On level 5 the feet follow the trunk and add their own ground check, which raises
            // the jump to 16 from 10.66. They also add a fit check: when it touches ground, the
            // feet fall off as an Item3 object, the body collider returns and the fit check is
            // removed.
            g.Play(5);
            Take(g, "player_collider_head", "element_3_2");
            Take(g, "player_collider_head_body", "element_4_2");
            Assert.NotNull(g.Find("player_collider_head_body_foot"));
            Assert.NotNull(g.Find("check_not_fit_foot"));
            g.Run("touch check_ground_foot " + Ground, "call obj_common PlayerJump");
            Assert.Equal(16f, Velocity(g).y, 2);
            g.Run("touch check_not_fit_foot " + Ground, "wait 0.1");
            Assert.Single(Field(g, o => o.tag == "Item3"));
            Assert.Null(g.Find("part_body_foot_1"));
            Assert.NotNull(g.Find("player_collider_head_body"));
            Assert.Null(g.Find("check_not_fit_foot"));
        }
    }

    [Fact]
    public void TheBoxScatterTriggerDropsEveryPart()
    {
        using (Game g = new Game())
        {
            g.Play(8);
            Take(g, "player_collider_head", "element_3_2");
            Take(g, "player_collider_head_body", "element_4_2");
            Take(g, "player_collider_head_body_hand", "element_5_2");
            // Touching box1_scatter with the full-body collider drops all three parts at once, one
            // object for each tag Item1 to Item3, and leaves the bare head collider.
            g.Run("touch player_collider_head_body_hand_foot box1_scatter", "wait 0.1");
            foreach (string tag in new[] { "Item1", "Item2", "Item3" }) Assert.Single(Field(g, o => o.tag == tag));
            Assert.NotNull(g.Find("player_collider_head"));
            Assert.Null(g.Find("part_body"));
            Assert.True(g.Get<AudioSource>("aud_fell_down").isPlaying);
        }
    }

    [Fact]
    public void OnlyAHardLandingOnGroundOutsideAFlyingPlatformDropsTheParts()
    {
        using (Game g = new Game())
        {
            // On level 47 none of these drop the trunk: a fall at 20 onto Ground, a fall at 30
            // onto ground_line_1_3_vertical, or a hit on Ground while inside
            // fly_platform1_trigger. Only the same hit after leaving that trigger drops it, as a
            // single Item1 object, and restores the head collider.
            g.Play(47);
            Take(g, "player_collider_head", "element_3_2");
            g.Run("velocity player 0 -20", "wait 0.02", "hit player_collider_head_body " + Ground);
            Assert.NotNull(g.Find("player_collider_head_body"));
            g.Run("velocity player 0 -30", "wait 0.02", "hit player_collider_head_body ground_line_1_3_vertical");
            Assert.NotNull(g.Find("player_collider_head_body"));
            g.Run("touch player_collider_head_body fly_platform1_trigger", "hit player_collider_head_body " + Ground);
            Assert.NotNull(g.Find("player_collider_head_body"));
            g.Run("leave player_collider_head_body fly_platform1_trigger", "hit player_collider_head_body " + Ground, "wait 0.1");
            Assert.NotNull(g.Find("player_collider_head"));
            Assert.Single(Field(g, o => o.tag == "Item1"));
        }
    }

    [Fact]
    public void TheSwampKeepsTheFeetThenTheRestAndThenKills()
    {
        using (Game g = new Game())
        {
            g.Play(47);
            Take(g, "player_collider_head", "element_3_2");
            Take(g, "player_collider_head_body", "element_4_2");
            Take(g, "player_collider_head_body_hand", "element_5_2");
            // The swamp takes parts from the bottom up. The feet touch first and leave one stuck
            // object while the hand collider remains. The hand collider touches next and the stuck
            // count reaches 3. Only when the bare head touches does the fail dialog open.
            g.Run("touch player_collider_head_body_hand_foot ground10_trigger", "wait 0.1");
            Assert.Single(Stuck(g));
            Assert.NotNull(g.Find("player_collider_head_body_hand"));
            Assert.True(g.Get<AudioSource>("aud_destroy_2").isPlaying);
            g.Run("touch player_collider_head_body_hand ground10_trigger", "wait 0.1");
            Assert.Equal(3, Stuck(g).Length);
            Assert.NotNull(g.Find("player_collider_head"));
            Assert.Null(g.Find("dlg_fail_continue_active"));
            g.Run("touch player_collider_head ground10_trigger", "wait 0.1");
            Assert.NotNull(g.Find("dlg_fail_continue_active"));
        }
    }

    [Fact]
    public void AGoldKeyCountsUpIsSavedAndStaysTakenInTheLevelAndTheMenu()
    {
        using (Game g = new Game())
        {
            // Saving max_level 4 makes the menu show the level 3 key button until that key is
            // collected.
            g.Save("player_info", "max_level", 4);
            g.ReloadMenu();
            Assert.NotNull(g.Find("btn_lvl_key_3"));
            g.Play(3);
            g.Run("touch player_collider_head element_8_0");
            // The counter changes only after the pickup wait, so it still reads 0 right after the
            // touch.
            Assert.Equal("0", g.Text("txt_panel_goldkey_count"));
            g.Wait(0.1f);
            Assert.Equal("1", g.Text("txt_panel_goldkey_count"));
            Assert.Null(g.Find("element_8_0"));
            Assert.Equal("1", g.Saved("player_info", "goldkey_count"));
            // The level save records the removed element and the key count. This is why the key
            // stays gone on replay and the menu drops btn_lvl_key_3.
            Assert.Equal("element_8_0", g.Saved("level3", "removed_element"));
            Assert.Equal("1", g.Saved("level3", "collected_keys"));
            g.Run("call obj_common LoadMenu", "wait 2");
            Assert.Null(g.Find("btn_lvl_key_3"));
            g.Play(3);
            Assert.Null(g.Find("element_8_0"));
            // element_9_2 shows that only the collected element is removed when the level reloads.
            Assert.NotNull(g.Find("element_9_2"));
        }
    }

    [Fact]
    public void AfterDeathAnAdContinuesFromTheLastBedTouched()
    {
        using (Game g = new Game())
        {
            // Five keys are seeded. The continue dialog shows a cost of 3, yet the ad continue
            // leaves the count at 5.
            g.Save("player_info", "goldkey_count", 5);
            g.Play(3);
            // Touching bed_trigger sets the respawn point, and AssertAt later checks that the
            // player reappears exactly there.
            g.Run("touch player_collider_head bed_trigger");
            Die(g);
            Assert.NotNull(g.Find("dlg_fail_continue_active"));
            Assert.Equal("3", g.Text("txt_fail_continue_key_count"));
            // Death removes the whole player_colliders group, logs a Fail event and shows the
            // banner. A successful continue hides the banner again.
            Assert.Null(g.Find("player_colliders"));
            Assert.Contains("[analytics] event Fail", g.Out);
            Assert.Equal("[ads] banner shown", Banner(g));
            g.Run("call dlg_fail TryContinueEarn", "wait 0.5");
            Assert.Contains("[ads] rewarded video shown", g.Out);
            Assert.NotNull(g.Find("player_collider_head"));
            AssertAt(g, g.Find("bed_trigger"));
            Assert.Null(g.Find("dlg_fail_continue_active"));
            Assert.Equal("5", g.Saved("player_info", "goldkey_count"));
            Assert.Equal("[ads] banner hidden", Banner(g));
        }
    }

    [Fact]
    public void AContinueCostsThreeKeysAndAShortfallOpensTheDeficitWithTheMissingCount()
    {
        using (Game g = new Game())
        {
            g.Play(3);
            // Moving away from the start before dying shows that a key continue respawns at
            // obj_start_place, not where the player died.
            g.Run("move player 5 -1");
            Die(g);
            // With 0 and 2 keys the continue fails. The deficit dialog shows 3 - keys as missing
            // (3, then 1), nothing is charged and the player stays dead. Each round closes the
            // deficit dialog before the next try.
            foreach (int keys in new[] { 0, 2 })
            {
                g.Save("player_info", "goldkey_count", keys);
                g.Run("call dlg_fail TryContinueKey", "wait 0.1");
                Assert.Equal((3 - keys).ToString(), g.Text("txt_deficit_dialog_goldkey"));
                Assert.Equal(keys.ToString(), g.Saved("player_info", "goldkey_count"));
                Assert.Null(g.Find("player_colliders"));
                g.Run("call dlg_deficit Hide", "wait 0.5");
            }
            g.Save("player_info", "goldkey_count", 3);
            // With exactly 3 keys the continue is paid, and 3 - 3 leaves 0 in both the save and
            // the panel.
            g.Run("call dlg_fail TryContinueKey", "wait 0.5");
            Assert.Equal("0", g.Saved("player_info", "goldkey_count"));
            Assert.Equal("0", g.Text("txt_panel_goldkey_count"));
            Assert.NotNull(g.Find("player_colliders"));
            AssertAt(g, g.Find("obj_start_place"));
            Assert.Null(g.Find("dlg_deficit_active"));
        }
    }

    [Fact]
    public void DecliningTheContinueShowsTheFailScreenWithTimerOrEarnThenRetryOrMenu()
    {
        using (Game g = new Game())
        {
            g.Play(3);
            Die(g);
            // Declining the continue opens the plain fail screen. The reward timer reads 0h 5m,
            // and the earn button is hidden while it runs.
            g.Run("call dlg_fail HideContinue", "wait 0.5");
            Assert.NotNull(g.Find("dlg_fail_active"));
            Assert.Null(g.Find("dlg_fail_continue_active"));
            Assert.Equal("0h 5m", g.Text("txt_fail_reward_time"));
            Assert.Null(g.Find("btn_fail_earn"));
            // Resetting the reward counter before the retry makes the next death offer the earn
            // button instead of the timer.
            g.Save("reward", "counter", 0);
            g.Run("call dlg_fail GoRetry", "wait 2");
            Assert.Contains("[ads] interstitial shown", g.Out);
            // Splitting on the event text yields one more piece than there are occurrences. So 2
            // means the level start was logged once at Play and once at GoRetry.
            Assert.Equal(2, g.Out.Split("event Start Level (Level=3)").Length - 1);
            Die(g);
            g.Run("call dlg_fail HideContinue", "wait 0.5");
            Assert.NotNull(g.Find("btn_fail_earn"));
            Assert.Null(g.Find("txt_fail_reward_time"));
            // Earning gives 2 keys and schedules a notification 300 s ahead, the same 5 minutes
            // the timer showed.
            g.Run("call dlg_fail Earn", "wait 1");
            Assert.Equal("2", g.Saved("player_info", "goldkey_count"));
            Assert.Equal("2", g.Text("txt_fail_get_count"));
            Assert.Contains("[notification] #1 in 300 s", g.Out);
            g.Run("call dlg_fail GoMenu", "wait 2");
            Assert.NotNull(g.Get<Menu>("obj_common"));
        }
    }

    [Fact]
    public void AContinueAfterARestartRespawnsThePlayerEvenIfABedWasTouchedBefore()
    {
        using (Game g = new Game())
        {
            g.Play(3);
            // The bed is touched before RestartLevel. The ad continue after the next death must
            // still restore player_colliders and close the continue dialog.
            g.Run("touch player_collider_head bed_trigger", "call obj_common RestartLevel", "wait 2");
            Die(g);
            g.Run("call dlg_fail TryContinueEarn", "wait 0.5");
            Assert.NotNull(g.Find("player_colliders"));
            Assert.Null(g.Find("dlg_fail_continue_active"));
        }
    }

    [Fact]
    public void TheFirstHintIsFreeAndTheArrowPointsAtItUntilItsItemIsTaken()
    {
        using (Game g = new Game())
        {
            g.Save("player_info", "goldkey_count", 2);
            g.Play(7);
            Text price = g.Get<Text>("txt_panel_price");
            // With hint_free_done unset the first hint is priced 0. Showing it keeps both keys and
            // sets the flag, after which the price reads 2 and btn_hint_use is hidden.
            Assert.Equal("0", price.text);
            GameObject hint = g.Find("element_hint_0");
            GameObject fog = hint.transform.GetChild(0).gameObject;
            Assert.False(fog.activeSelf);
            g.Run("call int_panel_hint TryShowCurrent", "wait 0.1");
            Assert.True(fog.activeSelf);
            Assert.Equal("True", g.Saved("player_info", "hint_free_done"));
            Assert.Equal("2", g.Saved("player_info", "goldkey_count"));
            Assert.Equal("2", price.text);
            Assert.Null(g.Find("btn_hint_use"));
            Transform arrow = g.Find("obj_hint_arrow").transform;
            Vector3 to = hint.transform.position - arrow.position;
            Quaternion r = arrow.rotation;
            // The arrow's z angle is read from its rotation as 2·atan2(z, w), which holds for a
            // rotation about z alone. Comparing cosines and sines rather than raw angles avoids a
            // false mismatch across ±π, e.g. 179° against -181°.
            double turned = 2 * Math.Atan2(r.z, r.w), wanted = Math.Atan2(to.y, to.x);
            Assert.Equal(Math.Cos(wanted), Math.Cos(turned), 3);
            Assert.Equal(Math.Sin(wanted), Math.Sin(turned), 3);
            // Taking the hinted item removes the hint and the arrow and brings back btn_hint_use.
            Take(g, "player_collider_head", "element_3_2");
            Assert.Null(g.Find("element_hint_0"));
            Assert.Null(g.Find("obj_hint_arrow"));
            Assert.NotNull(g.Find("btn_hint_use"));
        }
    }

    [Fact]
    public void AfterTheFreeHintAHintCostsTwoKeysAndAShortfallOpensTheDeficit()
    {
        using (Game g = new Game())
        {
            g.Save("player_info", "hint_free_done", true);
            // Three keys pay for one 2-key hint, leaving 1. The second hint then falls 1 short, so
            // the deficit dialog opens showing 1, its fog stays off and nothing is charged.
            g.Save("player_info", "goldkey_count", 3);
            g.Play(7);
            Assert.Equal("2", g.Text("txt_panel_price"));
            GameObject first = g.Find("element_hint_0").transform.GetChild(0).gameObject;
            GameObject second = g.Find("element_hint_1").transform.GetChild(0).gameObject;
            g.Run("call int_panel_hint TryShowCurrent", "wait 0.1");
            Assert.True(first.activeSelf);
            Assert.Equal("1", g.Saved("player_info", "goldkey_count"));
            Assert.Equal("1", g.Text("txt_panel_goldkey_count"));
            Take(g, "player_collider_head", "element_3_2");
            g.Run("call int_panel_hint TryShowCurrent", "wait 0.1");
            Assert.False(second.activeSelf);
            Assert.NotNull(g.Find("dlg_deficit_active"));
            Assert.Equal("1", g.Text("txt_deficit_dialog_goldkey"));
            Assert.Equal("1", g.Saved("player_info", "goldkey_count"));
        }
    }

    [Fact]
    public void TheCameraFollowsThePlayerWithinTheLevelAndTheBackgroundMovesAtFourFifths()
    {
        using (Game g = new Game())
        {
            // The expected positions below are computed for a 960x720 screen, so the size is fixed
            // before the level loads.
            Screen.width = 960;
            Screen.height = 720;
            g.Play(3);
            Transform camera = g.Find("main_camera").transform, back = g.Find("obj_background").transform;
            // half is 4 scaled by the screen aspect: 4 * 960 / 720 = 5.333. The edge limits below
            // subtract it, together with a 0.64 margin.
            float half = 4f * 960 / 720;
            g.Run("move player 5.76 -0.72", "wait 2");
            // Inside the level x follows the player exactly, while y ends at -0.42, 0.3 above the
            // player's -0.72.
            Assert.Equal(5.76f, camera.position.x, 2);
            Assert.Equal(-0.42f, camera.position.y, 2);
            g.Run("move player -20 -20", "wait 2");
            // Moving far out pins the camera to its limits. Left is 5.333 - 0.64 = 4.693 and
            // bottom is -5.12 + 4 + 0.64 = -0.48. Right is 12.8 - 5.333 - 0.64 = 6.827 and top is
            // -4 + 0.64 + 3 = -0.36.
            Assert.Equal(half - 0.64f, camera.position.x, 2);
            Assert.Equal(-4 * 1.28f + 4f + 0.64f, camera.position.y, 2);
            g.Run("move player 40 20", "wait 2");
            Assert.Equal(12.8f - half - 0.64f, camera.position.x, 2);
            Assert.Equal(-4f + 0.64f + 3f, camera.position.y, 2);
            // The background sits at 0.8 times the camera position on both axes.
            Assert.Equal(0.8f * camera.position.x, back.position.x, 3);
            Assert.Equal(0.8f * camera.position.y, back.position.y, 3);
        }
    }
}
