/*
 * Runs xUnit tests for the save and level parser, the data protection helpers and the network
 * check, each against a temporary folder of its own. The constructor creates StreamingAssets and
 * Data under that folder and points Application.dataPath at it, so the parser's files land there,
 * and Dispose deletes the folder. Some assertions run under the de-DE culture, which writes
 * numbers with a decimal comma, to show that written and parsed positions do not depend on the
 * current culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Common;
using MainXml;
using UnityEngine;
using Xunit;

public class DataTests : IDisposable
{
    /// <summary>
    /// A new GUID in the name means no two test instances share a folder, even when a run is
    /// interrupted before Dispose.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid().ToString("N"));
    readonly LevelXmlParser parser = new LevelXmlParser();

    public DataTests()
    {
        Directory.CreateDirectory(Path.Combine(folder, "StreamingAssets"));
        Directory.CreateDirectory(Path.Combine(folder, "Data"));
        Application.dataPath = folder;
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    [Fact]
    public void ANewPlayersSavesAreCreatedEncryptedAtLevelOneAndReadBack()
    {
        // With Data removed, LoadFromXml must create config.data itself for a new player, and
        // max_level must not appear in it as plain text.
        Directory.Delete(Path.Combine(folder, "Data"));
        parser.LoadFromXml("saves", "config");
        string file = File.ReadAllText(Path.Combine(folder, "Data", "config.data"));
        Assert.DoesNotContain("max_level", file);
        Assert.Equal(1, parser.GetPlayerMaxLevel());

        parser.UpdateData("saves", "config", "player_info", "max_level", "12");
        // A second parser reads from disk, so it proves that UpdateData wrote the change to the
        // file and did not only change memory.
        LevelXmlParser next = new LevelXmlParser();
        next.LoadFromXml("saves", "config");
        Assert.Equal(12, next.GetPlayerMaxLevel());
        Assert.Equal("12", next.GetValue("saves", "config", "player_info", "max_level"));
        // A variable that was never saved reads back as an empty string, not null.
        Assert.Equal(string.Empty, next.GetValue("saves", "config", "player_info", "stars_count"));
    }

    [Fact]
    public void UpdateChangesTheVariableOfItsOwnGroupAndAddsMissingOnes()
    {
        parser.UpdateData("saves", "config", "level1", "stars_count", "2");
        parser.UpdateData("saves", "config", "level2", "stars_count", "3");
        // This overwrites only level1's stars_count and leaves level2's at 3. The next call adds
        // time to level1 because the group does not have it yet.
        parser.UpdateData("saves", "config", "level1", "stars_count", "1");
        parser.UpdateData("saves", "config", "level1", "time", "40");

        Assert.Equal("1", parser.GetValue("saves", "config", "level1", "stars_count"));
        Assert.Equal("3", parser.GetValue("saves", "config", "level2", "stars_count"));
        Assert.Equal("40", parser.GetValue("saves", "config", "level1", "time"));
        // GetCoupleData maps each group that has the variable to that group's value.
        Dictionary<string, string> pairs = parser.GetCoupleData("saves", "config", "stars_count");
        Assert.Equal(new Dictionary<string, string> { { "level1", "1" }, { "level2", "3" } }, pairs);
    }

    [Fact]
    public void AddAppendsEveryValueAndListReturnsThoseOfTheGroupInOrder()
    {
        parser.AddData("saves", "config", "level3", "removed_element", "element_8_0");
        parser.AddData("saves", "config", "level6", "removed_element", "element_2_0");
        // AddData appends even when the group and variable already exist, so level3 holds two
        // values in insertion order. A group with no values gives an empty array.
        parser.AddData("saves", "config", "level3", "removed_element", "element_4_0");

        Assert.Equal(new[] { "element_8_0", "element_4_0" }, parser.GetListData("saves", "config", "level3", "removed_element"));
        Assert.Equal(new[] { "element_2_0" }, parser.GetListData("saves", "config", "level6", "removed_element"));
        Assert.Empty(parser.GetListData("saves", "config", "level9", "removed_element"));
    }

    [Fact]
    public void ALevelGridSpansItsNonHintRowsAndHintsAreShiftedByItsMinimum()
    {
        // The element rows span x 2..5 and y 1..3, giving width 4 and height 3, and cells are
        // shifted by that minimum (2,1): G001 goes to (0,0), P001 to (1,1) and G004 to (3,2).
        // SECOND_1 shares P001's cell on the second plan. The hint row takes no part in the span.
        Game.WriteLevel("level1", "G001 2 1", "P001 3 2", "G004 5 3", "SECOND_1 3 2", "HINT_JUMP 12.8 -2.56 4 2");
        parser.LoadLevelFromXml("level1");

        Assert.Equal(4, parser.GetWidth());
        Assert.Equal(3, parser.GetHeight());
        Assert.Equal("G001", parser.GetElementId(0, 0));
        Assert.Equal("P001", parser.GetElementId(1, 1));
        Assert.Equal("SECOND_1", parser.GetSecondPlanId(1, 1));
        Assert.Equal("G004", parser.GetElementId(3, 2));
        // x 4 lies past width 4, so that cell is empty and does not compare equal to G004.
        Assert.Equal(string.Empty, parser.GetElementId(4, 2));
        Assert.False(parser.CompareElements(3, 2, 4, 2));

        levelData hint = parser.GetHintList().Single();
        Assert.Equal("HINT_JUMP", hint.Id);
        // The hint is moved by the minimum in steps of 1.28: x by -2·1.28 for min x 2 and y by
        // +1·1.28 for min y 1. Its target 4 2 becomes 2 1.
        Game.Near(12.8f - 2 * 1.28f, hint.PosX);
        Game.Near(-2.56f + 1.28f, hint.PosY);
        Game.Near(2f, hint.TargetX);
        Game.Near(1f, hint.TargetY);

        CultureInfo before = CultureInfo.CurrentCulture;
        // Reloading under a decimal-comma culture must still read 12.8 as twelve point eight.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            LevelXmlParser comma = new LevelXmlParser();
            comma.LoadLevelFromXml("level1");
            Game.Near(12.8f - 2 * 1.28f, comma.GetHintList().Single().PosX);
        }
        finally { CultureInfo.CurrentCulture = before; }
    }

    [Fact]
    public void ALevelTheEditorWritesLoadsInTheGame()
    {
        string path = Path.Combine(folder, "StreamingAssets", "level2.data");
        // The file is pre-filled so the load below shows that OpenXmlDocument replaced the old
        // content.
        File.WriteAllText(path, "old");
        parser.OpenXmlDocument("level2");
        parser.WriteElement("P001", 0, 0);
        parser.WriteElement("G001", 0, 1);
        CultureInfo before = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The hint is written under de-DE, and the game parser must still read its x back as 2.5.
        try { parser.WriteElement("HINT_JUMP", 2.5f, 1); }
        finally { CultureInfo.CurrentCulture = before; }
        parser.CloseCurrentXmlDocument();

        LevelXmlParser game = new LevelXmlParser();
        game.LoadLevelFromXml("level2");
        Assert.Equal(1, game.GetWidth());
        Assert.Equal(2, game.GetHeight());
        Assert.Equal("P001", game.GetElementId(0, 0));
        Assert.Equal("G001", game.GetElementId(0, 1));
        levelData hint = game.GetHintList().Single();
        Assert.Equal("HINT_JUMP", hint.Id);
        Game.Near(2.5f, hint.PosX);
        Game.Near(-1f, hint.TargetX);
    }

    [Fact]
    public void DataProtectionRoundTripsWithAKeyAndWithTheLaunchKey()
    {
        string text = "<strings><max_level>7</max_level> — ключ</strings>";
        // A key that differs by one letter gives different ciphertext and does not restore the
        // text. The Cyrillic and dash characters check that non-ASCII text survives the round
        // trip. Encode and Decode need no key.
        string secret = DataProtection.Encrypt(text, "abc");
        Assert.DoesNotContain("max_level", secret);
        Assert.NotEqual(secret, DataProtection.Encrypt(text, "abd"));
        Assert.Equal(text, DataProtection.Decrypt(secret, "abc"));
        Assert.NotEqual(text, DataProtection.Decrypt(secret, "abd"));

        string encoded = DataProtection.Encode(text);
        Assert.NotEqual(text, encoded);
        Assert.Equal(text, DataProtection.Decode(encoded));
    }

    [Fact]
    public void TheNetworkCountsAsAvailableOverEitherRoute()
    {
        using (Game g = new Game())
        {
            ModelConnection connection = g.Get<ModelConnection>("model_connection");
            // internetReachability is settable in the test's UnityEngine, so each route can be
            // forced in turn. Only NotReachable counts as unavailable.
            Application.internetReachability = NetworkReachability.NotReachable;
            Assert.False(connection.IsNetworkAvailable());
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            Assert.True(connection.IsNetworkAvailable());
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Assert.True(connection.IsNetworkAvailable());
        }
    }
}
