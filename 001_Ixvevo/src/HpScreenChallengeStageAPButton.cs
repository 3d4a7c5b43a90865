/*
 * Drives one AP boost button on the challenge stage preparation screen. SetInputParam must run
 * before Start, because Start formats the bonus and stamina texts from the stored boost and
 * chooses sprites by position. A click reports the button's index to the preparation screen, and
 * SetCheckState turns the toggle on only when it is given that same index.
 */
using UnityEngine;
using UnityEngine.UI;


public class HpScreenChallengeStageAPButton : MonoBehaviour
{
    HpMasterEventBoosts mbrBoostData;
    int mbrApDecrementValue = 0;
    int mbrItemIndex = -1;
    /// <summary>
    /// Used as an index into both sprite arrays, so each array needs at least three entries in
    /// LEFT, MIDDLE, RIGHT order.
    /// </summary>
    ePOSITION_TYPE mbrPositionType = ePOSITION_TYPE.MIDDLE;

    enum ePOSITION_TYPE
    {
        LEFT = 0,
        MIDDLE = 1,
        RIGHT = 2,
    };

    /// <summary>
    /// Hex colour codes inserted into the localized stamina template.
    /// </summary>
    const string c_STAMINA_TEXT_COLOR_DEFAULT = "#eb3d58";
    const string c_STAMINA_TEXT_COLOR_FIRST_APPEAL_SELECT = "#00cedb";
    const string c_STAMINA_TEXT_COLOR_FIRST_APPEAL_NOTSELECT = "#0066ff";

    // Editorセットされるもの----------------
    public HpButtonEX thisButton;
    public Text V_SELECT_ADDITIONAL;
    public Text V_SELECT_CONSUMPTION_STAMINA;
    public Image selectBtnImage;
    public Sprite[] selectBtnSpriteList;

    public Text V_NOTSELECT_ADDITIONAL;
    public Text V_NOTSELECT_CONSUMPTION_STAMINA;
    public Image notSelectBtnImage;
    public Sprite[] notSelectBtnSpriteList;
    // ---------------------------------------

    public void Start()
    {
        ErrorCheckPublicObject();

        string mbrTemplate = HpLocalizeManager.GetMessage("marathon/challenge_stage_additional").message;
        V_SELECT_ADDITIONAL.text = string.Format(mbrTemplate, mbrBoostData.coefficient);
        V_NOTSELECT_ADDITIONAL.text = string.Format(mbrTemplate, mbrBoostData.coefficient);

        selectBtnImage.sprite = selectBtnSpriteList[(int)mbrPositionType];

        // A positive decrement lowers the AP shown, never below 0, and switches to the
        // first-appeal colours; for example, AP 30 with a decrement of 10 shows 20, and with a
        // decrement of 40 shows 0.
        if (mbrApDecrementValue > 0)
        {
            int mbrFinalAp = Mathf.Max(mbrBoostData.ap - mbrApDecrementValue, 0);
            V_SELECT_CONSUMPTION_STAMINA.text = CreateConsumeStaminaTextString(mbrFinalAp, c_STAMINA_TEXT_COLOR_FIRST_APPEAL_SELECT);
            V_NOTSELECT_CONSUMPTION_STAMINA.text = CreateConsumeStaminaTextString(mbrFinalAp, c_STAMINA_TEXT_COLOR_FIRST_APPEAL_NOTSELECT);
        }
        else
        {
            V_SELECT_CONSUMPTION_STAMINA.text = CreateConsumeStaminaTextString(mbrBoostData.ap, c_STAMINA_TEXT_COLOR_DEFAULT);
            V_NOTSELECT_CONSUMPTION_STAMINA.text = CreateConsumeStaminaTextString(mbrBoostData.ap, c_STAMINA_TEXT_COLOR_DEFAULT);
        }

        notSelectBtnImage.sprite = notSelectBtnSpriteList[(int)mbrPositionType];

        thisButton.OnClickUp(() =>
           {
               HpScreenChallengeStagePreparation.I.SetApButtonChecked(mbrItemIndex);
           });
    }

    public void SetCheckState(int sIndex)
    {
        thisButton.SwitchToggle(mbrItemIndex == sIndex);
    }

    public void SetInputParam(int sIndex, HpMasterEventBoosts pBoostData, int sApDecrementValue, bool bIsLeft, bool bIsRight)
    {
        mbrItemIndex = sIndex;
        mbrBoostData = pBoostData;
        mbrApDecrementValue = sApDecrementValue;

        // Both flags or neither flag give MIDDLE; only a single flag picks that edge.
        if (bIsLeft && bIsRight)
        {
            mbrPositionType = ePOSITION_TYPE.MIDDLE;
        }
        else if (bIsLeft)
        {
            mbrPositionType = ePOSITION_TYPE.LEFT;
        }
        else if (bIsRight)
        {
            mbrPositionType = ePOSITION_TYPE.RIGHT;
        }
        else
        {
            mbrPositionType = ePOSITION_TYPE.MIDDLE;
        }
    }

    public float GetAdditinal()
    {
        return mbrBoostData.coefficient;
    }

    void ErrorCheckPublicObject()
    {
    }

    string CreateConsumeStaminaTextString(int sAp, string pColorCode)
    {
        string mbrTemplate = HpLocalizeManager.GetMessage("marathon/challenge_stage_consumption_stamina").message;
        // The template receives the colour code as argument 0 and the AP value as argument 1.
        return string.Format(mbrTemplate, pColorCode, sAp);
    }
}
