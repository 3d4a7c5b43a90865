/*
 * Shows a motivation-up figure on two text layers and plays its animation, with sound switched on
 * or off and a callback passed to the animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

/// <summary>
/// モチベーションアップ演出
/// </summary>
public class HpPerformanceUp : MonoBehaviour
{
	// ====================================================================================================
	// 変数(SerializaField):
	// ====================================================================================================
	[SerializeField]
	private TextMeshProUGUI textPerformance;

	[SerializeField]
	private TextMeshProUGUI textPerformanceShadow;

	/// <summary>
	/// シートに出す演出
	/// </summary>
	[SerializeField]
	private HpAnimationAudioEvent audioEvent;

  /// <summary>
  /// シートに出す演出
  /// </summary>
  [SerializeField]
	private HpUnityAnimation unityAnimPerformanceUp;

	[SerializeField]
	private int baseMotivation = 100;

  public void SetPerformanceValue(int sMotivation)
	{
    // The shown number is baseMotivation plus the given value, e.g. 100 + 25 gives 125. The text
    // and its shadow get the same string so they match.
    textPerformance.text = (baseMotivation + sMotivation).ToString();
    textPerformanceShadow.text = (baseMotivation + sMotivation).ToString();
  }

  public void Play(bool bSoundOn, Action pCallback)
	{
		audioEvent.SetSound(bSoundOn);
    unityAnimPerformanceUp.Play(pCallback);
  }
}
