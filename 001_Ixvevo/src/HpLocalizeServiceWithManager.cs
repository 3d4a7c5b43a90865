/// <summary>
/// Looks up localized messages by code through static HpLocalizeManager.
/// </summary>
public class HpLocalizeServiceWithManager : HpLocalizeService
{
    public HpLocalizeMessage GetMessage(string pLocalizationCode)
    {
        return HpLocalizeManager.GetMessage(pLocalizationCode);
    }
}
