/*
 * Fills one ranking row in Start from the ranker at its item index on the ranking screen, and
 * frames the row when that ranker is the current user.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ハイスコアランキングの一行：順位、プロデューサー名とレベル、ハイスコア、設定カード。
/// </summary>
public class HpScreenHiScoreRankingListItem : MonoBehaviour
{
	public HpScrollItem thisItem;

	public Text textRank;

	public Text textName;

	public Text textLevel;

	public Text textScore;

	public Transform faceIconParent;

	/// <summary>
	/// 自分の行を示す枠
	/// </summary>
	public GameObject myRankFrame;

	void Start()
	{
		// Needs HpScreenHiScoreRanking.I set and itemIndex assigned by the time Start runs.
		HpResponseEventRanker pRanker = HpScreenHiScoreRanking.I.GetRanker( thisItem.itemIndex );

		textRank.text = pRanker.competition.ranking.ToString();
		textName.text = pRanker.name;
		textLevel.text = pRanker.level.ToString();
		textScore.text = pRanker.competition.totalPoint.ToString();
		// The user id is widened to long to compare with the ranker's id.
		myRankFrame.SetActive( pRanker.id == (long)HpUserData.I.userId );

		HpFaceIcon pFaceIcon = HpFaceIcon.LoadFaceIconXS( faceIconParent );
		// The ranker's card is wrapped as a user card for the face icon.
		pFaceIcon.SetCardData( new HpUserCard( pRanker.card, null ) );
	}
}
