/// <summary>
/// ダイアログ遷移を表すクラス
/// </summary>
public class HpDialogBannerLink : HpBannerLinkBase
{
    /// <summary>
    /// Runs the optional callback first so it can prepare the dialog, then requests dialogPath.
    /// </summary>
    public override void MakeTransition()
    {
        if (transitionCallback != null)
        {
            transitionCallback();
        }

        HpUIManager.ReqDialog(
            dialogPath
        );
    }
}
