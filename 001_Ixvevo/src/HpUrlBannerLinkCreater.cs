/// <summary>
/// URL遷移先を生成するクリエータークラス
/// </summary>
public class HpUrlBannerLinkCreater : HpBannerLinkCreaterBase
{
    /// <summary>
    /// URL情報から遷移先を作成
    /// </summary>
    /// <returns>HpBannerLinkBaseクラスを継承した派生クラスのインスタンス</returns>
    public override HpBannerLinkBase Create(string pLinkTo)
    {
        HpBannerLinkBase pUrl = new HpUrlBannerLink();
        // Keeps the whole link string as the URL, since the factory routes only strings beginning
        // with "http" here; no parsing or callback is added.
        pUrl.linkUrl = pLinkTo;
        pUrl.callbackType = HpBannerLinkBase.eCALLBACK_TYPE.REQ_URL;
        pUrl.isValid = true;
        pUrl.transitionCallback = null;

        return pUrl;
    }
}
