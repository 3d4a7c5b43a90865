/*
 * Groups the sub-cut slots of one layout and forwards each call to every HpScreenMyPageCutin in
 * cutinList. SetCardData pairs slot i with subCutData[i] and cutinParamList[i], so both lists need
 * at least as many entries as cutinList. HpScreenMyPageCutinGroup holds the main cut separately
 * from its sub-cut list. HpScreenMyPageCutinData carries a card, its words and the talkOrder that
 * the automatic voice sequence follows.
 */
#region using

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
/// マイページ単体のカットイン管理クラス
/// </summary>
public class HpScreenMyPageCutinManager : MonoBehaviour
{
    #region Field (public)

    /// <summary>掛け合いカットリスト</summary>
    public List<HpScreenMyPageCutin> cutinList      = new List<HpScreenMyPageCutin>();
    /// <summary>カットインのパラメータ</summary>
    public List<HpScreenMyPageCutinParam> cutinParamList = new List<HpScreenMyPageCutinParam>();
    #endregion

    #region Unity event

    private void Start()
    {
        this.ErrorCheck();
    }

    private void Update()
    {
    }

    #endregion

    #region Static method

    /// <summary>
    /// 掛け合いに表示するキャラをセットする
    /// </summary>
    public void SetCardData(HpScreenMyPageCutinGroup pCutinDataGroup, Action pCbStopAutoVoice)
    {
        // The loop is bounded by cutinList, so sub-cuts beyond the slot count get no slot. A
        // shorter subCutData or cutinParamList throws ArgumentOutOfRangeException.
        for (int i = 0; i < this.cutinList.Count; i++)
        {
            // i is also passed as the sub-cut index that picks the serif window type from the talk
            // layout.
            this.cutinList[i].SetCutinData(pCutinDataGroup.subCutData[i], pCutinDataGroup.talkLayout, i, pCutinDataGroup.wordType,this.cutinParamList[i], pCbStopAutoVoice);
        }
    }

    /// <summary>
    /// 掛け合いのアニメーションを再生する
    /// </summary>
    public void PlayAnimation(HpScreenMyPageCutin.eCUTIN_ANIM_TYPE eAnimType)
    {
        // All slots are started together; per-slot delays come from each slot's own parameters.
        foreach (var cutin in this.cutinList)
        {
            cutin.PlayAnimation(eAnimType);
        }
    }

    /// <summary>
    /// セリフのアニメーションを再生する
    /// </summary>
    public void PlaySerifAnimation(HpScreenMyPageSerif.eSERIF_ANIM_TYPE eAnimType)
    {
        foreach (var cutin in this.cutinList)
        {
            cutin.PlaySerifAnimation(eAnimType);
        }
    }
    /// <summary>掛け合いのカットインが終了しているかどうかを返す</summary>
    public bool IsEndCutinAnimation()
    {
        // Reports ended only when every slot has ended; an empty cutinList counts as ended.
        foreach (var cutin in this.cutinList)
        {
            if (!cutin.IsEndCutinAnimation())
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>掛け合いのセリフが終了しているかどうかを返す</summary>
    public bool IsEndCutinSerifAnimation()
    {
        foreach (var cutin in this.cutinList)
        {
            if (!cutin.IsEndCutinSerifAnimation())
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>ボイスを再生する</summary>
    public HpAudioSource PlayVoice(int sCutinIndex)
    {
        // sCutinIndex must be a valid cutinList index.
        return this.cutinList[sCutinIndex].PlayVoice();
    }
    /// <summary>ボイスを止める</summary>
    public void StopAllVoice()
    {
        for (int i = 0; i < this.cutinList.Count; i++)
        {
            this.cutinList[i].StopVoice();
        }
    }
    /// <summary>
    /// Returns the list field itself, so changes made through the result affect this manager.
    /// </summary>
    public List<HpScreenMyPageCutin> GetCutinList()
    {
        return this.cutinList;
    }
    #endregion

    #region private method

    /// <summary>
    /// エラー検出
    /// </summary>
    private void ErrorCheck()
    {
    }

    #endregion
}

/// <summary>
/// カットイングループ
/// メインカットはリストに含まないので注意
/// </summary>
public class HpScreenMyPageCutinGroup
{
    #region Field (public)

    /// <summary>Kawaii キャラのメインカット</summary>
    public HpScreenMyPageCutinData mainCutData;
    /// <summary>カットレイアウト</summary>
    public HpMasterCardTalkLayouts talkLayout;
    /// <summary>セリフの数</summary>
    public HpScreenMyPageCutinSelectManager.eWORD_TYPE wordType = HpScreenMyPageCutinSelectManager.eWORD_TYPE.WORD_SINGLE;
    /// <summary>Kawaii キャラのサブカットリスト</summary>
    public List<HpScreenMyPageCutinData> subCutData = new List<HpScreenMyPageCutinData>();
    #endregion

}

/// <summary>
/// キャラクターカットインの情報
/// </summary>
public class HpScreenMyPageCutinData
{
    #region Field (public)

    /// <summary>Kawaii キャラのカード情報</summary>
    public HpUserCard cardData;
    /// <summary>Kawaii キャラのカット情報</summary>
    public HpMasterWords characterWord;
    /// <summary>表示する順番</summary>
    public int talkOrder;
    #endregion

}
