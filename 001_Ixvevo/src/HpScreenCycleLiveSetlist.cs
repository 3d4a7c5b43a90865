/*
 * Shows the party live set list: one row per supporter from the top group's party live entry
 * response, then the player's own row built from the marathon deck at the top group's static deck
 * index. Start loads the title, requests the event background for the top group, plays a start
 * sound and wires the next button. Pressing next stops sound effects and moves the top group's
 * switch list to the song list page.
 */
using UnityEngine;
using System.Collections.Generic;


public class HpScreenCycleLiveSetlist : MonoBehaviour
{
    /// <summary>
    /// The fixed setList row that holds the player's own entry.
    /// </summary>
    const int c_PLAYER_INDEX = 4;
    
    //インスペクタから
    public HpSwitchListItem switchListItem = null;

    public List<HpScreenCyclePartyLiveSetList> setList;
    public HpButtonEX nextScreenButton = null;

    // Use this for initialization
    void Start()
    {
        Initialize();
    }

    void Initialize()
    {
        ErrorCheck();
        InitializeScreen();
        SetCallBackAction();

        UpdateSetList();
    }

    void UpdateSetList()
    {
        //ライブサポーターの登録
        SetSupporter();
        //自分の登録
        SetSelf();
    }

    /// <summary>
    /// Fills every row except the last with supporters[i] as the friend or supporter type, so the
    /// response needs at least setList.Count - 1 supporters. Because SetSelf writes index 4, the
    /// last row is the player's only when setList has five entries.
    /// </summary>
    void SetSupporter()
    {
        //サポーターをセットする
        for (int i = 0; i < setList.Count - 1; ++i)
        {
            //リストのタイプを設定
            if (HpScreenCycleLiveTopGroup.I.dataManager.resCyclePartyLiveEntry.supporters[i].IsFriend())
            {
                setList[i].SetListType(HpScreenCyclePartyLiveSetList.eLISTTYPE.FRIEND);
            }
            else
            {
                setList[i].SetListType(HpScreenCyclePartyLiveSetList.eLISTTYPE.SUPPORTER);
            }
            //情報をセットする
            setList[i].UpdateUI(HpScreenCycleLiveTopGroup.I.dataManager.resCyclePartyLiveEntry.supporters[i]);
        }
    }

    void SetSelf()
    {
        //自分自身のデッキを取得する
        HpUserDecks userDecks = HpUserData.GetUserDecks();
        HpUserDeck deck = userDecks.marathonDecks[HpScreenCycleLiveTopGroup.s_DeckIndex];

        //必要なデータをセット
        HpResponseCyclePartyLiveSupporter userData = new HpResponseCyclePartyLiveSupporter();
        userData.name = HpUserData.GetUserDataCommon().name;
        userData.level = HpUserData.GetUserDataCommon().level;
        userData.songId = 0;
        userData.medals = HpScreenCycleLiveTopGroup.I.dataManager.resCyclePartyLiveEntry.user.medals;

        setList[c_PLAYER_INDEX].SetListType(HpScreenCyclePartyLiveSetList.eLISTTYPE.SELF);
        // Passes the deck's center card separately from the supporter data.
        setList[c_PLAYER_INDEX].UpdatePlayerUI(userData, deck.GetCenterCard());
    }

    void ErrorCheck()
    {
    }

    void InitializeScreen()
    {
        HpUIScreenTitle.Load( this.transform, HpLocalizeManager.GetMessage( "cycle/party_live_setlist" ).message, null, HpDef.eSCREEN_TITLE_TYPE.TITLE_ONLY );

        string bgImagePath = HpScreenCycleLiveTopGroup.I.GetCurrentCycleEvent().GetCycleData().eventImagePath;
        // The background is applied through the top group once the sprite arrives.
        HpSpriteManager.RequestSprite(
            bgImagePath,
            (Sprite sprite) =>
            {
                HpScreenCycleLiveTopGroup.I.SetBackgroundImage(sprite);
            }
       );

        HpUIAudioPlayer.PlayAnimationSe(HpAcbManager.eANIMATION_SE_CUE_ID.UI_COMBISTART_003, false, false);
    }

    void SetCallBackAction()
    {
        //セットリスト確認後、スタートボタンを押すとライブが始まる。
        nextScreenButton.OnClickUp(
            () =>
            {
                HpUIAudioPlayer.StopSe();
                // The current screen is set first, and the switch then reads it back as the target
                // page.
                HpScreenCycleLiveTopGroup.I.SetCurrentScreen(HpScreenCycleLiveTopGroup.eSCREENTYPE.SONGLIST);
                HpScreenCycleLiveTopGroup.I.switchList.SwitchScreen((int)HpScreenCycleLiveTopGroup.I.GetCurrentScreen());
            });
    }
}
