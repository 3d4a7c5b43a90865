// Stand-in for the Unity engine: ScriptableObject. Plain replacement, not Unity's code.
using System;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Call(so, Engine.FindMethod(type, "Awake", 0));
            Engine.Call(so, Engine.FindMethod(type, "OnEnable", 0));
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
