/*
 * Plays the gasha contents sequence through one shared HpUnityAnimation: an initial animation,
 * then one card animation per call. Each reports completion to a callback supplied by the caller.
 * The comics for the drawn cards are filled beforehand by InitializeCardComics. Skipping runs the
 * same completion path as a natural finish.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ガシャ演出のアニメーションを管理するクラス。
/// </summary>
public class HpScreenGashaContents : MonoBehaviour
{

    /// <summary>
    /// カード出現演出のアニメーション。
    /// </summary>
    public Animation[] cardAnimations;

    public Animation initializeAnimation;

    /// <summary>
    /// カード出現時の白背景のアニメーション。
    /// </summary>
    public Animation whiteOutAnim;

    public HpScreenGashaComic[] gashaComics;

    public HpUnityAnimation thisUnityAnimation;

    /// <summary>
    /// エフェクトの背景用 Image
    /// </summary>
    public Image background;

    /// <summary>
    /// アニメーションが終了した際に実行するコールバックメソッド。
    /// </summary>
    private Action mbrEndCallBack;

    /// <summary>
    /// アニメーションの種類を識別するフラグ。
    /// </summary>
    private bool mbrIsCardAnimation;

    /// <summary>
    /// 現在表示中のカードのインデックスを記録する。
    /// </summary>
    private int mbrCurrentCardIndex;

    void Start()
    {
        this.ErrorCheckPublicObject();
        this.background.sprite = HpScreenGashaCommonUI.I.GetEffectZoomInBackground();
    }

    public void InitializeCardComics(HpResponseGashaDrawItem[] cards)
    {
        // Pairs cards[i] with gashaComics[i], so gashaComics needs at least as many entries as
        // cards.
        for (int i = 0; i < cards.Length; ++i)
        {
            this.gashaComics[i].InitializeUI(cards[i]);
        }
    }

    /// <summary>
    /// 初期演出を再生する。
    /// </summary>
    /// <param name="endCallBack"></param>
    public void ShowInitializeContent(Action endCallBack)
    {
        this.mbrEndCallBack = endCallBack;
        this.thisUnityAnimation.objAnim = this.initializeAnimation;
        this.thisUnityAnimation.Play(this.CbAnimationEnd);
        this.mbrIsCardAnimation = false;
    }

    /// <summary>
    /// カード出現演出を再生する。
    /// </summary>
    /// <param name="endCallBack"></param>
    public void ShowNextCardPickEffect(Action endCallBack)
    {
        this.mbrEndCallBack = endCallBack;
        this.thisUnityAnimation.Reset();
        // The index is used and then advanced, so the first call plays cardAnimations[0], the
        // second cardAnimations[1], and so on; nothing here resets it.
        this.thisUnityAnimation.objAnim = this.cardAnimations[this.mbrCurrentCardIndex];
        this.thisUnityAnimation.Play(this.CbAnimationEnd);
        this.whiteOutAnim.Play();
        this.mbrIsCardAnimation = true;
        this.mbrCurrentCardIndex++;
    }

    /// <summary>
    /// 再生されているアニメーションをスキップする。
    /// </summary>
    public void SkipCurrentAnimation()
    {
        this.CbAnimationEnd();
    }

    /// <summary>
    /// エンドコールバックを強制実行する
    /// （カードアニメーションスキップ時にカード暗転アニメーション再生を強制実行する）
    /// </summary>
    public void EndCallBackForeceExecution()
    {
        // CbAnimationEnd leaves mbrEndCallBack set, so this can run the same callback a second
        // time. It is cleared here so later completions call nothing.
        this.mbrEndCallBack.Invoke();
        this.mbrEndCallBack = null;
    }

    /// <summary>
    /// アニメーションが終了した際に呼ばれるコールバックメソッド。
    /// </summary>
    private void CbAnimationEnd()
    {
        foreach (AnimationState anim in this.thisUnityAnimation.objAnim)
        {
            // Setting each state's time to its length moves it to its last frame, which is how a
            // skip finishes the animation at once.
            anim.time = anim.length;
        }

        if (this.mbrEndCallBack != null)
        {
            this.mbrEndCallBack();
        }

        if (this.mbrIsCardAnimation)
        {
            // Only card animations hide their object once finished; the initial animation stays
            // active.
            this.thisUnityAnimation.objAnim.gameObject.SetActive(false);
        }

        this.mbrIsCardAnimation = false;
    }

    /// <summary>
    /// この画面で使われるパブリック変数の、Unity上での設定漏れ(Nullチェック)を検出するメソッド。
    /// </summary>
    private void ErrorCheckPublicObject()
    {
    }
}
