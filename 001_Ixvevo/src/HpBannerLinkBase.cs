/*
 * Holds the common state of a banner link. The creators fill in the callback type, the screen or
 * dialog target, the URL, the tab and an optional callback, and each subclass's MakeTransition
 * acts on these fields. dialogPath defaults to ERROR and bannerTabType to NONE until a creator
 * sets them.
 */
using System;


/// <summary>
/// バナー遷移先を表す抽象クラス
/// </summary>
public abstract class HpBannerLinkBase
{
    public enum eCALLBACK_TYPE
    {
        NONE,
        REQ_SCREEN,
        REQ_DIALOG,
        REQ_URL,
        OPEN_ANNOUNCE_DETAIL
    }

    public enum eBANNER_TAB
    {
        NONE = -1,
        EVENT = 0,              // イベント情報のタブ
        EVENT_COLLECTION = 1,   // 集計中情報のタブ
        EVENT_REWARD = 2,       // 報酬集計中情報のタブ
        GASHA = 3,              // ガシャ情報のタブ
    };

    public eCALLBACK_TYPE callbackType;
    public HpDef.eSCREENPATHTYPE screenPath;
    public HpDef.eDIALOGPATHTYPE dialogPath = HpDef.eDIALOGPATHTYPE.ERROR;
    public System.Action transitionCallback;
    public bool isValid;
    public string linkUrl = String.Empty;
    public eBANNER_TAB bannerTabType = eBANNER_TAB.NONE;

    /// <summary>
    /// 画面遷移を行います
    /// </summary>
    public abstract void MakeTransition();
}
