/// <summary>
/// Bundles a gasha id, its announcement id and flags for whether an announcement and featured items
/// exist; the list page passes it to the announcement dialog.
/// </summary>
public class HpScreenGashaInputParam
{

    public int gashaId;
    public int announcementId;
    public bool hasAnnouncementId;
    public bool hasFeatureItem;

    public HpScreenGashaInputParam(int gashaId, int announcementId, bool hasAnnouncementId, bool hasFeatureItem)
    {
        this.gashaId = gashaId;
        this.announcementId = announcementId;
        this.hasAnnouncementId = hasAnnouncementId;
        this.hasFeatureItem = hasFeatureItem;
    }

}
