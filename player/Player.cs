/*
 * Runs the game outside the editor. It reads options into the stubs' settings, builds and
 * activates the scene, then runs one command per line of input until input ends or the application
 * asks to quit, and saves prefs at the end. Each command passes through Report, which prints new
 * M_Response log lines and the screen stack when it changed. Execute handles the fixed words and
 * sends any other word to Call, which finds a public method by reflection and invokes it on a live
 * instance. Most commands end with one Frame step, so changes made during Update show up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using GooglePlayGames;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;

// The start: does the Unity player's part for the game's scripts. It builds the scene, runs its
// frames and takes taps, keys, collisions, notifications and waits as lines on standard input.
public class Player
{
    public const float Frame = 0.02f;
    readonly TextWriter output;

    public static void Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            // Every option except --skip-videos needs a value after it. An unknown option, or one
            // missing its value, prints the usage and exits before anything runs.
            if (args[i] == "--account" && i + 1 < args.Length) PlayGamesPlatform.DeviceAccount = args[++i];
            else if (args[i] == "--remote" && i + 1 < args.Length) HeyzapAds.RemoteDataFile = args[++i];
            else if (args[i] == "--skip-videos") HZIncentivizedAd.ViewerSkips = true;
            else if (args[i] == "--prefs" && i + 1 < args.Length) PlayerPrefs.Load(args[++i]);
            else
            {
                Console.WriteLine("usage: player [--account NAME] [--remote FILE] [--skip-videos] [--prefs FILE]");
                return;
            }
        }
        var player = new Player(Console.Out);
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null) player.Run(line);
        // As Unity writes them when the application quits.
        PlayerPrefs.Save();
    }

    // Builds and activates the scene and runs its first frame.
    public Player(TextWriter output)
    {
        // Must be set before Report, which writes to output.
        this.output = output;
        Report(() =>
        {
            GameScene.Build().SetActive(true);
            Host.Step(Frame);
        });
    }

    public void Run(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # are skipped without being echoed.
        if (line.Length == 0 || line.StartsWith("#")) return;
        output.WriteLine("> " + line);
        Report(() => Execute(line));
    }

    // Runs an action, then prints the log lines it added and the screen stack when it changed.
    void Report(Action action)
    {
        // New log lines are found by comparing before and after. The log grows at its front, so
        // whatever now sits in front of the old text is new. For example, old "a\n" and new
        // "c\nb\na\n" leave "c\nb\n", which is reversed to print b, then c, oldest first. If
        // M_Response.I became a different instance, the whole text counts as new. If the old text
        // is no longer the tail, nothing is printed. Errors are printed with "? ", unwrapped from
        // the reflection wrapper so the method's own message shows.
        string stack = Stack(), log = M_Response.I?.responseString ?? "";
        object responder = M_Response.I;
        try
        {
            action();
        }
        catch (Exception e)
        {
            output.WriteLine("? " + ((e as TargetInvocationException)?.InnerException ?? e).Message);
        }
        string now = M_Response.I.responseString ?? "";
        if (responder != (object)M_Response.I) log = "";
        if (now.EndsWith(log))
            foreach (string l in now.Substring(0, now.Length - log.Length).Split('\n', StringSplitOptions.RemoveEmptyEntries).Reverse())
                output.WriteLine("log: " + l);
        if (Stack() != stack) output.WriteLine("screens " + Stack());
    }

    void Execute(string line)
    {
        // The first word is the command, and everything after the first space is its argument.
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                // "wait 0.5" gives Round(0.5 / 0.02) = 25 frames. The loop stops early if a quit
                // is requested. It returns without the extra frame that other commands add.
                for (int n = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Frame); n > 0 && !Application.QuitRequested; n--)
                    Host.Step(Frame);
                return;
            case "key":
                Host.ReleaseKey(Enum.Parse<KeyCode>(rest));
                break;
            case "toggle":
                // Flipping isOn fires the toggle's onValueChanged listeners, like a tap would.
                Find(rest).GetComponent<Toggle>().isOn ^= true;
                break;
            case "collide":
                string[] pair = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // "collide A B" sends A an OnCollisionEnter2D message whose collision is built
                // from object B.
                Find(pair[0]).SendMessage("OnCollisionEnter2D", new Collision2D(Find(pair[1])));
                break;
            case "push":
            case "open":
                // The argument is a JSON object of notification fields; "open" delivers it as
                // opened.
                OneSignal.Deliver(JsonSerializer.Deserialize<Dictionary<string, object>>(rest), words[0] == "open");
                break;
            case "show":
                // show only prints, and returns without stepping a frame, so it leaves the game
                // unchanged.
                if (rest.Length == 0) Show();
                else Show(Find(rest), "  ");
                return;
            default:
                Call(words[0], rest);
                break;
        }
        Host.Step(Frame);
    }

    // `Type.Method args` or `Type[n].Method args`: a tap on a button wired to that method.
    void Call(string target, string rest)
    {
        // "M_Menu.ChooseScene" targets the first live M_Menu, and "Box[2].Method" the third live
        // Box. The type name is looked up in the game's assembly without a namespace.
        Match m = Regex.Match(target, @"^(\w+)(?:\[(\d+)\])?\.(\w+)$");
        Type type = m.Success ? typeof(M_Menu).Assembly.GetType(m.Groups[1].Value) : null;
        if (type == null) throw new ArgumentException("cannot read '" + target + "': expected Type.Method, Type[n].Method or a line form");
        string[] args = rest.Length == 0 ? new string[0] : rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The first overload with that name whose parameters fit the argument count wins, which is
        // the order GetMethods returns.
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(x => x.Name == m.Groups[3].Value)
            .FirstOrDefault(x => Fits(x.GetParameters(), args))
            ?? throw new ArgumentException("no public method " + target + " taking " + args.Length + " argument(s)");
        ParameterInfo[] ps = method.GetParameters();
        // With a single string parameter, "M_Response.Print hello world" passes "hello world" as
        // one argument.
        if (TakesText(ps) && args.Length > 1) args = new[] { rest };
        object instance = null;
        if (!method.IsStatic)
        {
            int n = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
            // The index counts live MonoBehaviours of that type, in the order FindObjectsOfType
            // returns them.
            instance = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(type.IsInstanceOfType).ElementAtOrDefault(n)
                ?? throw new ArgumentException("no live " + type.Name + "[" + n + "]");
            // A locked button takes no tap.
            Button locked = type.GetFields().Select(f => f.GetValue(instance)).OfType<Button>().FirstOrDefault(b => !b.interactable);
            if (locked != null) throw new ArgumentException(locked.name + " is not interactable");
        }
        // Trailing arguments not given take the parameter's default value.
        object result = method.Invoke(instance, ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray());
        if (method.ReturnType != typeof(void))
            output.WriteLine("=> " + (result == null ? "null" : result is UnityEngine.Object o ? o.GetType().Name + " " + o.name
                : result is string || result.GetType().IsPrimitive ? result : JsonUtility.ToJson(result)));
    }

    // A single text parameter takes the whole rest of the line.
    static bool TakesText(ParameterInfo[] ps) => ps.Length == 1 && ps[0].ParameterType == typeof(string);

    static bool Fits(ParameterInfo[] ps, string[] args)
    {
        // && binds tighter than ||: one string parameter accepts many words, and otherwise the
        // count must lie between the required and the total parameters.
        return TakesText(ps) && args.Length > 1 || args.Length <= ps.Length && args.Length >= ps.Count(p => !p.IsOptional);
    }

    static object Convert(string arg, Type type)
    {
        if (type == typeof(string)) return arg;
        if (type.IsEnum) return Enum.Parse(type, arg);
        if (type == typeof(GameObject)) return Find(arg);
        // For a component parameter, the first component on the named object that has that type is
        // passed.
        if (typeof(Component).IsAssignableFrom(type)) return Find(arg).GetComponents<Component>().First(type.IsInstanceOfType);
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    public static string Stack()
    {
        // A level of -1 is empty and left out, so levels 2, -1, -1, -1, -1 print as "(2)".
        int[] levels = { M_Menu.SelectedSN00, M_Menu.SelectedSN01, M_Menu.SelectedSN02, M_Menu.SelectedSN03, M_Menu.SelectedSN04 };
        return "(" + string.Join(",", levels.Where(n => n != -1)) + ")";
    }

    static IEnumerable<GameObject> Tree(GameObject g)
    {
        // Depth-first, each object before its children, so Find and Show follow tree order.
        return new[] { g }.Concat(Enumerable.Range(0, g.transform.childCount).SelectMany(i => Tree(g.transform.GetChild(i).gameObject)));
    }

    // The object of that name, an active one first.
    public static GameObject Find(string name)
    {
        // OrderBy puts active objects first, false sorting before true, and keeps tree order among
        // equals. Roots are copied to a list before the search.
        return Host.Roots.ToList().SelectMany(Tree).Where(g => g.name == name).OrderBy(g => !g.activeInHierarchy).FirstOrDefault()
            ?? throw new ArgumentException("no object named " + name);
    }

    void Show()
    {
        output.WriteLine("screens " + Stack());
        foreach (GameObject g in Host.Roots.ToList().SelectMany(Tree).Where(g => g.activeInHierarchy))
        {
            // Text is taken from Text, then TextMesh, then InputField, whichever is found first.
            // Line breaks print as " | ".
            string text = g.GetComponent<Text>()?.text ?? g.GetComponent<TextMesh>()?.text ?? g.GetComponent<InputField>()?.text;
            if (text != null) output.WriteLine("  " + g.name + ": " + text.Trim().Replace("\n", " | "));
            Button button = g.GetComponent<Button>();
            if (button != null) output.WriteLine("  [" + g.name + "] " + (button.interactable ? "interactable" : "not interactable"));
        }
        foreach (string label in GUI.Labels) output.WriteLine("  GUI: " + label);
        foreach (AudioSource sound in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            output.WriteLine("  sound: " + sound.name + " pitch=" + Format(sound.pitch));
    }

    // `show NAME`: the object and every object under it, each with its engine components' values.
    void Show(GameObject g, string indent)
    {
        output.WriteLine(indent + g.name + (g.activeSelf ? " (active)" : " (inactive)"));
        // Only components from UnityEngine namespaces are listed, so the game's own scripts are
        // skipped.
        foreach (Component c in g.GetComponents<Component>().Where(c => c.GetType().Namespace?.StartsWith("UnityEngine") == true))
            output.WriteLine(indent + "  " + c.GetType().Name + string.Concat(Values(c).Select(v => " " + v)));
        for (int i = 0; i < g.transform.childCount; i++) Show(g.transform.GetChild(i).gameObject, indent + "  ");
    }

    // A component's public fields and settable properties, from the base type down, as field=value.
    static IEnumerable<string> Values(Component c)
    {
        var types = new List<Type>();
        // The type chain runs from the actual type up to, but not including, Component, each type
        // inserted at the front. For Image that lists Behaviour's members first and Image's last.
        for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) types.Insert(0, t);
        const BindingFlags own = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        // Only writable properties are read, and values that Format turns to null are dropped.
        return types.SelectMany(t => t.GetFields(own).Select(f => (f.Name, text: Format(f.GetValue(c))))
                .Concat(t.GetProperties(own).Where(p => p.CanWrite).Select(p => (p.Name, text: Format(p.GetValue(c))))))
            .Where(v => v.text != null).Select(v => v.Name + "=" + v.text);
    }

    // A material by its colour, another engine object by its name; a value of any other kind is left out.
    static string Format(object value) => value switch
    {
        null => "null",
        Material m => m.color.ToString(),
        UnityEngine.Object o => o ? o.name : "null",
        Array a => "[" + string.Join(", ", a.Cast<object>().Select(Format)) + "]",
        float f => f.ToString(CultureInfo.InvariantCulture),
        string text => text.Trim().Replace("\n", " | "),
        bool or Vector2 or Vector3 or Color => value.ToString(),
        _ => null,
    };
}
