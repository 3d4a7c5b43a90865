public class HpAnnounceBannerLink : HpBannerLinkBase
{
    /// <summary>
    /// Does nothing; the caller is expected to act on callbackType OPEN_ANNOUNCE_DETAIL and
    /// linkUrl.
    /// </summary>
    public override void MakeTransition()
    {
    }
}
