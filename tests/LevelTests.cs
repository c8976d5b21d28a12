/*
 * Drives the game through the Game harness to check the level-select menu and how levels are built
 * from their data. Each test opens a fresh Game in a using block so it is disposed at the end,
 * seeds save data or level data first, then calls ReloadMenu or Play so the rebuilt scene reads
 * it. It then asserts on scene objects found by name. Child, Points and At are small lookups
 * shared by the tests; Child also reaches inactive objects, which the border tests need in order
 * to read activeSelf of hidden children.
 */
using System.IO;
using System.Linq;
using MainXml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Passing true to GetComponentsInChildren includes inactive children and the parent itself, so
    /// a switched-off border object is still found. Single throws when no object or more than one
    /// has the name, so a missing or duplicated name fails the test instead of yielding null.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        return parent.GetComponentsInChildren<Transform>(true).Single(t => t.name == name).gameObject;
    }

    /// <summary>
    /// Returns the local-space outline of the named object's PolygonCollider2D; tests read the
    /// transform position separately when they need where the collider sits.
    /// </summary>
    static Vector2[] Points(Game g, string name)
    {
        return g.Get<PolygonCollider2D>(name).points;
    }

    /// <summary>
    /// Checks the world x and y separately through Game.Near, so both axes must match within Near's
    /// tolerance; z is not checked.
    /// </summary>
    static void At(float x, float y, GameObject go)
    {
        Game.Near(x, go.transform.position.x);
        Game.Near(y, go.transform.position.y);
    }

    [Fact]
    public void TheMenuShowsFourWorldsOfNumberedButtonsWithStarsAndLocks()
    {
        using (Game g = new Game())
        {
            // max_level 4 makes btn_lvl_4 the last interactable button and btn_lvl_5 the first
            // locked one. Stars are saved for levels 1 and 2 only, so level 3 gets no star images
            // at all.
            g.Save("player_info", "max_level", 4);
            g.Save("level1", "stars_count", 3);
            g.Save("level2", "stars_count", 1);
            g.ReloadMenu();
            Sprite star = g.Get<Menu>("obj_common").sprStarActive;

            // There are 60 level buttons across the worlds: no btn_lvl_61 exists, and the fifth
            // page scr_5 is empty because it is the closing screen.
            Assert.Equal("60", g.Text("txt_btn_lvl_60"));
            Assert.Null(g.Find("btn_lvl_61"));
            Assert.Equal(0, g.Find("scr_5").transform.childCount);
            Assert.True(g.Get<Button>("btn_lvl_4").interactable);
            Assert.False(g.Get<Button>("btn_lvl_5").interactable);
            // Three saved stars give star 3 of level 1 the active sprite; one star for level 2
            // fills star 1 only and leaves star 2 on a different sprite.
            Assert.Same(star, g.Get<Image>("btn_lvl_1_star_3").sprite);
            Assert.Same(star, g.Get<Image>("btn_lvl_2_star_1").sprite);
            Assert.NotSame(star, g.Get<Image>("btn_lvl_2_star_2").sprite);
            Assert.Null(g.Find("btn_lvl_3_star_1"));
            // World 1 has no lock object, while world 2's lock is a button that is not
            // interactable.
            Assert.Null(g.Find("scr_1_lock"));
            Assert.False(g.Get<Button>("scr_2_lock").interactable);
            Assert.Equal("World 1: Cave", g.Text("txt_pages_caption"));
            Assert.Equal("- 1 -", g.Text("txt_pages_count"));

            // A click on a locked level button is refused and logged by the harness, and the menu
            // canvas stays loaded.
            g.Run("click btn_lvl_5", "wait 1");
            Assert.Contains("[host] btn_lvl_5 can't be pressed", g.Out);
            Assert.NotNull(g.Find("canvas_menu"));
        }
    }

    [Fact]
    public void AKeyIconShowsOnlyOnAnOpenEarlierLevelWithKeysLeft()
    {
        using (Game g = new Game())
        {
            // Level 3 is saved as having given up its key, so it shows no key icon, while level 6
            // shows one. Levels 1, 9 (the current max_level) and 12 (beyond it) show none.
            g.Save("player_info", "max_level", 9);
            g.Save("level3", "collected_keys", 1);
            g.ReloadMenu();

            Assert.NotNull(g.Find("btn_lvl_key_6"));
            Assert.Null(g.Find("btn_lvl_key_3"));
            Assert.Null(g.Find("btn_lvl_key_9"));
            Assert.Null(g.Find("btn_lvl_key_12"));
            Assert.Null(g.Find("btn_lvl_key_1"));
        }
    }

    [Fact]
    public void ArrowsTurnThePagesBetweenTheFirstWorldAndTheClosingScreen()
    {
        using (Game g = new Game())
        {
            // Page 1 has no left arrow, and scrolling left from it leaves the page count at 1.
            Assert.Null(g.Find("btn_arrow_left"));
            g.Run("call obj_common ScrollMoveLeft", "wait 0.1");
            Assert.Equal("- 1 -", g.Text("txt_pages_count"));

            g.Run("call obj_common ScrollMoveRight", "wait 0.1");
            Assert.Equal("World 2: Fossils", g.Text("txt_pages_caption"));
            Assert.Equal("- 2 -", g.Text("txt_pages_count"));
            Assert.NotNull(g.Find("btn_arrow_left"));

            // Only three of these four moves can advance: to pages 3, 4 and the closing page 5.
            // The fourth shows that scrolling right on the last page is ignored, since that page
            // has no right arrow.
            for (int i = 0; i < 4; i++) g.Run("call obj_common ScrollMoveRight", "wait 0.1");
            Assert.Equal("To be continued", g.Text("txt_pages_caption"));
            Assert.Null(g.Find("btn_arrow_right"));

            // The 3-second wait lets the slide finish before panel_pages is read at x = -3840,
            // within one unit either side.
            g.Run("call obj_common ScrollMoveLeft", "wait 3");
            Assert.Equal("World 4: Swamp", g.Text("txt_pages_caption"));
            Assert.NotNull(g.Find("btn_arrow_right"));
            Assert.InRange(((RectTransform)g.Find("panel_pages").transform).anchoredPosition.x, -3841f, -3839f);
        }
    }

    [Fact]
    public void ASwipeOfMoreThan25PixelsTurnsThePageAgainstItsDirection()
    {
        using (Game g = new Game())
        {
            // Pointer 600 to 500 is a 100-pixel drag to the left and turns to the next page. Then
            // 500 to 520 is only 20 pixels, below the 25-pixel threshold, so the page stays. Then
            // 520 to 600 is 80 pixels to the right and turns back to world 1.
            g.Run("mouse 600 300", "call obj_common ScrollStartDrag", "mouse 500 300", "call obj_common ScrollEndDrag", "wait 0.1");
            Assert.Equal("World 2: Fossils", g.Text("txt_pages_caption"));
            g.Run("call obj_common ScrollStartDrag", "mouse 520 300", "call obj_common ScrollEndDrag", "wait 0.1");
            Assert.Equal("World 2: Fossils", g.Text("txt_pages_caption"));
            g.Run("call obj_common ScrollStartDrag", "mouse 600 300", "call obj_common ScrollEndDrag", "wait 0.1");
            Assert.Equal("World 1: Cave", g.Text("txt_pages_caption"));
        }
    }

    [Fact]
    public void EscapeInTheMenuAsksAndQuits()
    {
        using (Game g = new Game())
        {
            // Escape in the menu only opens the confirmation dialog; nothing quits until its left
            // button is clicked.
            g.Run("key Escape", "wait 0.5");
            Assert.Equal("Quit the game?", g.Text("txt_universal_message"));
            Assert.Equal("Quit", g.Text("txt_universal_left"));
            Assert.DoesNotContain("[engine] quit", g.Out);

            g.Run("click btn_universal_left");
            // The quit is seen both in the harness log and in the static Engine.QuitRequested
            // flag.
            Assert.Contains("[engine] quit", g.Out);
            Assert.True(Engine.QuitRequested);
        }
    }

    [Fact]
    public void ALevelButtonBuildsTheLevelFromItsData()
    {
        using (Game g = new Game())
        {
            // Play goes through level 9's button; every name of the form element_C_R below refers
            // to a tile built from that level's data.
            g.Play(9);
            Assert.Equal(9, g.Get<GameController>("obj_common").currentLevel);
            // element_0_3 hides its right border towards element_1_3, whose own right border
            // shows.
            Assert.False(Child(g.Find("element_0_3"), "element_0_3_right").activeSelf);
            Assert.True(Child(g.Find("element_1_3"), "element_1_3_right").activeSelf);
            Assert.NotNull(g.Find("element_2_3"));
            // Trigger tags come from the level data: a bed trigger marks the spawn place,
            // door1_trigger ends the level, and items carry tags such as Goldkey or Item5.
            Assert.Equal("SpawnPlace", Child(g.Find("element_5_3_plus"), "bed_trigger").tag);
            Assert.Equal("EndLevel", Child(g.Find("element_9_2"), "door1_trigger").tag);
            Assert.Equal("Goldkey", g.Find("element_8_0").tag);
            Assert.Equal("Item5", g.Find("element_6_2").tag);
            Assert.NotNull(g.Find("element_second_plan_2_0"));
            Game.Near(6f, g.Find("element_hint_0").transform.localPosition.x);
            Game.Near(8f, g.Find("element_hint_1").transform.localPosition.x);
            Game.Near(5.76f, g.Find("ground_line_0_3").transform.position.x);
            Assert.NotNull(g.Find("ground_line_9_3_vertical"));
            // The borders frame the level at x -0.64 and 12.16, and the player spawns on
            // obj_start_place, with both at (1.28, -2.56).
            At(-0.64f, -2.56f, g.Find("obj_border_left"));
            At(12.16f, -2.56f, g.Find("obj_border_right"));
            At(1.28f, -2.56f, g.Find("player"));
            At(1.28f, -2.56f, g.Find("obj_start_place"));
        }
    }

    [Fact]
    public void EscapeInALevelGoesBackToTheMenu()
    {
        using (Game g = new Game())
        {
            g.Play(1);
            // The 2-second wait covers the scene change; a Menu component on obj_common shows that
            // the menu scene is loaded again.
            g.Run("key Escape", "wait 2");
            Assert.Null(g.Find("canvas_level"));
            Assert.NotNull(g.Find("obj_common").GetComponent<Menu>());
        }
    }

    [Fact]
    public void BreakingAGroundBlockShowsTheFacingBorderAndSplitsItsColliders()
    {
        using (Game g = new Game())
        {
            g.Play(3);
            Assert.False(Child(g.Find("element_4_3"), "element_4_3_left").activeSelf);
            // Breaking element_3_3 reveals the left border of element_4_3 that faces the new gap.
            g.Run("call obj_common UpdateBorderGround element_3_3", "wait 0.1");

            Assert.True(g.Find("element_4_3_left").activeSelf);
            // The horizontal collider is split into a run that ends before column 3
            // (ground_line_0_3) and one that starts after it (ground_line_4_3). The vertical
            // collider at column 3 is removed, and those of columns 2 and 4 are rebuilt.
            Game.Near(1.28f, g.Find("ground_line_0_3").transform.position.x);
            Game.Near(1.92f, Points(g, "ground_line_0_3")[1].x);
            Game.Near(8.32f, g.Find("ground_line_4_3").transform.position.x);
            Game.Near(-3.84f, Points(g, "ground_line_4_3")[0].x);
            Assert.Null(g.Find("ground_line_3_3_vertical"));
            Game.Near(0.64f, Points(g, "ground_line_2_3_vertical")[1].y);
            Game.Near(0.64f, Points(g, "ground_line_4_3_vertical")[0].y);
        }
    }

    [Fact]
    public void BordersHideOnlyTowardsNeighboursOfTheTilesGroup()
    {
        using (Game g = new Game())
        {
            g.Play(16);
            // Borders hide only towards a neighbour in the same tiles group: element_1_3 hides its
            // left side and element_2_3 its right. element_0_3 keeps its right and top borders,
            // and element_9_3, at the row's end, keeps its right.
            Assert.False(Child(g.Find("element_1_3"), "element_1_3_left").activeSelf);
            Assert.True(Child(g.Find("element_0_3"), "element_0_3_right").activeSelf);
            Assert.False(Child(g.Find("element_2_3"), "element_2_3_right").activeSelf);
            Assert.False(Child(g.Find("element_5_3"), "element_5_3_left").activeSelf);
            Assert.True(Child(g.Find("element_9_3"), "element_9_3_right").activeSelf);
            Assert.True(Child(g.Find("element_0_3"), "element_0_3_up").activeSelf);
        }
    }

    /// <summary>
    /// Each entry reads as type, column, row, matching element and ground_line names such as
    /// ground_line_4_0. The G tiles form a run along row 2 from column 0 to 4 and a column at 4
    /// through rows 0 to 2; P001 sits at 0 1.
    /// </summary>
    static readonly string[] Column = { "G001 4 0", "P001 0 1", "G001 4 1", "G001 0 2", "G001 1 2", "G003 2 2", "G004 3 2", "G005 4 2" };

    [Fact]
    public void GroundCollidersFollowRunsColumnsAndTheGroundAround()
    {
        using (Game g = new Game())
        {
            // WriteLevel replaces level2's data with Column before Play reads it.
            Game.WriteLevel("level2", Column);
            g.Play(2);

            // A run gets one horizontal collider, named after its first tile: 0_2 has one, 1_2 has
            // none, and 4_1 gets none of its own while 4_0 does.
            Assert.NotNull(g.Find("ground_line_4_0"));
            Assert.Null(g.Find("ground_line_4_1"));
            Assert.Null(g.Find("ground_line_1_2"));
            Game.Near(2.56f, g.Find("ground_line_0_2").transform.position.x);
            // The run's outline spans local x -3.2 to 3.2, 6.4 across, around its position x 2.56.
            Vector2[] run = Points(g, "ground_line_0_2");
            Game.Near(-3.2f, run[0].x);
            Game.Near(2.56f, run[1].x);
            Game.Near(3.2f, run[2].x);

            // Column 4 gets a single vertical collider named after 4_0, with none for 4_1; the
            // run's left end at 0_2 gets its own.
            Assert.Null(g.Find("ground_line_4_1_vertical"));
            Assert.NotNull(g.Find("ground_line_0_2_vertical"));
            Game.Near(-1.28f, g.Find("ground_line_4_0_vertical").transform.position.y);
            Vector2[] column = Points(g, "ground_line_4_0_vertical");
            Game.Near(1.92f, column[0].y);
            Game.Near(-1.92f, column[2].y);
            Game.Near(-1.28f, column[3].y);
        }
    }
}
