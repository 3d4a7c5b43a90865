/// <summary>
/// 画面遷移を表すクラス
/// </summary>
public class HpScreenBannerLink : HpBannerLinkBase
{
    /// <summary>
    /// Runs the optional callback first so the target screen's parameters are set before ReqScreen
    /// loads screenPath.
    /// </summary>
    public override void MakeTransition()
    {
        if (transitionCallback != null)
        {
            transitionCallback();
        }
        HpUIManager.ReqScreen(screenPath, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
}
