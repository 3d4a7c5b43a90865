/*
 * Chooses a creator by the link string's prefix and returns the link that creator builds. Prefixes
 * are tested in the order screen, dialog, http, announcements, so a string starting with https
 * also matches the http case.
 */
using System;


/// <summary>
/// バナー遷移先に対するオブジェクトを作成するファクトリークラス
/// </summary>
public class HpBannerLinkFactory
{
    private const string c_BANNER_LINK_IDENTIFIER_SCREEN = "screen";        // 画面識別子
    private const string c_BANNER_LINK_IDENTIFIER_DIALOG = "dialog";        // ダイアログ識別子
    private const string c_BANNER_LINK_IDENTIFIER_URL = "http";             // URL識別子
    private const string c_BANNER_LINK_IDENTIFIER_ANNOUNCE_DETAIL = "announcements";    // お知らせ詳細識別子

    /// <summary>
    /// 遷移先を生成する
    /// </summary>
    /// <param name="pLinkTo">遷移先文字列</param>
    /// <returns>HpBannerLinkBaseクラスを継承した派生クラスのインスタンス</returns>
    public static HpBannerLinkBase Create(string pLinkTo)
    {
        HpBannerLinkCreaterBase pCreater = null;
        if (pLinkTo.StartsWith(c_BANNER_LINK_IDENTIFIER_SCREEN))
        {   // "screen"時: 画面生成時
            pCreater = new HpScreenBannerLinkCreater();
        }
        else if (pLinkTo.StartsWith(c_BANNER_LINK_IDENTIFIER_DIALOG))
        {   // "dialog"時: ダイアログ生成時
            pCreater = new HpDialogBannerLinkCreater();
        }
        else if(pLinkTo.StartsWith(c_BANNER_LINK_IDENTIFIER_URL))
        {   // "http"時：URL生成時
            pCreater = new HpUrlBannerLinkCreater();
        }
        else if(pLinkTo.StartsWith(c_BANNER_LINK_IDENTIFIER_ANNOUNCE_DETAIL))
        {   // "announcements"時：お知らせ詳細生成時
            pCreater = new HpAnnounceBannerLinkCreater();
        }

        // A string that matches none of the prefixes leaves pCreater null and this call then
        // throws. Callers must therefore pass one of the four known prefixes.
        return pCreater.Create(pLinkTo);
    }

}
