/*
 * Shows one configured medal slot. SetConfiguredMedal stores the medal id, then uses it to enable
 * the select button, show the rank badge and choose between the placeholder image and the medal
 * sprite. A click on the button looks up that id's master data and opens the medal setting dialog
 * for this slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpConfiguredMedal : MonoBehaviour
{
    // 各メダルに対する要素
    public int configuredIndex = 0;
    /// <summary>
    /// Zero marks an empty slot: the button is disabled and no rank lookup is made.
    /// </summary>
    public int medalId = 0;
    public Text nameText = default;
    public Image defaultImage = default;
    public Image medalImage = default;
    public HpButtonEX selectButton = default;
    public HpMedalRank rank = default;

    void Start()
    {
        selectButton.OnClickUp(() =>
        {
            // Reads medalId when clicked, so the id from the latest SetConfiguredMedal call is
            // used.
            HpMasterMedals config = HpScreenMedalSetting.I.GetMedalFromMasterMedals(medalId);

            OpenMedalDialogParam param_ = new OpenMedalDialogParam(
                    this.configuredIndex,

                    HpLocalizeManager.GetMessage("medal/dialog_title").message + (this.configuredIndex + 1).ToString(),
                    config,
                    OpenMedalDialogParam.ButtonDisplayType.DISPLAY_UNSELECT_BUTTON);

            HpDialogMedalSetting.SetInputParam(param_);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MEDAL_SETTING);
        });
    }

    public void SetConfiguredMedal(int id, string name, Sprite sprite)
    {
        medalId = id;

        CheckActivateButton();
        SetConfigureMedalText(name);

        DisplayRanking();

        // A null sprite shows the placeholder and hides the medal image; otherwise the two swap.
        if (sprite == null)
        {
            defaultImage.gameObject.SetActive(true);
            medalImage.gameObject.SetActive(false);
        }
        else
        {
            defaultImage.gameObject.SetActive(false);
            medalImage.gameObject.SetActive(true);
            SetConfigureMedalImage(sprite);
        }
    }

    private void CheckActivateButton()
    {
        if (medalId == 0)
        {
            selectButton.enabled = false;
        }
        else
        {
            selectButton.enabled = true;
        }
    }

    private void SetConfigureMedalText(string name)
    {
        nameText.text = name;
    }

    private void DisplayRanking()
    {
        if (medalId != 0)
        {
            var config = HpScreenMedalSetting.I.GetMedalFromMasterMedals(medalId);
            // The rank number comes from the response medal count keyed by the master's keyId, not
            // by medalId.
            rank.Enable(config.IsNumbered(), HpScreenMedalSetting.I.GetResponseMedalNum((int)config.keyId));
        }
    }

    private void SetConfigureMedalImage(Sprite sprite)
    {
        if (sprite != null)
        {
            medalImage.sprite = sprite as Sprite;
        }
    }
}
