// Stand-in for the Unity engine: the legacy Animation component and its AnimationState. Plain replacement, not Unity's code.
// Nothing is drawn or posed; each state's time advances with the scaled game time (caught up each frame and whenever the
// component is used), ends or loops by its wrap mode, and weights fade for Blend/CrossFade. A clip's events are sent, as
// the time passes them, to the scripts on the component's GameObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public sealed partial class AnimationState
    {
        internal Animation owner;
        float m_Time, m_Weight, m_FadeTarget, m_FadeSpeed;
        bool m_Enabled, m_StopAfterFade;
        int m_Layer;
        WrapMode m_WrapMode;
        float m_Speed = 1f;
        AnimationBlendMode m_BlendMode;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner; this.clip = clip; this.name = name;
            m_WrapMode = clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
        }

        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public bool enabled { get { owner.Sync(); return m_Enabled; } set { owner.Sync(); m_Enabled = value; } }
        public float weight { get { owner.Sync(); return m_Weight; } set { owner.Sync(); m_Weight = value; m_FadeSpeed = 0f; } }
        public float time { get { owner.Sync(); return m_Time; } set { owner.Sync(); m_Time = value; } }
        public float normalizedTime
        {
            get { float l = length; return l > 0f ? time / l : 0f; }
            set { time = value * length; }
        }
        public float speed { get => m_Speed; set { owner.Sync(); m_Speed = value; } }
        public WrapMode wrapMode { get => m_WrapMode; set { owner.Sync(); m_WrapMode = value; } }
        public int layer { get => m_Layer; set => m_Layer = value; }
        public AnimationBlendMode blendMode { get => m_BlendMode; set => m_BlendMode = value; }

        readonly List<(Transform mix, bool recursive)> m_Mixing = new List<(Transform, bool)>();

        /// <summary>
        /// Only records the transform. Unity limits the state to that transform's hierarchy, but
        /// nothing here is posed, so the list has no effect.
        /// </summary>
        public void AddMixingTransform(Transform mix, bool recursive = true) => m_Mixing.Add((mix, recursive));

        internal void Start(float targetWeight, float fade, bool stopAfterFade)
        {
            m_Enabled = true;
            m_StopAfterFade = stopAfterFade;
            if (fade <= 0f) { m_Weight = targetWeight; m_FadeSpeed = 0f; if (stopAfterFade) Halt(); }
            else { m_FadeTarget = targetWeight; m_FadeSpeed = Math.Abs(targetWeight - m_Weight) / fade; if (m_FadeSpeed == 0f && stopAfterFade) Halt(); }
        }

        internal void FadeOut(float fade)
        {
            if (m_Enabled) Start(0f, fade, true);
        }

        internal bool playing => m_Enabled;
        internal void Halt() { m_Enabled = false; m_Time = 0f; m_FadeSpeed = 0f; }
        internal void Rewind() => m_Time = 0f;

        internal void Advance(float dt)
        {
            if (!m_Enabled || dt <= 0f) return;
            if (m_FadeSpeed > 0f)
            {
                float step = m_FadeSpeed * dt;
                m_Weight = Math.Abs(m_FadeTarget - m_Weight) <= step ? m_FadeTarget : m_Weight + Math.Sign(m_FadeTarget - m_Weight) * step;
                if (m_Weight == m_FadeTarget)
                {
                    m_FadeSpeed = 0f;
                    if (m_StopAfterFade) { Halt(); return; }
                }
            }
            if (m_Speed == 0f) return;
            float before = m_Time;
            m_Time += dt * m_Speed;
            // Event times are compared with m_Time, which Loop and PingPong never wrap back into
            // the clip's length. So a looping clip sends its events during its first cycle only,
            // whereas Unity sends them again on each cycle.
            if (clip != null && m_Speed > 0f)
                foreach (var e in clip.events)
                    if (e.time > before && e.time <= m_Time) owner.SendEvent(e);
            var mode = m_WrapMode;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return;
            if ((m_Speed > 0f && m_Time >= length) || (m_Speed < 0f && m_Time < 0f)) Halt();
        }
    }

    public sealed partial class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations;
        [SerializeField] string[] m_AnimationNames;
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] bool m_PlayAutomatically = true;

        sealed class Runtime { internal readonly List<AnimationState> states = new List<AnimationState>(); internal float syncedAt; }
        [NonSerialized] Runtime m_Runtime;

        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }
        public bool playAutomatically { get => m_PlayAutomatically; set => m_PlayAutomatically = value; }

        public WrapMode wrapMode
        {
            get => m_WrapMode;
            set { m_WrapMode = value; foreach (var s in States) s.wrapMode = value; }
        }

        List<AnimationState> States
        {
            get
            {
                if (m_Runtime != null) return m_Runtime.states;
                m_Runtime = new Runtime { syncedAt = Time.time };
                if (m_Animations != null)
                    for (int i = 0; i < m_Animations.Length; i++)
                    {
                        var c = m_Animations[i];
                        if ((object)c == null) continue;
                        string n = m_AnimationNames != null && i < m_AnimationNames.Length && m_AnimationNames[i] != null ? m_AnimationNames[i] : c.name;
                        if (Find(n) == null) States.Add(new AnimationState(this, c, n));
                    }
                if ((object)m_Animation != null && Find(m_Animation.name) == null) States.Add(new AnimationState(this, m_Animation, m_Animation.name));
                return m_Runtime.states;
            }
        }

        AnimationState Find(string name)
        {
            foreach (var s in States) if (s.name == name) return s;
            return null;
        }

        void SaveClips()
        {
            m_Animations = new AnimationClip[States.Count];
            m_AnimationNames = new string[States.Count];
            for (int i = 0; i < States.Count; i++) { m_Animations[i] = States[i].clip; m_AnimationNames[i] = States[i].name; }
        }

        internal void Sync() => CatchUp(isActiveAndEnabled);

        void Update() => Sync();

        /// <summary>Calls the event's function (no argument, or its parameter of the function's type) on each script of the GameObject.</summary>
        internal void SendEvent(AnimationEvent e)
        {
            // A script without a method of that name is skipped silently, and so is an event that
            // no script receives; Unity logs an error when an event has no receiver.
            foreach (var c in gameObject.GetComponents<MonoBehaviour>())
            {
                var m = Engine.FindMethod(c.GetType(), e.functionName, 0);
                if (m != null) { Engine.Call(c, m); continue; }
                m = Engine.FindMethod(c.GetType(), e.functionName, 1);
                if (m == null) continue;
                var p = m.GetParameters()[0].ParameterType;
                object arg = p == typeof(string) ? e.stringParameter : p == typeof(float) ? e.floatParameter : p == typeof(int) ? e.intParameter
                    : p == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                Engine.Call(c, m, new[] { arg });
            }
        }

        void CatchUp(bool live)
        {
            var states = States;
            float now = Time.time, dt = now - m_Runtime.syncedAt;
            m_Runtime.syncedAt = now;
            if (dt > 0f && live) foreach (var s in states) s.Advance(dt);
        }

        void OnEnable()
        {
            _ = States;
            m_Runtime.syncedAt = Time.time;
            if (m_PlayAutomatically && (object)m_Animation != null) Play();
        }

        void OnDisable() => CatchUp(true);

        public AnimationState this[string name] { get { Sync(); return Find(name); } }

        public bool isPlaying
        {
            get
            {
                Sync();
                foreach (var s in States) if (s.playing) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            var s = this[name];
            return s != null && s.playing;
        }

        public bool Play()
        {
            if ((object)m_Animation == null) return false;
            Sync();
            if (Find(m_Animation.name) == null) AddClip(m_Animation, m_Animation.name);
            return Play(m_Animation.name);
        }

        public bool Play(string animation)
        {
            var target = this[animation];
            if (target == null) { Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (var s in States) if (s != target && s.layer == target.layer) s.Halt();
            target.Start(1f, 0f, false);
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            var target = this[animation];
            if (target == null) { Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!"); return; }
            foreach (var s in States) if (s != target && s.layer == target.layer) s.FadeOut(fadeLength);
            target.Start(1f, fadeLength, false);
        }

        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            var target = this[animation];
            if (target != null) target.Start(targetWeight, fadeLength, false);
        }

        public void Stop()
        {
            Sync();
            foreach (var s in States) s.Halt();
        }

        public void Stop(string name) => this[name]?.Halt();

        public void Rewind()
        {
            Sync();
            foreach (var s in States) s.Rewind();
        }

        public void Rewind(string name) => this[name]?.Rewind();

        /// <summary>
        /// Only catches the states' times up. Unity's Sample applies the current states' poses to
        /// the object, and nothing is posed here.
        /// </summary>
        public void Sample() => Sync();

        public void AddClip(AnimationClip clip, string newName)
        {
            if ((object)clip == null) throw new NullReferenceException("AddClip: clip is null");
            Sync();
            var s = Find(newName);
            if (s != null) s.clip = clip;
            else States.Add(new AnimationState(this, clip, newName));
            SaveClips();
        }

        public void RemoveClip(AnimationClip clip)
        {
            Sync();
            States.RemoveAll(s => s.clip == clip);
            SaveClips();
        }

        public void RemoveClip(string clipName)
        {
            Sync();
            States.RemoveAll(s => s.name == clipName);
            SaveClips();
        }

        public AnimationClip GetClip(string name) => this[name]?.clip;

        public int GetClipCount() => States.Count;

        public IEnumerator GetEnumerator()
        {
            Sync();
            return States.ToArray().GetEnumerator();
        }
    }
}
