using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enable shows or hides the rank object. For a numbered rank it formats the number with thousands
/// grouping into the localized rank text, e.g. 12345 becomes "12,345" under a culture that groups
/// with commas.
/// </summary>
public class HpMedalRank : MonoBehaviour
{
    public GameObject rank = default;
    public Text numberText = default;

    public void Start()
    {
        ErrorCheck();
    }

    private void ErrorCheck()
    {
    }

    public void Enable(bool isNumbered, int num)
    {
        rank.SetActive(isNumbered);
        if (isNumbered)
        {
            string count = num.ToString("#,0");
            numberText.text = string.Format(HpLocalizeManager.GetMessage("medal/rank_text").message, count);
        }
    }
}
