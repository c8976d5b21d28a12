// Test helper: a fresh game per test, started as a new process starts it, driven by the host's
// own commands; any exception a script throws fails the test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using MainXml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));

    /// <summary>Every static of the game and the stand-ins as a new process starts with it.</summary>
    static readonly List<KeyValuePair<FieldInfo, object>> start = typeof(Engine).Assembly.GetTypes()
        .Concat(typeof(GameController).Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

    public Game(bool toMenu = true)
    {
        // Mutable start values (collections, a random source) are made anew, the rest set back.
        foreach (KeyValuePair<FieldInfo, object> s in start)
        {
            object v = s.Value;
            if (v != null && !(v is string) && !v.GetType().IsValueType && v.GetType().GetConstructor(Type.EmptyTypes) != null)
                v = Activator.CreateInstance(v.GetType());
            s.Key.SetValue(null, v);
        }
        Directory.CreateDirectory(Path.Combine(folder, "StreamingAssets"));
        foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "StreamingAssets")))
            File.Copy(f, Path.Combine(folder, "StreamingAssets", Path.GetFileName(f)));
        Console.SetOut(output);
        Host.Boot(folder);
        if (toMenu) Wait(2);
    }

    public string Out
    {
        get { return output.ToString(); }
    }

    public void Run(params string[] commands)
    {
        foreach (string command in commands) Assert.True(Host.Run(command));
    }

    public void Wait(float seconds)
    {
        Host.Wait(seconds);
    }

    public GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }

    public string Text(string name)
    {
        return Get<Text>(name).text;
    }

    public int Count(string line)
    {
        return Regex.Matches(Out, Regex.Escape(line)).Count;
    }

    public static void Near(float expected, float actual)
    {
        Assert.InRange(actual, expected - 0.01f, expected + 0.01f);
    }

    /// <summary>Writes StreamingAssets/name.data as the game's levels are shipped: rows of "id x y [target_x target_y]".</summary>
    public static void WriteLevel(string name, params string[] rows)
    {
        StringBuilder xml = new StringBuilder("<strings>");
        foreach (string[] r in rows.Select(r => r.Split(' ')))
            xml.Append("<row><id>" + r[0] + "</id><pos_x>" + r[1] + "</pos_x><pos_y>" + r[2] + "</pos_y>"
                + (r.Length > 3 ? "<target_x>" + r[3] + "</target_x><target_y>" + r[4] + "</target_y>" : "") + "</row>");
        string key = (string)typeof(LevelXmlParser).GetField("keyCrypt", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(new LevelXmlParser());
        File.WriteAllText(Path.Combine(Application.dataPath, "StreamingAssets", name + ".data"), Common.DataProtection.Encrypt(xml.Append("</strings>").ToString(), key));
    }

    public string Saved(string group, string variable)
    {
        return new LevelXmlParser().GetValue("saves", "config", group, variable);
    }

    public void Save(string group, string variable, object value)
    {
        new LevelXmlParser().UpdateData("saves", "config", group, variable, value.ToString());
    }

    /// <summary>Back to the menu through the loading screen, as the game itself goes there.</summary>
    public void ReloadMenu()
    {
        Get<GlobalManager>("obj_global").sceneLoad = "menu";
        UnityEngine.SceneManagement.SceneManager.LoadScene("loading");
        Wait(2);
    }

    /// <summary>Opens level n from the menu with the button a player presses; earlier levels count as won.</summary>
    public void Play(int level)
    {
        if (level > Get<Menu>("obj_common").levelData.GetPlayerMaxLevel())
        {
            Save("player_info", "max_level", level);
            for (int w = 2; w <= (level - 1) / 15 + 1; w++) Save("world" + w, "world_unlock", true);
            ReloadMenu();
        }
        Run("click btn_lvl_" + level);
        Wait(2);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        try
        {
            Directory.Delete(folder, true);
        }
        catch (IOException)
        {
        }
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }
}
