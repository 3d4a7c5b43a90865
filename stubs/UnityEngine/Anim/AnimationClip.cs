// Stand-in for the Unity engine: AnimationClip (an asset of curves and events) and AnimationEvent. Plain replacement, not Unity's code.
// The curves are kept only for the clip's length; nothing is posed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public sealed partial class AnimationClip : Object
    {
        [SerializeField] float m_Length;
        [SerializeField] float m_FrameRate = 60f;
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] bool m_Legacy;
        [SerializeField] AnimationEvent[] m_Events = new AnimationEvent[0];
        [NonSerialized] List<(string path, Type type, string property, AnimationCurve curve)> m_Curves;

        public AnimationClip() { }

        public float length => m_Length;
        public float frameRate { get => m_FrameRate; set => m_FrameRate = value; }
        public WrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }
        public bool legacy { get => m_Legacy; set => m_Legacy = value; }

        public AnimationEvent[] events
        {
            get => (AnimationEvent[])m_Events.Clone();
            set
            {
                var list = new List<AnimationEvent>(value ?? new AnimationEvent[0]);
                list.Sort((a, b) => a.time.CompareTo(b.time));
                m_Events = list.ToArray();
            }
        }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_Curves ??= new List<(string, Type, string, AnimationCurve)>();
            m_Curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
            if (curve != null) m_Curves.Add((relativePath, type, propertyName, curve));
            m_Length = 0f;
            foreach (var c in m_Curves)
                foreach (var k in c.curve.keys) m_Length = Mathf.Max(m_Length, k.time);
        }

        public void ClearCurves()
        {
            m_Curves?.Clear();
            m_Length = 0f;
        }
    }
}
