/// <summary>
/// ローカライズ文言.
/// </summary>
public interface HpLocalizeService
{
	HpLocalizeMessage GetMessage(string pLocalizationCode);
}
