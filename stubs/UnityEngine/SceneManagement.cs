// Stand-in for the Unity engine: UnityEngine.SceneManagement. LoadScene takes effect at the end of
// the frame (Engine.Frame).
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        internal Scene(string sName)
        {
            name = sName;
        }

        public string name { get; private set; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sName)
        {
            Engine.m_sPendingScene = sName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.m_sScene);
        }

        internal static void OnLoaded(Scene scene)
        {
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }

        internal static void ClearHandlers()
        {
            sceneLoaded = null;
        }
    }
}
