/*
 * Two plain parameter holders for a staged scene: input settings filled in before it runs, and the
 * choice result it reports back.
 */
using System;
using UnityEngine;
using Ixvevo;


/// <summary>
/// HpSceneCharagekiで一旦使われる演出入力パラメタ
/// Rev 1.0
/// </summary>
public class HpCharagekiInputParam
{        
    /// 次、戻るシーンをここで初期化
    public HpDef.eSCREENPATHTYPE nextScreen;
    public HpDef.eSCREENPATHTYPE fromScreen;
    public HpScreenCharageki.eCHARAGEKITYPE charagekiType;
    /// <summary>
    /// -1 means no character is set, and Reset restores this value.
    /// </summary>
    public int characterId = -1;
    public int dramaId;
    public bool hasVoice = true;
    public bool disableSkipButton;
    public bool checkIsNew;
    public bool isNewCharageki;

    public HpResponseQuestsBreaktime breaktimeInfo;
    public HpResponseDramaStarting assetsInfo;
    
    public HpLoadingManager.eLOADTYPE endLoadingType;

    public Action AlternativeEndAction;
    public Action<HpResponseEndDrama> AdditionalEndAction;

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset()
    {
        // Reset leaves isNewCharageki and the two end actions unchanged.
        charagekiType = HpScreenCharageki.eCHARAGEKITYPE.SPECIFIC_CHARA;
        characterId = -1;
        nextScreen = HpDef.eSCREENPATHTYPE.MY_PAGE;
        fromScreen = HpDef.eSCREENPATHTYPE.MY_PAGE;
        dramaId = 0;
        hasVoice = true;
        disableSkipButton = false;
        checkIsNew = false;
        breaktimeInfo = null;
        assetsInfo = null;
        endLoadingType = HpLoadingManager.eLOADTYPE.SCREEN;
    }
}


//
// 演出からでてくる選択肢の返り値
//
public class HpCharagekiOutputParam
{
    public bool isSelectionExist;
    public bool isChosen;
    /// <summary>
    /// -1 while no option has been chosen.
    /// </summary>
    public int optionNum = -1;

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset()
    {
        isSelectionExist = false;
        isChosen = false;
        optionNum = -1;
    }
    public HpCharagekiOutputParam Clone()
    {
        // Copies the three fields into a new instance, so a later Reset on the source does not
        // change the copy.
        var clone = new HpCharagekiOutputParam();
        clone.isChosen = isChosen;
        clone.isSelectionExist = isSelectionExist;
        clone.optionNum = optionNum;
        return clone;
    }
}
