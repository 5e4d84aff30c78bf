using System.Collections.Generic;
using UnityEngine.SceneManagement;

public static class Scenes
{
    // The parameters handed to the scene that was loaded last.
    public static Dictionary<string, string> Parameters { get; private set; }

    public static void Load(string sceneName, Dictionary<string, string> parameters)
    {
        Parameters = parameters;
        SceneManager.LoadScene(sceneName);
    }
}
