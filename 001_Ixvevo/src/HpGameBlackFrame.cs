/*
 * Hides the left and right border objects on devices that HpIphoneXJudger reports as iPhone X.
 */
using UnityEngine;

public class HpGameBlackFrame : MonoBehaviour {
	[SerializeField] private GameObject leftBorder;
	[SerializeField] private GameObject rightBorder;

	private void Start() {
		bool isX = HpIphoneXJudger.IsIphoneX();
		leftBorder.SetActive(!isX);
		rightBorder.SetActive(!isX);
	}
}
