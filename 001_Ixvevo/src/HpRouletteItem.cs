/*
 * Shows one roulette entry by picking, from the serialized sprite sets, the background and
 * percentage sprites whose probPercent equals the requested value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 挑戦ライブ抽選一つ分の表示項目管理
/// </summary>
public class HpRouletteItem : MonoBehaviour
{
	[Header("UI")]
	[SerializeField]
	private Image									backgroundImage;

	[SerializeField]
	private Image									percentageImage;
	

	[Header("Sprite References")]
	[SerializeField]
	private List<HpRouletteItemSprite>				itemSpriteList;

	/// <summary>
	/// パーセントを指定してアイテム表示
	/// </summary>
	public void UpdateItem(int sPercent)
	{
		for (int ii = 0; ii < itemSpriteList.Count; ++ii)
		{
			HpRouletteItemSprite itemSpriteSet	= itemSpriteList[ii];

			// The first matching set wins; if no set matches, both Images keep their previous
			// sprites.
			if(itemSpriteSet.probPercent == sPercent)
			{
				SetItemSprites(itemSpriteSet);
				break;
			}
		}
	}

	/// <summary>
	/// スプライトをセット
	/// </summary>
	private void SetItemSprites(HpRouletteItemSprite pSpriteSet)
	{
		backgroundImage.sprite	= pSpriteSet.backgroundSprite;
		percentageImage.sprite	= pSpriteSet.percentageSprite;
	}
	
	private void NullCheck()
	{
	}
}

/// <summary>
/// 表示確率に応じた背景スプライト
/// </summary>
[Serializable]
public class HpRouletteItemSprite
{
	/// <summary>
	/// Percentage value that UpdateItem matches against.
	/// </summary>
	public int										probPercent;

	public Sprite									backgroundSprite;

	public Sprite									percentageSprite;
}
