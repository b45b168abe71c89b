// Stand-in for the Unity engine (UnityEngine.SceneManagement): one loaded scene holding the root
// GameObjects that the host creates.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal SceneData(string name) { this.name = name; }
    }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        /// <summary>
        /// With no scene data this gives an empty array, unlike Unity, which throws for an invalid
        /// scene.
        /// </summary>
        public GameObject[] GetRootGameObjects() => data == null ? new GameObject[0] : data.roots.ToArray();
    }

    public static class SceneManager
    {
        public static int sceneCount => StandIn.Loop.Scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(StandIn.Loop.Scenes[index]);
        public static Scene GetActiveScene() => new Scene(StandIn.Loop.ActiveScene);
    }
}
