// Stands in for UnityEngine.SceneManagement: scenes the host registers, loaded over a few frames.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int buildIndex)
        {
            this.buildIndex = buildIndex;
        }

        /// <summary>
        /// This Scene carries only buildIndex; Unity's Scene also has name, path and isLoaded.
        /// </summary>
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => EngineHost._active;
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(EngineHost.SceneName(sceneBuildIndex));

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (sceneName == null || !EngineHost._scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation { _scene = sceneName };
            EngineHost._loads.Add(op);
            return op;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string _scene;

        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}
