using UnityEngine;
using UnityEngine.UI;

namespace Ixvevo
{
	/// <summary>
	/// Lets a text flow into the Text on the same object, a number of characters per second, one
	/// frame at a time. Rich-text tags are shown whole, never cut. The text counts as flowing while
	/// the Text differs from the original (TweenMonitor checks that).
	/// </summary>
	public class TextController : MonoBehaviour
	{
		private string originalText = string.Empty;
		private float charsPerSecond = 0f;
		private float elapsed = 0f;

		public string GetOriginalText()
		{
			return originalText;
		}

		/// <summary>
		/// Sets the text to show. A speed of zero or less shows it at once.
		/// </summary>
		public void SetText(string pText, float fCharsPerSecond)
		{
			originalText = pText ?? string.Empty;
			charsPerSecond = fCharsPerSecond;
			elapsed = 0f;
			GetComponent<Text>().text = (charsPerSecond > 0f) ? string.Empty : originalText;
		}

		private void Update()
		{
			Text text = GetComponent<Text>();
			if (text == null || text.text == originalText)
			{
				return;
			}
			elapsed += Time.deltaTime;
			int count = Mathf.Min(originalText.Length, (int)(elapsed * charsPerSecond));
			text.text = Cut(originalText, count);
		}

		/// <summary>
		/// The first count visible characters; a tag met on the way is taken whole.
		/// </summary>
		private static string Cut(string source, int count)
		{
			if (count >= source.Length)
			{
				return source;
			}
			int index = 0;
			int shown = 0;
			while (index < source.Length && shown < count)
			{
				if (source[index] == '<')
				{
					int close = source.IndexOf('>', index);
					if (close > index)
					{
						index = close + 1;
						continue;
					}
				}
				index++;
				shown++;
			}
			return source.Substring(0, index);
		}
	}
}
