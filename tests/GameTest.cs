/*
 * Base for the game tests. The constructor points PlayerPrefs at a file in a new temporary folder,
 * clears the config and partner variables and captures Console output, and Dispose restores the
 * console and deletes the folder. Parallel runs are turned off because environment variables,
 * Console.Out and the game's static state are shared by the whole process.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a new run of the game, with its own PlayerPrefs file, and reads what the run logged.
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter log = new();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(folder, "prefs.txt"));
        Environment.SetEnvironmentVariable("REMOTE_CONFIG", null);
        Environment.SetEnvironmentVariable("KOCHAVA_PARTNERS", null);
        Console.SetOut(log);
    }

    protected string Write(string name, string text)
    {
        string path = Path.Combine(folder, name);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Regex.Escape keeps the brackets and parentheses in call strings literal; the count is of
    /// non-overlapping occurrences in everything logged so far.
    /// </summary>
    protected int Logged(string text) => Regex.Matches(log.ToString(), Regex.Escape(text)).Count;
    protected static void Frames(int count) => Host.Frames(count);
    protected static void Run(string command) => Host.Run(command);
    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;

    // A run whose consent was given before: the ads start and the level select opens.
    protected static void StartGame(Action beforeFirstFrame = null)
    {
        PlayerPrefs.SetInt("consent", 1);
        Host.Open("_preload");
        // The callback runs after the scene opens but before any frame, so a setting it makes is
        // seen on the first Update.
        beforeFirstFrame?.Invoke();
        Frames(2);
    }

    protected static void OpenFreeKick(string team = "Brazil", Action beforeFirstFrame = null)
    {
        PlayerPrefs.SetString("Team", team);
        StartGame(beforeFirstFrame);
        // Scene "1" is loaded only after two preload frames have let the ads start and the level
        // select open.
        SceneManager.LoadScene("1");
        Frames(2);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        // The recursive delete also removes the config and partner files that Write made.
        Directory.Delete(folder, true);
    }
}
