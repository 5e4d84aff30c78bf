// The start: opens a scene of the build list (the first by default) and plays it, taking the
// player's commands from standard input, one a line, until the input ends or the game quits.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        Open(args.Length > 0 ? args[0] : BuildList.Scenes[0].name);
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null) Run(line, true);
    }

    public static void Open(string scene)
    {
        EngineLoop.Scenes = BuildList.Scenes;
        EngineLoop.Open(scene);
    }

    public static void Frames(int count, bool realTime = false)
    {
        for (int i = 0; i < count && !EngineLoop.QuitRequested; i++)
        {
            EngineLoop.Frame();
            if (realTime) Thread.Sleep(1000 / 60);
        }
    }

    public static void Run(string command, bool realTime = false)
    {
        var words = Regex.Matches(command, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        if (words.Length == 0) return;
        GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        switch (words[0])
        {
            case "frames" when words.Length == 2 && int.TryParse(words[1], out int count):
                Frames(count, realTime);
                return;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                EngineLoop.HeldKeys.Add(key);
                return;
            case "touch" when target != null:
                target.SendMessage("OnMouseDown");
                return;
            case "click" when target != null && words.Length > 2:
                Click(target, words[2], words.Skip(3).ToArray());
                return;
            case "show":
                foreach (var gameObject in EngineLoop.Objects) Console.WriteLine(Describe(gameObject));
                return;
        }
        Console.WriteLine("unknown command, object or key: " + command);
    }

    // A UI button: the public method (set_NAME for a property) of one of the object's behaviours.
    static void Click(GameObject target, string methodName, string[] args)
    {
        var method = target.GetComponents<MonoBehaviour>()
            .Select(b => (behaviour: b, method: b.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName
                && args.Length <= m.GetParameters().Length && m.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue))))
            .FirstOrDefault(c => c.method != null);
        if (method.method == null)
        {
            Console.WriteLine("unknown method: " + target.name + "." + methodName);
            return;
        }
        var parameters = method.method.GetParameters();
        object[] values = parameters.Select((p, i) => i < args.Length
            ? Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
        try
        {
            method.method.Invoke(method.behaviour, values);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    static string Describe(GameObject gameObject)
    {
        string line = gameObject.name;
        var text = gameObject.GetComponent<Text>();
        var image = gameObject.GetComponent<Image>();
        var button = gameObject.GetComponent<Button>();
        var renderer = gameObject.GetComponent<UnityEngine.Renderer>();
        if (text != null) line += " text=\"" + text.text + "\" color=" + text.color;
        if (image != null) line += " image=" + image.color + " sprite=" + (image.sprite == null ? "none" : image.sprite.name);
        if (button != null) line += " interactable=" + button.interactable;
        if (renderer != null) line += " material=" + (renderer.material == null ? "none" : renderer.material.ToString());
        return line + " at " + gameObject.transform.position;
    }
}
