// Stand-in for the Unity engine: UnityEngine.EventSystems.UIBehaviour. Plain replacement, not Unity's code.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components: the life-cycle messages as overridable methods.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        /// <summary>Sent by the RectTransform when its size changes.</summary>
        protected virtual void OnRectTransformDimensionsChange() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
