using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 共通ダイアログの基礎クラス
/// </summary>
public class HpDialogCommonWindowBase : MonoBehaviour
{
	/// <summary>
	/// ポップアップに配置されているダイアログコンポーネント
	/// </summary>
	public HpDialog dialog = null;

	/// <summary>
	/// 生成したボタン描画のためのインスタンスを配置する親になるオブジェクト
	/// </summary>
	public Transform btnItemParent;

	/// <summary>
	/// 複製対象のオブジェクト
	/// 複製後はactiveをtrueにしておく
	/// </summary>
	public GameObject btnToClone;

	/// <summary>
	/// 共通ボタンクラスのインスタンス
	/// </summary>
	protected List<HpDialogCommonButtonData> buttonList;

	/// <summary>
	/// ポップアップ終了時の呼び出しコールバック
	/// </summary>
	protected Action cbOnPopUpEnd = null;

	/// <summary>
	/// ポップダウン終了時の呼び出しコールバック
	/// </summary>
	protected Action cbOnPopDownEnd = null;

	/// <summary>
	/// 端末のバックキー押下時の呼び出しコールバック
	/// </summary>
	protected Action cbOnBackKeyPressed = null;

	/// <summary>
	/// 現状の実体リスト
	/// </summary>
	private static List<HpDialogCommonWindowBase> s_instanceList = new List<HpDialogCommonWindowBase>();

	/// <summary>
	/// ボタン表示に必要な情報を格納したリスト
	/// staticにして溜めておき、Awakeでインスタンスに渡して初期化する
	/// </summary>
	private static List<HpDialogCommonButtonData> s_buttonList = new List<HpDialogCommonButtonData>();

	/// <summary>
	/// 描画直前に呼びたい処理コールバック
	/// Awake時に呼出 後始末込みでAwakeの末尾で初期化
	/// </summary>
	private static Action s_onAwake = null;

	/// <summary>
	/// ポップアップ終了時の呼び出し - 格納用
	/// </summary>
	private static Action s_onPopUpEnd = null;

	/// <summary>
	/// ポップダウン終了時の呼び出し - 格納用
	/// </summary>
	private static Action s_onPopDownEnd = null;

	/// <summary>
	/// 端末のバックキー押下時の呼び出し - 格納用
	/// </summary>
	private static Action s_onPressBackKey = null;

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	protected virtual void Awake()
	{
		// Instances are added in creation order, so Close() works on the most recently created
		// live window.
		s_instanceList.Add(this);

		// 共通で実行したい物がセットされていれば実施
		if (s_onAwake != null)
		{
			// s_onAwake runs before the staged buttons are copied, so it can still call AddButton
			// for this window.
			s_onAwake();
		}

		// The staged buttons and callbacks are copied and then cleared, so each set of static
		// settings is used by exactly one window; settings staged before a window's Awake go to
		// that window.
		this.buttonList = new List<HpDialogCommonButtonData>(s_buttonList);
		this.cbOnPopUpEnd = s_onPopUpEnd;
		this.cbOnPopDownEnd = s_onPopDownEnd;
		this.cbOnBackKeyPressed = s_onPressBackKey;

		// 格納用の値を初期化
		s_buttonList.Clear();
		s_onAwake = null;
		s_onPopUpEnd = null;
		s_onPopDownEnd = null;
		s_onPressBackKey = null;
	}

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	protected virtual void Start()
	{
		// Buttons are created only when both the parent and the template are assigned; otherwise
		// the staged button data is ignored.
		if (this.btnItemParent != null && this.btnToClone != null)
		{
			for (int l_buttonIndex = 0; l_buttonIndex < this.buttonList.Count; l_buttonIndex++)
			{
				// ボタンを生成
				GameObject l_cloneObj = Instantiate(this.btnToClone);
				// worldPositionStays false keeps the template's local layout under the new parent.
				l_cloneObj.transform.SetParent(this.btnItemParent, false);
				l_cloneObj.SetActive(true);
				// アイテムに情報送信
				HpDialogCommonButton l_btnItem = l_cloneObj.GetComponentInChildren<HpDialogCommonButton>();
				l_btnItem.SetButtonData(this.buttonList[l_buttonIndex]);
			}
		}

		// ダイアログの準備
		this.dialog.SetOnPopUpEnd(this.cbOnPopUpEnd);
		this.dialog.SetOnPopDownEnd(this.cbOnPopDownEnd);
		this.dialog.OnBackKeyPressed(this.cbOnBackKeyPressed);
	}

	/// <summary>
	/// 更新処理です。
	/// </summary>
	protected virtual void Update()
	{
	}

	/// <summary>
	/// インスタンス破棄時の処理です。
	/// </summary>
	protected virtual void OnDestroy()
	{
		s_instanceList.Remove(this);
	}

	/// <summary>
	/// 最後に生成されたダイアログを閉じます。
	/// </summary>
	public static void Close()
	{
		// Throws when no window exists; only the newest instance is closed.
		s_instanceList[s_instanceList.Count - 1].dialog.CloseDialog();
	}

	/// <summary>
	/// 共通ダイアログウィンドウ内のボタンのひな形データを追加する
	/// </summary>
	/// <param name="bIsBlue"></param>
	/// <param name="pLocalizeCode"></param>
	/// <param name="pButtonCallback"></param>
	public static void AddButton(bool bIsBlue, string pLocalizeCode, Action pButtonCallback)
	{
		HpLocalizeMessage l_message = HpLocalizeManager.GetMessage(pLocalizeCode);
		// When the code has no localized message, the raw code itself is shown as the button text.
		string l_sLocalizedMessage = (l_message == null) ? pLocalizeCode : l_message.message;
		s_buttonList.Add(new HpDialogCommonButtonData(bIsBlue, l_sLocalizedMessage, pButtonCallback));
	}

	/// <summary>
	/// 共通ダイアログウィンドウの描画直前に呼んで欲しい処理
	/// Awakeの最後で初期化
	/// </summary>
	/// <param name="onAwake"></param>
	public static void SetOnAwake(Action onAwake)
	{
		s_onAwake = onAwake;
	}

	/// <summary>
	/// ダイアログウィンドウのポップアップ終了時の呼び出しコールバック
	/// </summary>
	/// <param name="cbOnPopUpEnd"></param>
	public static void SetOnPopUpEnd(Action cbOnPopUpEnd)
	{
		s_onPopUpEnd = cbOnPopUpEnd;
	}

	/// <summary>
	/// ダイアログウィンドウのポップダウン終了時の呼び出しコールバック
	/// </summary>
	/// <param name="cbOnPopDownEnd"></param>
	public static void SetOnPopDownEnd(Action cbOnPopDownEnd)
	{
		s_onPopDownEnd = cbOnPopDownEnd;
	}

	/// <summary>
	/// ダイアログウィンドウの端末のバックキー押下時の呼び出しコールバック
	/// </summary>
	/// <param name="cbOnPressBackKey"></param>
	public static void SetOnPressBackKey(Action cbOnPressBackKey)
	{
		s_onPressBackKey = cbOnPressBackKey;
	}
}
