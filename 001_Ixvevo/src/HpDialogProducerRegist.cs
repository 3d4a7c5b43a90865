/*
 * Handles the tutorial's name entry. It prefills a localized default name and checks that the name
 * is 1 to 10 characters long. It then sends the tutorial registration request, updates the
 * tutorial status from the response, calls the stored success callback once and closes. When the
 * back key is pressed, the game-quit dialog opens instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogProducerRegist : MonoBehaviour {
  private const int c_NAME_LENGTH_MAX = 10;
  public HpDialog selfDialog;
  public HpInputText producerInputText;
  public HpButtonEX decisionButton;
  public Text alertText;
  /// <summary>
  /// Set through SetProducerRegistrationSucceededCallback before the dialog opens, and cleared
  /// after its first call.
  /// </summary>
  private static System.Action s_OnRegisterSucceeded = null;

  private void Start() {
    ErrorCheck();

    // デシジョン登録.
    decisionButton.OnClickUp(cbDecision);

    // ボタンコンポーネントを有効に.
    foreach(HpButtonEX hpButtonEx in this.GetComponentsInChildren<HpButtonEX>()) {
      hpButtonEx.enabled = true;
    }

    // デフォルトネーム設定.
    string sDefaultName = HpLocalizeManager.GetMessage("common/default_producer_name").message;
    producerInputText.SetText(sDefaultName);

    // The back key doesn't close this dialog; the top dialog buttons are reactivated after the
    // quit dialog is requested.
    selfDialog.OnBackKeyPressed(() =>
    {
      HpDef.ShowGameQuitDialog();
      HpTutorialManager.ActivateTopDialogButtons();
    });
  }

  public static void SetProducerRegistrationSucceededCallback(System.Action pOnSucceeded) {
    s_OnRegisterSucceeded = pOnSucceeded;
  }

  private void ErrorCheck() {
  }

  private void cbDecision() {
    // Length counts UTF-16 code units, so an empty name or one over 10 units opens an error window
    // and sends no request.
    if(producerInputText.GetText().Length == 0 || producerInputText.GetText().Length > c_NAME_LENGTH_MAX) {
      HpDialogCommonWindowBase.AddButton(true, "common/ok_button", HpDialogCommonWindowBase.Close);
      HpDialogMessageWindow.SetCodes("tutorial/name_length_error_title", "tutorial/name_length_error_text");
      HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SM);

      // The tutorial top dialog buttons are reactivated so the user can edit the name and try
      // again.
      HpTutorialManager.ActivateTopDialogButtons();
      return;
    }

    var request = new HpRequestTutorialUserRegistration();
    request.name = producerInputText.GetText();

    request.status = (int)eTutorialStatus.TUTORIAL_ONESELF_INTRO_07;

    // ローディングを表示.
    HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
    HpAPIManager.ReqAPI(HpAPIDef.eAPITYPE.TUTORIAL_USER_REGISTRATION, (HpResponseTutorial pRes)=>{
      // ローディングを非表示.
      HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

      // The response is marked as a tutee before it updates the tutorial status.
      pRes.isTutee = true;
      HpTutorialManager.I.UpdateTutorialStatus(pRes);
      if(s_OnRegisterSucceeded != null) {
        s_OnRegisterSucceeded();
        s_OnRegisterSucceeded = null;
      }

      selfDialog.CloseDialog();
    }, request);
  }
}
