/*
 * Shows one user mission: its description on a ticker, a current/max progress gauge, reward slots
 * and a challenge button that follows the mission's link. The caller must store the user mission
 * with SetInputParam before the dialog awakes. Awake registers CbOnLoading as a loading step that
 * advances a state machine: it loads two master tables, then one sprite per reward, then ends
 * loading. Start reads the loaded mission and reward data, so that data must already be in place
 * when Start runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HpDialogMissionInfo : MonoBehaviour
{
	public HpDialog			thisDialog;

	public HpButtonEX		closeButton;

	public HpTicker			descriptionTicker;
	public Text				descriptionText;

	public Image			achievementLevelGauge;
	public Text				achievementLevelText;

	public HpButtonEX		challengeButton;

	public List<HpDialogMissionInfoGridItem> gridItems;

	/// <summary>
	/// LoadMasterData makes two master requests, and each completion decrements the counter once,
	/// so this must equal that number of requests.
	/// </summary>
	private const int c_MASTER_LOAD_NUM = 2;
	private const string c_SAIKO_LIVE_RANDOM_CLEAR_TYPE = "Mission::SaikoLive::Clear::Random";
	private const string c_SAIKO_LIVE_LINK_TO_PARAM = "?song_id={0}";

	/// <summary>
	/// The START states issue loads and the WAIT states do nothing while callbacks count down.
	/// CbOnCompLoad moves each WAIT to the next START or to END.
	/// </summary>
	private enum eLoadingState
	{
		MASTER_START,
		MASTER_WAIT,
		SPRITE_START,
		SPRITE_WAIT,
		END
	};

	private eLoadingState mbrCurrentState;
	private int mbrRemainingCount;

	private HpMasterMission mbrMstMission;
	private HpMasterMissionRewardItem[] mbrMstRewardItems;

	/// <summary>
	/// This is static so the caller can set it before the dialog object exists. OnDestroy clears it
	/// so a later dialog never reads a stale mission.
	/// </summary>
	public static HpResponseUserMission s_resUserMission = null;

	public static void SetInputParam(HpResponseUserMission pResUserMission)
	{
		s_resUserMission = pResUserMission;
	}

	private void Awake()
	{
		HpLoadingManager.SetLoadingProcessOnAwake(CbOnLoading, false);
	}

	private void Start()
	{
		closeButton.OnClickUp(thisDialog.CloseDialog);

		descriptionText.text = mbrMstMission.description;
		descriptionTicker.SetTickerMode(HpTicker.eTickerMode.Auto, false);

		achievementLevelText.text = s_resUserMission.currentCount.ToString() + "/" + s_resUserMission.maxCount.ToString();
		// The cast to float comes before the division, so 3 of 10 gives 0.3 instead of integer 0.
		achievementLevelGauge.fillAmount = (float)s_resUserMission.currentCount / s_resUserMission.maxCount;

		if(mbrMstMission.linkTo != string.Empty)
		{
			challengeButton.OnClickUp(CbOnClickedChallengeButton);
		}
		else
		{
			challengeButton.transform.parent.gameObject.SetActive(false);
		}

		for(int i = 0; i < gridItems.Count; ++i)
		{
			// Shows only as many slots as there are rewards; with 2 rewards and 4 slots, only
			// slots 0 and 1 stay visible. LoadSprite fills the slots by the same index.
			gridItems[i].gameObject.SetActive(i < mbrMstRewardItems.Length);
		}
	}

	private void OnDestroy()
	{
		s_resUserMission = null;
	}


	private void CbOnLoading()
	{
		switch(mbrCurrentState)
		{
		case eLoadingState.MASTER_START:
			LoadMasterData();
			break;

		case eLoadingState.SPRITE_START:
			LoadSprite();
			break;

		case eLoadingState.END:
			HpLoadingManager.EndLoading();
			break;

		case eLoadingState.MASTER_WAIT:
		case eLoadingState.SPRITE_WAIT:
			break;
		}
	}

	private void CbOnCompLoad()
	{
		mbrRemainingCount--;
		// Only the last callback of a phase advances the state. With a count of 2, the first call
		// leaves 1 and the second call reaches 0 and advances.
		if(mbrRemainingCount <= 0)
		{
			if(mbrCurrentState == eLoadingState.MASTER_WAIT)
			{
				mbrCurrentState = eLoadingState.SPRITE_START;
			}
			else if(mbrCurrentState == eLoadingState.SPRITE_WAIT)
			{
				mbrCurrentState = eLoadingState.END;
			}
		}
	}

	private void CbOnClickedChallengeButton()
	{
		HpBannerLinkBase pLink = CreateBannerLink();

		if(pLink.callbackType == HpBannerLinkBase.eCALLBACK_TYPE.REQ_SCREEN)
		{
			// Quest screen 遷移の場合は必要処理を挟む.
			if(pLink.screenPath == HpDef.eSCREENPATHTYPE.PRODUCE_SELECT && pLink.transitionCallback != null)
			{
				// The in-progress check is asynchronous, so the loading overlay covers the wait
				// and is hidden first thing in the callback.
				HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
				HpScreenWorkGroup.CheckIsInProgress((bool inProgress, HpWorkPartQuestInfo pQuestInfo) => 
				{
					HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

					if(inProgress)
					{
						// 削除を促すダイアログ（遷移先に応じたメッセージ）.
						HpDef.eQUEST_TYPE eQuestType = pQuestInfo.GetQuestType();
						HpWorkPartCancelPack pWorkCancelPack = eQuestType.GetWorkCancelPack(HpDef.eCANCEL_WORK_SCENE.MISSION);
						HpLabelMessage pMstMessage = HpLocalizeManager.GetMessage(pWorkCancelPack.pMessageCode);
						string message = pMstMessage.message;
						if(pQuestInfo.GetQuestType().IsEvent())
						{
							message = string.Format(message, pQuestInfo.FindResponseEvent().title);
						}
						HpDialogMessageWindow.SetTexts(string.Empty, message);
						HpDialogCommonWindowBase.AddButton(true, "common/button_yes", () => 
						{
							HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
							
							// The transition runs only after the in-progress work is deleted, and
							// the common window is closed before it.
							HpScreenWorkGroup.Delete(()=>
							{
								HpDialogCommonWindowBase.Close();
								pLink.MakeTransition();
								HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
							});
						});
						HpUIManager.ReqDialog(pWorkCancelPack.eDialog, null, true);
					}
					else
					{
						pLink.MakeTransition();
					}
				});
			}
			else
			{
				pLink.MakeTransition();
			}
		}
	}

	private void LoadMasterData()
	{
		mbrCurrentState = eLoadingState.MASTER_WAIT;
		mbrRemainingCount = c_MASTER_LOAD_NUM;

		HpMasterManager.GetMasterDataAsync<HpMasterMission>((Dictionary<int, HpMasterMission> pMstData) => 
		{
			// Matches the master key id to the user mission id; FirstOrDefault yields null when
			// nothing matches.
			mbrMstMission = pMstData.Values.FirstOrDefault((HpMasterMission e) => (int)e.keyId == s_resUserMission.id);

			CbOnCompLoad();

		}, 100);

		HpMasterManager.GetMasterDataAsync<HpMasterMissionRewardItem>((Dictionary<int, HpMasterMissionRewardItem> pMstData) => 
		{
			mbrMstRewardItems = pMstData.Values.Where((HpMasterMissionRewardItem e) => e.rewardSetId == mbrMstMission.rewardSetId).ToArray();

			CbOnCompLoad();
			
		}, 100);
	}

	private void LoadSprite()
	{
		mbrCurrentState = eLoadingState.SPRITE_WAIT;
		// With zero rewards nothing calls CbOnCompLoad, so the state moves straight to END.
		mbrRemainingCount = mbrMstRewardItems.Length;
		if(mbrRemainingCount <= 0)
		{
			mbrCurrentState = eLoadingState.END;
		}

		for(int i = 0; i < mbrMstRewardItems.Length; ++i)
		{
			// Copies the index per iteration so each sprite callback fills its own slot rather
			// than the loop's final value.
			int sIndex = i;
			HpItemThumbnail.LoadSprite(mbrMstRewardItems[sIndex].itemId, mbrMstRewardItems[sIndex].itemType, (Sprite pSprite) => 
			{
				// The last argument is true only when there is exactly one reward, which lets that
				// item's name overflow horizontally.
				gridItems[sIndex].SetData(mbrMstRewardItems[sIndex], pSprite, mbrMstRewardItems.Length == 1);

				CbOnCompLoad();
			});
		}
	}



	private HpBannerLinkBase CreateBannerLink()
	{
		string linkTo = mbrMstMission.linkTo;

		// 楽曲ミッションの場合は、リンク先の個別ページを呼び出す.
		if(s_resUserMission.IsSongMission() && mbrMstMission.type == c_SAIKO_LIVE_RANDOM_CLEAR_TYPE)
		{
			// For example, song id 12 appends "?song_id=12" to the link.
			linkTo += string.Format(c_SAIKO_LIVE_LINK_TO_PARAM, s_resUserMission.details.songId);
		}

		return HpBannerLinkFactory.Create(linkTo);
	}
}
