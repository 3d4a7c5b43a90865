/*
 * Builds an announcement-detail banner link from a link string, keeping the text after the first
 * colon as its URL field.
 */
using System;


/// <summary>
/// お知らせ詳細遷移先を生成するクリエータークラス
/// </summary>
public class HpAnnounceBannerLinkCreater : HpBannerLinkCreaterBase
{
    /// <summary>
    /// お知らせ詳細情報から遷移先を作成
    /// </summary>
    /// <returns>HpBannerLinkBaseクラスを継承した派生クラスのインスタンス</returns>
    public override HpBannerLinkBase Create(string pLinkTo)
    {
        HpBannerLinkBase pAnnounce = new HpAnnounceBannerLink();
        // The string needs at least one ':'. For example, "announcements:42" yields linkUrl "42",
        // and any further colon-separated segments are dropped.
        string[] sSplitPath = pLinkTo.Split(c_SPLIT_CHAR);
        pAnnounce.linkUrl = sSplitPath[1];
        pAnnounce.callbackType = HpBannerLinkBase.eCALLBACK_TYPE.OPEN_ANNOUNCE_DETAIL;
        pAnnounce.isValid = true;
        pAnnounce.transitionCallback = null;

        return pAnnounce;
    }
}
