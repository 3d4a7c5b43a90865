/*
 * Animates the tutorial guide character in and out and sets its speech text. Show activates the
 * object and plays the entry clip. Hide plays the exit clip with the back key disabled; when the
 * clip ends, it re-enables the back key, runs the callback and deactivates the object.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class HpTutorialNavigationChara : MonoBehaviour
{
    private const string c_APPEARANCE_ANIMATION_NAME = "tutorial_navichara_in";
    private const string c_EXIT_ANIMATION_NAME = "tutorial_navichara_out";

    public HpUnityAnimation thisUnityAnimation;

    public Text talkingText;

    public HpButtonEX nextButton;

    void Start()
    {
    }

    public void SetEventAtBackgroundButton(Action callback)
    {
        nextButton.enabled = true;
        nextButton.OnClickUp(callback);
    }

    public void Show(Action endCallBack)
    {
        this.thisUnityAnimation.Reset();
        this.gameObject.SetActive(true);
        Animation animation = this.thisUnityAnimation.objAnim;
        animation.clip = animation.GetClip(c_APPEARANCE_ANIMATION_NAME);
        this.thisUnityAnimation.Play(endCallBack, null);
    }

    public void Hide(Action endCallBack)
    {
        // Nothing happens if the object is already inactive, and in that case endCallBack is never
        // called.
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        HpUIManager.I.InternalSetEnableBackkey(false);
        this.thisUnityAnimation.Reset();
        Animation animation = this.thisUnityAnimation.objAnim;
        animation.clip = animation.GetClip(c_EXIT_ANIMATION_NAME);
        this.thisUnityAnimation.Play(() =>
        {
            HpUIManager.I.InternalSetEnableBackkey(true);

            if (endCallBack != null)
            {
                endCallBack();
            }
            // The object is deactivated only after the callback has run, so the callback still
            // sees it as active.
            this.gameObject.SetActive(false);
        }, null);
    }

    public void SetTalkingText(string text)
    {
        talkingText.text = text;
    }
}
