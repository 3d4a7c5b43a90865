using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// [SD5.0] 遠征開始画面のセリフ演出.
/// </summary>
public class HpScreenOutworkStartSerif : HpAnimSkipController
{
	#region Editor
	/// <summary>
	/// セリフのテキスト.
	/// </summary>
	public Text serifText = null;
	#endregion Editor

	/// <summary>
	/// Start.
	/// </summary>
	protected override void Start()
	{
		// Nothing is added here beyond the base start behaviour.
		base.Start();
	}

	/// <summary>
	/// セリフセット.
	/// </summary>
	/// <param name="serif">セリフ.</param>
	public void SetData( string serif )
	{
        // Set before Play so the bubble shows the chosen line from its first frame.
        this.serifText.text = serif;
    }
}
