/*
 * Plays a stamp-card login bonus sequence through a state machine that advances partly in Update
 * and partly through callbacks and touches. SetEventLoginBonusData must run first: it stores the
 * response and bonus type, then Initialize removes any earlier list, requests the background,
 * chooses the left or right layout and slide animation, and builds the stamped card. PlayAnimation
 * then starts the chain: stamp animation, reward dialog for the first received item, and then
 * either a new card sliding in, the next item lighting up, or the end. A touch during stamping
 * skips to the reward step, and a touch after everything ends sets the flag that IsEndAnimation
 * reports.
 */
using System;
using UnityEngine;

/// <summary>
/// イベントログインボーナス画面
/// </summary>
public class HpScreenEventLoginBonus : MonoBehaviour
{
    /// <summary>
    /// ログインボーナスの種別
    /// </summary>
    public enum eLOGIN_BONUS_TYPE
    {
        /// <summary>
        /// With EVENT, Initialize places the list template at leftPosition and uses
        /// leftFromNextListAnim for the next-card slide.
        /// </summary>
        EVENT,      //!< イベント中の取得
        /// <summary>
        /// Any type other than EVENT uses rightPosition and rightFromNextListAnim instead.
        /// </summary>
        COME_BACK,  //!< イベント外の復帰ユーザーに対してのプレゼント
    }

    /// <summary>
    /// 画面の状態
    /// </summary>
    private enum eSCREEN_STATE
    {
        /// <summary>
        /// 初期化中
        /// </summary>
        INIT,

        /// <summary>
        /// 演出開始
        /// </summary>
        PLAY,

        /// <summary>
        /// 演出中(スタンプ押下中)
        /// </summary>
        STAMPED_ITEM,

        /// <summary>
        /// 演出中(報酬受取中)
        /// </summary>
        RECEIVED_ITEM,

        /// <summary>
        /// 演出中(もう一個詰みを表示するためにスライド中)
        /// </summary>
        SLIDE_NEXT_ITEMLIST,

        /// <summary>
        /// 演出中(もう一個詰みを表示中)
        /// </summary>
        SHOW_NEXT_ITEM,

        /// <summary>
        /// 演出がすべて終了した
        /// </summary>
        ALL_END,
    }


    /// <summary>
    /// アイテムリスト
    /// </summary>
    public HpScreenEventLoginBonusItemList loginBonusList;

    /// <summary>
    /// 画面タッチ用ボタンボタン
    /// </summary>
    public HpButtonEX touchScreenButton;

    /// <summary>
    /// アイテムリストデフォルト親
    /// </summary>
    public Transform defultLoginBonusListParent;

    /// <summary>
    /// 次ラウンドアイテムリスト
    /// </summary>
    public Transform nextLoginBonusListParent;

    /// <summary>
    /// Applied as the list template's local position only when the bonus type is EVENT.
    /// </summary>
    [Header( "Left item list" )]
    /// <summary>
    /// Leftのポジション
    /// </summary>
    public Vector2 leftPosition = new Vector2();

    /// <summary>
    /// Applied as the list template's local position for every type other than EVENT.
    /// </summary>
    [Header( "Right item list" )]
    /// <summary>
    /// Rightのポジション
    /// </summary>
    public Vector2 rightPosition = new Vector2();

    /// <summary>
    /// leftの次リストアニメーション
    /// </summary>
    public HpAnimPlayer leftFromNextListAnim;

    /// <summary>
    /// rightの次リストアニメーション
    /// </summary>
    public HpAnimPlayer rightFromNextListAnim;

    /// <summary>
    /// 画面タッチ用画像のアニメーション
    /// </summary>
    public Animation touchImageAnim;

    /// <summary>
    /// 次ラウンド用リストアニメーション
    /// </summary>
    private HpAnimPlayer mbrNextListAnim;

    /// <summary>
    /// イベントログインボーナス情報
    /// </summary>
    private HpResponseLoginBonuses mbrEventLoginBonusData;

    /// <summary>
    /// 画面の現在の状態
    /// </summary>
    private eSCREEN_STATE mbrScreenState;

    /// <summary>
    /// 現在のアイテムリスト
    /// </summary>
    private HpScreenEventLoginBonusItemList mbrCurrentItemList;

    /// <summary>
    /// イベントログインボーナス終了している
    /// </summary>
    private bool mbrIsEndEventLoginBonus;

    /// <summary>
    /// 現在表示しているログインボーナスの種別
    /// </summary>
    private eLOGIN_BONUS_TYPE mbrLoginBonusType;

    /// <summary>
    /// 起動時
    /// </summary>
    private void Start()
    {
        // エラーチェック
        ErrorCheck();

        // タッチボタンコールバック
        touchScreenButton.OnClickUp( this.CbPressTouchScreenButton );
    }

    /// <summary>
    /// Only PLAY, SLIDE_NEXT_ITEMLIST and SHOW_NEXT_ITEM are handled per frame; INIT, STAMPED_ITEM,
    /// RECEIVED_ITEM and ALL_END change only through callbacks or touches.
    /// </summary>
    private void Update()
    {
        UpdateStateProcess();
    }

    /// <summary>
    /// ログインボーナス表示データを設定
    /// </summary>
    /// <param name="pLoginBonus"></param>
    public void SetEventLoginBonusData( HpResponseLoginBonuses pLoginBonus, eLOGIN_BONUS_TYPE eLoginBonusType )
    {
        // 記録
        this.mbrEventLoginBonusData = pLoginBonus;
        // Stored before Initialize because Initialize reads it to choose the position and slide
        // animation.
        this.mbrLoginBonusType = eLoginBonusType;

        // 初期化処理
        Initialize();
    }

    /// <summary>
    /// 演出が終了しているか
    /// </summary>
    /// <returns>演出が終了しているか</returns>
    public bool IsEndAnimation()
    {
        // Set only by a touch while in ALL_END, so a caller polling this waits for the user's tap
        // after the last step.
        return mbrIsEndEventLoginBonus;
    }

    /// <summary>
    /// 演出を開始する
    /// </summary>
    public void PlayAnimation()
    {
        // 演出状態に遷移
        mbrScreenState = eSCREEN_STATE.PLAY;
    }

    /// <summary>
    /// エラーチェック
    /// </summary>
    private void ErrorCheck()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Initialize()
    {
        // 背景を削除
        if ( mbrCurrentItemList != null )
        {
            // Destroys the list from a previous SetEventLoginBonusData call so that lists don't
            // pile up; the field still refers to it until InitializeItemList assigns a new one.
            Destroy( mbrCurrentItemList.gameObject );
        }

        // 背景を更新
        mbrEventLoginBonusData.LoadBackGround( delegate( Sprite pSprite )
        {
            HpCommonBgManager.I.ShowImageBackground( pSprite );
        } );

        // ログインボーナス種別による変更処理
        if ( mbrLoginBonusType == eLOGIN_BONUS_TYPE.EVENT )
        {
            // The template itself is moved; CreateItemListObject copies it and reparents with
            // worldPositionStays false, so each copy keeps this local position under its new
            // parent.
            loginBonusList.transform.localPosition = leftPosition;
            // This animation is reset below and is played when a card round fills up.
            mbrNextListAnim = leftFromNextListAnim;
        }
        else
        {
            loginBonusList.transform.localPosition = rightPosition;
            mbrNextListAnim = rightFromNextListAnim;
        }

        // 演出状態を初期化状態に変更
        mbrScreenState = eSCREEN_STATE.INIT;

        // 演出終了してない
        mbrIsEndEventLoginBonus = false;

        // 表示していない状態に初期化
        mbrNextListAnim.InitFirstFrameForAllObject();

        // 画面タッチ用画像は非表示
        this.touchImageAnim.gameObject.SetActive( false );

        // アイテムリストの作成
        InitializeItemList();
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void UpdateStateProcess()
    {
        // 状態による処理
        switch ( mbrScreenState )
        {
            // PLAY lasts a single frame, because ProcessPlay switches to STAMPED_ITEM at once.
            case eSCREEN_STATE.PLAY:
                ProcessPlay();
                break;
            // Polled every frame until the slide finishes.
            case eSCREEN_STATE.SLIDE_NEXT_ITEMLIST:
                ProcessSlideNextItemList();
                break;
            // Also a single frame: ProcessShowNextItem moves straight to ALL_END.
            case eSCREEN_STATE.SHOW_NEXT_ITEM:
                ProcessShowNextItem();
                break;
        }
    }

    /// <summary>
    /// アイテムリストの初期化
    /// </summary>
    private void InitializeItemList()
    {
        // アイテムリストがからだったらなにもしない
        if ( mbrEventLoginBonusData == null || mbrEventLoginBonusData.receivedItems.Count <= 0 )
        {
            // 演出をすべて終了した
            mbrScreenState = eSCREEN_STATE.ALL_END;
            // No list is created, and mbrCurrentItemList is not replaced for this data.
            return;
        }

        // アイテムリストの作成
        mbrCurrentItemList = CreateItemListObject( defultLoginBonusListParent );

        // スタンプ済みの表示処理
        mbrCurrentItemList.UpdateUi( mbrEventLoginBonusData.stampCard, false, mbrLoginBonusType );
    }

    /// <summary>
    /// 演出開始
    /// </summary>
    private void ProcessPlay()
    {
        // スタンプ演出ループ状態に
        mbrScreenState = eSCREEN_STATE.STAMPED_ITEM;

        // スタンプ演出開始
        mbrCurrentItemList.OrderPlayStampedAnimation( CbStampedAnimationCallback );
    }

    /// <summary>
    /// アイテムリストを作成
    /// </summary>
    /// <param name="pParent"></param>
    /// <returns></returns>
    private HpScreenEventLoginBonusItemList CreateItemListObject( Transform pParent )
    {
        // アイテムリストの作成
        HpScreenEventLoginBonusItemList pItemListObject = Instantiate( loginBonusList );

        // The copy is activated whatever the template's active state is.
        pItemListObject.gameObject.SetActive( true );
        // false keeps the template's local position, rotation and scale under the new parent
        // instead of keeping its world placement.
        pItemListObject.transform.SetParent( pParent, false );
        // 作成したオブジェクトを返す
        return pItemListObject;
    }

    /// <summary>
    /// 次アイテムリストスライド
    /// </summary>
    private void ProcessSlideNextItemList()
    {
        // The light effect on the new card starts only after the slide has finished.
        if ( mbrNextListAnim.IsEnd() == false )
        {
            return;
        }

        // 次品物リスト表示ループに
        mbrScreenState = eSCREEN_STATE.SHOW_NEXT_ITEM;

        // ライトの演出
        mbrCurrentItemList.OrderPlayNextItemLightAnimation();
    }

    /// <summary>
    /// 次の品物を表示する
    /// </summary>
    private void ProcessShowNextItem()
    {
        // 演出を終了状態に変更
        mbrScreenState = eSCREEN_STATE.ALL_END;

        // 全演出が終了したらタッチして、次のダイアログへ
        this.touchImageAnim.gameObject.SetActive( true );
        // Once this prompt is showing, the next touch is handled by the ALL_END branch of
        // CbPressTouchScreenButton.
        this.touchImageAnim.Play();
    }

    /// <summary>
    /// スタンプ演出コールバック
    /// </summary>
    private void CbStampedAnimationCallback()
    {
        // 対象外の状態によるcallback
        if ( mbrScreenState != eSCREEN_STATE.STAMPED_ITEM )
        {
            // SkipStampedState calls this method directly, and the stamp animation can still
            // report completion afterwards; by then the state is RECEIVED_ITEM, so the reward
            // dialog is not requested a second time.
            return;
        }

        // 状態を報酬受取中に変更
        mbrScreenState = eSCREEN_STATE.RECEIVED_ITEM;

        // 報酬獲得ダイアログ表示
        HpResponseLoginBonusItem pReceiveTargetItem = mbrEventLoginBonusData.receivedItems[0];
        // Only the first received item appears in the dialog; the delegate chooses the next state
        // from the stamp card.
        HpDialogRewardSingle.SetInputParam( pReceiveTargetItem.itemId, pReceiveTargetItem.itemType, pReceiveTargetItem.quantity, delegate()
        {
            if ( mbrEventLoginBonusData.IsLoginBonusesVoiceExist() )
            {
                mbrEventLoginBonusData.PlayLoginBonusesVoice();
            }

            // Example with cellsCountPerCard 5 and 10 items: stamp 5 gives 5 % 5 == 0 and 5 < 10,
            // so a new card slides in; stamp 3 lights the next item on the same card; stamp 10 is
            // the last and ends the sequence.
            HpResponseLoginBonusStampCard pStampCard = mbrEventLoginBonusData.stampCard;

            // 最終セッションかどうか
            bool isOneSessionLastStampItem = ( ( pStampCard.currentStampNumber % pStampCard.cellsCountPerCard ) == 0 );
            // 最終スタンプ状態かどうか
            bool isLastStamp = ( pStampCard.currentStampNumber >= pStampCard.items.Count );

            // 一区切りかつまだスタンプするものがある
            if ( isOneSessionLastStampItem && !isLastStamp )
            {
                // 次アイテムリストの作成
                mbrCurrentItemList = CreateItemListObject( nextLoginBonusListParent );

                // 次ラウンドログインボーナスリストの更新
                mbrCurrentItemList.UpdateUi( mbrEventLoginBonusData.stampCard, true, mbrLoginBonusType );

                // 次リストスライド演出状態に変更
                mbrScreenState = eSCREEN_STATE.SLIDE_NEXT_ITEMLIST;

                // 次リストスライド開始
                mbrNextListAnim.PlayAll();
            }
            else if ( !isLastStamp )
            { // 一区切りではないかつまだスタンプするものがある
                // 状態を次ラウンドアイテム表示状態に
                mbrScreenState = eSCREEN_STATE.SHOW_NEXT_ITEM;

                // 次品物表示
                mbrCurrentItemList.OrderPlayNextItemLightAnimation();
            }
            else
            {
                // すべてがスタンプされた
                ProcessShowNextItem();
            }
        } );

        // ダイアログを要求する
        HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.REWARD_SINGLE, null, true );
    }

    /// <summary>
    /// タッチされた処理
    /// </summary>
    private void CbPressTouchScreenButton()
    {
        // Touches in any other state are ignored, including those during the reward dialog and the
        // slides.
        switch ( mbrScreenState )
        {
            // スタンプされた中
            case eSCREEN_STATE.STAMPED_ITEM:
                // Skips the rest of the stamp animation and goes straight to the reward dialog.
                this.SkipStampedState();
                break;

            // The voice stop and touch sound happen only on the first touch; later touches just
            // set the flag to true again.
            case eSCREEN_STATE.ALL_END:
                // 終了していなかったら
                if ( mbrIsEndEventLoginBonus == false )
                {
                    // 音声が存在しているなら止める
                    if ( mbrEventLoginBonusData.IsLoginBonusesVoiceExist() )
                    {
                        HpUIAudioPlayer.StopVoice( 0.0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1.0f );
                    }

                    // タッチSE再生
                    HpUIAudioPlayer.PlaySe( HpAcbManager.eSE_CUE_ID.UI_PUSH_001, false, false, 0.0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1.0f );
                }

                // 演出がすべて終了した
                mbrIsEndEventLoginBonus = true;
                break;
        }
    }

    /// <summary>
    /// Forces the stamp animation to its final state, then runs the completion path immediately
    /// instead of waiting for the animation's callback.
    /// </summary>
    private void SkipStampedState()
    {
        this.mbrCurrentItemList.OrderSkipStampedAnimation();
        this.CbStampedAnimationCallback();
    }
}
