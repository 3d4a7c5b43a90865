using UnityEngine;
using System;

/// <summary>
/// hp screen gasha show contents effect.
/// </summary>
public class HpScreenGashaShowContentsEffect : MonoBehaviour {
	
	/// <summary>
	/// Always used, whatever the draw contents are.
	/// </summary>
	public HpScreenGashaContents platinumScout10;  // プラチナ10のガシャ演出

	private HpScreenGashaContents mbrCurrentContents;	// 現在使用しているコンテンツ欄

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="cards">ガチャから引いたカード配列</param>
	public void InitializeObject(HpResponseGashaDrawItem[] cards)
	{
		// プラチナ10を仮で呼び出す


		mbrCurrentContents = platinumScout10;
		mbrCurrentContents.gameObject.SetActive(true);
		mbrCurrentContents.InitializeCardComics(cards);
	}

 	public void StartContentsObject(Action endCallBack)
	{
		mbrCurrentContents.ShowInitializeContent(endCallBack);
	}

	public void ShowNextCardPickEffect(Action endCallback)
	{
		mbrCurrentContents.ShowNextCardPickEffect(endCallback);
	}

	/// <summary>
	/// パック開封等のアニメーションをスキップ
	/// </summary>
	public void SkipCurrentAnimation()
	{
		mbrCurrentContents.SkipCurrentAnimation();
	}

	/// <summary>
	/// Show this instance.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
