/*
 * Fills one ranking row when it starts. It takes its ranker from
 * HpScreenEventRankingList.I.GetCurrentRankers() at its own itemIndex and writes the name, level,
 * total point and formatted rank. It then sets the rank font, the crown and rank position, the
 * own-row frame, the face icon and up to medalImageList.Count medal slots. If the current ranking
 * has not been fetched yet, the texts are cleared and the crown is hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントランキング scrollList
/// </summary>
public class HpScreenEventRankingListItem : MonoBehaviour
{
	// フォントサイズ変更値
	private const int c_CHANGE_FONT_BORDER_RANK = 10;	// 何位以上がフォント変更対象か
	private const int c_FONT_SIZE_FOR_TOP_RANK = 50;	// FONT変更値
	/// <summary>
	/// Rank text x positions: -355 leaves room for a crown on ranks 1 to 3, and -394 is used when
	/// no crown is shown.
	/// </summary>
	private const int c_TOP_RANK_POS_X = -355;			// ランク位置(王冠アリ)
	private const int c_NORMAL_RANK_POS_X = -394;		// ランク位置(王冠ナシ)

	//=============================================================================
	// 本クラスの処理に必要な構造体・列挙体
	//=============================================================================

	//=============================================================================
	// 本クラスの処理に必要な定数
	//=============================================================================

	//=============================================================================
	/** メンバー変数 */
	/// <summary> スクロールオブジェクト </summary>
	public HpScrollItem thisScrollItem;

	/// <summary> ユーザー名テキスト </summary>
	public Text playerNameText;

	/// <summary> ユーザーレベルテキスト </summary>
	public Text playerLevelText;

	/// <summary> ユーザーポイントテキスト </summary>
	public Text playerPointText;

	/// <summary> ユーザーランクテキスト </summary>
	public Text playerRankText;

	/// <summary> FaceIcon </summary>
	public Transform faceIconParent;

	/// <summary> ランキングアイコンを格納するimage </summary>
	public Image crownImage;

	/// <summary> 金冠のsprite </summary>
	public Sprite goldCrownSprite;

	/// <summary> 銀冠のsprite </summary>
	public Sprite silverCrownSprite;

	/// <summary> 銅冠のsprite </summary>
	public Sprite bronzeCrownSprite;

	/// <summary> 自分のランキングリストを示す強制表示フレーム </summary>
	public GameObject myRankListFrame;

	/// <summary> メダル表示用UI </summary>
	public List<Image> medalImageList;

	/// <summary> メダルランク表示UI </summary>
	public List<HpMedalRank> medalRank;

	//=============================================================================
	// Unity標準メソッド
	//=============================================================================
	void Start ()
	{
		ErrorCheckPublicObject();
		string textMessage = HpLocalizeManager.GetMessage("marathon/rank_text").message;

		// 現在のランキングデータ
		List<HpResponseEventRanker> rankers = HpScreenEventRankingList.I.GetCurrentRankers();

		// ランキングのデータがnull
		if (rankers == null)
		{
			playerNameText.text = string.Empty;
			playerLevelText.text = string.Empty;
			playerPointText.text = string.Empty;
			playerRankText.text = string.Empty;
			crownImage.gameObject.SetActive(false);
			return;
		}

		//col htt response ranker//
		HpResponseEventRanker data = rankers[thisScrollItem.itemIndex];

		//名前
		playerNameText.text = data.name;

		//レベル
		playerLevelText.text = data.level.ToString();

		//ポイント
		playerPointText.text = data.competition.totalPoint.ToString();

		//ランキング
		playerRankText.text = string.Format(textMessage, data.competition.ranking);

		// Ranks 1 through 10 get font size 50; larger ranks keep the size the text already has.
		if (data.competition.ranking <= c_CHANGE_FONT_BORDER_RANK) {
			playerRankText.fontSize = c_FONT_SIZE_FOR_TOP_RANK;
		}

		//アイコン強制描画初期化 //再度変更
		playerRankText.rectTransform.localPosition = Vector3.right * c_TOP_RANK_POS_X;
		// The crown and the crowned position are set first, and the default case undoes both.
		// Example: rank 2 shows the silver crown at x -355, while rank 7 hides the crown and moves
		// the text to -394, keeping font size 50.
		crownImage.gameObject.SetActive(true);


		//メダル表示
		switch (data.competition.ranking)
		{
			case 1:
				crownImage.sprite = goldCrownSprite;
				break;
			case 2:
				crownImage.sprite = silverCrownSprite;
				break;
			case 3:
				crownImage.sprite = bronzeCrownSprite;
				break;
			default:
				crownImage.gameObject.SetActive(false);
				playerRankText.rectTransform.localPosition = Vector3.right * c_NORMAL_RANK_POS_X;
				break;
		}

		// 自分のランキング
		myRankListFrame.SetActive(data.id == (long)HpUserData.I.userId);

		//プレイヤーアイコン
		HpFaceIcon faceIcon = HpFaceIcon.LoadFaceIconXS(faceIconParent);
		faceIcon.SetCardData(new HpUserCard(data.card, null));

		//メダル表示リストのUIセット
		for (var i = 0; i < medalImageList.Count; i++)
		{
			var medalImage = medalImageList[i];
			// Slot i is used only if the ranker has a configured medal at i with a non-zero id;
			// other slots are hidden. Example: with three images and two configured medals, slot 2
			// is hidden.
			if (i < data.configuredMedals.Count() && data.configuredMedals[i].id != 0)
			{
				// The medal is found by matching its master keyId to the configured id. If none
				// matches, the slot is left as it is.
				var medal = HpMasterManager.GetMasterData<HpMasterMedals>().Values.FirstOrDefault(m => (int)m.keyId == data.configuredMedals[i].id);
				if(medal != null)
				{
					medalRank[i].Enable(medal.IsNumbered(), data.configuredMedals[i].num);
					medal.GetSpriteAsync((sprite) => {
						// The sprite arrives asynchronously, possibly after this row is destroyed;
						// Unity's null check on a destroyed Image then skips the assignment.
						// Clearing the material makes the Image use its default material.
						if (medalImage != null)
						{
							medalImage.sprite = sprite;
							medalImage.material = null;
						}
					});
				}
			}
			else
			{
				medalImage.gameObject.SetActive(false);
			}
		}
		//プレイヤー名クリック：なし
	}

	//=============================================================================
	// エラーチェック用メソッド
	//=============================================================================
	/// <summary>
	/// インスペクタで外部からアサインされている必要があるオブジェクトをチェックします
	/// </summary>
	private void ErrorCheckPublicObject()
	{
	}
}
