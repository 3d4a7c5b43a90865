/*
 * Runs a fixed chain of steps before my page: tutorial check, login dramas, promotions, login
 * bonus, marathon promotion and cycle promotion. Each step either calls NextProcess, directly or
 * from an API callback, or requests another screen and leaves the index where it is. In the second
 * case, a later PlayLoading call runs that same step again. After the last step, the end callback
 * passed to the constructor runs. The steps share state: ReqPromotions sets mbrHasNewCardEffect,
 * and ReqLoginBonus reads it, so their order matters.
 */
using System.Collections.Generic;
using System.Linq;

public class HpMyPageFrontLoadingProcessor
{
    //================================================
    //                      データ
    //================================================

    // プロセスリスト
    List<System.Action> mbrLoadingProcess = new List<System.Action>();              // ローディングプロセスリスト
    /// <summary>
    /// Called from NextProcess once the index passes the last step. It is skipped when null.
    /// </summary>
    System.Action mbrEndProcess;                                                    // 最終Process

    // 各Process
    int mbrLoadingIndex = 0;

    /// <summary>
    /// Counts finished user-data cache loads on the tutorial path. It is never reset, so the chain
    /// advances on the call that reaches the maximum.
    /// </summary>
    int mbrLoadUserDataCount = 0;
    /// <summary>
    /// Three loads match the three AddApiCacheToCluster registrations for deck, character and item
    /// in ReqTutorial.
    /// </summary>
    int mbrMaxLoadUserDataCount = 3;
    /// <summary>
    /// Written by ReqPromotions and read later by ReqLoginBonus to choose the new-card screen. It
    /// holds false until the promotions response arrives.
    /// </summary>
    bool mbrHasNewCardEffect = false;

    //================================================
    //                      メソッド
    //================================================

    public HpMyPageFrontLoadingProcessor( System.Action cbEndProcess )
    {
        mbrEndProcess = cbEndProcess;

        // プロセス順を登録
        AddProcess( ReqTutorial );
        AddProcess( ReqLoginDrama );
        AddProcess( ReqPromotions );
        // Must stay after ReqPromotions, because its callback reads mbrHasNewCardEffect, which the
        // promotions step sets.
        AddProcess( ReqLoginBonus );            // ログインボーナスリスト通信
        AddProcess( ReqMarathonPromotion );     // マラソンイベント画面を開いた最初の1回だけ演出
        AddProcess( ReqCyclePromotion );        // サイクルイベント画面を開いた最初の1回だけ演出
    }

    /// <summary>
    /// ローディング開始
    /// </summary>
    public void PlayLoading( )
    {
        // Runs the step at the current index without advancing it. Only NextProcess moves the
        // index, so calling this again after a step handed off to another screen repeats that
        // step.
        System.Action currentAction = mbrLoadingProcess[mbrLoadingIndex];
        currentAction();
    }

    /// <summary>
    /// ローディングの進行度（率）を取得
    /// </summary>
    /// <returns></returns>
    public float GetProgress()
    {
        // Share of steps already passed. With six steps and index 3 this gives 3 / 6.0 = 0.5. It
        // reaches 1.0 only when NextProcess moves past the last step.
        float progress = mbrLoadingIndex / (float)mbrLoadingProcess.Count;
        return progress;
    }

    /// <summary>
    /// プロセスを登録しておく
    /// </summary>
    /// <param name="pProcess"></param>
    void AddProcess(System.Action pProcess)
    {
        mbrLoadingProcess.Add(pProcess);
    }
 
    /// <summary>
    /// 次のプロセスに進める
    /// </summary>
    private void NextProcess()
    {
        // Advance first, then either run the new step or finish. With six steps, index 5 becomes
        // 6, which fails the check, so the end callback runs.
        mbrLoadingIndex++;
        if (mbrLoadingIndex < mbrLoadingProcess.Count)
        {
            PlayLoading();
        }
        else
        {
            if(mbrEndProcess != null)
            {
                mbrEndProcess();
            }
        }
    }

    private void ReqTutorial()
    {
        // Finished tutorials skip the API call entirely and move straight on.
        if (HpTutorialManager.I.IsAllTutorialFinished())
        {
            NextProcess();
            return;
        }


        // チュートリアル通信
        HpRequestGeneric request = new HpRequestGeneric();
        request.user_id = HpDef.GetUserID();

        HpAPIManager.ReqAPI<HpResponseTutorial>(HpAPIDef.eAPITYPE.TUTORIAL_GET, (pRes) =>
        {
            HpTutorialManager.I.UpdateTutorialStatus(pRes);
            // A response with isTutee false marks every tutorial as finished locally before the
            // in-tutorial check below.
            if (!pRes.isTutee)
            {
                // チュートリアルをクリア済みにしておく
                HpTutorialManager.I.SetAllTutorialFinished();
            }

            // チュートリアル中
            if (HpTutorialManager.IsInTutorial())
            {
                // In forced skip mode the skip API is called, the status is updated and the title
                // screen is requested. The chain does not advance here.
                if(HpTutorialManager.IsForceTutorialSkipMode())
                {
                    // 強制終了モードの時はスキップ
                    HpAPIManager.ReqAPI<object>(HpAPIDef.eAPITYPE.TUTORIAL_SKIP,
                    (object obj) =>
                    {
                        HpTutorialManager.I.UpdateTutorialStatue(false, 1);

                        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE);
                    });
                } else
                {
                    // Loads deck, character and item caches in parallel. Each completion calls
                    // cbLoadUserData, and the third one advances the chain.
                    HpAPICacheCluster cacheCluster = new HpAPICacheCluster();
                    HpUserData.AddApiCacheToCluster(HpDef.eUSERTABLE.DECK, cacheCluster, cbLoadUserData);
                    HpUserData.AddApiCacheToCluster(HpDef.eUSERTABLE.CHARACTER, cacheCluster, cbLoadUserData);
                    HpUserData.AddApiCacheToCluster(HpDef.eUSERTABLE.ITEM, cacheCluster, cbLoadUserData);
                    HpAPIManager.ReqAPIParallel(cacheCluster);
                }

            } else
            {
                // 次の処理へ
                NextProcess();
            }


        }, request);
    }

    /// <summary>
    /// ログインドラマ情報取得
    /// </summary>
    private void ReqLoginDrama()
    {
        if (HpTutorialManager.IsInTutorial())
        {
            NextProcess();
            return;
        }



        // A manager that still has unplayed dramas plays the next one without fetching again. This
        // is how a repeated PlayLoading call works through several dramas.
        if (HpLoginCharagekiManager.I != null && !HpLoginCharagekiManager.I.IsEndLoginCharageki())
        {
            HpLoginCharagekiManager.I.PlaySpecialCharageki();
        } else
        {
            HpAPIManager.ReqAPI<HpResponseLoginDramaEvents>(HpAPIDef.eAPITYPE.LOGIN_DRAMA_EVENTS, (pRes) =>
            {
                // The constructor makes this the static instance. With no dramas it is destroyed
                // and the chain moves on. Otherwise the drama screen takes over and the index
                // stays on this step.
                HpLoginCharagekiManager manager = new HpLoginCharagekiManager(pRes);
                if (!manager.IsEndLoginCharageki())
                {
                    manager.PlaySpecialCharageki();
                } else
                {
                    manager.Destory();
                    NextProcess();
                }


            });
        }
    }

    /// <summary>
    /// 現在までのプレゼント通信
    /// </summary>
    private void ReqPromotions()
    {
        if (HpTutorialManager.IsInTutorial())
        {
            NextProcess();
            return;
        }

        HpRequestGeneric request = new HpRequestGeneric();
        request.user_id = HpDef.GetUserID();
        HpAPIManager.ReqAPI<HpResponsePromotions>(HpAPIDef.eAPITYPE.PROMOTIONS, (pRes) =>
        {
            // Reset before scanning, then stop at the first promotion id that HpScreenNewCard has
            // not marked as viewed.
            mbrHasNewCardEffect = false;
            foreach (var promotions in pRes.promotions)
            {
                if (!HpScreenNewCard.IsViewedSetId(promotions.id))
                {
                    mbrHasNewCardEffect = true;
                    break;
                }
            }

            if (mbrHasNewCardEffect)
            {
                // 新カード獲得画面遷移へ情報を保存
                HpScreenNewCard.SetPromotionDetails(pRes);
            }

            // 新カード確認画面を出すかを判定
            HpScreenNewCard.SetHasNewPromotion(mbrHasNewCardEffect);

            // Always advances. The new-card screen itself is requested later, by ReqLoginBonus.
            NextProcess();
        }, request);
    }

    /// <summary>
    /// ログインボーナス通信
    /// </summary>
    private void ReqLoginBonus()
    {
        // チュートリアルであれば飛ばす
        if (HpTutorialManager.IsInTutorial())
        {
            NextProcess();
            return;
        }

        HpRequestGeneric request = new HpRequestGeneric();
        request.user_id = HpDef.GetUserID();
        HpAPIManager.ReqAPI<HpResponseLoginBonus>(HpAPIDef.eAPITYPE.LOGIN_BONUS, (pRes) =>
        {
            // ログインボーナス更新
            if (pRes.loginBonuses.Count > 0)
            {
                // New bonuses are added to the login bonus cache only when the list is not empty.
                HpAPICacheData.GetLoginBonusCache().AddData(pRes.loginBonuses);
            }

            // ログインボーナスがある場合
            if (pRes.loginBonuses.Count > 0)
            {
                // アイドル誕生日です！アイコンが含まれているのかどうか
                if(pRes.loginBonuses.Any(pData => pData.type != "LoginBonus::Temporary"))
                {
                    // Any bonus whose type is not the temporary kind leads to a bonus screen and
                    // returns without advancing. The login bonus screen is used when regular
                    // bonuses exist, and the birthday-only screen otherwise.
                    HpScreenLoginIdolBirthday.SetInputParameter( pRes.loginBonuses );
                    HpScreenLoginBonus.SetReceiveLogInBonusData( pRes );

                    //誕生日ログインボーナスがあっても、ログインボーナス自体が無ければ
                    //誕生日演出画面のみ
                    if ( HpScreenLoginBonus.IsExsitLoginBonus() )
                    {
                        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.LOGIN_BONUS);
                    }
                    else
                    {
                        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.BIRTHDAY_LOGIN_BONUS);
                    }

                    return;
                }
            }

            // 新カードが入荷したよ画面へ
            if (mbrHasNewCardEffect)
            {
                // Shows the new-card screen that ReqPromotions prepared. The chain does not
                // advance on this path.
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.NEW_CARD);
            } else
            {
                NextProcess();
            }

        }, request);
    }

    /// <summary>
    /// マラソン情報取得
    /// </summary>
    private void ReqMarathonPromotion()
    {
        // チュートリアルであれば飛ばす
        if (HpTutorialManager.IsInTutorial())
        {
            NextProcess();
            return;
        }

        HpAPIManager.ReqAPI<HpResponseMarathonPromotions>(HpAPIDef.eAPITYPE.MARATHON_PROMOTIONS,
        (HpResponseMarathonPromotions pRes) => {
            //演出表示データのリストを作る
            List<HpResponseEventPromotion> promotionDataList = new List<HpResponseEventPromotion>();

            //見たことないデータを演出表示データリストに追加
            for ( int index = 0; index < pRes.marathonPromotions.Length; ++index ) {
                // Keeps only marathon promotions whose id has not been viewed. An empty result
                // advances the chain.
                if ( !HpEventStartEffectDataStore.IsViewedSetId(
                        pRes.marathonPromotions[ index ].id, eEVENT_TYPE.MARATHON ) ) {
                    promotionDataList.Add( pRes.marathonPromotions[ index ] );
                }
            }

            //演出表示データがある場合は演出表示画面を開く
            if ( promotionDataList.Count > 0 ) {
                HpScreenEventStartEffect.SetInputParameter(
                    promotionDataList, eEVENT_TYPE.MARATHON );

                // Opens the start-promotion screen with the unviewed marathon entries. The chain
                // stays on this step.
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_START_PROMOTION);
            }
            //なければ次のプロセスに
            else {
                NextProcess();
            }
        },null);
    }

    /// <summary>
    /// サイクル情報取得
    /// </summary>
    private void ReqCyclePromotion()
    {
        // チュートリアルであれば飛ばす
        if (HpTutorialManager.IsInTutorial())
        {
            NextProcess();
            return;
        }

        HpAPIManager.ReqAPI<HpResponseCyclePromotion>(HpAPIDef.eAPITYPE.CYCLE_PROMOTIONS,
        (HpResponseCyclePromotion pRes) => {
            //演出表示データのリストを作る
            List<HpResponseEventPromotion> promotionDataList = new List<HpResponseEventPromotion>();

            //見たことないデータを演出表示データリストに追加
            for ( int index = 0; index < pRes.cyclePromotions.Length; ++index ) {
                if ( !HpEventStartEffectDataStore.IsViewedSetId( 
                        pRes.cyclePromotions[ index ].id, eEVENT_TYPE.CYCLE ) ) {
                    promotionDataList.Add( pRes.cyclePromotions[ index ] );
                }
            }

            //演出表示データがある場合は演出表示画面を開く
            if ( promotionDataList.Count > 0 ) {
                HpScreenEventStartEffect.SetInputParameter(
                    promotionDataList, eEVENT_TYPE.CYCLE );

                // Cycle promotions use the same screen path as marathon. The eEVENT_TYPE.CYCLE
                // passed above tells the two kinds apart.
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_START_PROMOTION);
            }
            //なければ次のプロセスに
            else {
                NextProcess();
            }
        },null);
    }

    //================================================
    //                      コールバック
    //================================================

    private void cbLoadUserData()
    {
        // Called once per finished cache load. Only the call that brings the count to
        // mbrMaxLoadUserDataCount advances the chain.
        mbrLoadUserDataCount++;

        if (mbrLoadUserDataCount >= mbrMaxLoadUserDataCount)
        {
            NextProcess();
        }
    }
}
