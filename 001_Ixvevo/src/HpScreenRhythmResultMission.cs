/*
 * Shows one row per condition mission of the current quest, in sorted order. Missions cleared in
 * this live play staggered animations and queue their rewards for the present dialog. Missions
 * cleared earlier show as done at once. Once every started animation ends, the chain runs in
 * order: a completion effect when all missions are cleared and none is special, the song release
 * dialog if any, then the present dialog, and finally the OK button. OK writes the cleared ids
 * into the quest cache and moves on to the exp screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenRhythmResultMission : MonoBehaviour 
{
	private static readonly string 	c_MISSION_COMP_EFF_PATH 		= "Prefab/ProduceMissionClear_Complete";
	/// <summary>
	/// Animation delay is c_MINIMUM_DELAY plus c_ADD_DELAY per mission already started. The first
	/// three missions cleared this time start at 1.0, 1.37 and 1.74 seconds.
	/// </summary>
	private static readonly float	c_MINIMUM_DELAY					= 1.0f;
	private static readonly float 	c_ADD_DELAY 					= 0.37f;

	/// <summary>
	/// The skip button appears this long after the completion effect starts playing.
	/// </summary>
	private static readonly float	c_MISSION_COMP_EFF_SKIP_DELAY	= 0.3f;
	
	public HpSwitchListItem	switchListItem;
	public HpButtonEX		buttonOK;
	public HpButtonEX		buttonCompEffSkip;

	[Header("Mission List Object")]
	public RectTransform				missionListItemParent;
	public HpRhythmResultMissionItem 	missionFreeItemToClone;
	public HpRhythmResultMissionItem 	missionSongItemToClone;
	public HpRhythmResultMissionSongReleaseItem missionSongReleaseItemToClone;

	[Header("Mission Title Object")]
	public GameObject		missionTitle;
	public GameObject		missionSpTitle;

	#region Private 
	private HpResponseMainQuests	mbrResponseMainQuests;
	private HpResponseLiveEnding	mbrResponseLiveEnding;

	private int				mbrMissionNum;
	private int				mbrQuestId;
	/// <summary>
	/// Counts missions cleared before this play. Together with mbrNowClearedCount it decides
	/// whether every mission is now cleared.
	/// </summary>
	private int				mbrAlreadyClearedCount;
	/// <summary>
	/// Used both as the stagger index for the next animation and as the number of animation-end
	/// calls to wait for.
	/// </summary>
	private int				mbrNowClearedCount;
	private int				mbrAnimEndCount;
	private bool			mbrIsReleasedSong;
	private bool			mbrIsSpMission;

	private HpScreenRhythmResultMissionCompleteEffect	mbrCompEffect;
	#endregion

	#region Private Method
	private void Start() {
		buttonOK.OnClickUp(cbOnClickedOK);
		buttonCompEffSkip.OnClickUp(cbOnCliclCompEffSkipButton);
		buttonOK.gameObject.SetActive(false);
	    buttonCompEffSkip.gameObject.SetActive(false);

		// Reads the quest cache, which the group's loading fills when it was empty, and the
		// live-ending response, which the group stored during loading.
		mbrResponseMainQuests 	= HpAPICacheData.GetQuestsCache().GetQuests();
		mbrResponseLiveEnding	= HpScreenRhythmResultGroup.I.GetResponseLiveEnding();
		mbrQuestId				= HpScreenRhythmResultGroup.I.GetQuestId();

		// Keeps only the missions of the current quest. Sort uses the mission type's own ordering,
		// which sets the row order.
		List<HpMasterMainQuestConditionMission> pMissionList = HpMasterManager.GetMasterData<HpMasterMainQuestConditionMission>().Values
																	.Where(pMission => pMission.questId == mbrQuestId).ToList();
		pMissionList.Sort();

		mbrMissionNum = pMissionList.Count;

		for(int i = 0; i < pMissionList.Count; i++) {
			HpMainQuestMissionRewardSet pRewardSet = HpDef.CreateMainQuestMissionRewardSet(pMissionList[i]);

			HpRhythmResultMissionItem pMissionItem = CreateMissionListItem(pMissionList[i]);
			pMissionItem.SetMissionData(pMissionList[i], pRewardSet.rewardItem);

			// 今回のリザルトで達成したミッションだったら、演出を再生
			if(mbrResponseLiveEnding.questResult.clearedConditionMissionIds.Any(id => id == pMissionList[i].keyId)) {
				// Computed before mbrNowClearedCount is incremented, so the first cleared mission
				// gets exactly c_MINIMUM_DELAY.
				float pAddDelay = c_MINIMUM_DELAY + (float)mbrNowClearedCount * c_ADD_DELAY;
				pMissionItem.PlayMotifAnimation(pAddDelay, cbOnEndAnimation);
				mbrNowClearedCount++;

				// 報酬ダイアログ用データ追加
				HpMasterMainQuestConditionMissionRewardItem pRewardItem = pRewardSet.rewardItem;
				// Rewards are queued now and shown later by the present dialog at the end of the
				// chain.
				HpDialogGetPresent.AddItem(pRewardItem.itemId, pRewardItem.itemType, pRewardItem.quantity);

				// 楽曲解禁報酬データ
				if (pRewardSet.rewardSong != null) {
					// This flag sends ProcessCompleteAnimationEnd to the song release dialog. The
					// dialog's close callback then continues to the present dialog.
					mbrIsReleasedSong = true;
					HpDialogReleaseSong.SetInputParam(pRewardSet.rewardSong.itemId, ProcessReleasedSongDialogClosed);
				}
			}
			// 既に過去にこのミッションをクリアしていたら、このバーを即座に確定状態にする
			else if(mbrResponseMainQuests.quest.clearedConditionMissionIds.Any(id => id == pMissionList[i].keyId)) {
				// Because this is an else-if, a mission cleared in this play is never also counted
				// as already cleared.
				pMissionItem.SkipMotifAnimation();
				mbrAlreadyClearedCount++;
			}

			// スペシャルミッションの場合
			if(pMissionList[i].IsSpecialMission()) {
				// A special mission switches to the special title, blocks the completion effect,
				// and adds a song release row after its mission row.
				mbrIsSpMission = true;

				HpRhythmResultMissionSongReleaseItem pSongReleaseItem = CreateMissionSongReleaseItem();
				pSongReleaseItem.SetRewardData(pRewardSet.rewardSong);
			}
		}

		missionTitle.SetActive(!mbrIsSpMission);
		missionSpTitle.SetActive(mbrIsSpMission);

		// With nothing cleared this time no animation ever calls cbOnEndAnimation, so the OK
		// button is shown at once and no reward dialogs open.
		if(mbrNowClearedCount == 0) {
			ProcessAllEnd();
		}
	}

	/// <summary>
	/// Song-type missions use the song template and all others the free template.
	/// </summary>
	private HpRhythmResultMissionItem CreateMissionListItem(HpMasterMainQuestConditionMission pMission) {
		HpRhythmResultMissionItem pMissionItem = null;
		if(pMission.IsMissionTypeSong()) {
			pMissionItem = Instantiate(missionSongItemToClone);
		}
		else {
			pMissionItem = Instantiate(missionFreeItemToClone);
		}
		SetParentToMissionItemList(pMissionItem.gameObject);

		return pMissionItem;
	}

	private HpRhythmResultMissionSongReleaseItem CreateMissionSongReleaseItem() {
		HpRhythmResultMissionSongReleaseItem pSongReleaseItem = Instantiate(missionSongReleaseItemToClone);
		SetParentToMissionItemList(pSongReleaseItem.gameObject);

		return pSongReleaseItem;
	}

	/// <summary>
	/// After reparenting, local position and scale are reset so the clone sits at the list origin
	/// at unit scale.
	/// </summary>
	private void SetParentToMissionItemList(GameObject pTarget) {
		pTarget.transform.SetParent(missionListItemParent);
		pTarget.transform.localPosition = Vector3.zero;
		pTarget.transform.localScale = Vector3.one;
		pTarget.gameObject.SetActive(true);
	}

	/// <summary>
	/// The cleared quest and mission ids reach the cache only when OK is pressed. Index 4 is
	/// RHYTHM_RESULT_GET_EXP in the group's eSCREEN_INDEX order.
	/// </summary>
	private void cbOnClickedOK() {
		HpAPICacheData.GetQuestsCache().AddIds(
				mbrResponseLiveEnding.questResult.clearedQuestId, 
				mbrResponseLiveEnding.questResult.clearedConditionMissionIds);
		switchListItem.SwitchScreen(4);
	}

	/// <summary>
	/// EndAnimation fires the end callback and destroys the effect, so skipping takes the same path
	/// as a natural end.
	/// </summary>
	private void cbOnCliclCompEffSkipButton() {
		mbrCompEffect.StopEffectAnimation();
		mbrCompEffect.EndAnimation();
	}

	/// <summary>
	/// Proceeds once all started animations have ended. For example, with 5 missions, 2 cleared
	/// earlier and 3 now, and none special, the completion effect plays.
	/// </summary>
	private void cbOnEndAnimation() {
		mbrAnimEndCount++;
		if(mbrAnimEndCount >= mbrNowClearedCount) {
			if(mbrAlreadyClearedCount + mbrNowClearedCount == mbrMissionNum && !mbrIsSpMission) {
				// Parented with worldPositionStays false, so it keeps its prefab-local layout
				// under this screen.
				HpResourceManager.LoadAndInstantiateAsync<GameObject>(c_MISSION_COMP_EFF_PATH, (go) => {
					go.transform.SetParent(this.transform, false);

					mbrCompEffect = go.GetComponent<HpScreenRhythmResultMissionCompleteEffect>();
					// When the effect ends, the skip button is hidden and the chain continues.
					mbrCompEffect.SetOnEndAnimCallback(() => { 
						this.buttonCompEffSkip.gameObject.SetActive(false);
						ProcessCompleteAnimationEnd();
					});
					mbrCompEffect.PlayEffectAnimation();

					HpWait.WaitSeconds(c_MISSION_COMP_EFF_SKIP_DELAY, () => {
	                    this.buttonCompEffSkip.gameObject.SetActive(true);
					});
				});
			}
			else {
				ProcessCompleteAnimationEnd();
			}
		}
	}

	/// <summary>
	/// Without a song release this goes straight to the present dialog.
	/// </summary>
	private void ProcessCompleteAnimationEnd() {
		// 解禁楽曲報酬がある場合
		if(mbrIsReleasedSong) {
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASE_SONG);
		}
		else {
			ProcessReleasedSongDialogClosed();
		}
	}

	private void ProcessReleasedSongDialogClosed() {
		HpDialogGetPresent.SetCloseCallback(ProcessAllEnd);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.GET_PRESENT);
	}

	private void ProcessAllEnd() {
		buttonOK.gameObject.SetActive(true);
	}
	#endregion
}
