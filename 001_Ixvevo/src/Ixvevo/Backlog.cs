//----------------------------------------------
// バックログの情報の保持クラス
//----------------------------------------------

namespace Ixvevo
{
	/// <summary>
	/// Plain data holder with no behaviour; each field starts as an empty string rather than null,
	/// so an unset field reads as empty.
	/// </summary>
	public class Backlog
	{
		public string text = string.Empty;
		public string textFormated = string.Empty;
		public string voicePath = string.Empty;
		public string csvPath = string.Empty;
	}

} // namespace Ixvevo
