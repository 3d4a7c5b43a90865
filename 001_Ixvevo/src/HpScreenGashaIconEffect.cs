using UnityEngine;

/// <summary>
///  アイテムアイコン演出を管理するクラス
/// </summary>
public class HpScreenGashaIconEffect : MonoBehaviour
{
	/// <summary> 新規：アイコンオブジェクト</summary>
	public GameObject newIconObject;

	/// <summary> 初登場：アイコンオブジェクト</summary>
	public GameObject firstScoutIconOjbect;

	/// <summary>初登場フラグ</summary>
	private bool mbrIsFirstScout;

	/// <summary>新規フラグ</summary>
	private bool mbrIsNewCard;

	/// <summary>
	/// Unity標準機能 初期化
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// アイコン種別フラグを登録する
	/// </summary>
	/// <param name="isFirstScout">初登場アイコンを表示するならTrue、falseなら非表示</param>
	/// <param name="isNewCard">新規アイコンを表示するならTrue、falseなら非表示</param>
	public void SetIconFlag(bool isFirstScout, bool isNewCard)
	{
		// Setting the flags also hides both icons, so icons from the previous card never stay on
		// screen.
		mbrIsFirstScout = isFirstScout;
		mbrIsNewCard = isNewCard;
		InactiveIcons();
	}

	/// <summary>
	/// アイコンを表示する
	/// </summary>
	public void ShowIcon()
	{
		//new,初登場は排他的
		if (mbrIsFirstScout)
		{
			firstScoutIconOjbect.SetActive(true);
		}
		else if (mbrIsNewCard)
		{
			newIconObject.SetActive(true);
		}
	}

	/// <summary>
	/// アイコンを非表示にする
	/// </summary>
	private void InactiveIcons()
	{
		newIconObject.SetActive(false);
		firstScoutIconOjbect.SetActive(false);
	}
}
