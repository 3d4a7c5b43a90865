// Stand-in for CRI ADX2 (CriWare for Unity): CriAtomEx (ACF registration, CueInfo and the enums the game
// uses), the 3D source and the shared listener. Plain stand-in that keeps state and sounds nothing.
using System;
using UnityEngine;

public static class CriAtomEx
{
    public enum SoundRendererType { Default, Native }

    public enum ResumeMode { PausedPlayback, PreparedPlayback }

    // length is in milliseconds; -1 when the cue has no known end.
    public struct CueInfo
    {
        public string name;
        public long length;
    }

    static string acfPath;

    public static void RegisterAcf(object binder, string acfPath) => CriAtomEx.acfPath = acfPath;

    public static void UnregisterAcf() => acfPath = null;
}

public sealed class CriAtomEx3dSource : IDisposable
{
    Vector3 position;

    public void SetPosition(float x, float y, float z) => position = new Vector3(x, y, z);

    public void Update() { }

    public void Dispose() { }
}

public sealed class CriAtomEx3dListener { }

public class CriAtomListener : MonoBehaviour
{
    public static CriAtomEx3dListener sharedNativeListener = new CriAtomEx3dListener();
}
