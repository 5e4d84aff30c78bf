// Stand-in for the Unity engine's value types, time, input, logging, preferences, resources, assets
// and Android bridge: only the members that the game calls, behaving as the game expects of Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine;

public record struct Vector2(float x, float y);

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 one => new(1, 1, 1);
    public Vector3 normalized => this * (1 / MathF.Max(MathF.Sqrt(x * x + y * y + z * z), 1e-5f));
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public record struct Rect(float x, float y, float width, float height);

public record struct Color(float r, float g, float b, float a = 1)
{
    /// <summary>
    /// Gives #RRGGBBAA hex, which is the form the tests compare colors in; Unity's Color.ToString
    /// gives RGBA(...) with decimal components instead.
    /// </summary>
    public override string ToString() => "#" + string.Concat(new[] { r, g, b, a }.Select(c => ((int)MathF.Round(c * 255)).ToString("X2")));
}

public static class ColorUtility
{
    /// <summary>Reads #RRGGBB and #RRGGBBAA.</summary>
    public static bool TryParseHtmlString(string htmlString, out Color color)
    {
        color = new Color();
        // Only #RRGGBB and #RRGGBBAA parse here, while Unity also reads #RGB, #RGBA and color
        // names such as red.
        if (htmlString?.Length is not (7 or 9) || htmlString[0] != '#'
            || !uint.TryParse(htmlString.AsSpan(1), NumberStyles.HexNumber, null, out uint v)) return false;
        if (htmlString.Length == 7) v = v << 8 | 0xFF;
        color = new Color((v >> 24) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
        return true;
    }
}

public static class Time
{
    public static float time => (float)EngineLoop.time;
    public static float timeScale = 1;
}

public static class Random
{
    /// <summary>
    /// NextSingle stays below 1, so maxInclusive is never returned, unlike Unity, whose float Range
    /// can return its maximum.
    /// </summary>
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + System.Random.Shared.NextSingle() * (maxInclusive - minInclusive);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
    public static void LogException(Exception exception) => Console.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
}

public enum KeyCode { Escape }

public static class Input
{
    public static bool GetKey(KeyCode key) => EngineLoop.HeldKeys.Contains(key);
}

public static class Application
{
    public static void LoadLevel(int index) => EngineLoop.Load(EngineLoop.Scenes[index].name);
    public static void Quit() => EngineLoop.QuitRequested = true;
}

/// <summary>Kept as key=value lines in the file named by PLAYERPREFS (PlayerPrefs.txt by default).</summary>
public static class PlayerPrefs
{
    static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";

    static Dictionary<string, string> Read() => !File.Exists(FilePath) ? new()
        : File.ReadAllLines(FilePath).Where(l => l.Contains('=')).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);

    public static string GetString(string key, string defaultValue = "") => Read().GetValueOrDefault(key, defaultValue);

    public static void SetString(string key, string value)
    {
        var prefs = Read();
        prefs[key] = value;
        File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key), out int value) ? value : defaultValue;
    public static void SetInt(string key, int value) => SetString(key, value.ToString());
}

/// <summary>Loads from the Resources folder shipped beside the program: a .png as a Sprite, a .mat as a Material.</summary>
public static class Resources
{
    public static T Load<T>(string path) where T : Object
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
        Object asset = null;
        if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
        {
            byte[] png = File.ReadAllBytes(file + ".png");
            int width = png[18] << 8 | png[19], height = png[22] << 8 | png[23];
            // Only the width and height are read from the PNG header, so every pixel of the
            // texture keeps its default value; Unity decodes the image itself.
            asset = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        }
        else if (typeof(T) == typeof(Material) && File.Exists(file + ".mat")) asset = new Material();
        if (asset != null) asset.name = Path.GetFileName(path);
        return (T)asset;
    }
}

public class Texture2D : Object
{
    readonly int width;
    Color[] pixels;

    public Texture2D(int width, int height)
    {
        this.width = width;
        pixels = new Color[width * height];
    }

    public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) =>
        Enumerable.Range(y, blockHeight).SelectMany(row => pixels.Skip(row * width + x).Take(blockWidth)).ToArray();

    public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
    /// <summary>
    /// Does nothing here, whereas Unity uploads the changed pixels to the GPU.
    /// </summary>
    public void Apply() { }
    public override string ToString() => "Texture2D " + width + "x" + pixels.Length / width;
}

public class Sprite : Object
{
    public Texture2D texture { get; private init; }
    public Rect rect { get; private init; }
    public Rect textureRect => rect;

    /// <summary>
    /// The pivot argument is ignored, while Unity keeps it on the sprite.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { texture = texture, rect = rect };
}

public class Material : Object
{
    readonly Dictionary<string, Texture2D> textures = new();
    public void SetTexture(string name, Texture2D value) => textures[name] = value;
    public override string ToString() => name + string.Concat(textures.Select(t => " " + t.Key + "=" + t.Value));
}

public class Renderer : Component
{
    public Material material;
}

public class Animator : Component
{
    string state;
    public void Play(string stateName) => state = stateName;
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new(state);
}

public record struct AnimatorStateInfo(string state)
{
    public bool IsName(string name) => name == state;
}

public class AndroidJavaObject
{
}

/// <summary>Reaches the stand-ins of the Java classes (stubs/Java.cs); an unknown class throws, as a missing Java class does.</summary>
public class AndroidJavaClass(string className) : AndroidJavaObject
{
    readonly Type javaClass = typeof(AndroidJavaClass).Assembly.GetType(className) ?? throw new Exception("java.lang.ClassNotFoundException: " + className);

    public T GetStatic<T>(string fieldName) => (T)javaClass.GetField(fieldName).GetValue(null);
    public void CallStatic(string methodName, params object[] args) => javaClass.GetMethod(methodName).Invoke(null, args);
}
