// Stand-in for Unity's UnityEngine.SceneManagement (Scene, LoadSceneMode, SceneManager).
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode { Single }

public partial struct Scene
{
    public int buildIndex { get; internal set; }
}

public static partial class SceneManager
{
    static int current;
    public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
    public static Scene GetActiveScene() => new Scene { buildIndex = current };
    internal static void ResetScene() { current = 0; sceneLoaded = null; }

    /// <summary>
    /// Loading finishes within this call, sceneLoaded included, whereas Unity completes LoadScene
    /// on the next frame.
    /// </summary>
    public static void LoadScene(int sceneBuildIndex)
    {
        foreach (var g in Engine.all.ToArray()) if (g._tr._parent == null && !g._keep) Engine.Kill(g);
        current = sceneBuildIndex;
        Console.WriteLine("Scene loaded: " + sceneBuildIndex);
        foreach (var h in sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>())
        {
            try { ((UnityAction<Scene, LoadSceneMode>)h)(GetActiveScene(), LoadSceneMode.Single); }
            catch (Exception e) { Engine.Report(h.Target?.GetType().Name ?? "SceneManager", h.Method.Name, e); }
        }
    }
}
