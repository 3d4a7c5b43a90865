// Stand-in for the Unity engine: ParticleSystem with its modules, MinMaxCurve/MinMaxGradient and ParticleSystemRenderer.
// Plain replacement, not Unity's code. Nothing is simulated or drawn: the system keeps its settings, whether it is
// playing or paused, how long ago it stopped emitting (scaled game time times playbackSpeed; the last particles live
// startLifetime longer) and the particles handed to SetParticles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3 }

    public partial class ParticleSystemRenderer : Renderer { }

    public sealed partial class ParticleSystem : Component
    {
        public partial struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float curveScalar, constantMin, constantMax;
            public AnimationCurve curveMin, curveMax;
            public float constant { get => constantMax; set => constantMax = value; }
            public AnimationCurve curve { get => curveMax; set => curveMax = value; }

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; curveScalar = 1f; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveScalar = 1f; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveScalar = multiplier; curveMax = curve; }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() { mode = ParticleSystemCurveMode.TwoCurves; curveScalar = multiplier; curveMin = min; curveMax = max; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public partial struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin, colorMax;
            public Gradient gradientMin, gradientMax;

            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; gradientMin = gradientMax = gradient; }
            public MinMaxGradient(Gradient min, Gradient max) : this() { mode = ParticleSystemGradientMode.TwoGradients; gradientMin = min; gradientMax = max; }
        }

        public partial struct Particle
        {
            public Vector3 position;
            public float rotation, startSize, startLifetime, lifetime;
            public Color32 startColor;
        }

        public partial struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.m_EmissionEnabled; set => s.m_EmissionEnabled = value; }
            public MinMaxCurve rate { get => s.m_EmissionRate; set => s.m_EmissionRate = value; }
        }

        public partial struct ShapeModule
        {
            readonly ParticleSystem s;
            internal ShapeModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.m_ShapeEnabled; set => s.m_ShapeEnabled = value; }
            public float angle { get => s.m_ShapeAngle; set => s.m_ShapeAngle = value; }
            public float arc { get => s.m_ShapeArc; set => s.m_ShapeArc = value; }
            public Vector3 box { get => s.m_ShapeBox; set => s.m_ShapeBox = value; }
            public float length { get => s.m_ShapeLength; set => s.m_ShapeLength = value; }
            public float radius { get => s.m_ShapeRadius; set => s.m_ShapeRadius = value; }
            public bool randomDirection { get => s.m_ShapeRandomDirection; set => s.m_ShapeRandomDirection = value; }
        }

        public partial struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem s;
            internal VelocityOverLifetimeModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.m_VelocityEnabled; set => s.m_VelocityEnabled = value; }
            public MinMaxCurve x { get => s.m_VelocityX; set => s.m_VelocityX = value; }
            public MinMaxCurve y { get => s.m_VelocityY; set => s.m_VelocityY = value; }
            public MinMaxCurve z { get => s.m_VelocityZ; set => s.m_VelocityZ = value; }
        }

        public partial struct ColorOverLifetimeModule
        {
            readonly ParticleSystem s;
            internal ColorOverLifetimeModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.m_ColorEnabled; set => s.m_ColorEnabled = value; }
            public MinMaxGradient color { get => s.m_Color; set => s.m_Color = value; }
        }

        public partial struct SizeOverLifetimeModule
        {
            readonly ParticleSystem s;
            internal SizeOverLifetimeModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.m_SizeEnabled; set => s.m_SizeEnabled = value; }
            public MinMaxCurve size { get => s.m_Size; set => s.m_Size = value; }
        }

        public partial struct RotationOverLifetimeModule
        {
            readonly ParticleSystem s;
            internal RotationOverLifetimeModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.m_RotationEnabled; set => s.m_RotationEnabled = value; }
            public MinMaxCurve x { get => s.m_RotationX; set => s.m_RotationX = value; }
            public MinMaxCurve y { get => s.m_RotationY; set => s.m_RotationY = value; }
            public MinMaxCurve z { get => s.m_RotationZ; set => s.m_RotationZ = value; }
        }

        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_StartDelay, m_StartSize = 1f, m_StartLifetime = 5f, m_StartRotation, m_PlaybackSpeed = 1f;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] internal bool m_EmissionEnabled = true, m_ShapeEnabled = true, m_ShapeRandomDirection;
        [SerializeField] internal MinMaxCurve m_EmissionRate = new MinMaxCurve(10f);
        [SerializeField] internal float m_ShapeAngle = 25f, m_ShapeArc = 360f, m_ShapeLength = 5f, m_ShapeRadius = 1f;
        [SerializeField] internal Vector3 m_ShapeBox = new Vector3(1f, 1f, 1f);
        [SerializeField] internal bool m_VelocityEnabled, m_ColorEnabled, m_SizeEnabled, m_RotationEnabled;
        [SerializeField] internal MinMaxCurve m_VelocityX, m_VelocityY, m_VelocityZ, m_Size = new MinMaxCurve(1f), m_RotationX, m_RotationY, m_RotationZ;
        [SerializeField] internal MinMaxGradient m_Color = new MinMaxGradient(Color.white);

        sealed class Runtime
        {
            internal bool playing, paused;
            internal float sinceStop = float.PositiveInfinity, syncedAt;
            internal readonly List<Particle> particles = new List<Particle>();
        }
        [NonSerialized] Runtime m_Runtime;

        Runtime State
        {
            get
            {
                var r = m_Runtime ??= new Runtime { syncedAt = Time.time };
                float dt = (Time.time - r.syncedAt) * m_PlaybackSpeed;
                r.syncedAt = Time.time;
                // Unlike Unity's simulation, time is counted only when State is read, and only
                // toward the stopped countdown. While playing, paused or inactive in the hierarchy
                // the span is skipped, but syncedAt still moves on, so that time is never counted
                // later.
                if (dt > 0f && gameObject.activeInHierarchy && !r.paused && !r.playing) r.sinceStop += dt;
                return r;
            }
        }

        void OnEnable()
        {
            if (m_PlayOnAwake) Play(false);
        }

        void OnDisable()
        {
            var r = State;
            r.playing = r.paused = false;
            r.sinceStop = float.PositiveInfinity;
            r.particles.Clear();
        }

        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float startDelay { get => m_StartDelay; set => m_StartDelay = value; }
        public float startSize { get => m_StartSize; set => m_StartSize = value; }
        public float startLifetime { get => m_StartLifetime; set => m_StartLifetime = value; }
        public float startRotation { get => m_StartRotation; set => m_StartRotation = value; }
        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
        public float playbackSpeed { get { _ = State; return m_PlaybackSpeed; } set { _ = State; m_PlaybackSpeed = value; } }

        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule(this);
        public RotationOverLifetimeModule rotationOverLifetime => new RotationOverLifetimeModule(this);

        public bool isPlaying { get { var r = State; return r.playing && !r.paused; } }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Play(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren))
            {
                var r = p.State;
                r.playing = true;
                r.paused = false;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren))
            {
                var r = p.State;
                if (r.playing) r.sinceStop = 0f;
                r.playing = r.paused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren))
            {
                var r = p.State;
                if (r.playing) r.paused = true;
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren))
            {
                var r = p.State;
                r.sinceStop = float.PositiveInfinity;
                r.particles.Clear();
            }
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren))
            {
                var r = p.State;
                // Nothing is emitted or simulated, so alive here means playing, stopped for less
                // than startLifetime of counted time, or still holding particles from
                // SetParticles. Unity instead checks its simulated particles, but here a disabled
                // emission module or a zero rate changes nothing. Example: startLifetime 5,
                // playbackSpeed 2, Stop, then 2 s of game time gives sinceStop 4, still alive;
                // after 3 s it is 6 and the system is dead.
                if (r.playing || r.sinceStop < p.m_StartLifetime || r.particles.Count > 0) return true;
            }
            return false;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            var r = State;
            r.particles.Clear();
            // Particles handed in are stored as they are and never move, age or die here, unlike
            // Unity, so IsAlive stays true until Clear, a later SetParticles that keeps none, or
            // OnDisable. Entries with lifetime 0 or less are dropped at once, and a size larger
            // than the array is cut to its length.
            for (int i = 0; i < size && i < particles.Length; i++) if (particles[i].lifetime > 0f) r.particles.Add(particles[i]);
        }
    }
}
