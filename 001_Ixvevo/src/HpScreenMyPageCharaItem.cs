/*
 * Drives one character card on the my-page scroll list. At Start it picks a cutin group by its
 * item index, loads the main character sprite and serif window, and, when the group has sub-cuts,
 * activates one of five cutin managers and hands it the sub-cut data. On each frame, only the item
 * whose index matches the list's current item registers itself with HpScreenMyPage and advances
 * the state machine held in mbrCutinProcess. PlayCutinAnimation starts the sequence: move-down,
 * cutin popup, serif popup, then timed automatic voices in talkOrder. PlayReverseCutinAnimation
 * closes the serifs, then the cutins, and moves the character back. ResetItem stops voices and
 * rearms automatic voice playback.
 */
#region using

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

#endregion

/// <summary>
/// マイページ：カード一枚の表示処理
/// </summary>
public class HpScreenMyPageCharaItem : MonoBehaviour
{
    #region Enum

    /// <summary>
    /// 掛け合いアニメーションの進行状況
    /// </summary>
    public enum eCUTIN_PROCESS
    {
        PROCESS_NONE                = 0,    /// 何も行わない
        PROCESS_MOVE_CUTIN          = 1,    /// カットインの移動
        PROCESS_MOVE_DOWN_CHARA     = 2,    /// キャラの移動
        PROCESS_POPUP_SERIF         = 3,    /// セリフの出現
        PROCESS_CLOSE_SERIF         = 4,    /// セリフの閉じる
        PROCESS_CLOSE_CUTIN         = 5,    /// カットインの閉じる
        PROCESS_PLAY_VOICE          = 6,    /// セリフ用ボイスの再生リクエスト
        PROCESS_WAIT_PLAY_VOICE     = 7,    /// ボイスの再生を受け付けた
    };

    #endregion

    #region public

    public HpScrollItem         selflistItem;
    public HpButtonEX          selfButton;
    public Image                charaImage;
    public HpAnimPlayer         charaImageAnim;
    public Image                bgImage;
    public HpScreenMyPageCutinManager singleLeftCutin;
    public HpScreenMyPageCutinManager singleRightCutin;
    public HpScreenMyPageCutinManager doubleLeftCutin;
    public HpScreenMyPageCutinManager doubleRightCutin;
    public HpScreenMyPageCutinManager leftAndRightCutin;
    [HideInInspector]
    public HpScreenMyPageSerif serifWindow;
    #endregion

    #region Static method

    /// <summary>
    /// Entry point of the popup sequence. True first slides the character image down; false starts
    /// straight at the cutin popup. The state only advances in Update while this item is the list's
    /// current item.
    /// </summary>
    public void PlayCutinAnimation(bool bMoveDownChara)
    {
        if(bMoveDownChara)
        {
            this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_MOVE_DOWN_CHARA;
        }
        else
        {
            this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_MOVE_CUTIN;
        }
    }
    /// <summary>
    /// Starts the close sequence at the serif stage. UpdateCutinProcess then closes the cutins and
    /// replays the character animation forward.
    /// </summary>
    public void PlayReverseCutinAnimation()
    {
        this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_CLOSE_SERIF;
    }

    /// <summary>
    /// True once neither the cutin movement nor the serif animations are running, as reported by
    /// IsCutinAnimation and IsSerifAnimation.
    /// </summary>
    public bool IsEndAllCutinAnimation()
    {
        if ( IsCutinAnimation() || IsSerifAnimation() )
        {
            return false;
        }
        return true;
    }

    #endregion

    #region Unity event

    public void Start()
    {
        Init();
    }

    public void Update()
    {
        // Only the item at the scroll list's current index re-registers itself as the page's
        // active item and advances its state machine. Other items keep their stage untouched until
        // they become current again.
        if (HpScreenMyPage.I.charaInertList.GetCurrentItemIndex() == this.selflistItem.itemIndex )
        {
            HpScreenMyPage.I.SetCharaItem(this );
            UpdateCutinProcess();
        }
    }

    #endregion

    #region Public method

    /// <summary>
    /// Forwards the callback to the button's click-up event.
    /// </summary>
    public void SetTapEvent(Action pCallback)
    {
        this.selfButton.OnClickUp(pCallback);
    }
    /**
     * アイテムの登録済み、ボタンタップ無効化
     */
    public void ResetItem()
    {
        // Stops voice playback through HpUIAudioPlayer, then clears the state machine and the
        // voice timer.
        HpUIAudioPlayer.StopVoice( 0, HpAnimPlayer.eEASETYPE.EASE_IN, 1f );
        // Clearing this flag lets the next serif popup restart the automatic voice sequence from
        // talkOrder 0.
        this.mbrIsAutoPlayVoice = false;
        this.mbrCutinProcess    = eCUTIN_PROCESS.PROCESS_NONE;
        this.mbrCurrentPlayVoiceTimer  = 0;
        // The manager is only hidden here. SetActive(true) for it happens in SelectCutinAnimation,
        // which runs from Init.
        if ( this.mbrCurrentCutin != null)
        {
            this.mbrCurrentCutin.gameObject.SetActive( false);
        }
    }

    /// <summary>
    /// Returns the active manager's cutin list, or a new empty list when no manager was selected,
    /// as for a group without sub-cuts.
    /// </summary>
    public List<HpScreenMyPageCutin> GetCutinList()
    {
        if (this.mbrCurrentCutin!=null)
        {
            return this.mbrCurrentCutin.GetCutinList();
        }
        return new List<HpScreenMyPageCutin>();
    }

    /// <summary>
    /// Stores a one-shot callback. PROCESS_PLAY_VOICE invokes it when the voice sequence completes
    /// and then clears it; a later call replaces any pending callback.
    /// </summary>
    public void SetOnPlayingVoiceFinished(System.Action pAction)
    {
        this.mbrOnFinishPlayingVoice = pAction;
    }

    /// <summary>
    /// 掛け合いアニメーションの設定
    /// </summary>
    public void SetCutInProcess(eCUTIN_PROCESS eProcess )
    {
        // Sets the stage directly, bypassing the entry stages that PlayCutinAnimation and
        // PlayReverseCutinAnimation choose.
        this.mbrCutinProcess        = eProcess;
    }

    /// <summary>
    /// 背景の表示・非表示
    /// </summary>
    public void SetActiveBg(bool bIsDisplay)
    {
        // Switches the background by color alpha instead of deactivating it, so the image object
        // stays active.
        if (bIsDisplay)
        {
            this.bgImage.color = Color.white;
        }
        else
        {
            this.bgImage.color = Color.clear;
        }
    }

    #endregion

    #region metod private

    /// <summary>
    /// 表示内容の作成
    /// </summary>
    private void Init()
    {
        //エラー検出
        ErrorCheck();

        //カード情報の登録
        List<HpScreenMyPageCutinGroup> pCutinDataList = HpScreenMyPage.I.GetCutinDataList();
        // For example, itemIndex 7 with 3 groups picks group 1; an empty list makes the modulo
        // throw DivideByZeroException.
        int index = this.selflistItem.itemIndex % pCutinDataList.Count;// リストのインデックスが、掛け合い情報数を超えていたら、情報数の剰余。
        this.mbrCutinDataGroup = pCutinDataList[ index ];
        // Number of sub-cuts. Zero means no cutin manager is chosen, and the animation checks then
        // look only at the main serif window.
        this.mbrCutinNum = this.mbrCutinDataGroup.subCutData.Count;

        //キャラ画像データの設定
        HpUserCard  pCardData = this.mbrCutinDataGroup.mainCutData.cardData;
        // Sprite loading is asynchronous, so the image stays transparent until the callback sets
        // it.
        SetCharacterImage(pCardData);

        //セリフデータの設定
        SetSerifData(this.mbrCutinDataGroup);

        //掛け合いデータの登録
        if (this.mbrCutinNum > 0)
        {
            // Must run before SelectCutinCharacter, which passes the sub-cut data to the manager
            // chosen here.
            SelectCutinAnimation();
            SelectCutinCharacter();
        }

        // Registers with the page once the data, serif window and cutin manager are set up; the
        // sprite may still be loading.
        HpScreenMyPage.I.InitCharaItem(this);
    }
    /// <summary>
    /// エラー検出
    /// </summary>
    private void ErrorCheck()
    {
    }

    /// <summary>
    /// カットインアニメーションの選択
    /// </summary>
    private void SelectCutinAnimation()
    {
        // One sub-cut uses a single manager: right for TYPE_RIGHT, left for TYPE_CENTER and
        // TYPE_LEFT. More than one uses the double or left-and-right manager. Any other align
        // value leaves mbrCurrentCutin unset.
        HpScreenMyPage.eMAIN_CUT_FACE_TYPE eFaceType = (HpScreenMyPage.eMAIN_CUT_FACE_TYPE)this.mbrCutinDataGroup.talkLayout.mainAlign;
        switch (eFaceType)
        {
            case HpScreenMyPage.eMAIN_CUT_FACE_TYPE.TYPE_RIGHT:
                //右揃え
                if (this.mbrCutinDataGroup.subCutData.Count == 1)
                {
                    this.mbrCurrentCutin = this.singleRightCutin;
                }
                else if (this.mbrCutinDataGroup.subCutData.Count > 0)
                {
                    this.mbrCurrentCutin = this.doubleRightCutin;
                }

                break;
            // A center layout with a single sub-cut shares the single-left manager with TYPE_LEFT.
            case HpScreenMyPage.eMAIN_CUT_FACE_TYPE.TYPE_CENTER:
                //左右揃え
                if (this.mbrCutinDataGroup.subCutData.Count == 1)
                {
                    this.mbrCurrentCutin = this.singleLeftCutin;
                }
                else if (this.mbrCutinDataGroup.subCutData.Count > 0)
                {
                    this.mbrCurrentCutin = this.leftAndRightCutin;
                }
                break;
            case HpScreenMyPage.eMAIN_CUT_FACE_TYPE.TYPE_LEFT:
                //左揃え
                if (this.mbrCutinDataGroup.subCutData.Count == 1)
                {
                    this.mbrCurrentCutin = this.singleLeftCutin;
                }
                else if (this.mbrCutinDataGroup.subCutData.Count > 0)
                {
                    this.mbrCurrentCutin = this.doubleLeftCutin;
                }
                break;
            default:
                break;
        }

        // Only the chosen manager is activated; the other four are not touched.
        if (this.mbrCurrentCutin != null)
        {
            this.mbrCurrentCutin.gameObject.SetActive( true );
        }
    }
    /// <summary>
    /// キャラクター画像の追加
    /// </summary>
    private void SetCharacterImage(HpUserCard pCardData )
    {
        // Hidden with a clear color until the asynchronous sprite load calls the overload below.
        this.charaImage.color = Color.clear;
        //スプライトの読み込み（非同期）
        HpMasterCardCostume mCostume = HpDef.GetCardCostumeFromUserCard( pCardData);
        mCostume.GetSpriteFullScreen((pSprite) =>
        {
            this.SetCharacterImage(pCardData,pSprite);
        });
    }
    private void SetCharacterImage(HpUserCard pCardData, Sprite pSprite)
    {
        //画像の登録
        if (this.charaImage != null)
        {
            this.charaImage.color = Color.white;
            this.charaImage.sprite = pSprite;
            // SetNativeSize sets the image's sizeDelta to the sprite's pixel size, which the
            // offset below depends on.
            this.charaImage.SetNativeSize();

            //RectTransformのサイズを取得
            Vector2 rectSize = this.GetComponent<RectTransform>().sizeDelta;
            //背景とのサイズ差から座標を調整する
            Vector2 newPos = new Vector2();
            // The offset is half the height difference between the sprite-sized image and this
            // item's rect. For example, heights 1600 and 1136 give y = 232, and x stays 0.
            newPos.y = ((this.charaImage.rectTransform.sizeDelta.y - rectSize.y) / 2f);
            this.charaImage.rectTransform.localPosition = newPos;
            // Animation setup runs from the load callback, after the image is sized and placed.
            SetCharacterImageAnim(pCardData);
        }
    }
    /// <summary>
    /// キャラクター画像のアニメーション設定
    /// </summary>
    private void SetCharacterImageAnim(HpUserCard pCardData)
    {
        bool isFullSprite = pCardData.GetMasterCard().HasFullSprite();
        // The move animation is enabled only when the master card has a full sprite.
        // UpdateCutinProcess checks this enabled flag before playing the animation.
        this.charaImageAnim.enabled = isFullSprite;
        
        if (!isFullSprite)
        {
            // フルスプライトがないカードは何も行わない
            return;
        }

        Vector4 tweenFrom = charaImageAnim.animKeys[0].tweenFrom;
        float y = tweenFrom.y;
        // The first key's start y is scaled by 1 - syncRateV / resRate. For example, a start y of
        // 200 with syncRateV 0.5 and resRate 2 becomes 200 * 0.75 = 150.
        float resRate = HpResSyncUgui.c_SCREEN_RESOLUTION_MAX.y / HpResSyncUgui.c_SCREEN_RESOLUTION_DEFAULT.y;
        float syncRateV = HpResSyncUgui.CalcResRate( HpResSyncUgui.eSYNC_TYPE.MOVE_Y );
        charaImageAnim.animKeys[0].tweenFrom = new Vector4( tweenFrom.x, y * ( 1f - ( syncRateV / resRate ) ), tweenFrom.z, tweenFrom.w );

        // Forward direction plus first-frame initialization puts the image at its starting pose
        // before any move-down plays.
        SetCharacterImageAnimReverse(false);
        this.charaImageAnim.InitFirstFrameForAllObject();
    }

    /// <summary>
    /// キャラクター画像のアニメーションを再生方向を切り替え
    /// </summary>
    private void SetCharacterImageAnimReverse(bool bIsReverse)
    {
        // Applies the direction flag to every key, so ResetAll and PlayAll run the whole animation
        // in one direction.
        for ( int i = 0; i < this.charaImageAnim.animKeys.Count; i++)
        {
            this.charaImageAnim.animKeys[i].isReverse = bIsReverse;
        }
    }
    /// <summary>
    /// セリフの追加
    /// </summary>
    private void SetSerifData(HpScreenMyPageCutinGroup pCutinDataGroup)
    {
        // メインカットを取得
        HpScreenMyPageCutinData pCutinData = pCutinDataGroup.mainCutData;

        // セリフの読み込み
        this.serifWindow = HpScreenMyPageSerif.LoadSerif((HpScreenMyPageSerif.eSERIF_WINDOW_TYPE)
            pCutinDataGroup.talkLayout.GetMainCutWordType(), this.transform);
        // The serif window is created as a child of this item with the layout's main word type,
        // and cbStopVoice is passed in as its stop-voice callback.
        this.serifWindow.SetSerifAnim();
        this.serifWindow.SetMainCutSerifData(pCutinData, pCutinDataGroup.talkLayout, pCutinDataGroup.wordType, this.cbStopVoice, HpScreenMyPage.I.paramSerifFontSize, HpScreenMyPage.I.paramSerifFontLineSpacing);
    }

    /// <summary>
    /// Stop-voice callback given to the main and sub serif windows. It ends the main voice, stops
    /// every sub-cut voice and sets the stage to PROCESS_NONE, which halts any automatic voice
    /// sequence in progress.
    /// </summary>
    private void cbStopVoice() 
    {
        this.serifWindow.EndVoice();
        if ( this.mbrCurrentCutin != null ) 
        {
            this.mbrCurrentCutin.StopAllVoice();
        }

        this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_NONE;
    }

    /// <summary>
    /// 掛け合いにキャラクター画像を追加
    /// 以下内容を行う
    ///  ・Sprite情報の登録
    ///  ・バナーの登録
    ///  ・セリフの登録
    /// </summary>
    private void SelectCutinCharacter()
    {
        // 掛け合いに表示するキャラを設定する

        this.mbrCurrentCutin.SetCardData( this.mbrCutinDataGroup, this.cbStopVoice );
    }

    /// <summary>
    /// 掛け合いのアニメーションを更新する
    /// </summary>
    private void UpdateCutinProcess()
    {
        // Each branch handles one stage per frame and usually sets the next stage, so a full popup
        // spans several frames. Branches that return early keep their stage and retry on the next
        // frame.
        if (this.mbrCutinProcess == eCUTIN_PROCESS.PROCESS_MOVE_DOWN_CHARA)
        {
            //キャラが下に移動する
            if (charaImageAnim.enabled)
            {
                // The move-down plays the keys in reverse; the close stage plays the same keys
                // forward.
                SetCharacterImageAnimReverse(true);
                this.charaImageAnim.ResetAll();
                this.charaImageAnim.PlayAll();
            }
            this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_MOVE_CUTIN;
        }
        else if (this.mbrCutinProcess == eCUTIN_PROCESS.PROCESS_MOVE_CUTIN)
        {
            //カットインを移動させる
            if ( this.mbrCurrentCutin != null)
            {
                this.mbrCurrentCutin.PlayAnimation( HpScreenMyPageCutin.eCUTIN_ANIM_TYPE.TYPE_POPUP );
            }
            this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_POPUP_SERIF;
        }
        else if (this.mbrCutinProcess == eCUTIN_PROCESS.PROCESS_POPUP_SERIF)
        {
            //セリフの表示
            if (IsCutinAnimation() )
            {
                //カットインの移動が終わるのを待つ
                return;
            }
            if ( this.mbrCurrentCutin != null )
            {
                this.mbrCurrentCutin.PlaySerifAnimation( HpScreenMyPageSerif.eSERIF_ANIM_TYPE.TYPE_POPUP );
            }
            // The sub serifs and the main serif pop up together once the cutins have finished
            // moving.
            this.serifWindow.PlayAnimation( HpScreenMyPageSerif.eSERIF_ANIM_TYPE.TYPE_POPUP );

            // Voices play automatically only the first time. After the sequence finishes,
            // mbrIsAutoPlayVoice stays true until ResetItem clears it.
            if (!this.mbrIsAutoPlayVoice)
            {
                this.ResetVoiceCounter();
                // During the tutorial the counter is reset, but no voice sequence starts.
                if (HpTutorialManager.IsInTutorial())
                {
                    this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_NONE;
                }
                else
                {
                    this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_PLAY_VOICE;
                }
            }
            else
            {
                this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_NONE;
            }
        }
        else if (this.mbrCutinProcess == eCUTIN_PROCESS.PROCESS_CLOSE_CUTIN)
        {
            // Close stage. It waits for the serif close only when a cutin manager exists, then
            // slides the cutins out and plays the character animation forward.
            if (this.mbrCurrentCutin != null)
            {
                if (IsSerifAnimation() )
                {
                    //セリフの移動が終わるのを待つ
                    return;
                }
                this.mbrCurrentCutin.PlayAnimation(HpScreenMyPageCutin.eCUTIN_ANIM_TYPE.TYPE_CLOSE);
            }
            if (charaImageAnim.enabled)
            {
                SetCharacterImageAnimReverse(false);
                this.charaImageAnim.ResetAll();
                this.charaImageAnim.PlayAll();
            }
            this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_NONE;
        }
        else if (this.mbrCutinProcess == eCUTIN_PROCESS.PROCESS_CLOSE_SERIF)
        {
            //セリフを一度止める
            if (this.mbrCurrentCutin != null)
            {
                // Serifs close first; the next stage waits for these animations before closing the
                // cutins.
                this.mbrCurrentCutin.PlaySerifAnimation( HpScreenMyPageSerif.eSERIF_ANIM_TYPE.TYPE_CLOSE);
            }
            this.serifWindow.PlayAnimation( HpScreenMyPageSerif.eSERIF_ANIM_TYPE.TYPE_CLOSE );
            this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_CLOSE_CUTIN;
        }
        else if (this.mbrCutinProcess == eCUTIN_PROCESS.PROCESS_PLAY_VOICE)
        {
            // The voice timer is frozen while any dialog is on screen.
            if (HpUIManager.IsDialogExistOnScreen() )
            {
                return;
            }
            // The sequence ends once the counter reaches the main cut plus every sub-cut; with two
            // sub-cuts, that is at count 3.
            if (this.mbrAutoVoiceCount >= (this.mbrCutinDataGroup.subCutData.Count+1) )
            {
                this.mbrIsAutoPlayVoice = true;
                this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_NONE;
                if(this.mbrOnFinishPlayingVoice!=null)
                {
                    this.mbrOnFinishPlayingVoice();
                    this.mbrOnFinishPlayingVoice = null;
                }
                return;
            }

            // Counts down the delay set by ResetVoiceCounter, or by the wait stage before the next
            // voice.
            this.mbrCurrentPlayVoiceTimer -= Time.deltaTime;
            if (this.mbrCurrentPlayVoiceTimer <= 0 && !IsSerifAnimation() )
            {
                // The speaker is the cut whose talkOrder equals the counter. The main cut uses the
                // main serif window, and sub-cut i uses the serif of cutinList[i], so subCutData
                // and cutinList must line up by index.
                this.mbrCurrentPopUpSerif = null;

                //再生するセリフを探す
                //メインカット
                if (this.mbrCutinDataGroup.mainCutData.talkOrder == this.mbrAutoVoiceCount)
                {
                    this.mbrCurrentPopUpSerif = this.serifWindow;
                    this.mbrCurrentPopUpSerif.PlayVoice();
                }
                else
                {
                    for (int i = 0; i < this.mbrCutinDataGroup.subCutData.Count; i++)
                    {
                        if (this.mbrCutinDataGroup.subCutData[i].talkOrder == this.mbrAutoVoiceCount)
                        {
                            this.mbrCurrentPopUpSerif = mbrCurrentCutin.cutinList[i].cutinSerif;
                            this.mbrCurrentPopUpSerif.PlayVoice();
                        }
                    }
                }
                // The counter advances even when no cut has this talkOrder. The stage then stays
                // PROCESS_PLAY_VOICE with the timer at or below zero, so the next frame tries the
                // following order at once.
                this.AddVoiceCounter();

                if (this.mbrCurrentPopUpSerif != null)
                {
                    this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_WAIT_PLAY_VOICE;
                }
            }
        }
        else if (this.mbrCutinProcess == eCUTIN_PROCESS.PROCESS_WAIT_PLAY_VOICE)
        {
            // Waits for the serif whose voice was started in PROCESS_PLAY_VOICE to report that its
            // voice has ended.
            if (this.mbrCurrentPopUpSerif != null 
                && this.mbrCurrentPopUpSerif.IsEndVoice())
            {
                this.mbrCutinProcess = eCUTIN_PROCESS.PROCESS_PLAY_VOICE;

                // The delay before the next voice is paramPlaySpeakDelayTime for WORD_SINGLE
                // groups and paramPlayTalkDelayTime otherwise.
                if (this.mbrCutinDataGroup.wordType == HpScreenMyPageCutinSelectManager.eWORD_TYPE.WORD_SINGLE)
                {
                    this.mbrCurrentPlayVoiceTimer = HpScreenMyPage.I.paramPlaySpeakDelayTime;
                }
                else
                {
                    this.mbrCurrentPlayVoiceTimer = HpScreenMyPage.I.paramPlayTalkDelayTime;
                }
            }
        }


    }

    /// <summary>掛け合いのアニメーションが実行中なら真を返す</summary>
    private bool IsCutinAnimation()
    {
        // Without sub-cuts there is no cutin movement to wait for.
        if (this.mbrCutinNum > 0)
        {
            return !mbrCurrentCutin.IsEndCutinAnimation();
        }
        else
        {
            return false;
        }
    }
    /// <summary>セリフのアニメーションが実行中なら真を返す</summary>
    private bool IsSerifAnimation()
    {
        // Without sub-cuts mbrCurrentCutin may be unset, so only the main serif window's
        // animations are consulted.
        if (this.mbrCutinNum > 0)
        {
            return !mbrCurrentCutin.IsEndCutinSerifAnimation() && 
            !this.serifWindow.popUpAnim.IsEnd() && !this.serifWindow.closeAnim.IsEnd();
        }
        else
        {
            return !this.serifWindow.popUpAnim.IsEnd() && !this.serifWindow.closeAnim.IsEnd();
        }
    }
    /// <summary>自動ボイスのカウントを増やす</summary>
    private void AddVoiceCounter()
    {
        this.mbrAutoVoiceCount += 1;
    }

    /// <summary>
    /// 自動ボイスのカウントを0に戻す
    /// </summary>
    private void ResetVoiceCounter()
    {
        // Restarts at talkOrder 0 and delays the first voice by paramStartVoiceTime.
        this.mbrAutoVoiceCount              = 0;
        this.mbrCurrentPlayVoiceTimer  = HpScreenMyPage.I.paramStartVoiceTime;
    }

    #endregion

    #region Field (private)

    /// <summary>掛け合いの進行フラグ</summary>
    private eCUTIN_PROCESS mbrCutinProcess      = eCUTIN_PROCESS.PROCESS_NONE;

    /// <summary>掛け合いのデータ</summary>
    private HpScreenMyPageCutinGroup mbrCutinDataGroup;
    /// <summary>掛け合いに表示する人数</summary>
    private int mbrCutinNum;
    /// <summary>現在表示しているカットイン情報</summary>
    private HpScreenMyPageCutinManager mbrCurrentCutin;

    /// <summary>自動で音声を再生するかどうか</summary>
    private bool mbrIsAutoPlayVoice     = false;
    /// <summary>音声を再生するタイマー</summary>
    private float mbrCurrentPlayVoiceTimer;
    /// <summary>自動ボイスのカウント数</summary>
    private int mbrAutoVoiceCount       = 0;

    /// <summary>
    /// One-shot callback set by SetOnPlayingVoiceFinished and cleared after it runs.
    /// </summary>
    private System.Action mbrOnFinishPlayingVoice;
    /// <summary>
    /// Serif whose voice is awaited in PROCESS_WAIT_PLAY_VOICE; null when the last lookup found no
    /// cut for the counter.
    /// </summary>
    private HpScreenMyPageSerif mbrCurrentPopUpSerif;
    #endregion
}
