// Stand-in for the Unity engine: Camera (settings kept; projection maths from its transform; draws nothing). Plain replacement, not Unity's code.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        Forward = 1,
    }

    public partial class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] Color m_BackgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] RenderTexture m_TargetTexture;
        [SerializeField] DepthTextureMode m_DepthTextureMode;
        [SerializeField] bool m_HDR;
        [SerializeField] RenderingPath m_RenderingPath = RenderingPath.UsePlayerSettings;
        Shader m_ReplacementShader;
        string m_ReplacementTag;

        /// <summary>The enabled camera of an active object named "Main Camera" (the scene's tagged main camera), else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (!c.isActiveAndEnabled) continue;
                    // The match here is on the object's name, not on the MainCamera tag that Unity
                    // checks.
                    if (c.name == "Main Camera" || c.name == "MainCamera") return c;
                    if (first == null) first = c;
                }
                // Unity gives null when no enabled camera carries the MainCamera tag; this stub
                // never gives null while any enabled camera exists.
                return first;
            }
        }

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }
        public float farClipPlane { get => m_FarClipPlane; set => m_FarClipPlane = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }
        public CameraClearFlags clearFlags { get => m_ClearFlags; set => m_ClearFlags = value; }
        public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
        public DepthTextureMode depthTextureMode { get => m_DepthTextureMode; set => m_DepthTextureMode = value; }
        public bool hdr { get => m_HDR; set => m_HDR = value; }
        public RenderingPath renderingPath { get => m_RenderingPath; set => m_RenderingPath = value; }

        public int pixelWidth => m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
        public int pixelHeight => m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
        float Aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        /// <summary>Takes over the other camera's settings, its place and rotation, and its layer.</summary>
        public void CopyFrom(Camera other)
        {
            if (other == null) return;
            m_FieldOfView = other.m_FieldOfView; m_NearClipPlane = other.m_NearClipPlane; m_FarClipPlane = other.m_FarClipPlane;
            m_Orthographic = other.m_Orthographic; m_OrthographicSize = other.m_OrthographicSize;
            m_BackgroundColor = other.m_BackgroundColor; m_ClearFlags = other.m_ClearFlags; m_CullingMask = other.m_CullingMask;
            m_TargetTexture = other.m_TargetTexture; m_DepthTextureMode = other.m_DepthTextureMode; m_HDR = other.m_HDR;
            m_RenderingPath = other.m_RenderingPath;
            if (transform != null && other.transform != null)
            {
                transform.position = other.transform.position;
                transform.rotation = other.transform.rotation;
            }
            if (gameObject != null && other.gameObject != null) gameObject.layer = other.gameObject.layer;
        }

        /// <summary>
        /// These are only stored and nothing in this stub reads them, while Unity draws the
        /// camera's view with the replacement shader.
        /// </summary>
        public void SetReplacementShader(Shader shader, string replacementTag)
        {
            m_ReplacementShader = shader;
            m_ReplacementTag = replacementTag;
        }

        /// <summary>
        /// Returns at once and writes nothing to targetTexture, whereas Unity renders the camera
        /// immediately when this is called.
        /// </summary>
        public void Render() { }

        Vector3 Eye => transform != null ? transform.position : Vector3.zero;
        Quaternion Rotation => transform != null ? transform.rotation : Quaternion.identity;

        // Viewport (0..1, 0..1) and distance along the view direction -> world.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float sx = position.x * 2f - 1f, sy = position.y * 2f - 1f, d = position.z;
            Vector3 local;
            if (m_Orthographic) local = new Vector3(sx * m_OrthographicSize * Aspect, sy * m_OrthographicSize, d);
            else
            {
                float t = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
                local = new Vector3(sx * t * Aspect * d, sy * t * d, d);
            }
            return Eye + Rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(Rotation) * (position - Eye);
            if (m_Orthographic)
                return new Vector3((local.x / (m_OrthographicSize * Aspect) + 1f) * 0.5f, (local.y / m_OrthographicSize + 1f) * 0.5f, local.z);
            float t = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            float d = local.z != 0f ? local.z : 1e-7f;
            return new Vector3((local.x / (t * Aspect * d) + 1f) * 0.5f, (local.y / (t * d) + 1f) * 0.5f, local.z);
        }

        // Screen pixels and distance along the view direction -> world.
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var near = ScreenToWorldPoint(new Vector3(pos.x, pos.y, m_NearClipPlane));
            if (m_Orthographic) return new Ray(near, Rotation * Vector3.forward);
            return new Ray(near, near - Eye);
        }
    }
}
