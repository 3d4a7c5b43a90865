using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スクロールの固定クラス
/// </summary>
public class HpScrollStopperForPopUp : MonoBehaviour
{
	/// <summary>
	/// スクロール固定のためのダイアログコンポーネント
	/// </summary>
	public HpDialog dialog = null;

	/// <summary>
	/// 固定対象のスクロールビューコンポーネント
	/// </summary>
	public ScrollRect scrollRect = null;

	/// <summary>
	/// ポップアップ終了時の呼び出しコールバック
	/// </summary>
	private Action mbrOnPopUpEnd = null;

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	private void Start()
	{
		// This replaces the dialog's pop-up end handler; a callback meant for that slot has to
		// come through SetOnPopUpEnd here.
		dialog.SetOnPopUpEnd(cbOnEndPopUpAnim);

		// Any scroll movement is undone until the pop-up ends, which keeps the view pinned to the
		// top during the animation.
		scrollRect.onValueChanged.AddListener(cbOnChangedScrollPosition);
	}

	/// <summary>
	/// ポップアップ終了時の呼び出しコールバックをスクロール位置の初期化の後に動かすために利用
	/// </summary>
	/// <param name="pOnPopUpEnd"></param>
	public void SetOnPopUpEnd(Action pOnPopUpEnd)
	{
		this.mbrOnPopUpEnd = pOnPopUpEnd;
	}

	/// <summary>
	/// スクロールポジションの変更
	/// </summary>
	private void ResetScrollPosition()
	{
		// スクロールポジションを先頭に戻す
		this.scrollRect.verticalNormalizedPosition = 1;

		// 縦スクロールバーがあればこれにも値を設定
		if (this.scrollRect.verticalScrollbar != null)
		{
			this.scrollRect.verticalScrollbar.value = 1;
		}
	}

	/// <summary>
	/// ダイアログのポップアップ終了時コールバック
	/// </summary>
	private void cbOnEndPopUpAnim()
	{
		// ポップアップの時はスクロール位置を初期化
		ResetScrollPosition();

		if (this.mbrOnPopUpEnd != null)
		{
			// The forwarded callback runs after the scroll position is reset.
			this.mbrOnPopUpEnd();
		}

		// 自身のコンポーネントを破棄
		UnityEngine.Object.Destroy(this);
	}

	/// <summary>
	/// スクロールビューのスクロール移動時の処理
	/// </summary>
	/// <param name="vPosition"></param>
	private void cbOnChangedScrollPosition(Vector2 vPosition)
	{
		// スクロールポジションが動いたら戻す
		ResetScrollPosition();
	}
}
