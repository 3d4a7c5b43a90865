/*
 * One episode row in the nested story list. In Start it registers its click handler and asks the
 * parent screen for its episode by itemIndex. SetDramaData fills the title, episode number,
 * badges, lock overlay and unlock text. A click starts the drama screen and leaves behind what the
 * selection screen needs when it opens again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ストーリーの一覧を表示しているリスト
/// のアイテムになった時に実行するスクリプト
/// </summary>
public class HpIdolMemoryIdolStoryScrollItem
    : MonoBehaviour
{
    #region 宣言

    public HpScrollItem thisItem;
    public HpButtonEX   thisButton;

    public Text         titleText;
    public Text         episodeIndexText;
    public GameObject   imageNewLogo;
    public GameObject   disableObject;
    public Text        unlockCondition;
    public Image hasVoice;

    private HpMasterDrama mbrDramaMasterData;
    private int mbrCharacterId;

    #endregion

    #region 起動

    private void Start()
    {
        this.ErrorCheckPublicObject();

        // ここでこのスクロールアイテムの機能を決める。
        this.thisButton.OnClickUp(CbSelectEpisode);

        // このアイテムの数だけ親のスクルーリストだから
        // 親のスクロールリストに知らせる
        HpIdolMemoryIdolSelect.I.SetCharacterDrama(this.thisItem.itemIndex, this);

    }

    #endregion

    #region

    /// <summary>
    /// 自身のストーリーのタイトルや状態などを設定
    /// </summary>
    /// <param name="dramaParam">外から指定されたストーリーの情報</param>
    /// <param name="characterId">キャラクターID</param>
    /// <param name="episodeIndex">表示するエピソード番号</param>
    public void SetDramaData(HpScreenEpisodeParameter dramaParam, int characterId, int episodeIndex)
    {
        this.mbrDramaMasterData = dramaParam.drama;
        this.mbrCharacterId   = characterId;

        this.titleText.text = this.mbrDramaMasterData.title;
        // episodeIndex comes from the parent as Count minus itemIndex.
        this.episodeIndexText.text = episodeIndex.ToString();
        this.imageNewLogo.SetActive(HpScreenStoryGroup.I.IsNewDramaId((int)this.mbrDramaMasterData.keyId));
        this.hasVoice.gameObject.SetActive(this.mbrDramaMasterData.HasVoice());
        // The lock overlay shows for the successor entries that were built as unreleased.
        this.disableObject.SetActive(!dramaParam.isReleased);

        this.unlockCondition.text = this.mbrDramaMasterData.releaseConditionText;

    }

    #endregion

    #region 仕組み

	private void CbSelectEpisode()
	{
		// 動いている場合は処理しない。
		if (this.thisItem.IsMoved())
		{
			return;
		}

        HpScreenStoryGroup.SetInputParam(HpScreenStoryGroup.eSTORYTYPE.IDOL_MEMORY_LIST, false, false);

        // 戻ってきたときどのキャラを表示するか
        HpIdolMemoryIdolSelect.SetRestoreCharacterId(this.mbrCharacterId);

        var pCharageki   = new HpCharagekiInputParam();
        pCharageki.charagekiType  = HpScreenCharageki.eCHARAGEKITYPE.DRAMA_ID;
        pCharageki.characterId    = -1;
        pCharageki.dramaId        = (int)this.mbrDramaMasterData.keyId;
        // Both the next and the from screen are STORY_FILE.
        pCharageki.nextScreen     = HpDef.eSCREENPATHTYPE.STORY_FILE;
        pCharageki.fromScreen     = HpDef.eSCREENPATHTYPE.STORY_FILE;
        pCharageki.hasVoice       = this.mbrDramaMasterData.HasVoice();
        pCharageki.breaktimeInfo  = null;
        // The end response is stored in a static field, and the selection screen's Start shows its
        // rewards when that screen loads again.
        pCharageki.AdditionalEndAction = (res) =>
        {
            HpIdolMemoryIdolSelect.SetOpenDialogItem(res);
        };


        // The input is set and the screen requested only inside the callback, once
        // PrepareCharageki calls it.
        HpScreenCharageki.PrepareCharageki(pCharageki, pCharageki.hasVoice, () =>
        {
            HpScreenCharageki.SetInputParam(pCharageki);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CHARAGEKI, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);

        });

    }

    #endregion

    // 他と同じ処理
    #region インスタンス生成されたときチェック

    private void ErrorCheckPublicObject()
    {
    }

    #endregion
}
