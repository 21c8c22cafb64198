// Stands in for the Unity engine's scene management, which can't be had here. There are no scene
// files: the host's part registers each scene by name with the code that builds it.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        internal static Scene activeScene;
        internal static string pendingScene;

        public static void RegisterScene(string sceneName, System.Action build) {
            scenes[sceneName] = build;
        }

        public static Scene GetActiveScene() {
            return activeScene;
        }

        /// <summary>
        /// Takes effect at the end of the frame: the current scene's objects are destroyed and
        /// the named scene is built, then awoken.
        /// </summary>
        public static void LoadScene(string sceneName) {
            pendingScene = sceneName;
        }
    }
}
