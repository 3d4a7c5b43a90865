// Stand-in for the Unity engine: TouchScreenKeyboard (the on-screen keyboard). Plain replacement, not Unity's code.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default, ASCIICapable }

    /// <summary>
    /// The on-screen keyboard: Open shows one holding the given text; the Host or a test types through the
    /// latest one (<see cref="current"/>) with <see cref="Submit"/> or <see cref="Cancel"/>.
    /// </summary>
    public class TouchScreenKeyboard
    {
        private bool m_Active;

        private TouchScreenKeyboard(string text) { this.text = text ?? ""; m_Active = true; }

        /// <summary>The keyboard opened last (stand-in hook for the Host and tests).</summary>
        public static TouchScreenKeyboard current { get; private set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) =>
            current = new TouchScreenKeyboard(text);
        public string text { get; set; }
        public bool done { get; private set; }
        public bool wasCanceled { get; private set; }
        public bool active { get => m_Active; set { m_Active = value; if (!value && current == this) current = null; } }

        /// <summary>Types the text and presses the done key.</summary>
        public void Submit(string typed) { text = typed ?? ""; done = true; }

        /// <summary>Closes the keyboard without accepting the text.</summary>
        public void Cancel() { wasCanceled = true; done = true; }
    }
}
