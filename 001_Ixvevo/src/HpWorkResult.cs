/*
 * Shows the result object and plays its animation from the start, with sound set and the callback
 * passed on.
 */
using System;
using UnityEngine;


public class HpWorkResult : MonoBehaviour
{
  [SerializeField]
  private HpAnimationAudioEvent audioEvent;

  [SerializeField]
  private HpUnityAnimation unityAnim;

  public void Play(bool bSoundOn, Action pCallback)
  {
    audioEvent.SetSound(bSoundOn);
    gameObject.SetActive(true);
    unityAnim.Reset();
    unityAnim.Play(pCallback);
  }
}
