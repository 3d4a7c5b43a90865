/*
 * Shows the song chosen for a music-video play next to a deck picker, then starts the video live
 * with the chosen deck. The song arrives through the static SetInputParam before the screen
 * starts, and every switch-in reads it. Start builds the deck panel and wires the buttons. Each
 * switch-in re-reads the decks, the saved deck index and the lyrics setting. Each switch-out saves
 * the current deck index to local data. StartMV builds the live parameters from the current deck
 * and that song, and hands them to the live starter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenSaikoLiveDeckSelectForMV : MonoBehaviour
{

    #region 入力パラメータ

    /// <summary>
    /// Read by Start and by each switch-in without a null check, so SetInputParam must run before
    /// this screen is shown.
    /// </summary>
    private static HpSongSet s_pSongSet = null;

    #endregion

    #region SerializedField
    [SerializeField]
    private HpSwitchListItem switchListItem;
    
    [SerializeField]
    private Image imageJacket;
    [SerializeField]
    private Text textMusicName;
    [SerializeField]
    private Text textDescription;
    [SerializeField]
    private Scrollbar scrollbarDescription;

    [SerializeField]
    private HpButtonEX buttonMVStart;

    [SerializeField]
    private HpButtonEX buttonShowLyrics;
    [SerializeField]
    private HpButtonEX buttonHideLyrics;

    [SerializeField]
    private Transform unitInfoParent;
    #endregion

    /// <summary>
    /// Deck panel created in Start; the deck-edit callback, the switch callbacks and StartMV all
    /// read its current deck and index from it.
    /// </summary>
    private HpUnitInformation mbrUnitInformation;

    /// <summary>
    /// Live settings loaded by ResetLiveSettings; the lyrics toggle edits them and saves them right
    /// away.
    /// </summary>
    private HpLocalDataLiveSetting mbrLiveSetting;

    private void Start()
    {
        // デッキ情報の初期化
        HpUserDeck[] pUserDecks = HpUserData.GetUserDecks().saikoLiveDecks.ToArray();
        // Uses the same saiko-live deck list that the switch-in callback later re-reads, so the
        // panel and the saved index refer to one list.
        HpUnitInformationInputParam pUnitInformatiomInputParam = new HpUnitInformationInputParam(
            pUserDecks, HpDef.eCARD_STATUS.STANDARD, cbOnDeckEditButtonClicked);
        // Restores the deck index saved by OnSwitchOutEnd, so the last chosen deck is preselected.
        pUnitInformatiomInputParam.sInitialDeckIndex = HpLocalDataManager.Get<int>("DECK_INDEX_SAIKO_LIVE");
        pUnitInformatiomInputParam.bDoShowCondition = false;
        pUnitInformatiomInputParam.bDoShowPerformance = false;
        pUnitInformatiomInputParam.bDoShowUnitStatus = false;
        mbrUnitInformation = HpUnitInformation.CreateInstance(unitInfoParent, pUnitInformatiomInputParam);
        // ボタン類の初期化
        buttonMVStart.OnClickUp(cbOnMVStart);
        buttonShowLyrics.OnClickUp(() => cbOnToggleShowLyrics(true));
        buttonHideLyrics.OnClickUp(() => cbOnToggleShowLyrics(false));

        ResetLiveSettings();

        UpdateMusicDetailUI(s_pSongSet);

        // Deck edit returns here with a screen switch, so data is reloaded on each switch-in to
        // show decks changed there.
        switchListItem.OnSwitchInStart = () =>
        {
            UpdateMusicDetailUI(s_pSongSet);
            mbrUnitInformation.UpdateDeckData(
                HpUserData.GetUserDecks().saikoLiveDecks.ToArray(),
                HpLocalDataManager.Get<int>("DECK_INDEX_SAIKO_LIVE"));

            ResetLiveSettings();
        };

        // Saving happens only when the switch-out ends, so the index stored is the one current
        // when the screen is left.
        switchListItem.OnSwitchOutEnd = () =>
        {
            // デッキを保存
            HpLocalDataManager.Set<int>("DECK_INDEX_SAIKO_LIVE", mbrUnitInformation.GetCurrentDeckIndex());
            HpLocalDataManager.Save();
        };
    }

    private void cbOnDeckEditButtonClicked()
    {
        // Tells the group to switch back to this screen, not the normal deck select, when the user
        // backs out of deck edit.
        HpScreenSaikoLiveGroup.I.SetScreenIndexBeforeDeckEdit(HpScreenSaikoLiveGroup.eSCREEN_INDEX.DECK_SELECT_FOR_MV);

        HpScreenDeckEdit.SetInputParam(HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE,
            HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP, 5);

        switchListItem.SwitchScreen((int)HpScreenSaikoLiveGroup.eSCREEN_INDEX.DECK_EDIT);
    }

    private void cbOnMVStart()
    {
        // Passes 0.3f to StopBgm before the live loads.
        HpUIAudioPlayer.StopBgm(0.3f);

        // ライブ中のキャンセルを禁止
        HpScreenSaikoLiveGroup.I.SetOnBackKeyPressed(() => { });

        StartMV();
    }

    /// <summary>
    /// 現在のライブ設定を取得し、画面更新を行う
    /// </summary>
    private void ResetLiveSettings()
    {
        mbrLiveSetting = HpLocalDataLiveSetting.LoadLiveSetting();
        // The two buttons act as one toggle pair: exactly one of them is on, chosen by the saved
        // flag.
        buttonShowLyrics.SwitchToggle(mbrLiveSetting.doShowLyricsOnMV);
        buttonHideLyrics.SwitchToggle(!mbrLiveSetting.doShowLyricsOnMV);
    }

    private void cbOnToggleShowLyrics(bool bDoShow)
    {
        // Saves on every tap, so the choice is kept even if the video is never started.
        mbrLiveSetting.doShowLyricsOnMV = bDoShow;
        buttonShowLyrics.SwitchToggle(bDoShow);
        buttonHideLyrics.SwitchToggle(!bDoShow);
        HpLocalDataLiveSetting.SaveLiveSetting(mbrLiveSetting);
    }

    public static void SetInputParam(HpSongSet pSongSet)
    {
        s_pSongSet = pSongSet;
    }

    private void StartMV()
    {
        HpUserDeck pUserDeck = mbrUnitInformation.GetCurrentUserDeck();
        HpUserCard[] pCards = pUserDeck.GetCards();
        Dictionary<int, float> pMotivationDict = new Dictionary<int, float>();
        // Every card gets motivation 0; Dictionary.Add throws if two cards share a cardId, so card
        // ids in a deck must be unique.
        for (int cardIndex = 0; cardIndex < pCards.Length; cardIndex++)
        {
            // やる気が0ならライブ中のやる気ゲージ変動が発生しない
            pMotivationDict.Add(pCards[cardIndex].cardId, 0);
        }

        // Saved again before the live starts, so the starter reads the current lyrics choice.
        HpLocalDataLiveSetting.SaveLiveSetting(mbrLiveSetting);

        HpScreenOmniLiveParam pLiveParam = new HpScreenOmniLiveParam();
        pLiveParam.eLiveType = HpDef.eLIVE_TYPE.SAIKO_LIVE;
        pLiveParam.eLiveDifficulty = OrDef.eDIFFICULTY.DEBUT;
        pLiveParam.pCurrentSong = s_pSongSet.pMaster;
        pLiveParam.pUserDeck = pUserDeck;
        pLiveParam.pMotivationDict = pMotivationDict;
        pLiveParam.pUserKizunaList = HpUserData.GetUserKizunas().kizunas;
        // Stores the deck index used here as deck edit's current unit for saiko live.
        HpScreenDeckEdit.SetCurrentUnitIndex(HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE, mbrUnitInformation.GetCurrentDeckIndex());

        // Presets the top screen's selection to this song with the MV play type.
        HpScreenSaikoLiveTop.SetDefaultSelectSong(s_pSongSet, HpPlayType.CreateMV());

        // Earlier live-playing data is deleted before the new live starts.
        HpDef.DeleteLivePlayingData();
        HpMVOmniLiveStarter pStarter = new HpMVOmniLiveStarter(pLiveParam);
        HpOmniLiveStarter.StartOmniLive(pStarter, HpLoadingManager.eLOADTYPE.SCREEN_LIVE_PREPARATION);
    }

    private void UpdateMusicDetailUI(HpSongSet pSongSet)
    {
        string artist = pSongSet.pMaster.artist;
        string ajd = pSongSet.pMaster.GetFormattedAdditionalDescription();
        string desc = pSongSet.pMaster.GetFormattedDescription();

        // Adds the non-empty parts in order, with a blank line after artist and after the
        // additional text. For example, artist "A", no additional text and description "D" give
        // "A", two newlines, then "D".
        string totalDesc = string.Empty;
        if (!string.IsNullOrEmpty(artist))
        {
            totalDesc += artist + Environment.NewLine + Environment.NewLine;
        }
        if (!string.IsNullOrEmpty(ajd))
        {
            totalDesc += ajd + Environment.NewLine + Environment.NewLine;
        }
        if (!string.IsNullOrEmpty(desc))
        {
            totalDesc += desc;
        }
        textDescription.text = totalDesc;

        textMusicName.text = pSongSet.pMaster.title;
        imageJacket.sprite = pSongSet.pJacketSprite;

        // The scrollbar is set one frame later, after the new text has had a frame to be laid out.
        HpWait.WaitFrame(1, () =>
        {
            scrollbarDescription.value = 1;
        });
    }
}
