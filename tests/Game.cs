// Test helper: a fresh game per test, started as a new process starts it, driven by the host's
// own commands; any exception a script throws fails the test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
