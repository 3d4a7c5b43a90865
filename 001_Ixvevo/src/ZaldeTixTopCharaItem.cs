/*
 * One character entry in the live top unit list. On Start it takes the card and motivation for its
 * scroll index from the live top screen and fills a motivation gauge. It then loads a face icon
 * scaled to its slot and shows the kizuna marker when live top recommends it.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// LIVEゲーム前のLiveTopに表示するキャラ単体
/// </summary>
public class ZaldeTixTopCharaItem : MonoBehaviour
{
	//! 生成・破棄
	//-----------------------------------

	//! スクロールアイテム
	public HpScrollItem scrollItem;

	//! Start
	public void Start()
	{
		// Runs once, so later changes to the unit are not reflected by this item.
		ErrorCheck();
		UpdateGUI();
	}

	//! Update
	public void Update()
	{
	}

	//! エラーチェック
	private void ErrorCheck()
	{
	}


	//! 更新系
	//-----------------------------------


	//! アイコンの座標変更オブジェクト
	public GameObject iconPosObj;

	//! Kizunaオブジェクト
	public GameObject kizunaObj;

	//! モチベーションを親オブジェクト情報
	public Transform motivationParent;

	//! FaceIconクラス
	private HpFaceIcon mbrFaceIcon;

	//! GUI情報の更新の更新
	private void UpdateGUI()
	{
		HpScreenLiveTop lTop = HpScreenLiveTop.I;
		// The scroll item's index selects the unit member, so HpScreenLiveTop.I must exist before
		// Start.
		HpUserCard lUserCard = lTop.GetUnitMemberCard(this.scrollItem.itemIndex);
		int lMotivationCount = lTop.GetCardMotivation(lUserCard.cardId);
		HpMotivation lMotivation = new HpMotivation(lMotivationCount);

		// A new gauge is loaded under motivationParent on each call.
		HpMotivationGauge lMotivationGauge = HpMotivationGauge.Load(motivationParent);
		lMotivationGauge.Initialize();
		lMotivationGauge.SetCurrentMotivation(lMotivation);
		LoadFaceIcon();
		this.mbrFaceIcon.SetCardData(lUserCard, false, false, null);
		this.mbrFaceIcon.SetKizunaButtonActive(false);

		// The kizuna object is active only when live top reports a kizuna recommendation for this
		// index.
		this.kizunaObj.gameObject.SetActive(lTop.CheckIsKizunaPerforamnce(this.scrollItem.itemIndex));//パフォーマンスボニス絆推奨ならactive

	}

	/// <summary>
	/// FaceIconをロードする
	/// </summary>
	private void LoadFaceIcon()
	{
		this.mbrFaceIcon = HpFaceIcon.LoadFaceIconM(this.iconPosObj.transform);

		var lRec = this.iconPosObj.GetComponent<RectTransform>();
		float lsize = lRec.sizeDelta.x;
		// Scale is slot width over 225: a 180-wide slot gives 0.8 on x and y, while z is left
		// unchanged.
		float lscale = (lsize / ZaldeTixTopCharaItem.c_ICON_M_SIZE);

		Vector3 lScale = this.mbrFaceIcon.transform.localScale;
		lScale.x = lscale;
		lScale.y = lscale;
		this.mbrFaceIcon.transform.localScale = lScale;

	}

	/// <summary>HpFaceIconLのサイズ</summary>
	public const int c_ICON_M_SIZE = 225;
}
