// The host's console: it loads the first scene, then reads one command a line from standard input
// and plays the engine's part (frames, input, contacts) until quit or the end of input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>Full-screen input blockers of the scenes: no click reaches a button while one is up.</summary>
    static readonly string[] Blockers = { "Lock", "obj_all_lock" };

    /// <summary>
    /// The loop ends when a quit is requested, when input runs out (ReadLine returns null) or when
    /// Run returns false. QuitRequested is tested before each read, so a quit raised by a command
    /// stops the loop without taking another line.
    /// </summary>
    public static void Main()
    {
        // AppContext.BaseDirectory ends in a separator; trimming it keeps Boot's dataPath +
        // "/Data" from holding a doubled slash.
        Boot(AppContext.BaseDirectory.TrimEnd('/', '\\'));
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Run(line))
        {
        }
    }

    /// <summary>Application.dataPath holds StreamingAssets/ and the saves (Data/).</summary>
    public static void Boot(string dataPath)
    {
        // Setup registers the builders, "loading" among them, before Engine.Start is asked for
        // that scene. Both paths are set before the start, so scripts that run during it can
        // already read them.
        Scenes.Setup();
        Application.dataPath = dataPath;
        Application.persistentDataPath = dataPath + "/Data";
        Engine.Start("loading");
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Run(string line)
    {
        // Empty entries are dropped, so repeated spaces never make empty words; "call obj Method a
        // b" passes "a b" as its argument.
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped and keep the loop going.
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        // Any failure is printed and the loop goes on: a missing word (index out of range), a bad
        // number or key name, or an object that isn't found. Only "quit" ends the loop.
        try
        {
            switch (w[0])
            {
                case "quit": return false;
                case "click": Click(w[1]); break;
                case "call": Call(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
                case "wait": Wait(Number(w[1])); break;
                case "key":
                    // The key is in Engine.Keys for exactly one Engine.Frame and is cleared right
                    // after, so each key command is a single press.
                    Engine.Keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                    Engine.Frame();
                    Engine.Keys.Clear();
                    break;
                case "mouse": Input.mousePosition = new Vector3(Number(w[1]), Number(w[2])); break;
                // The three contact commands differ only in the message name passed to
                // Engine.Contact with the two named objects.
                case "touch": Engine.Contact(Find(w[1]), Find(w[2]), "OnTriggerEnter2D"); break;
                case "leave": Engine.Contact(Find(w[1]), Find(w[2]), "OnTriggerExit2D"); break;
                case "hit": Engine.Contact(Find(w[1]), Find(w[2]), "OnCollisionEnter2D"); break;
                // Without a Rigidbody2D, GetComponent returns null and the assignment throws,
                // which is reported like any other failure.
                case "velocity": Find(w[1]).GetComponent<Rigidbody2D>().velocity = new Vector2(Number(w[2]), Number(w[3])); break;
                case "move": Find(w[1]).transform.position = new Vector3(Number(w[2]), Number(w[3])); break;
                // Any word other than "on" turns pause off.
                case "pause": Engine.Pause(w[1] == "on"); break;
                // With no name, Look walks every root and also prints the GUI labels.
                case "look": Look(w.Length > 1 ? Find(w[1]) : null); break;
                default: Console.WriteLine("[host] unknown command: " + line); break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("[host] can't run: " + line + " (" + e.Message + ")");
        }
        return true;
    }

    static float Number(string s)
    {
        // The invariant culture makes "0.5" parse as a half whatever the machine's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        // GameObject.Find sees only active objects, so commands can't reach hidden ones.
        if (go == null) throw new ArgumentException("no active object " + name);
        return go;
    }

    /// <summary>Frames of the fixed step.</summary>
    public static void Wait(float seconds)
    {
        // The frame count is seconds over the step, rounded. With a 0.02 step, "wait 0.5" runs 25
        // frames. A zero or negative count runs none, and a quit stops the loop early.
        for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !Engine.QuitRequested; i--) Engine.Frame();
    }

    static void Click(string name)
    {
        // The target is found first, so a wrong name is reported as missing even while input is
        // locked.
        GameObject go = Find(name);
        // A blocker counts only while it is active, since GameObject.Find skips inactive objects.
        if (Blockers.Any(b => GameObject.Find(b) != null))
        {
            Console.WriteLine("[host] input locked");
            return;
        }
        Toggle toggle = go.GetComponent<Toggle>();
        Button button = go.GetComponent<Button>();
        // A toggle wins over a button on the same object, and Engine.Guard wraps only the button's
        // handlers.
        if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
        else if (button != null && button.interactable) Engine.Guard(button.onClick.Invoke);
        else
        {
            Console.WriteLine("[host] " + name + " can't be pressed");
            return;
        }
        // After a successful press, the wires whose source is "name:" run in Wired's order;
        // btn_side sends PlayerSideDown with "1" and then PlayerSideUp. If a target is inactive,
        // Find throws and the remaining wires are skipped.
        foreach (string[] wire in Wires().Where(x => x[0] == name + ":"))
            Find(wire[1]).SendMessage(wire[2], wire.Length > 3 ? wire[3] : null);
    }

    static string[][] Wires()
    {
        // Each wire line splits on single spaces into the source (with its colon), the object, the
        // method and an optional argument.
        return Scenes.Wired.Select(l => l.Split(' ')).ToArray();
    }

    /// <summary>A method the scenes wire to the object; anything else is refused.</summary>
    static void Call(string name, string method, string arg)
    {
        GameObject go = Find(name);
        // The offers are every method wired to this object from any source, "-" lines included, so
        // call reaches methods that no click does.
        string[] offers = Wires().Where(x => x[1] == name).Select(x => x[2]).Distinct().ToArray();
        if (offers.Contains(method)) go.SendMessage(method, arg);
        else Console.WriteLine("[host] " + name + " has no wired " + method + "; it offers: " + (offers.Length > 0 ? string.Join(", ", offers) : "nothing"));
    }

    /// <summary>Each active object under the one named (or the whole scene) with what it shows.</summary>
    static void Look(GameObject top)
    {
        // Given an object, only its subtree is printed; otherwise every parentless transform is a
        // root.
        foreach (GameObject root in top != null ? new[] { top } : SceneRoots()) Print(root.transform, 0);
        if (top == null && GUI.Labels.Any(l => l != string.Empty))
            Console.WriteLine("gui: " + string.Join(" | ", GUI.Labels.Where(l => l != string.Empty)));
    }

    static GameObject[] SceneRoots()
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.parent == null).Select(t => t.gameObject).ToArray();
    }

    static void Print(Transform t, int depth)
    {
        GameObject go = t.gameObject;
        // The walk stops at an inactive object, so none of its children are printed.
        if (!go.activeInHierarchy) return;
        string s = new string(' ', depth * 2) + go.name;
        Text text = go.GetComponent<Text>();
        Button button = go.GetComponent<Button>();
        Toggle toggle = go.GetComponent<Toggle>();
        Image image = go.GetComponent<Image>();
        AudioSource audio = go.GetComponent<AudioSource>();
        if (text != null) s += " \"" + text.text + "\"";
        if (button != null && !button.interactable) s += " [disabled]";
        if (toggle != null) s += toggle.isOn ? " [on]" : " [off]";
        // A fill is shown only when it isn't full, with two decimals: 0.5 prints as "[fill 0.50]".
        // Any colour other than white adds "[dim]".
        if (image != null && image.fillAmount != 1f) s += " [fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + "]";
        if (image != null && image.color != Color.white) s += " [dim]";
        if (audio != null) s += (audio.isPlaying ? " [playing]" : "") + (audio.mute ? " [muted]" : "");
        Console.WriteLine(s);
        // Children follow their parent, indented two more spaces per level.
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
    }
}
