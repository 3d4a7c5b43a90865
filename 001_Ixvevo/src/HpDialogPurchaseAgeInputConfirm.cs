/*
 * Shows a birthday handed in through the static SetParameter, either as a confirm step with cancel
 * and OK buttons or as a read-only view with a close button, and on OK registers it with the
 * server. The static fields carry the values from the caller to the instance the dialog system
 * creates later, so SetParameter has to run before Start. OK shows a loading overlay and sends the
 * request. The response hides the overlay, saves the birthday locally, closes the dialog and then
 * runs the stored callback. OnDestroy resets the statics so the next opening starts from defaults.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

public class HpDialogPurchaseAgeInputConfirm : MonoBehaviour
{
    public HpDialog dialog = null;

    public Text yearNumText = default;
    public Text monthNumText = default;
    public Text dayNumText = default;

    [Header("Inputting UI")]
    public GameObject inputtingParent = default;

    public HpButtonEX cancelButton = default;
    public HpButtonEX okButton = default;

    [Header("Inputted UI")]
    public GameObject inputtedParent = default;

    public HpButtonEX closeButton = default;

    /// <summary>
    /// Stays DateTime.MinValue unless SetParameter ran, in which case Start displays 0001/01/01.
    /// </summary>
    private static DateTime s_birthday = DateTime.MinValue;
    private static bool s_InputtingBirthday = true;
    private static Action s_onEndProcess = null;

    void Start()
    {
        // The fixed-width formats pad the fields, e.g. 1990-03-07 shows as "1990", "03", "07".
        yearNumText.text = s_birthday.Year.ToString("0000");
        monthNumText.text = s_birthday.Month.ToString("00");
        dayNumText.text = s_birthday.Day.ToString("00");

        // Exactly one of the two parents is visible, chosen by the mode flag from SetParameter.
        inputtingParent.SetActive(s_InputtingBirthday);
        inputtedParent.SetActive(!s_InputtingBirthday);

        cancelButton.OnClickUp(cbOnClickUpCancelButton);
        // Close shares the cancel handler, so it only closes and never registers the birthday.
        closeButton.OnClickUp(cbOnClickUpCancelButton);

        okButton.OnClickUp(cbOnClickUpOKButton);
    }

    private void OnDestroy()
    {
        // Restores the defaults SetParameter would otherwise overwrite, so a later opening without
        // parameters sees MinValue and inputting mode.
        s_birthday = DateTime.MinValue;
        s_onEndProcess = null;

        s_InputtingBirthday = true;
    }

    private void cbOnClickUpCancelButton()
    {
        dialog.CloseDialog();
    }

    private void cbOnClickUpOKButton()
    {
        // submit
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        RequestRegisterBirthday();

        return;
    }

    public static void SetParameter(DateTime pBirthday, bool bInputting = true, Action callback = null)
    {
        s_birthday = pBirthday;
        s_onEndProcess = callback;

        s_InputtingBirthday = bInputting;
    }

    private void RequestRegisterBirthday()
    {
        //api
        HpRequsetRegisterBirthday pRequest = new HpRequsetRegisterBirthday();
        {
            pRequest.userId = HpDef.GetUserID();
            pRequest.birthday = HpDef.ConvertUTCDateTimeToUnixTime(s_birthday);
        }

        HpAPIManager.ReqAPI<HpResponseUpdateUserInfo>(
            HpAPIDef.eAPITYPE.UPDATE_PRODUCER_INFO,
            cbResponseRegisterBirthdayApi,
            pRequest
        );

        return;
    }

    private void cbResponseRegisterBirthdayApi(HpResponseUpdateUserInfo pRes)
    {
        //feedback
        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        //store birthday
        HpPurchaseMstarManager.I.SaveUserBirthday(s_birthday);

        // The callback runs after the close request, and only when the server response has
        // arrived.
        dialog.CloseDialog();

        if (s_onEndProcess != null)
        {
            s_onEndProcess();
        }

        return;
    }
}
