/*
 * Shows a level-up dialog that compares before and after values of level, friend limit, stamina
 * and LP. The values come from statics set by SetInputParam before the dialog opens. A before
 * value of -1 falls back to the user's current data. Friend limits are looked up in master level
 * data, and OnDestroy resets the values so the next opening starts from the -1 defaults.
 */
using System.Linq;
using UnityEngine;

public class HpDialogProducerLvUp : MonoBehaviour {
  private static int s_afterLv;
  private static int s_afterStamina;
  private static int s_afterLp;
  /// <summary>
  /// -1 marks "no value logged", which makes Start read the current value instead.
  /// </summary>
  private static int s_beforeLv = -1;
  private static int s_beforeStamina = -1;
  private static int s_beforeLp = -1;
  /// <summary>
  /// Called once after the dialog has popped down, then cleared.
  /// </summary>
  private static System.Action s_cbClose;

  public HpDialog dialog;
  public HpButtonEX closeButton;

  [Header("Status Contents")]
  public HpDialogProducerLvUpItem plvContent;
  public HpDialogProducerLvUpItem friendContent;
  public HpDialogProducerLvUpItem staminaContent;
  public HpDialogProducerLvUpItem lpContent;

  /// <summary>
  /// Must be called before the dialog's Start; any before value left at -1 is filled from user data
  /// at display time.
  /// </summary>
  public static void SetInputParam(int sAfterLv, int sAfterStamina, int sAfterLp,
    int sBeforeLv = -1, int sBeforeStamina = -1, int sBeforeLp = -1, System.Action cbClose = null) {
    s_afterLv = sAfterLv;
    s_afterStamina = sAfterStamina;
    s_afterLp = sAfterLp;

    s_beforeLv = sBeforeLv;
    s_beforeStamina = sBeforeStamina;
    s_beforeLp = sBeforeLp;
    s_cbClose = cbClose;
  }


  private void Start() {
    closeButton.OnClickUp(dialog.CloseDialog);

    dialog.SetOnPopUpEnd(() =>
    {
      HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_LVUP_002);
    });

    dialog.SetOnPopDownEnd(cbOnPopDownEnd);

    HpUserDataCommon userDataCommon = HpUserData.GetUserDataCommon();

    // Pローマ字ネーム未ログ対策 ログ情報が無い場合は現行データより取る
    if(s_beforeLv < 0) s_beforeLv = userDataCommon.level;

    var masterLevels = HpMasterManager.GetMasterDataLevel();
    // Both the before and after levels must exist in the master data, because First throws when
    // nothing matches.
    var beforeLevel = masterLevels.First(kvp => kvp.Value.level == s_beforeLv).Value;
    var afterLevel = masterLevels.First(kvp => kvp.Value.level == s_afterLv).Value;

    plvContent.SetStatus(s_beforeLv, s_afterLv);

    // Friend limits are not passed in; they are the friendsCountMax of the two master level rows.
    friendContent.SetStatus(beforeLevel.friendsCountMax, afterLevel.friendsCountMax);

    if(s_beforeStamina < 0) s_beforeStamina = userDataCommon.ap;
    staminaContent.SetStatus(s_beforeStamina, s_afterStamina);

    if(s_beforeLp < 0) s_beforeLp = userDataCommon.lp;
    lpContent.SetStatus(s_beforeLp, s_afterLp);
  }

  /// <summary>
  /// Resetting to -1 means a later call without before values uses fresh user data instead of the
  /// previous dialog's numbers; the close callback is not reset here.
  /// </summary>
  private void OnDestroy() {
    s_afterLv = 0;
    s_afterStamina = 0;
    s_afterLp = 0;

    s_beforeLv = -1;
    s_beforeStamina = -1;
    s_beforeLp = -1;
  }

  private void cbOnPopDownEnd() {
    if(s_cbClose != null) {
      s_cbClose();
      s_cbClose = null;
    }
  }
}
