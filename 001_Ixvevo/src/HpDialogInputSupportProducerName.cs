/*
 * Lets the user enter a support producer name of up to 10 characters, prefilled from a staged name
 * or from the user's common data. Confirm passes the staged item and the entered text to the
 * confirmation dialog, opens it and closes this one. Cancel, close and the back key all clear the
 * staged name and close.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogInputSupportProducerName : MonoBehaviour {
  private const int c_MAX_NAME_LENGTH = 10;

  public static HpUserItem s_UserItem;
  public static string s_InputName = string.Empty;

  public HpDialog dialogSelf;
  public HpInputText inputProducerNameField;
  public HpButtonEX confirmButton;
  public HpButtonEX cancelButton;
  public HpButtonEX closeButton;

  void Start() {
    ErrorCheck();

    inputProducerNameField.textMaxLength = c_MAX_NAME_LENGTH;
    // A non-empty name staged through SetDefaultSupportProducerName takes precedence; an empty one
    // falls back to the user's own name.
    if (s_InputName == string.Empty) {
      HpUserDataCommon userData = HpUserData.GetUserDataCommon();
      inputProducerNameField.SetText(userData.name);
    }
    else {
      inputProducerNameField.SetText(s_InputName);
    }

    confirmButton.OnClickUp(() => { CbOnClickConfirmButton(); });
    closeButton.OnClickUp(() => { CbCloseDialog(); });
    cancelButton.OnClickUp(() => { CbCloseDialog(); });

    dialogSelf.OnBackKeyPressed(() => { CbCloseDialog(); });
  }

  void Update() {
    // This check runs every frame, so the confirm button is switched off and unclickable whenever
    // the field is empty.
    if (inputProducerNameField.GetText().Length <= 0) {
      confirmButton.SwitchToggle(false);
      confirmButton.enabled = false;
    }
    else {
      confirmButton.SwitchToggle(true);
      confirmButton.enabled = true;
    }
  }

  public static void SetParameter(HpUserItem usedUserItem) {
    s_UserItem = usedUserItem;
  }

  public static void SetDefaultSupportProducerName(string defaultProdeucerName) {
    s_InputName = defaultProdeucerName;
  }

  private void ErrorCheck() {
  }

  private void CbCloseDialog() {
    // Clearing the name here makes the next opening fall back to the user's own name.
    s_InputName = string.Empty;
    dialogSelf.CloseDialog();
  }

  private void CbOnClickConfirmButton() {
    // s_UserItem must have been set through SetParameter beforehand. Unlike in CbCloseDialog,
    // s_InputName is left as it is on this path.
    HpDialogConfirmSupportProducerName.SetParamter(s_UserItem, inputProducerNameField.GetText());
    HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SUPPORT_PRODUCER_CUNFIRM_PRODUCER_NAME, null, true);
    dialogSelf.CloseDialog();
  }
}
