/// <summary>
/// Writes the localized level prefix joined with the given live level number into each level text
/// before playback.
/// </summary>
public class HpAnimationPartyLiveOpening : HpAnimSkipController
{
    public TMPro.TextMeshProUGUI[] levelText;

    public void Initialize(int sLiveLevel)
    {
        for(int i = 0; i < levelText.Length; ++i)
        {
            string levelTxt = HpLocalizeManager.GetMessage("common/lv").message;
            levelText[i].text = levelTxt + sLiveLevel;
        }
    }

}
