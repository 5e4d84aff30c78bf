// Stand-in for the Unity player loop: the part of the engine that the host (example/) drives.
// It keeps the scene's objects, plays one frame at a time and loads scenes from the host's builders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class EngineLoop
{
    internal static readonly List<GameObject> objects = new(), destroyQueue = new();
    internal static readonly List<Coroutine> coroutines = new();
    static List<Action> posted = new();
    static string pendingScene;
    internal static double time;
    internal static int frameCount;

    /// <summary>The build list: each scene's name and the host's builder that makes its objects.</summary>
    public static (string name, Action build)[] Scenes = { };
    public static readonly HashSet<KeyCode> HeldKeys = new();
    public static bool QuitRequested { get; internal set; }
    public static IEnumerable<GameObject> Objects => objects.Where(o => o.activeInHierarchy);

    /// <summary>Queues work for the next frame, as the native side's messages arrive.</summary>
    public static void Post(Action action) => posted.Add(action);

    internal static void Load(string sceneName) => pendingScene = sceneName;

    /// <summary>A new run: every object goes, time starts again and the scene is built.</summary>
    public static void Open(string sceneName)
    {
        objects.Where(o => o.transform.parent == null).ToList().ForEach(DestroyNow);
        coroutines.Clear();
        destroyQueue.Clear();
        posted.Clear();
        HeldKeys.Clear();
        pendingScene = null;
        QuitRequested = false;
        time = 0;
        Time.timeScale = 1;
        Build(sceneName);
    }

    static void Build(string sceneName)
    {
        var scene = Scenes.FirstOrDefault(s => s.name == sceneName);
        if (scene.build == null) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it is not in the build list");
        else scene.build();
    }

    /// <summary>Start and Update, then coroutines, then the messages queued before this frame, Destroy and a pending scene load.</summary>
    public static void Frame()
    {
        frameCount++;
        var messages = posted;
        posted = new();
        var behaviours = Objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b.awake).ToList();
        foreach (var behaviour in behaviours.Where(b => !b.started))
        {
            behaviour.started = true;
            if (behaviour.Call("Start") is System.Collections.IEnumerator routine) behaviour.StartCoroutine(routine);
        }
        foreach (var behaviour in behaviours.Where(b => !b.destroyed && b.gameObject.activeInHierarchy)) behaviour.Call("Update");
        RunCoroutines(c => c.frame < frameCount && (c.routine.Current == null || c.routine.Current is WaitForSeconds && time >= c.until - 1e-9));
        RunCoroutines(c => c.routine.Current is WaitForEndOfFrame);
        messages.ForEach(message => message());
        destroyQueue.ToList().ForEach(DestroyNow);
        destroyQueue.Clear();
        if (pendingScene != null)
        {
            objects.Where(o => o.transform.parent == null && !o.kept).ToList().ForEach(DestroyNow);
            string sceneName = pendingScene;
            pendingScene = null;
            Build(sceneName);
        }
        time += Time.timeScale / 60.0;
        HeldKeys.Clear();
    }

    // Coroutines of inactive or destroyed objects stop.
    static void RunCoroutines(Func<Coroutine, bool> due)
    {
        foreach (var c in coroutines.ToList())
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || due(c) && !c.Step()) coroutines.Remove(c);
    }

    static void DestroyNow(GameObject gameObject)
    {
        if (gameObject.destroyed) return;
        if (gameObject.activeInHierarchy) gameObject.Notify(false);
        gameObject.transform.SetParent(null);
        MarkDestroyed(gameObject);
    }

    static void MarkDestroyed(GameObject gameObject)
    {
        gameObject.destroyed = true;
        gameObject.components.ForEach(c => c.destroyed = true);
        objects.Remove(gameObject);
        gameObject.transform.children.ForEach(c => MarkDestroyed(c.gameObject));
    }
}
