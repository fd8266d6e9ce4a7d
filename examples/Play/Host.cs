using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does Unity's part for the game's scripts. It builds the scene, runs frames of 1/60 s,
/// passes clicks, taps and the contacts of a thrown knife, and keeps PlayerPrefs in a file.
/// Commands, one a line: click OBJECT [METHOD], tap [knife|coin], wait SECONDS, show.
/// </summary>
public static class Host
{
    private const float FrameTime = 1f / 60f;
    private static string _PrefsFile;

    public static void Main(string[] args)
    {
        Console.Write(Launch(args.Length > 0 ? args[0] : "playerprefs.txt"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "")
            {
                continue;
            }
            try
            {
                Console.Write(Run(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
    }

    /// <summary>A fresh scene on the saved PlayerPrefs (none when prefsFile is null), after 0.1 s.</summary>
    public static string Launch(string prefsFile)
    {
        Engine.Reset();
        _PrefsFile = prefsFile;
        if (prefsFile != null && File.Exists(prefsFile))
        {
            PlayerPrefs.LoadFrom(prefsFile);
        }
        Scene.Build();
        return Run("wait 0.1") + Run("show");
    }

    /// <summary>Runs one command and returns what it printed, then what changed on screen.</summary>
    public static string Run(string line)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Console.WriteLine("> " + line);
            Dictionary<GameObject, string> before = Screen();
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "click":
                    Click(words[1], words.Length > 2 ? words[2] : "Click");
                    Frames(0.1f);
                    break;
                case "tap":
                    Tap(words.Length > 1 ? words[1] : "");
                    Frames(0.1f);
                    break;
                case "wait":
                    Frames(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("commands: click OBJECT [METHOD], tap [knife|coin], wait SECONDS, show");
                    break;
            }
            Dictionary<GameObject, string> after = Screen();
            foreach (KeyValuePair<GameObject, string> item in after.Where(a => before.ContainsKey(a.Key) && before[a.Key] != a.Value))
            {
                Console.WriteLine("  " + Path(item.Key) + item.Value);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        if (_PrefsFile != null)
        {
            PlayerPrefs.SaveTo(_PrefsFile);
        }
        return output.ToString();
    }

    private static void Frames(float seconds)
    {
        for (int i = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i > 0; i--)
        {
            Engine.Step(FrameTime);
        }
    }

    /// <summary>What a tap on the button does: NGUI calls the handler on an active object whose
    /// collider, if it has one, is enabled.</summary>
    private static void Click(string name, string method)
    {
        GameObject target = GameObject.Find(name);
        Collider collider = target == null ? null : target.GetComponent<Collider>();
        if (target == null || (collider != null && !collider.enabled))
        {
            Console.WriteLine(name + " can't be clicked");
            return;
        }
        target.SendMessage(method);
    }

    /// <summary>A tap on the game; a frame later the flying knife meets the current circle's rim,
    /// a knife stuck in it, or one of its apples and then the rim.</summary>
    private static void Tap(string what)
    {
        Input.Press();
        Engine.Step(FrameTime);
        Engine.Step(FrameTime);
        Knife knife = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Knife>())
            .FirstOrDefault(k => k != null && !k.GetComponent<Rigidbody>().isKinematic && k.GetComponent<Collider>().enabled);
        if (knife == null)
        {
            Console.WriteLine("no knife is flying");
            return;
        }
        Transform circle = ((Circle)Scene.Get(GamePlayCTl._instance, "_CircleCurrent")).transform;
        List<GameObject> parts = Enumerable.Range(0, circle.childCount).Select(i => circle.GetChild(i).gameObject).Where(o => o.activeSelf).ToList();
        GameObject stuck = parts.FirstOrDefault(o => o.tag == "Knife");
        GameObject apple = parts.FirstOrDefault(o => o.tag == "Coin" && o.GetComponent<Collider>().enabled);
        if (what == "knife" && stuck != null)
        {
            knife.gameObject.SendMessage("OnCollisionEnter", new Collision(stuck, stuck.transform.position));
            return;
        }
        if (what == "coin" && apple != null)
        {
            knife.gameObject.SendMessage("OnTriggerEnter", apple.GetComponent<Collider>());
        }
        else if (what != "")
        {
            Console.WriteLine("no " + (what == "coin" ? "apple" : what) + " on the circle: the knife goes on to the rim");
        }
        GameObject wall = parts.First(o => o.tag == "Wall");
        knife.gameObject.SendMessage("OnCollisionEnter", new Collision(wall, wall.transform.position));
    }

    /// <summary>Every open panel (an object named Pnl...) and the labels on it.</summary>
    private static void Show()
    {
        List<IGrouping<GameObject, UILabel>> panels = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<UILabel>())
            .Where(l => l != null).GroupBy(l => Panel(l.gameObject)).ToList();
        foreach (IGrouping<GameObject, UILabel> panel in panels)
        {
            Console.WriteLine((panel.Key == null ? "screen" : panel.Key.name) + ": " + string.Join(", ", panel.Select(l => Path(l.gameObject) + " \"" + l.text + "\"")));
        }
        foreach (GameObject open in Engine.Objects.Where(o => o.name.StartsWith("Pnl") && o.activeInHierarchy && !panels.Any(p => p.Key == o)))
        {
            Console.WriteLine(open.name + ": (no labels)");
        }
    }

    private static GameObject Panel(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (t.name.StartsWith("Pnl"))
            {
                return t.gameObject;
            }
        }
        return null;
    }

    /// <summary>What the report compares: label texts, sprite names of Spr... objects, how many
    /// items of a grid are shown and whether Pnl..., Btn..., Txt... and Spr... objects are.</summary>
    private static Dictionary<GameObject, string> Screen()
    {
        Dictionary<GameObject, string> screen = new Dictionary<GameObject, string>();
        foreach (GameObject go in Engine.Objects)
        {
            UILabel label = go.GetComponent<UILabel>();
            UISprite sprite = go.GetComponent<UISprite>();
            string state = new[] { "Pnl", "Btn", "Txt", "Spr" }.Any(go.name.StartsWith) ? (go.activeSelf ? " shown" : " hidden") : "";
            screen[go] = state + (label != null ? ": \"" + label.text + "\"" : "") + (sprite != null && go.name.StartsWith("Spr") ? ": " + sprite.spriteName : "")
                + (go.GetComponent<UIGrid>() != null ? ": " + Enumerable.Range(0, go.transform.childCount).Count(i => go.transform.GetChild(i).gameObject.activeSelf) + " shown" : "");
        }
        return screen;
    }

    private static string Path(GameObject go)
    {
        Transform parent = go.transform.parent;
        bool inButton = parent != null && new[] { "Btn", "Day", "Pack" }.Any(parent.name.StartsWith);
        return (inButton ? parent.name + "/" : "") + go.name;
    }
}
