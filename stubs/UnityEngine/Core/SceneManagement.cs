// Stand-in for the Unity engine: UnityEngine.SceneManagement. Plain replacement, not Unity's code.
// There is one scene: every live root object, in the order they were made.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (var g in Engine.AllGameObjects()) if (g.m_Transform.m_Parent is null) roots.Add(g);
            return roots.ToArray();
        }
    }

    public static partial class SceneManager
    {
        public static Scene GetActiveScene() => default;
    }
}
