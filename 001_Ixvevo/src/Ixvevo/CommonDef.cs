using UnityEngine;
using System.Collections.Generic;

namespace Ixvevo
{
	/// <summary>
	/// Shared definitions of the story player: sound kinds, the stage canvases and sorting layers,
	/// the tween command names, and the lookup of stage objects by name.
	/// </summary>
	public static class CommonDef
	{
		public enum eSOUNDTYPE
		{
			BGM,
			SE,
			VOICE,
		}

		// FIRST holds pictures and prefabs, SECOND the text window, selectors and dialogs, THIRD the fade.
		public enum eBASEID
		{
			FIRST,
			SECOND,
			THIRD,
		}

		public enum eSORTID
		{
			BACK,
			FRONT,
		}

		private static readonly string[] s_CanvasNames = { "CanvasFirst", "CanvasSecond", "CanvasThird" };
		private static readonly string[] s_SortingLayerNames = { "CharagekiBack", "CharagekiFront" };

		private static readonly HashSet<string> s_TweenCommands = new HashSet<string>()
		{
			"move", "rotate", "scale", "jump", "color",
			"punchPosition", "punchRotation", "punchScale",
			"shakePosition", "shakeRotation", "shakeScale",
		};

		public static string GetCanvasName(eBASEID eBaseId)
		{
			return s_CanvasNames[(int)eBaseId];
		}

		public static string GetSortingLayerName(eSORTID eSortId)
		{
			return s_SortingLayerNames[(int)eSortId];
		}

		public static bool IsCommandTween(string commandName)
		{
			return s_TweenCommands.Contains(commandName);
		}

		/// <summary>
		/// Finds a stage object: a path ("CanvasSecond/Message") from the stage root, else the first
		/// object of that name anywhere under the root, inactive ones included. Null without a stage.
		/// </summary>
		public static GameObject GameObjectFind(string name)
		{
			if (CharagekiManager.I == null || CharagekiManager.I.rootPrefab == null || string.IsNullOrEmpty(name))
			{
				return null;
			}
			Transform root = CharagekiManager.I.rootPrefab.transform;
			Transform found = root.Find(name);
			if (found != null)
			{
				return found.gameObject;
			}
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			{
				if (t.name == name)
				{
					return t.gameObject;
				}
			}
			return null;
		}
	}
}
