/// <summary>
/// URL遷移を表すクラス
/// </summary>
public class HpUrlBannerLink : HpBannerLinkBase
{
    /// <summary>
    /// Runs the optional callback, then opens linkUrl; the URL creator sets no callback.
    /// </summary>
    public override void MakeTransition()
    {
        if (transitionCallback != null)
        {
            transitionCallback();
        }
        HpDef.OpenUrl(this.linkUrl);
    }
}
