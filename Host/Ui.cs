using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The player's hands and eyes: find an object by its hierarchy path, tap it, type into it, print the screen.</summary>
    public static class Ui
    {
        /// <summary>The hierarchy path; a name shared by earlier siblings gets "#k" (its k-th repeat).</summary>
        static string PathOf(Transform t)
        {
            if (t.parent == null) return t.name;
            int k = 0;
            for (int i = 0; i < t.GetSiblingIndex(); i++) if (t.parent.GetChild(i).name == t.name) k++;
            return PathOf(t.parent) + "/" + t.name + (k > 0 ? "#" + k : "");
        }

        /// <summary>The newest active object whose hierarchy path is path or ends with "/" + path.</summary>
        public static GameObject TryFind(string path)
        {
            var name = path.Substring(path.LastIndexOf('/') + 1).Split('#')[0];
            return UnityEngine.Object.FindObjectsOfType<Transform>()
                .LastOrDefault(t => t.name == name && (PathOf(t) == path || PathOf(t).EndsWith("/" + path)))?.gameObject;
        }

        public static GameObject Find(string path) => TryFind(path) ?? throw new InvalidOperationException("nothing active at " + path);

        /// <summary>No screen change is fading, no loading screen covers the view and the top barrier (raised while screens and dialogs animate) is down.</summary>
        public static bool InputOpen => HpUIManager.I && HpUIManager.I.InternalIsIdle() && !HpLoadingManager.IsAnyLoadingObject()
            && !HpLoadingManager.IsProcessingLoading(HpLoadingManager.eLOADTYPE.SCREEN)
            && !HpUIManager.I.objTopBarrier.gameObject.activeInHierarchy;

        /// <summary>Presses the button at path through its own click handler (refused while the top barrier blocks input).</summary>
        public static void Tap(string path)
        {
            var go = Find(path);
            if (!InputOpen) throw new InvalidOperationException("input is blocked (screen change, loading or animation running)");
            if (go.GetComponent<HpButton>() is HpButton hb && hb.enabled)
            {
                foreach (var name in new[] { "mbrActOnClickDown", "mbrActOnClickUp" })
                    (typeof(HpButton).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hb) as Action)?.Invoke();
            }
            else if (go.GetComponent<Button>() is Button b && b.interactable) b.onClick.Invoke();
            else if (go.GetComponent<HpInputText>() is HpInputText input) Tap(PathOf(input.buttonArea.transform));
            else throw new InvalidOperationException("no enabled button at " + path);
        }

        /// <summary>Keeps a finger on the button at path for that many frames, then lifts it, as the button's own Update counts a
        /// press: down, its hold action once the held time reaches its hold time, up (a click) unless a dialog opened over it.</summary>
        public static void Hold(string path, int frames)
        {
            var hb = Find(path).GetComponent<HpButton>();
            if (hb == null || !hb.enabled) throw new InvalidOperationException("no enabled button at " + path);
            if (!InputOpen) throw new InvalidOperationException("input is blocked (screen change, loading or animation running)");
            object Field(string name) => typeof(HpButton).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hb);
            (Field("mbrActOnClickDown") as Action)?.Invoke();
            double holdTime = (double)Field("mbrHoldTime"), held = 0;
            for (int i = 0; i < frames; i++)
            {
                Engine.Step();
                if (holdTime > 0 && held < holdTime && (held += Time.deltaTime) >= holdTime) (Field("mbrActOnHold") as Action)?.Invoke();
            }
            if (!HpUIManager.IsDialogExistOnScreen()) (Field("mbrActOnClickUp") as Action)?.Invoke();
            Engine.Step();
        }

        /// <summary>Drags the scroll list at path by "dx dy" pixels, as a finger does over it.</summary>
        public static void Drag(string path, string by)
        {
            var list = Find(path).GetComponent<ScrollRect>() ?? throw new InvalidOperationException("no scroll list at " + path);
            if (!InputOpen) throw new InvalidOperationException("input is blocked (screen change, loading or animation running)");
            var d = by.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { delta = new Vector2(d[0], d[1]) };
            list.OnBeginDrag(data);
            list.OnDrag(data);
            list.OnEndDrag(data);
        }

        /// <summary>Taps the input at path, lets its keyboard open and types the text into it.</summary>
        public static void Type(string path, string text)
        {
            Tap(path);
            Engine.Step();
            (TouchScreenKeyboard.current ?? throw new InvalidOperationException("no keyboard opened at " + path)).Submit(text);
        }

        /// <summary>The open screen and dialogs: their active hierarchy with the texts shown.</summary>
        public static string Describe()
        {
            var sb = new StringBuilder();
            var screen = HpUIManager.GetCurrentScreen();
            sb.AppendLine("screen: " + (screen ? screen.name : "(none)"));
            if (screen) Write(sb, screen.transform, 1);
            foreach (var d in HpUIManager.GetCurrentDialogs() ?? new System.Collections.Generic.List<HpDialog>())
                if (d) { sb.AppendLine("dialog: " + d.name); Write(sb, d.transform, 1); }
            // The voice that is sounding, if any.
            var voice = HpAudioManager.I ? HpAudioManager.I.sourceVOICE : null;
            if (voice && voice.IsPlayingVoice()) sb.AppendLine("voice: " + voice.cueSheet + " " + voice.cueName);
            // The tutorial's guide (its words and pointer), while it shows.
            if (HpTutorialContainer.I && HpTutorialContainer.I.transform.childCount > 0) { sb.AppendLine("tutorial: " + HpTutorialContainer.I.name); Write(sb, HpTutorialContainer.I.transform, 1); }
            // The stages on canvases of their own: a story's lines and its choices.
            foreach (var root in UnityEngine.Object.FindObjectsOfType<Canvas>().Select(c => { var t = c.transform; while (t.parent) t = t.parent; return t; }).Distinct())
                if (!root.GetComponentInChildren<HpUIManager>()) { sb.AppendLine("stage: " + root.name); for (int i = 0; i < root.childCount; i++) Write(sb, root.GetChild(i), 1); }
            return sb.ToString();
        }

        static void Write(StringBuilder sb, Transform t, int depth)
        {
            if (!t.gameObject.activeSelf) return;
            var text = t.GetComponent<Text>()?.text ?? t.GetComponent<TMPro.TMP_Text>()?.text;
            var button = t.GetComponent<HpButton>() != null || t.GetComponent<Button>() != null ? " [button]" : "";
            if (button != "" && t is RectTransform r)
            {
                var p = RectTransformUtility.WorldToScreenPoint(null, r.TransformPoint(new Vector3(r.rect.x + r.rect.width / 2, r.rect.y + r.rect.height / 2)));
                button += " @" + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y);
            }
            sb.Append(' ', depth * 2).Append(PathOf(t).Substring(PathOf(t.parent).Length + 1)).Append(button).AppendLine(string.IsNullOrEmpty(text) ? "" : " \"" + text + "\"");
            for (int i = 0; i < t.childCount; i++) Write(sb, t.GetChild(i), depth + 1);
        }
    }
}
