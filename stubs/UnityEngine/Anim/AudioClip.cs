// Stand-in for the Unity engine: AudioClip, a sound asset (blank: nothing is decoded or played). Plain replacement, not Unity's code.
namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        public AudioClip() { }
    }
}
