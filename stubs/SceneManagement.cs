// Stand-in for UnityEngine.SceneManagement. A scene holds no file here: loading one raises
// sceneLoaded, through which the host makes its objects, and they belong to it. Loads finish at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        public string name { get; }

        internal Scene(string name)
        {
            this.name = name;
        }

        public GameObject[] GetRootGameObjects()
        {
            return GameObject.live.Where(g => g.transform.parent == null && g.scene == this).ToArray();
        }
    }

    public class AsyncOperation
    {
        public bool isDone => true;
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> scenes = new List<Scene>();
        internal static readonly Scene kept = new Scene("DontDestroyOnLoad");
        internal static Scene loading;
        internal static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset()
        {
            scenes.Clear();
            active = null;
            sceneLoaded = null;
        }

        public static int sceneCount => scenes.Count;

        public static Scene GetSceneAt(int index) => scenes[index];

        /// <summary>
        /// An unknown name gives null in this stub. Unity returns an invalid Scene value instead.
        /// </summary>
        public static Scene GetSceneByName(string name) => scenes.LastOrDefault(s => s.name == name);

        /// <summary>Single destroys every object of the loaded scenes; those kept by DontDestroyOnLoad stay.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                scenes.ToList().ForEach(Unload);
            }
            Scene scene = new Scene(sceneName);
            scenes.Add(scene);
            active = mode == LoadSceneMode.Single ? scene : active;
            Scene outer = loading;
            loading = scene;
            sceneLoaded?.Invoke(scene, mode);
            loading = outer;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(sceneName, mode);
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Unload(GetSceneByName(sceneName));
            return new AsyncOperation();
        }

        private static void Unload(Scene scene)
        {
            scenes.Remove(scene);
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                Object.Destroy(root);
            }
        }
    }
}
