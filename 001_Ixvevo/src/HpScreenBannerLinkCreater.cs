/*
 * Turns "screen:<path>?<key>=<value>" into a screen banner link. The path text becomes a screen
 * enum. The optional key=value part is parsed now into values captured by a callback, which hands
 * them to the target screen's static setters when MakeTransition runs, just before the screen
 * request. When that part exists, the banner tab is also chosen by comparing the server time
 * against the event's deadlines.
 */
using System;


/// <summary>
/// 画面遷移先を生成するクリエータークラス
/// </summary>
public class HpScreenBannerLinkCreater : HpBannerLinkCreaterBase
{
    /// <summary>
    /// スクリーンパス情報から遷移先をを作成
    /// </summary>
    /// <returns>HpBannerLinkBaseクラスを継承した派生クラスのインスタンス</returns>
    public override HpBannerLinkBase Create(string pLinkTo)
    {
        HpBannerLinkBase screen = new HpScreenBannerLink();

        // Example: "screen:abc?gasha_id=12" splits into "abc" and "gasha_id=12"; without ':' this
        // throws.
        string[] sSplitPath = pLinkTo.Split(c_SPLIT_CHAR);
        string[] sScreenIdSplitPath = sSplitPath[1].Split(c_ID_ASSIGNMENT_DELIMITER);
        HpDef.eSCREENPATHTYPE eScreen = HpDef.GetScreenPassType(sScreenIdSplitPath[0]);
        screen.screenPath = eScreen;
        screen.callbackType = HpBannerLinkBase.eCALLBACK_TYPE.REQ_SCREEN;
        screen.isValid = true;

        if (sScreenIdSplitPath.Length > 1)
        {// "スクリーン指定文字列 : 遷移先のパス指定識別子 “？” id指定識別子 “=“ id” で分割した二つめの文字列が存在する場合
            screen.transitionCallback = CreateBannerLinkTransitionCallback(eScreen, sScreenIdSplitPath[1]);
            // The tab type is fixed at creation from the current server time.
            screen.bannerTabType = GetBannerTabType(eScreen, sScreenIdSplitPath[1]);
        }
        else
        {
            // Without an id part, the no-id switch supplies the callback, and bannerTabType stays
            // NONE.
            screen.transitionCallback = CreateBannerLinkTransitionCallback(eScreen);
        }

        return screen;
    }

    /// <summary>
    /// 画面遷移処理をCallback化する処理
    /// </summary>
    /// <returns>画面遷移Callback</returns>
    private System.Action CreateBannerLinkTransitionCallback(HpDef.eSCREENPATHTYPE eScreen, string pIdPath = "")
    {
        // With an id part, the no-id cases such as STORY_FILE's default are skipped, and screens
        // that match no case here return null.
        if (pIdPath != string.Empty)
        {
            switch (eScreen)
            {
                case HpDef.eSCREENPATHTYPE.MARATHON_TOP:
                    {// マラソンイベントトップ画面
                        // Id values are parsed now and captured by the delegate, so MakeTransition
                        // only forwards them; for example, "id=7" leads to SetInputParam(7).
                        int sMarathonsId = ExtractionIdByIdString(pIdPath);
                        HpResponseMarathonData pData = HpAPICacheData.GetMarathonCache().SearchMarathonData(sMarathonsId);
                        return delegate ()
                        {
                            HpScreenMarathonEvent.SetInputParam(sMarathonsId);
                        };
                    }
                case HpDef.eSCREENPATHTYPE.CYCLE_TOP:
                    {// サイクルイベントトップ画面
                        int sCycleId = ExtractionIdByIdString(pIdPath);
                        HpResponseCycleData pData = HpEventContainer.I.GetCycleDataList().GetEventData(sCycleId).GetCycleData();
                        return delegate ()
                        {
                            HpScreenCycleEvent.SetInputParam(sCycleId);
                        };
                    }
                case HpDef.eSCREENPATHTYPE.GASHA:
                    {// ガシャトップ画面
                        string str = ExtractionKey(pIdPath);
                        // Only the keys gasha_id and gasha_type are recognized. For example,
                        // "gasha_type=abc" passes "Gasha::abc", and any other key breaks out to
                        // the null return.
                        if (str.Equals("gasha_id")) {
                            int sGashaId = ExtractionIdByIdString(pIdPath);
                            return delegate ()
                            {
                                HpScreenGasha.SetInputParam(sGashaId);
                            };
                        } else if(str.Equals("gasha_type")) {
                            string sGashaType = ExtractionStringByIdString(pIdPath);
                            return delegate () {
                                HpScreenGasha.SetInputParam("Gasha::" + sGashaType);
                            };
                        }
                    }
                    break;
                case HpDef.eSCREENPATHTYPE.PRODUCE_SELECT:
                    {// プロデュース支障楽曲選択画面
                        // The chapter id opens the produce select group directly at its
                        // story-select index.
                        int sChapterId = ExtractionIdByIdString(pIdPath);
                        return delegate ()
                        {
                            HpScreenProduceSelectGroup.SetStartIndex(HpScreenProduceSelectGroup.eSCREEN_INDEX.STORY_SELECT, sChapterId);
                        };
                    }
                case HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP:
                    {// 最高峰ライブ開始準備画面
                        int sSongId = ExtractionIdByIdString(pIdPath);
                        return delegate ()
                        {
                            HpScreenSaikoLiveTop.SetDefaultSelectSong(sSongId);
                        };
                    }
                case HpDef.eSCREENPATHTYPE.ITEM_LIST:
                    {// 消費アイテム一覧
                        // Parsed as ulong, so user item ids above the int range are kept; a
                        // non-numeric value becomes 0.
                        ulong userItemId = ExtractionUserItemIdByIdString(pIdPath);
                        return delegate ()
                        {
                            HpScreenItemList.SetUseItemFlag(userItemId, true);
                        };
                    }
                case HpDef.eSCREENPATHTYPE.IDOL_FILE:
                    {// アイドルファイル画面
                        int sCharaId = ExtractionIdByIdString(pIdPath);
                        return delegate ()
                        {
                            HpScreenIdolFileGroup.SetSelectedCharacterId(sCharaId);
                        };
                    }
                case HpDef.eSCREENPATHTYPE.DECK_EDIT:
                    {// デッキ編集画面
                        // The parsed integer is cast straight to the screen-mode enum, so "mode=2"
                        // becomes value 2. STORY_FILE and PURCHASE_SHOP follow the same cast
                        // pattern.
                        int sScreenMode = ExtractionIdByIdString(pIdPath);
                        return delegate ()
                        {
                            HpScreenDeckEditGroup.SetInputParam((HpScreenDeckEditGroup.eSCREEN_MODE)sScreenMode, HpDef.eSCREENPATHTYPE.MY_PAGE, true);
                        };
                    }
                case HpDef.eSCREENPATHTYPE.STORY_FILE:
                    {// ストーリーファイル画面
                        int sStoryMode = ExtractionIdByIdString(pIdPath);
                        return delegate ()
                        {
                            HpScreenStoryGroup.SetInputParam((HpScreenStoryGroup.eSTORYTYPE)sStoryMode);
                        };
                    }
                case HpDef.eSCREENPATHTYPE.PURCHASE_SHOP:
                    {// 購入ショップ（SALE BOX）
                        int sInitialScreenKind = ExtractionIdByIdString(pIdPath);
                        return delegate ()
                        {
                            HpScreenPurchaseShop.SetInitailScreenKind((HpScreenPurchaseShop.eShopKind)sInitialScreenKind);
                        };
                    }
                case HpDef.eSCREENPATHTYPE.EXCHANGE:
                    {// 交換リスト
                        int sInitialCategoryId = ExtractionIdByIdString(pIdPath);
                        return delegate ()
                        {
                            HpScreenExchange.SetCategoryId(sInitialCategoryId);
                        };
                    }
                default:
                    break;
            }
        }
        else
        {
            switch (eScreen)
            {
                case HpDef.eSCREENPATHTYPE.STORY_FILE:
                    {// ストーリーファイル画面
                        return delegate ()
                        {
                            // Without an id part, the story screen defaults to BACK_TO_THE_SAIKO.
                            HpScreenStoryGroup.SetInputParam(HpScreenStoryGroup.eSTORYTYPE.BACK_TO_THE_SAIKO);
                        };
                    }
                case HpDef.eSCREENPATHTYPE.IDOL_LIST:
                    {// アイドル一覧画面
                        // This call runs when the link is created, not when the transition
                        // happens. The parameter object is built once and shared by every call of
                        // the delegate.
                        HpScreenDeckEdit.SetInputParam(HpScreenDeckEdit.eSCREEN_MODE.NORMAL);
                        HpScreenIdolListParameter pParameter = new HpScreenIdolListParameter();
                        pParameter.eScreenMode = HpScreenIdolList.eSCREEN_MODE.IDOL_LIST;
                        pParameter.eBackScreen = HpDef.eSCREENPATHTYPE.MY_PAGE;
                        return delegate ()
                        {
                            HpScreenIdolList.SetInputParam(pParameter);
                        };
                    }
                case HpDef.eSCREENPATHTYPE.PRODUCER:
                    {// プロデューサー画面
                        return delegate ()
                        {
                            // The user id is read when the callback runs.
                            HpScreenProducer.SetInputParam(HpDef.GetUserID(), HpDef.eSCREENPATHTYPE.MENU);
                        };
                    }
                case HpDef.eSCREENPATHTYPE.MENU:
                    {// メニュー画面
                        return delegate ()
                        {
                            // Registers a start callback so the transfer-setting dialog opens
                            // after the menu screen starts.
                            HpScreenMenu.AddStartCallback(delegate ()
                            {
                                HpUIManager.ReqDialog(
                                    HpDef.eDIALOGPATHTYPE.TRANSFER_SETTING
                                );
                            });
                        };
                    }
                default:
                    break;
            }
        }

        // Screens without a case get no callback.
        return null;
    }
    /// <summary>
    /// タブの識別を行う
    /// </summary>
    /// <returns>HpBannerLinkBaseのタブタイプ</returns>
    private HpBannerLinkBase.eBANNER_TAB GetBannerTabType(HpDef.eSCREENPATHTYPE eScreen, string pIdPath)
    {
        // Each event deadline is compared with this one server time, and the first deadline not
        // yet reached picks the tab.
        long pTime = HpAPIManager.GetServerTime();

        switch (eScreen)
        {
            case HpDef.eSCREENPATHTYPE.MARATHON_TOP:
                {// マラソンイベントトップ画面
                    int sMarathonsId = ExtractionIdByIdString(pIdPath);
                    HpResponseMarathonData pData = HpAPICacheData.GetMarathonCache().SearchMarathonData(sMarathonsId);
                    // Example: with endAt 100, collectingEndAt 200, openCloseEndAt 300 and a
                    // server time of 250, the result is EVENT_REWARD. At 300 or later none of the
                    // checks match, and the method returns NONE.
                    if (pTime < pData.endAt)
                    {// イベント中
                        return HpBannerLinkBase.eBANNER_TAB.EVENT;
                    }
                    else if (pTime < pData.collectingEndAt)
                    {// 集計中
                        return HpBannerLinkBase.eBANNER_TAB.EVENT_COLLECTION;
                    }
                    else if (pTime < pData.openCloseEndAt)
                    {// 報酬集計中
                        return HpBannerLinkBase.eBANNER_TAB.EVENT_REWARD;
                    }
                }
                break;
            case HpDef.eSCREENPATHTYPE.CYCLE_TOP:
                {// サイクルイベントトップ画面
                    int sCycleId = ExtractionIdByIdString(pIdPath);
                    // Cycle events read their deadlines from the event data, not from the cycle
                    // data used by the callback builder.
                    HpResponseEvent pData = HpEventContainer.I.GetCycleDataList().GetEventData(sCycleId).GetData();
                    if (pTime < pData.endAt)
                    {// イベント中
                        return HpBannerLinkBase.eBANNER_TAB.EVENT;
                    }
                    else if (pTime < pData.collectingEndAt)
                    {// 集計中
                        return HpBannerLinkBase.eBANNER_TAB.EVENT_COLLECTION;
                    }
                    else if (pTime < pData.openCloseEndAt)
                    {// 報酬集計中
                        return HpBannerLinkBase.eBANNER_TAB.EVENT_REWARD;
                    }
                }
                break;
            case HpDef.eSCREENPATHTYPE.GASHA:
                {// ガシャトップ画面
                    // Gasha links always get the gasha tab, whatever the id part holds.
                    return HpBannerLinkBase.eBANNER_TAB.GASHA;
                }
        }
        
        return HpBannerLinkBase.eBANNER_TAB.NONE;
    }

    /// <summary>
    /// 所持ユーザーアイテムIDの文字列からIDを抽出し、数値として返却する
    /// </summary>
    /// <param name="pIdString">IDの文字列</param>
    /// <returns>抽出したID</returns>
    private ulong ExtractionUserItemIdByIdString(string pIdString)
    {
        // Uses the same key=value split as the base helpers but parses as ulong; "id=5" yields 5,
        // and a missing '=' throws.
        string[] sSplitPath = pIdString.Split(c_ID_EXTRACTION_DELIMITER);
        ulong id = 0;
        bool success = ulong.TryParse(sSplitPath[1], out id);
        return id;
    }
}
