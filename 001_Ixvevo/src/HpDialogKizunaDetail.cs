using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogKizunaDetail : MonoBehaviour
{
	//----------------------------------------
	// 静的
	//----------------------------------------
	public static HpDialogKizunaDetail I = null;

	//----------------------------------------
	// パブリック変数
	//----------------------------------------
	public HpButtonEX	backButton = null;

	public Text			kizunaNameText = null;
	public Text			kizunaLevelText = null;
	public Text			kizunaExpText = null;

	public Image		kizunaExpBaseGaugeImage = null;
	public Image		kizunaExpCurrentGaugeImage = null;

	public Image		kizunaCharaImage1 = null;
	public Image		kizunaCharaImage2 = null;
	public Text			kizunaCharaName1 = null;
	public Text			kizunaCharaName2 = null;

	public HpScrollList	kizunaRewardList = null;

	//----------------------------------------
	// プライベート変数
	//----------------------------------------
	//  ダイアログ
	private HpDialog mbrThisDialogComponent = null;

	// アイドルリスト
	private HpMasterCharacter mbrCharacter1 = null;
	private HpMasterCharacter mbrCharacter2 = null;

	//----------------------------------------
	// Unity関数
	//----------------------------------------
	public void Awake()
	{
		I = this;
	}

	public void OnDestroy()
	{
		I = null;
	}

	//=============================
	/*!	初期化 */
	//=============================
	public void Start()
	{
		// 自分の管理元HpDialog
		mbrThisDialogComponent = transform.GetComponent<HpDialog>();

		ErrorCheckPublicObject();
		backButton.OnClickUp( () =>
		{
			mbrThisDialogComponent.CloseDialog();
		});
	}

	//=============================
	/*!	更新 */
	//=============================
	public void Update()
	{
	}

	//=============================
	/*!	絆情報詳細表示セット */
	//=============================
	public void SetShowKizunaData(int sFriendshipID , HpMasterCharacter pCharacter1, HpMasterCharacter pCharacter2)
	{
		// Thumbnails load asynchronously. Each callback checks that its Image still exists,
		// because the dialog may be destroyed before the sprite arrives.
		mbrCharacter1 = pCharacter1;
		mbrCharacter2 = pCharacter2;

		//	キャラ画像
		mbrCharacter1.GetSpriteThumbnailNormal((sprite) =>
		{
			if(kizunaCharaImage1 != null) {
				kizunaCharaImage1.sprite = sprite;
			}
		}, false);
		mbrCharacter2.GetSpriteThumbnailNormal((sprite) =>
		{
			if(kizunaCharaImage2 != null) {
				kizunaCharaImage2.sprite = sprite;
			}
		}, false);
		kizunaCharaName1.text = mbrCharacter1.name;
		kizunaCharaName2.text = mbrCharacter2.name;

		//	配置するデータを返す絆一覧
		var kizunaLists = HpMasterManager.GetMasterDataCharacterFriendshipEvents();

		//	報酬のデータ以外をはじく
		var rewardList = kizunaLists
							.Select(kvp => kvp.Value)
							.Where(pMaster => pMaster.characterFriendshipId == sFriendshipID)
							.ToList();

		//	配置するリストをセット，作成
		kizunaRewardList.itemNumPerGroup = rewardList.Count;
		// The list is sized to the reward count before Create, so the items returned afterwards
		// pair one-to-one with rewardList by index.
		kizunaRewardList.Create();

		//	リストをセットする
		var itemList = kizunaRewardList.GetScrollItems();
		for (int i = 0; i < itemList.Count; i++)
		{
			var item = itemList[i].GetComponent<HpDialogKizunaDetailItem>();
			item.SetKizunaData(rewardList[i]);
		}
	}
		
	//=============================
	/*!	publicオブジェクトチェック */
	//=============================
	private void ErrorCheckPublicObject()
	{
	}
}
