/*
 * Drives the game from a text script: Main reads the options, starts the scenes and loads "Home",
 * then reads standard input one command per line until a quit command, end of input or an engine
 * quit request. Each line is echoed and handed to Command, which sends it to Click, Key, or a
 * direct EngineHost call. An exception from any command is printed and the script carries on.
 * Click finds an enabled component by its type name and invokes a method by reflection. ShowUI and
 * ShowObject print plain-text snapshots of the scene.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the Unity player's part (scenes, input, clicks, frames) and reads commands,
/// one a line, from standard input.
/// Options: --data DIR (the data folder, default ./data), --touch (on-screen controls),
/// --seed N (random seed).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
        // The seed defaults to the tick count, so runs differ unless --seed is given.
        int seed = Environment.TickCount;
        for (int i = 0; i < args.Length; i++)
        {
            // args[++i] consumes the next argument as the value, so a value flag given last throws
            // before anything starts; unknown arguments are ignored.
            if (args[i] == "--data") data = Path.GetFullPath(args[++i]);
            else if (args[i] == "--touch") Scenes.Touch = true;
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
        }
        // All options are read before Scenes.Start, so Touch is already set when it runs.
        Scenes.Start(data, seed);
        EngineHost.LoadScene("Home");
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are skipped without being echoed, so scripts
            // can hold comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // The echo puts each command right above the output it produces.
            Console.WriteLine("> " + line);
            try
            {
                if (!Command(line)) break;
            }
            catch (Exception e)
            {
                // Methods invoked through reflection throw TargetInvocationException, so the inner
                // message is printed when there is one.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
        // Runs after the loop ends by any of its three routes.
        EngineHost.Shutdown();
        return 0;
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Command(string line)
    {
        // Empty entries are dropped, so "wait   2" works; a trimmed non-empty line always gives
        // p[0], but a missing argument throws IndexOutOfRangeException, which Main reports.
        string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (p[0])
        {
            case "wait":
                EngineHost.Run(Num(p[1]));
                break;
            case "click":
                // All words after the target become one argument joined by single spaces, so runs
                // of spaces inside the text collapse to one.
                Click(p[1], p.Length > 2 ? string.Join(" ", p.Skip(2)) : null);
                break;
            case "key":
                // A key without a time passes 0, which Key raises to its minimum hold.
                Key(p[1], p.Length > 2 ? Num(p[2]) : 0f);
                break;
            case "axis":
                // The axis name may contain spaces: the words between the command and the last
                // word form the name, and the last word is the value, e.g. "axis Mouse X 0.5" sets
                // "Mouse X" to 0.5.
                EngineHost.SetAxis(string.Join(" ", p.Skip(1).Take(p.Length - 2)), Num(p[p.Length - 1]));
                break;
            case "online":
                // Any word other than "on" turns it off.
                EngineHost.SetOnline(p[1] == "on");
                break;
            case "show":
                Console.Write(p.Length > 1 ? ShowObject(p[1]) : ShowUI());
                break;
            case "quit":
                return false;
            default:
                throw new ArgumentException("unknown command " + p[0]);
        }
        return true;
    }

    /// <summary>
    /// Calls a public method of the active component of that type, as a UI control would, then
    /// runs a frame; typing into an input field is `click InputField.set_text TEXT`.
    /// </summary>
    public static void Click(string target, string arg)
    {
        // Splits at the last dot, so "InputField.set_text" gives type "InputField" and method
        // "set_text"; a target without a dot makes Substring throw.
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
        // Only active objects and enabled behaviours count, the type is compared by its short name
        // without a namespace, and the first match in AllObjects order wins.
        Behaviour c = EngineHost.AllObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Behaviour>())
            .FirstOrDefault(b => b.enabled && b.GetType().Name == typeName);
        if (c == null) throw new ArgumentException("no active " + typeName);
        // The method must match by name and by arity, one parameter when an argument is given and
        // none otherwise; First throws when nothing matches.
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .First(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
        // The text is converted to the parameter's type with invariant culture, so "0.5" becomes a
        // float 0.5 whatever the system locale.
        object[] values = arg == null ? new object[0]
            : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        m.Invoke(c, values);
        // One frame runs after the call so its effects are visible to the next command.
        EngineHost.Frame();
    }

    /// <summary>Holds a key for the given time (at least a frame), then releases it.</summary>
    public static void Key(string key, float seconds)
    {
        // The name must match a KeyCode member exactly, e.g. "Space"; Enum.Parse throws otherwise.
        KeyCode code = (KeyCode)Enum.Parse(typeof(KeyCode), key);
        EngineHost.SetKey(code, true);
        EngineHost.Run(Math.Max(seconds, 0.02f));
        EngineHost.SetKey(code, false);
        // A frame runs after the release so the key-up is seen before the next command.
        EngineHost.Frame();
    }

    /// <summary>
    /// Lists each active object that has a RectTransform, skipping those whose Image is disabled,
    /// one per line: the name, then Text in quotes, InputField text in brackets, or the Slider
    /// value after " = ", in that order of preference.
    /// </summary>
    public static string ShowUI()
    {
        var w = new StringWriter();
        foreach (GameObject g in EngineHost.AllObjects())
        {
            if (!g.activeInHierarchy || g.GetComponent<RectTransform>() == null) continue;
            if (g.GetComponent<Image>() != null && !g.GetComponent<Image>().enabled) continue;
            string value = g.GetComponent<Text>() != null ? " \"" + g.GetComponent<Text>().text + "\""
                : g.GetComponent<InputField>() != null ? " [" + g.GetComponent<InputField>().text + "]"
                : g.GetComponent<Slider>() != null ? " = " + g.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture)
                : "";
            w.WriteLine(g.name + value);
        }
        return w.ToString();
    }

    public static string ShowObject(string name)
    {
        // When several objects share the name, the last one in AllObjects order is described.
        GameObject g = EngineHost.AllObjects().LastOrDefault(o => o.name == name);
        if (g == null) return "no object " + name + "\n";
        // The position is the world position, printed with up to two decimals.
        string s = string.Format(CultureInfo.InvariantCulture, "{0}: active {1}, position ({2:0.##}, {3:0.##}, {4:0.##})",
            g.name, g.activeInHierarchy, g.transform.position.x, g.transform.position.y, g.transform.position.z);
        foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>())
        {
            // Every MonoBehaviour is searched for each of these three field spellings, public or
            // private, and each field found adds its own ", health" entry.
            foreach (string f in new[] { "_hp", "_HP", "hP" })
            {
                FieldInfo fi = b.GetType().GetField(f, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi != null) s += string.Format(CultureInfo.InvariantCulture, ", health {0:0.##}", fi.GetValue(b));
            }
        }
        return s + "\n";
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same everywhere; bad text throws FormatException,
    /// which Main reports.
    /// </summary>
    static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
