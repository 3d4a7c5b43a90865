//リリース時のコンパイルから除外
#if !RELEASE

using UnityEngine;


/// <summary>
/// FPSを表示.
/// fps表示にはOnGUIを使用していますので不要になったら削除してください
/// </summary>
public class OlToolFps : MonoBehaviour{

	/// <summary>
	/// 表示位置の定義.
	/// </summary>
	public enum ePOS{
		TOP_LEFT,
		TOP_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_RIGHT
	}

	/// <summary>
	/// 表示位置.
	/// </summary>
	public ePOS positioning;
	/// <summary>
	/// 表示文字のサイズ倍率(10=10%).
	/// </summary>
	public int textSize = 2;
	/// <summary>
	/// 表示色.
	/// </summary>
	public Color textColor = Color.white;




	private float m_fdeltaTime;


	/// <summary>
	/// 関数Update.
	/// ゲーム実行中、フレーム毎に１回呼ばれる.
	/// </summary>
	public void Update() {
		if ( this.isActiveAndEnabled && Time.timeScale > 0 ) {
			m_fdeltaTime += ( Time.deltaTime - m_fdeltaTime ) * 0.1f;
		}
	}


	/// <summary>
	/// 関数OnGUI.
	/// それぞれのOnGUIイベントのため、GUIレイアウトとGUI入力の両方で呼び出される.
	/// </summary>
	public void OnGUI() {
		if ( this.isActiveAndEnabled ) {
			float msec	= 1.0f / m_fdeltaTime;
			string text	= string.Format("({0:0.} fps)", msec);

			int w = Screen.width;
			int h = Screen.height;

			Rect rect  = new Rect( 2, 0, w - 4, h );
			TextAnchor anchor = TextAnchor.UpperLeft;
			if( this.positioning == OlToolFps.ePOS.TOP_LEFT ) anchor = TextAnchor.UpperLeft;
			else if ( this.positioning == OlToolFps.ePOS.TOP_RIGHT ) anchor = TextAnchor.UpperRight;
			else if ( this.positioning == OlToolFps.ePOS.BOTTOM_LEFT ) anchor = TextAnchor.LowerLeft;
			else if ( this.positioning == OlToolFps.ePOS.BOTTOM_RIGHT ) anchor = TextAnchor.LowerRight;

			GUIStyle style  = new GUIStyle();
			style.richText  = true;
			style.alignment = anchor;
			style.fontSize  = h * this.textSize / 100;
			style.normal.textColor = this.textColor;
			style.fontStyle = FontStyle.Bold;

			// シャドウ
			var rect_s = new Rect( 3, 1, w - 6, h );
			var style_s = new GUIStyle( style);
			style_s.normal.textColor = new Color(0, 0, 0, 0.5f);
			GUI.Label( rect_s, text, style_s );

			GUI.Label( rect, text, style );

		}
	}
}
#endif
