// Stand-in for the Unity engine: AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy. Plain
// replacement, not Unity's code. There is no Java VM here: calls do nothing and answer default.
using System;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        public string className { get; }
        public AndroidJavaObject(string className) { this.className = className; }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public partial class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;
        public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }
    }
}
