/*
 * Row for one episode in an area's list. Start fills it from the episode parameter at its scroll
 * index, and a tap starts that drama through the charageki screen with the story file as both
 * source and destination.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カワウソストーリー本編エピソード単品.
/// </summary>
public class HpStoryEpisodeSelectListScrollItem : MonoBehaviour
{
	/// <summary> スクロールアイテム </summary>
	public HpScrollItem thisItem;
	/// <summary> ボタン </summary>
	public HpButtonEX thisButton;

	/// <summary>タイトルテキスト</summary>
	public Text titleText;
	/// <summary>話数テキスト</summary>
	public Text episoceIndexText;
	/// <summary>NEWアイコン</summary>
	public GameObject newImageIcon;
	/// <summary>無効アイコン</summary>
	public GameObject disableObject;
	/// <summary>解除条件テキスト</summary>
	public Text unlockCondition;
	/// <summary> ボイスありアイコン </summary>
	public Image hasVoice;

	/// <summary>ドラマID</summary>
	private int mbrDramaId;

	private HpMasterDrama			mbrDramaMasterData;
	private HpScreenEpisodeParameter mbrEpisodeParameter;

	// Use this for initialization
	void Start()
	{
		ErrorCheckPublicObject();

		// 選べるボタンのコールバックを登録.
		thisButton.OnClickUp(CbSelecteEpisode);

		// The parameter is fetched by this row's scroll index, so that index must exist in the
		// episode select screen's list.
		mbrEpisodeParameter = HpScreenNormalStoryEpisodeSelect.I.GetDramaParam(thisItem.itemIndex);
		mbrDramaMasterData = mbrEpisodeParameter.drama;
		mbrDramaId = (int)mbrDramaMasterData.keyId;

		titleText.text = mbrDramaMasterData.title;
		episoceIndexText.text = HpScreenNormalStoryEpisodeSelect.I.GetEpisodeIndex(thisItem.itemIndex).ToString();
		newImageIcon.SetActive(HpScreenStoryGroup.I.IsNewDramaId(mbrDramaId));
		hasVoice.gameObject.SetActive(mbrDramaMasterData.HasVoice());

		// Unreleased episodes show the disable cover together with the unlock condition text.
		disableObject.SetActive(!mbrEpisodeParameter.isReleased);
		unlockCondition.text = mbrDramaMasterData.releaseConditionText;
	}

	/// <summary>
	/// エピソードを選択した時.
	/// </summary>
	void CbSelecteEpisode()
	{
		// Ignored while the scroll item reports movement.
		if (thisItem.IsMoved())
		{
			return;
		}

		// Returning from the drama reopens this screen at EPISODE. The back-to-produce flag is
		// passed through, while the idol file return settings fall back to false and -1.
		HpScreenStoryGroup.SetInputParam(HpScreenStoryGroup.eSTORYTYPE.EPISODE, HpScreenStoryGroup.GetInputParam());
		HpScreenNormalStoryEpisodeSelect.SetRestoreAreaId();

		// チャラゲキ情報を構築.
		HpCharagekiInputParam pInputParam = new HpCharagekiInputParam();
		pInputParam.charagekiType = HpScreenCharageki.eCHARAGEKITYPE.DRAMA_ID;
		// With the DRAMA_ID type only the drama id selects the content, so the character id stays
		// -1.
		pInputParam.characterId = -1;
		pInputParam.dramaId = mbrDramaId;
		pInputParam.nextScreen = HpDef.eSCREENPATHTYPE.STORY_FILE;
		pInputParam.fromScreen = HpDef.eSCREENPATHTYPE.STORY_FILE;
		pInputParam.hasVoice = mbrDramaMasterData.HasVoice();
		pInputParam.breaktimeInfo = null;

		// チャラゲキ情報を取得してシーン遷移.
		HpScreenCharageki.PrepareCharageki(pInputParam, pInputParam.hasVoice, () =>
		{
			// チャラゲキ情報を構築して保持.
			HpScreenCharageki.SetInputParam(pInputParam);
			// シーン遷移.
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CHARAGEKI);
		});
	}


	/// @name	エラーチェック
	private void ErrorCheckPublicObject()
	{
	}
}
