using UnityEngine;
using UnityEngine.UI;

public class HpDialogKizunaDetailItem : MonoBehaviour {
  public static HpDialogKizunaDetailItem I = null;

  [SerializeField] private Text textReleaseLevel;
  [SerializeField] private Text textKizunaPerformanceName;

  public void Awake() {
    I = this;
  }
  public void OnDestroy() {
    I = null;
  }

  /// <summary>
  /// Fills the row with the level at which the bond unlocks and its name.
  /// </summary>
  public void SetKizunaData(HpMasterCharacterFriendshipEvents pMasterFriendshipEvent) {
    textReleaseLevel.text = pMasterFriendshipEvent.level.ToString();
    textKizunaPerformanceName.text = pMasterFriendshipEvent.name;
  }
}
