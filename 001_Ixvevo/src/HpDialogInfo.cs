/*
 * Shows a title-and-message dialog. The texts and the close callback are staged in static fields
 * by SetInputParam, then copied into the Text components in Start; the OK button closes the dialog
 * and then runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogInfo : MonoBehaviour {
  private const string c_LOG_HEADER = "[HpDialogInfo] ";

  [SerializeField] private HpDialog thisDialog;
  [SerializeField] private Text textTitle;
  [SerializeField] private Text textMessage;
  [SerializeField] private HpButtonEX buttonOK;

  static string s_pTitle = string.Empty;
  static string s_pMessage = string.Empty;
  private static System.Action s_cbOnClose;

  void Start() {
    Init();
  }
  void Update() {
  }

  void Init() {
    buttonOK.OnClickUp(() => {
      thisDialog.CloseDialog();
      s_cbOnClose?.Invoke();
    });
    CheckInitObjects();

    textTitle.text = s_pTitle;
    textMessage.text = s_pMessage;
  }

  void CheckInitObjects() {
  }

  /// <summary>
  /// Call this before the dialog is created. The values stay until they are overwritten, so passing
  /// a null cbOnClose clears any earlier callback.
  /// </summary>
  public static void SetInputParam(string pTitle, string pMessage, System.Action cbOnClose = null) {
    s_pTitle = pTitle;
    s_pMessage = pMessage;
    s_cbOnClose = cbOnClose;
  }
}
