/*
 * Runs the event stage result page that counts up the points earned, raises the performing idol's
 * motivation and then hands out each point reward the new total reaches. Start fills the labels
 * and animators once from the static data set passed in through SetInputParam, and the switch-in
 * callback starts a state machine that Update advances each frame. Each Process method animates
 * one step and calls NextProcess when it is done, while the next button calls the same NextProcess
 * to jump a running step to its final values. The reward steps loop between a point animation and
 * a reward dialog until the earned points run out, and the END step picks and requests the next
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenChallengeStageCompletionExp : MonoBehaviour
{
    /// <summary>
    /// Static input set by SetInputParam before this component starts; Init reads it in Start, and
    /// OnDestroy clears it together with the sprite.
    /// </summary>
    public static HpChallengeStageDataSet s_STAGE_DATA_SET = null;

    public HpSwitchListItem		thisItem;
    public HpButtonEX			nextButton;

    public Image				performanceIdolImage;
    public Text					performanceIdolComment;

    public Text					V_STAGE_NAME;

    public Transform			motivationGaugeParent;

    public Text					V_ACQUISITION_POINT;
    public Text					V_TOTAL_POINT;

    public HpScreenMarathonEventNextReward nextReward;

    /// <summary>
    /// Added to the performing card's stored motivation in Init to give the gauge its target value.
    /// </summary>
    public const int			c_ADD_MOTIVATION = 5;

    private static int			s_PERFORMANCE_CARD_INDEX;
    private static Sprite		s_PERFORMANCE_CARD_SPRITE;
    
    /// <summary>
    /// Steps of the result animation. START does nothing until the switch-in ends, and the two WAIT
    /// steps sit idle while a point animation or a reward dialog runs; they are left only through
    /// the callbacks that those start.
    /// </summary>
    private enum eANIM_PROCESS
    {
        START,
        ACQUISITION_POINT,
        TOTAL_POINT,
        NEXT_REWARD_POINT_START,
        NEXT_REWARD_POINT_WAIT,
        REWARD_ITEM,
        REWARD_ITEM_WAIT,
        END,
    }
    private eANIM_PROCESS		mbrAnimProcess;
    private float				mbrAnimTime = 3.0f;
    private HpFromToValue		mbrAcquisitionPointValue = new HpFromToValue();
    private HpFromToValue		mbrTotalPointValue = new HpFromToValue();
    private HpMotivationGauge	mbrMotivationGauge;
    
    private HpResponseEventStageInfo    mbrStageData;
    private HpEventNextRewardSet        mbrNextRewardSet;
    /// <summary>
    /// Running total used to look up the next reward; it starts at the pre-stage total and grows by
    /// the requiring points of each reward reached.
    /// </summary>
    private int                         mbrTotalPoint;
    /// <summary>
    /// Earned points not yet spent on rewards; the reward loop subtracts each reward's requiring
    /// points from it.
    /// </summary>
    private int                         mbrGetPoint;
    /// <summary>
    /// Read positions in the point reward list and the iterating point reward list;
    /// ProcessRewardItem drains the first list before it touches the second.
    /// </summary>
    private int                         mbrPointRewardIndex;
    private int                         mbrIteratingPointRewardIndex;
    

    void OnDestroy()
    {
        s_STAGE_DATA_SET            = null;
        s_PERFORMANCE_CARD_SPRITE   = null;
    }
    
	void Start ()
    {
        ErrorCheck();
        
        Init();
        
        // The animation waits in START until the list item has finished switching in, so the
        // counts don't run while the page is still moving in.
        thisItem.OnSwitchInEnd = () => { mbrAnimProcess = eANIM_PROCESS.ACQUISITION_POINT; };

        nextButton.OnClickUp(NextProcess);
	}

	void Update ()
    {
        UpdateUi();
	}

    /// <summary>
    /// Has to be called before this component's Start, because Init dereferences the static data
    /// set and indexes motivationList with the card index without any check.
    /// </summary>
    public static void SetInputParam(
        HpChallengeStageDataSet pStageDataSet,
        Sprite                  pPerformanceCard,
        int                     sPerformanceCardIndex)
    {
        s_STAGE_DATA_SET                = pStageDataSet;
        s_PERFORMANCE_CARD_INDEX        = sPerformanceCardIndex;
        s_PERFORMANCE_CARD_SPRITE       = pPerformanceCard;
    }

	private void ErrorCheck ()
    {
	}

    private void Init()
    {
        string stageType = string.Empty;
        mbrStageData = s_STAGE_DATA_SET.resultData.stageData;

        if ( s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.NORMAL_STAGE )
        {
            stageType = HpLocalizeManager.GetMessage("marathon/challenge_stage").message;
        }
        else if ( s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE )
        {
            stageType = HpLocalizeManager.GetMessage("marathon/encore_stage").message;
        }

        performanceIdolImage.sprite = s_PERFORMANCE_CARD_SPRITE;
        performanceIdolImage.SetNativeSize();
        var performanceCharacter = HpScreenChallengeStageResultGroup.I.GetPerformanceCharacter();
        performanceIdolComment.text = s_STAGE_DATA_SET.FindCharacterWord(performanceCharacter.characterId, true);

        string stageNameFormat = HpLocalizeManager.GetMessage("marathon/challenge_stage_name").message;
        V_STAGE_NAME.text = string.Format(stageNameFormat, stageType, mbrStageData.stage.level);

        mbrMotivationGauge = HpMotivationGauge.Load(
            motivationGaugeParent);
        mbrMotivationGauge.Initialize();
        mbrMotivationGauge.SetUp(HpMotivationGauge.eMODE.ACQUIRE, 0.8f);

        // The gauge takes the stored motivation as its current value and that value plus
        // c_ADD_MOTIVATION as its target before Play; a stored 40 gives a target of 45.
        var resultMotivation = s_STAGE_DATA_SET.motivationList[s_PERFORMANCE_CARD_INDEX];
        mbrMotivationGauge.SetCurrentMotivation(resultMotivation);
        resultMotivation.Set(resultMotivation.Get(false) + c_ADD_MOTIVATION);
        mbrMotivationGauge.SetFeatureMotivation(resultMotivation);
        mbrMotivationGauge.Play();

        string acquisitionPointFormat = HpLocalizeManager.GetMessage("marathon/acquisition_point").message;
        V_ACQUISITION_POINT.text = string.Format(acquisitionPointFormat, 0);
        // The acquisition count runs from 0 up to the stage's base point over mbrAnimTime seconds,
        // and the total count below runs from the pre-stage total to the result total in the same
        // time.
        mbrAcquisitionPointValue.sFrom = 0;
        mbrAcquisitionPointValue.sTo = s_STAGE_DATA_SET.resultData.resultInfo.basePoint;
        mbrAcquisitionPointValue.fDuration = mbrAnimTime;
        mbrAcquisitionPointValue.Reset();

        string totalPointFormat = HpLocalizeManager.GetMessage("marathon/total_point").message;
        V_TOTAL_POINT.text = string.Format(totalPointFormat, s_STAGE_DATA_SET.totalPoint);
        mbrTotalPointValue.sFrom = s_STAGE_DATA_SET.totalPoint;
        mbrTotalPointValue.sTo = s_STAGE_DATA_SET.resultData.GetTotalPoint();
        mbrTotalPointValue.fDuration = mbrAnimTime;
        mbrTotalPointValue.Reset();

        // The earned base point and the pre-stage total seed the reward loop, and the first reward
        // is looked up from the pre-stage total.
        mbrGetPoint                 = s_STAGE_DATA_SET.resultData.resultInfo.basePoint;
        mbrTotalPoint               = s_STAGE_DATA_SET.totalPoint;
        mbrNextRewardSet            = s_STAGE_DATA_SET.FindNextReward(mbrTotalPoint);
        nextReward.SetRewardData(mbrNextRewardSet);
    }

    private void UpdateUi()
    {
        // The gauge is updated every frame once created, not only during the acquisition step.
        if (mbrMotivationGauge != null)
        {
            mbrMotivationGauge.MainUpdate();
        }

        if ( mbrAnimProcess == eANIM_PROCESS.ACQUISITION_POINT )
        {
            ProcessAcquisitionPoint();
        }
        else if ( mbrAnimProcess == eANIM_PROCESS.TOTAL_POINT )
        {
            ProcessTotalPoint();
        }
        else if ( mbrAnimProcess == eANIM_PROCESS.NEXT_REWARD_POINT_START )
        {
            ProcessNextRewardPoint();
        }
        else if ( mbrAnimProcess == eANIM_PROCESS.REWARD_ITEM )
        {
            ProcessRewardItem();
        }
    }

    void ProcessAcquisitionPoint()
    {
        mbrAcquisitionPointValue.Progress();
        string tmp = HpLocalizeManager.GetMessage("marathon/acquisition_point").message;
        V_ACQUISITION_POINT.text = string.Format(tmp, mbrAcquisitionPointValue.sNow);

        mbrMotivationGauge.MainUpdate();

        // The step ends only when both the count and the motivation gauge report IsEnd, so the
        // total count never starts while the gauge is still filling.
        if (mbrAcquisitionPointValue.IsEnd() && mbrMotivationGauge.IsEnd())
        {
            NextProcess();
        }
    }

    void ProcessTotalPoint()
    {
        mbrTotalPointValue.Progress();
        string tmp = HpLocalizeManager.GetMessage("marathon/total_point").message;
        V_TOTAL_POINT.text = string.Format(tmp, mbrTotalPointValue.sNow);

        if ( mbrTotalPointValue.IsEnd() )
        {
            NextProcess();
        }
    }
    
    /// <summary>
    /// Starts the point animation once and switches to NEXT_REWARD_POINT_WAIT at once, so the next
    /// frame doesn't start it again. The callback spends the reward's requiring points: with 120
    /// earned and a 100-point reward, 20 remain, the total grows by 100 and REWARD_ITEM follows; a
    /// negative remainder ends the loop, while exactly 0 still grants the reward.
    /// </summary>
    void ProcessNextRewardPoint()
    {
        nextReward.DoPointGetAnimation(mbrGetPoint,() => { 
            mbrGetPoint = mbrGetPoint - mbrNextRewardSet.requiringPoint;
            if ( mbrGetPoint >= 0 )
            {
                mbrTotalPoint += mbrNextRewardSet.requiringPoint;
                mbrAnimProcess = eANIM_PROCESS.REWARD_ITEM;
            }
            else
            {
                mbrAnimProcess = eANIM_PROCESS.END;
            }
        });
        mbrAnimProcess = eANIM_PROCESS.NEXT_REWARD_POINT_WAIT;
    }

    void ProcessRewardItem()
    {
        int itemId = 0;
        string itemType = string.Empty;
        int quantity = 0;

        // Fixed point rewards are handed out in order first; only when that list is used up do the
        // iterating point rewards follow.
        if ( mbrPointRewardIndex < s_STAGE_DATA_SET.resultData.GetPointRewards().Count )
        {
            var pointReward = s_STAGE_DATA_SET.resultData.GetNextPointReward(mbrPointRewardIndex);
            mbrPointRewardIndex++;
            itemId = pointReward.itemId;
            itemType = pointReward.itemType;
            quantity = pointReward.quantity;
        }
        else if ( mbrIteratingPointRewardIndex < s_STAGE_DATA_SET.resultData.GetIteratingPointRewards().Count )
        {
            var iteratingPointReward = s_STAGE_DATA_SET.resultData.GetNextIterationPointReward(mbrIteratingPointRewardIndex);
            mbrIteratingPointRewardIndex++;
            itemId = iteratingPointReward.itemId;
            itemType = iteratingPointReward.itemType;
            quantity = iteratingPointReward.quantity;
        }

        var major = HpDef.SearchItemMajorTypeEnum(itemType);

        // Songs and cards get their own dialogs and every other item type goes to the single
        // reward dialog; all three are given CbCloseRewardDialog, which resumes the loop.
        if ( major == HpDef.eMAJOR_ITEM.SONG )
        {
            HpDialogReleaseSong.SetInputParam(itemId, CbCloseRewardDialog);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASE_SONG);
        }
        else if ( major == HpDef.eMAJOR_ITEM.CARD )
        {
            HpRewardIdolScout.Load(transform, itemId, CbCloseRewardDialog);
        }
        else
        {
            HpDialogRewardSingle.SetInputParam(itemId, itemType, quantity, CbCloseRewardDialog);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.REWARD_SINGLE);
        }
        
        // Waiting here keeps UpdateUi from opening another dialog on the next frame.
        mbrAnimProcess = eANIM_PROCESS.REWARD_ITEM_WAIT;
    }

    /// <summary>
    /// Called both by the next button and by the Process methods at step end. For counting steps it
    /// writes the target value into the label and moves on, so a press during a count skips to the
    /// final figure; during the reward point steps it only asks the widget to skip; in START,
    /// REWARD_ITEM and REWARD_ITEM_WAIT it does nothing.
    /// </summary>
    void NextProcess()
    {
        if ( mbrAnimProcess == eANIM_PROCESS.ACQUISITION_POINT )
        {
            string tmp = HpLocalizeManager.GetMessage("marathon/acquisition_point").message;
            V_ACQUISITION_POINT.text = string.Format(tmp, mbrAcquisitionPointValue.sTo);
            // Re-applies the stored motivation to the gauge when the acquisition step ends or is
            // skipped.
            var resultMotivation = s_STAGE_DATA_SET.motivationList[s_PERFORMANCE_CARD_INDEX];
            mbrMotivationGauge.SetCurrentMotivation(resultMotivation);
            
            mbrAnimProcess = eANIM_PROCESS.TOTAL_POINT;
        }
        else if ( mbrAnimProcess == eANIM_PROCESS.TOTAL_POINT )
        {
            string tmp = HpLocalizeManager.GetMessage("marathon/total_point").message;
            V_TOTAL_POINT.text = string.Format(tmp, mbrTotalPointValue.sTo);
            
            mbrAnimProcess = eANIM_PROCESS.NEXT_REWARD_POINT_START;
        }
        else if ( mbrAnimProcess == eANIM_PROCESS.NEXT_REWARD_POINT_START || mbrAnimProcess == eANIM_PROCESS.NEXT_REWARD_POINT_WAIT)
        {
            nextReward.SkipAnimation();
        }
        else if ( mbrAnimProcess == eANIM_PROCESS.END )
        {
            // Keeps a press from leaving the page while a reward dialog is still on screen.
            if(HpUIManager.IsDialogExistOnScreen() == true) {
                return;
            }

            var nextScreenPathType 		= HpDef.eSCREENPATHTYPE.WORK;
            var loadingType 			= HpLoadingManager.eLOADTYPE.SCREEN_SHORT;

            // A normal stage whose next stage has no end time (endAt of 0 or less) finishes and
            // returns to WORK with the motivations; otherwise the opening parameters are set and
            // EVENT_STAGE_OPENING follows. An encore stage always returns to WORK.
            if ( s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.NORMAL_STAGE )
            {
                if ( s_STAGE_DATA_SET.resultData.nextStageData.endAt <= 0 )
                {
                    HpScreenWorkGroup.FinishChallengeStage(
                        new HpWorkPartChallengeStageResult()
                        {
                            motivaions = s_STAGE_DATA_SET.motivationList.ToArray()
                        });
                    nextScreenPathType = HpDef.eSCREENPATHTYPE.WORK;
                }
                else
                {
                    s_STAGE_DATA_SET.SetStageOpeningParameter();
                    nextScreenPathType = HpDef.eSCREENPATHTYPE.EVENT_STAGE_OPENING;
                }
            }
            else if ( s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE )
            {
                HpScreenWorkGroup.FinishChallengeStage(
                    new HpWorkPartChallengeStageResult()
                    {
                        motivaions = s_STAGE_DATA_SET.motivationList.ToArray()
                    });
                nextScreenPathType = HpDef.eSCREENPATHTYPE.WORK;
            }

            var appealTime	= s_STAGE_DATA_SET.resultData.GetAppealTime();
            var now 		= HpDef.GetCurrentClientTime();
            var isAppealTime = false;
            // An appeal time whose end lies after the client clock overrides the chosen screen
            // through SetAppealTimeParameter and turns the loading screen off; the flag is then
            // passed to UpdateUserDetail.
            if ( (appealTime != null) && (appealTime.endAt > 0) && (appealTime.endAt > now) )
            {
                nextScreenPathType 	= s_STAGE_DATA_SET.SetAppealTimeParameter(nextScreenPathType);
                loadingType 		= HpLoadingManager.eLOADTYPE.NONE;

                isAppealTime = true;
            }

            s_STAGE_DATA_SET.resultData.UpdateUserDetail(isAppealTime);

            HpUIAudioPlayer.PlaySe( HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
            HpUIManager.ReqScreen(nextScreenPathType, loadingType );
        }
    }

    /// <summary>
    /// Runs when a reward dialog closes: the next reward is looked up from the raised total, and
    /// remaining points above 0 loop back to the point animation, while 0 or less ends the loop.
    /// </summary>
    void CbCloseRewardDialog()
    {
        mbrNextRewardSet = s_STAGE_DATA_SET.FindNextReward(mbrTotalPoint);
        nextReward.SetRewardData(mbrNextRewardSet);

        if ( mbrGetPoint > 0 )
        {
            mbrAnimProcess = eANIM_PROCESS.NEXT_REWARD_POINT_START;
        }
        else
        {
            mbrAnimProcess = eANIM_PROCESS.END;
        }
    }
}
