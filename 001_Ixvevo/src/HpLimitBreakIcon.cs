/*
 * Shows a card's limit-break count as an icon. SetCardData reads the user card's count and its
 * master card's maximum and passes them to SetNumber. SetNumber shows the numbered sprite for
 * counts from one up to below the maximum, the max display at or above it, and neither at zero.
 * When the max animation is requested, it is played and remembered, and OnEnable replays it so an
 * icon activated later still animates.
 */
using UnityEngine;
using UnityEngine.UI;

/////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 限界突破数アイコン       
/// </summary>
/////////////////////////////////////////////////////////////////////////////////////////////
public class HpLimitBreakIcon : MonoBehaviour
{
	//============================================================================
	// 定数
	//============================================================================

	// Prefabへのパス
	private const string c_PREFAB_PATH = "Prefab/LimitBreakIcon";
	//============================================================================
	// 変数
	//============================================================================

	/// <summary>限界突破物の数</summary>
	public GameObject limitBreakNormal;

	/// <summary>アイコンの画像を取得する</summary>
	public Image limitBreakCountImage;

	/// <summary>限界突破が上限の時の表示</summary>
	public GameObject limitBreakMax;

	public Animation maxAnimation;


	[HeaderAttribute("Resource")]
	public Sprite[] limitBreakCountSprites;

	/// <summary>
	/// Only ever set to true, so later OnEnable calls replay the max animation even after SetNumber
	/// has shown a lower count.
	/// </summary>
	private bool mbrPlayMaxAnim = false;
	//============================================================================
	// 関数
	//============================================================================

	void OnEnable()
	{
		//バウンドアニメーションはアクティブ化してから行う
		if(this.mbrPlayMaxAnim) this.maxAnimation.Play();
	}

	/// <summary>
	/// カードデータを更新する
	/// @params カードデータ
	/// @return なし
	/// </summary>
	public void SetCardData( HpUserCard pUserCard, bool bIsPlayMaxAnimation = true )
	{
		//カードデータをもとにマスターデータを取得する
		var pMasterCard = pUserCard.GetMasterCard();
		this.SetNumber(pUserCard.limitBreakingsCount, pMasterCard.limitBreakingsMaxCount, bIsPlayMaxAnimation);
	}


	public void SetNumber(int sCount, int sMaxCount, bool bIsPlayMaxAnimation = true)
	{
		bool isBreak = (sCount > 0);
		// isMax depends on the maximum alone, so with a maximum of 0 a count of 0 already shows
		// the max display.
		bool isMax = (sCount >= sMaxCount);

		//表示を変更
		this.limitBreakNormal.SetActive( isBreak && !isMax );
		this.limitBreakMax.SetActive( isMax );

		// Change image
		if(isBreak && !isMax) {
			// Counts start at 1, so the sprite index is count - 1. With a maximum of 5, counts 1–4
			// use sprites 0–3, which the array must contain.
			var imageNum	= sCount-1;
			this.limitBreakCountImage.sprite	= this.limitBreakCountSprites[imageNum];
		}

		//上限時にはアニメーションを再生
		if(bIsPlayMaxAnimation && isMax)
		{
			this.maxAnimation.Play();
			this.mbrPlayMaxAnim = true;
		}
	}

	/// <summary>
	/// 自分の拡縮幅を変更する
	/// </summary>
	/// <param name="fScale">拡縮幅</param>
	public void SetScale( float fScale = 1f )
	{
		this.transform.localScale = new Vector2( fScale, fScale );
	}

	/// <summary>
	/// 自身を読み込む。
	/// </summary>
	/// <param name="pParent">親要素</param>
	/// <returns>読み込んだ自分自身</returns>
	public static HpLimitBreakIcon Load( Transform pParent )
	{
		var	aPrefab	= HpResourceManager.LoadResource<GameObject>(c_PREFAB_PATH);
		var aObj	= UnityEngine.Object.Instantiate(aPrefab) as GameObject;
		aObj.SetActive(true);
		aObj.transform.SetParent(pParent, false);

		return aObj.GetComponent<HpLimitBreakIcon>();
	}
}
