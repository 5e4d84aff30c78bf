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
        var words = Regex.Matches(command, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        if (words.Length == 0) return;
        else if (words[0] == "frames" && words.Length == 2 && int.TryParse(words[1], out int count)) Frames(count, realTime);
        else if (words[0] == "key" && words.Length == 2 && Enum.TryParse(words[1], out KeyCode key)) EngineLoop.HeldKeys.Add(key);
        else if (words[0] == "touch" && target != null) target.SendMessage("OnMouseDown");
        else if (words[0] == "click" && target != null && words.Length > 2) Click(target, words[2], words[3..]);
        else if (words[0] == "show") foreach (var gameObject in EngineLoop.Objects) Console.WriteLine(Describe(gameObject));
        else Console.WriteLine("unknown command, object or key: " + command);
    }

    // A UI button: the public method (set_NAME for a property) of one of the object's behaviours.
    static void Click(GameObject target, string methodName, string[] args)
    {
        foreach (var behaviour in target.GetComponents<MonoBehaviour>())
        {
            var method = behaviour.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName
                && m.GetParameters().Length >= args.Length && m.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue));
            if (method == null) continue;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Select((p, i) => i < args.Length
                    ? Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray());
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return;
        }
        Console.WriteLine("unknown method: " + target.name + "." + methodName);
    }

    static string Describe(GameObject gameObject)
    {
        var text = gameObject.GetComponent<Text>();
        var image = gameObject.GetComponent<Image>();
        var button = gameObject.GetComponent<Button>();
        var renderer = gameObject.GetComponent<UnityEngine.Renderer>();
        return gameObject.name
            + (text == null ? "" : " text=\"" + text.text + "\" color=" + text.color)
            + (image == null ? "" : " image=" + image.color + " sprite=" + image.sprite?.name)
            + (button == null ? "" : " interactable=" + button.interactable)
            + (renderer == null ? "" : " material=" + renderer.material)
            + " at " + gameObject.transform.position;
    }
}
