// Stand-in for the Unity engine: RectTransformUtility. Plain replacement, not Unity's code.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>The screen point of a world point: through the camera, or the point itself for a screen-space canvas (no camera).</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            var p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }
}
