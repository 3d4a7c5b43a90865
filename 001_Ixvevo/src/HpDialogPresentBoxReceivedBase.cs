/*
 * Works out, from the shared static present-receive response, which received cards bring a new
 * character or a limit break, then, once the dialog closes, runs the follow-up chain. The chain
 * goes first-scout effect, voice download, limit-break animation and result dialog, first-story
 * dialog, and finally either the present box again or the receive-all callback. The static setters
 * must be called before the dialog's Start runs, because Start reads that state at once. Start
 * also adds new characters and updates limit-break counts in the shared user data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogPresentBoxReceivedBase : MonoBehaviour {
  /// <summary>
  /// Shared by every instance and subclass; SetReceivedPresentList replaces it, and Start plus the
  /// subclasses' UI code read its user cards, characters, received items and not-received flags.
  /// </summary>
  protected static HpResponseReceivePresent s_ReceivedPresent = new HpResponseReceivePresent();
  protected static List<int> s_NewCardIdList = new List<int>();
  private static Action s_OnReceiveAllPresent = null;

  [SerializeField]
  protected GameObject overProssessionLimitText = null;
  [SerializeField]
  protected GameObject overReceivableTermText = null;
  /// <summary>
  /// Present count pushed in through SetPresentCount; above zero it reopens the present box after
  /// the chain, and it also drives the my-page present icon.
  /// </summary>
  protected static int s_CachedPresentsCount = 0;
  /// <summary>
  /// Filled during Start, one entry per received card whose character the user did not yet own; a
  /// non-empty list triggers the first-scout effect and the first-story dialog.
  /// </summary>
  private List<int> mbrNewCharacterIds = new List<int>();
  /// <summary>
  /// Limit-break entries whose before count was below the master max; only this list feeds the
  /// animation and the voice downloads.
  /// </summary>
  private List<HpLimitBreakCardData> mbrLimitBreakCards = new List<HpLimitBreakCardData>();
  /// <summary>
  /// Entries whose before count was already at or past the master max; when non-empty, the present
  /// box is told to use the present-list API.
  /// </summary>
  private List<HpLimitBreakCardData> mbrOverLimitBreakCards = new List<HpLimitBreakCardData>();
  /// <summary>
  /// Set when any after count reaches the master max, which alone is enough to send the chain back
  /// to the present box.
  /// </summary>
  private bool mbrOverlimitBreakFlag = false;

  [Header("PresentBoxReceivedBase Component")]
  public HpDialog thisDialogComponent = null;
  public HpButtonEX closeButton = null;

  /// <summary>
  /// The lists must be built before subclass Start code runs, since that code is called after
  /// base.Start, and before the close callback can fire.
  /// </summary>
  protected virtual void Start() {
    ErrorCheckObject();
    GenerateLimitBreakList();
    closeButton.OnClickUp(thisDialogComponent.CloseDialog);
    // All follow-up dialogs start only after the pop-down animation ends, not on the button click
    // itself.
    thisDialogComponent.SetOnPopDownEnd(CbPressCloseButton);
  }

  protected virtual void ErrorCheckObject() {
  }

  protected bool CheckNotReceivedPresentFlag() {
    return s_ReceivedPresent.notReceivedPresents.overPossessionLimitFlag
      || s_ReceivedPresent.notReceivedPresents.overReceivableTermFlag;
  }

  protected void ShowWarningMessage() {
    // Only one warning shows; when both flags are set, the possession-limit text wins.
    if(s_ReceivedPresent.notReceivedPresents.overPossessionLimitFlag)
      overProssessionLimitText.SetActive(true);
    else if(s_ReceivedPresent.notReceivedPresents.overReceivableTermFlag)
      overReceivableTermText.SetActive(true);
  }

  public static void SetReceivedPresentList(HpResponseReceivePresent pReceivedPresent
                                          , List<int> pNewCardIdList) {
    s_ReceivedPresent = pReceivedPresent;
    s_NewCardIdList = pNewCardIdList;
  }

  public static void SetPresentCount(int responsePresentListCount) {
    s_CachedPresentsCount = responsePresentListCount;
  }

  public static void SetReceiveAllPresentCallback(Action pOnReceiveAll) {
    s_OnReceiveAllPresent = pOnReceiveAll;
  }

  /// <summary>
  /// For each received card this registers the character if it is new, then logs any limit break
  /// and copies the received limit-break count and logs onto the matching user card.
  /// </summary>
  private void GenerateLimitBreakList() {
    HpUserCards sUserCards = HpUserData.GetUserCards();
    List<HpResponseCard> sReceiveCard = s_ReceivedPresent.user.cards;
    HpResponseCharacter[] sAllCharacters = s_ReceivedPresent.user.characters;
    HpUserCharacters sUserCharacters = HpUserData.GetUserCharacters();
    for(int j = 0; j < sReceiveCard.Count; j++) {
      var sReceivedCard = new HpUserCard(sReceiveCard[j]);
      int sCharacterId = sReceivedCard.GetMasterCard().characterId;
      bool sIsNewCharacter = !sUserCharacters.characters.Any(character => character.characterId == sCharacterId);
      if(sIsNewCharacter) {
        CreateNewCharacterList(sCharacterId);
        HpResponseCharacter sResCharacterDate = sAllCharacters.FirstOrDefault(character => character.characterId == sCharacterId);
        HpUserCharacter sUpdateData = new HpUserCharacter(sResCharacterDate);
        // The character is added to the shared user list at once, so a second card of the same new
        // character in one response is not counted as new again.
        sUserCharacters.characters.Add(sUpdateData);
      }
      int sCardIndex = sUserCards.cards.FindIndex((pCard) => {
        return pCard.cardId == sReceivedCard.cardId;
      });
      if(sReceivedCard.limitBreakingsCount != 0) {
        //救済先配布カードか確認
        bool sIsStartCard = !s_NewCardIdList.Any((int pNewCardId) => { return pNewCardId == sReceivedCard.cardId; });
        //現在の勤続数取得
        int sCurrentBreakCount = sUserCards.cards[sCardIndex].limitBreakingsCount;
        //救済先配布カードなら勤続数0を挿入
        if(sIsStartCard) {
          sCurrentBreakCount = 0;
        }
        // The log must be made before the user card is overwritten, because sCurrentBreakCount was
        // read from that card.
        CreateLimitBreakLog(sReceivedCard
                          , sCurrentBreakCount
                          , sReceivedCard.limitBreakingsCount);
        //勤続数と勤続結果を保存
        sUserCards.cards[sCardIndex].limitBreakingsCount = sReceivedCard.limitBreakingsCount;
        sUserCards.cards[sCardIndex].limitBreakingLogs = sReceivedCard.limitBreakingLogs;
      }
    }
  }

  private void CreateNewCharacterList(int sMasterCharacterId) {
    mbrNewCharacterIds.Add(sMasterCharacterId);
  }

  /// <summary>
  /// 勤続の成果分をまとめたリストの作成
  /// </summary>
  private void CreateLimitBreakLog(HpUserCard pUserCard, int sBeforeCount, int sAfterCount) {
    // The list is picked by the before count, for example with max 4: a before count of 2 goes to
    // the normal list and a before count of 4 goes to the over-limit list.
    List<HpLimitBreakCardData> sLimitbreakList = new List<HpLimitBreakCardData>();
    //勤続上限を超えているかどうかの判断
    if(sBeforeCount < pUserCard.GetMasterCard().limitBreakingsMaxCount) {
      sLimitbreakList = mbrLimitBreakCards;
    } else {
      sLimitbreakList = mbrOverLimitBreakCards;
    }

    // With max 4, a change from 3 to 4 stays in the normal list but still sets the flag.
    if(sAfterCount >= pUserCard.GetMasterCard().limitBreakingsMaxCount) {
      // 勤続が上限を超えていたフラグを立てる
      mbrOverlimitBreakFlag = true;
    }

    // Listに情報があるか確認する
    int sLogIndex = sLimitbreakList.FindIndex((pData) =>
    {
      return pUserCard.cardId == pData.GetUserCard().cardId;
    });
    // 情報が無かったら
    if(sLogIndex == -1) {
      //勤続した結果リストの加工
      var limitBreakList = new HpLimitBreakCardData(pUserCard
                                                  , sBeforeCount
                                                  , sAfterCount);
      //勤続結果リストを保存
      sLimitbreakList.Add(limitBreakList);
    }
    // Listに各カードの情報が存在していたら
    else {
      // 勤続回数のみ上書きする
      sLimitbreakList[sLogIndex].SetLimitBreakCount(sAfterCount);
    }
  }

  /// <summary>
  /// 勤続ダイアログの生成
  /// </summary>
  private void ReqLimitBreakDialog() {
    // This must be set before the result dialog opens, so the present box reloads whenever
    // over-limit cards exist.
    HpDialogPresentBox.SetUsePresentListApi(mbrOverLimitBreakCards.Count > 0);

    // 勤続ダイアログに入力パラメータを渡す
    HpDialogLimitBreakResult.SetInputParameter(mbrLimitBreakCards, mbrOverLimitBreakCards
      , () => {
        // 経験値獲得時に新キャラクター獲得がある場合のみ、初回会話へ遷移する
        if(IsNewCharacter()) {
          ReqFirstStoryDialog();
        } else {
          ReqPresentBoxDialog();
        }
      });
    HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.LIMIT_BREAK_RESULT);
  }

  private void ReqFirstStoryDialog() {
    HpDialogReleasedStoryBase.SetInputParams(mbrNewCharacterIds, () => {
      ReqPresentBoxDialog();
    });
    HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASED_FIRST_STORY);
  }

  /// <summary>
  /// プレゼントボックスへの遷移を確認するフラグのチェック
  /// </summary>
  private void ReqPresentBoxDialog() {
    // This is the end of every chain; the receive-all callback goes either to the reopened present
    // box or is called directly, and it is cleared so it fires at most once.
    if(CheckPlayerPresentBox()) {
      HpDialogPresentBox.SetUsePresentListApi(true);
      HpDialogPresentBox.SetOnEndReceiveCallback(s_OnReceiveAllPresent);
      HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PRESENT_BOX);
    } else if(s_OnReceiveAllPresent != null) {
      s_OnReceiveAllPresent();
    }
    s_OnReceiveAllPresent = null;
  }

  /// <summary>
  /// プレゼントボックスの存在確認
  /// </summary>
  /// <returns>処理結果</returns>
  private bool CheckPlayerPresentBox() {
    // True when presents remain, any over-limit entry exists, or any after count reached the max.
    if((s_CachedPresentsCount > 0
        || (mbrLimitBreakCards.Count > 0 && mbrOverLimitBreakCards.Count > 0
             || mbrOverLimitBreakCards.Any())) || mbrOverlimitBreakFlag) {
      return true;
    }
    return false;
  }

  private void CbPressCloseButton() {
    // 新キャラクター獲得
    if(IsNewCharacter()) {
      // For each new character, the highest-rarity master card among the received cards of that
      // character supplies the keyId shown in the scout effect.
      List<HpResponseCard> sCoreList = s_ReceivedPresent.user.cards;
      var sMvpCardList = new List<int>();
      for(int i = 0; i < mbrNewCharacterIds.Count(); i++) {
        int sMvpCardId = (int)sCoreList.Select((pCard) => {
          return new HpUserCard(pCard).GetMasterCard();
        }).Where((pCard) => {
          return pCard.characterId == mbrNewCharacterIds[i];
        }).OrderByDescending((pCard) => {
          return pCard.rarity;
        }).First().keyId;
        sMvpCardList.Add(sMvpCardId);
      }
      // The back key stays disabled until the effect's finish callback, so the chain can't be cut
      // off midway.
      HpUIManager.I.InternalSetEnableBackkey(false);
      ShowFirstScoutEffect(sMvpCardList,()=>{
        HpUIManager.I.InternalSetEnableBackkey(true);
        // カードが勤続中の場合
        if(IsLimitBreak()) {
          RequestLimitBreakVoice();
        } else {
          ReqFirstStoryDialog();
        }
      });
    }
    // カードが勤続中の場合
    else if(IsLimitBreak()) {
      RequestLimitBreakVoice();
    }
    // 「新キャラクター獲得」 でも 「カードが勤続中」 でもない場合
    else {
      if(thisDialogComponent != null) {
        thisDialogComponent.CloseDialog();
      }
      ReqPresentBoxDialog();
    }
    // プレゼントボックスのアイコン更新
    if(HpScreenMyPage.I != null) {
      // Runs on every close path right after the chain starts, using the cached present count.
      HpScreenMyPage.I.UpdatePresentNewIcon(s_CachedPresentsCount);
      HpScreenMyPage.I.SetMenuNewBatch();
    }
  }

  private void ShowFirstScoutEffect(List<int> cardIds,Action onFinishEffect) {
    HpFirstScoutAnimation sFirstScoutAnimation = HpFirstScoutAnimation.Create(HpUIManager.GetCurrentScreen().transform);
    sFirstScoutAnimation.PlayAnimation(cardIds,onFinishEffect);
  }

  private bool IsLimitBreak() {
    return mbrLimitBreakCards.Count > 0
           || mbrOverLimitBreakCards.Count > 0;
  }

  private bool IsNewCharacter() {
    return mbrNewCharacterIds.Count > 0;
  }

  private void ShowLimitBreakInfo() {
    HpLimitBreakAnimation sLimitBreakAnim = HpLimitBreakAnimation.Create(HpUIManager.GetCurrentScreen().transform);
    sLimitBreakAnim.AddLimitBreakDatas(mbrLimitBreakCards);
    // 通常のArousal煽り演出　⇒　BREAK THROUGH演出　⇒　stone獲得報酬
    sLimitBreakAnim.InitAnimation(false, () => {
      HpUIManager.I.InternalSetEnableBackkey(true);
      ReqLimitBreakDialog();
    });
    // With nothing to animate, the result dialog is requested directly; either way this dialog is
    // closed first.
    if(sLimitBreakAnim.IsAnimation() == false) {
      if(thisDialogComponent != null) {
        thisDialogComponent.CloseDialog();
      }
      ReqLimitBreakDialog();
    }
    else {
      if(thisDialogComponent != null) {
        thisDialogComponent.CloseDialog();
      }
      sLimitBreakAnim.Play();
    }
  }

  #region 勤続時のボイス再生

  private void RequestLimitBreakVoice() {
    // With only over-limit entries there is no voice to fetch, so the animation step is reached
    // right away and the back key is left as it is.
    if(mbrLimitBreakCards.Count == 0) {
      ShowLimitBreakInfo();
      return;
    }
    HpUIManager.I.InternalSetEnableBackkey(false);
    HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
    // Shared counter captured by every download callback; with 3 entries, only the third
    // completion reaches 3 ≥ 3, hides the loading and shows the animation once.
    var sEndLoadCnt = 0;
    for(int i = 0; i < mbrLimitBreakCards.Count; i++) {
      int sCharacterId = mbrLimitBreakCards[i].GetMasterCard().characterId;
      HpUIAudioPlayer.DownloadSystemVoice(sCharacterId, () => {
        sEndLoadCnt++;
        if(sEndLoadCnt >= mbrLimitBreakCards.Count) {
          HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
          ShowLimitBreakInfo();
        }
      });
    }
  }
  #endregion

}
