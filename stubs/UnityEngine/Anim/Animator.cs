// Stand-in for the Unity engine: Animator (state machine player) and AnimatorStateInfo. Plain replacement, not Unity's code.
// No controller graph is evaluated: the current state is the one last played, until Stop.
using System;

namespace UnityEngine
{
    public partial struct AnimatorStateInfo
    {
        readonly string m_Name;
        internal AnimatorStateInfo(string name) { m_Name = name; }
        public bool IsName(string name) => m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
    }

    public partial class Animator : Behaviour
    {
        [NonSerialized] string m_State;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => m_State = stateName;

        public void Stop() => m_State = null;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(m_State);
    }
}
