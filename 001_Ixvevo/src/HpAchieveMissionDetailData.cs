/*
 * Builds the display data for one achieved mission: a reward item list, a title and an optional
 * reward image path. The data comes from master data, either by a beginner-mission reward set id
 * or from a cleared-mission response. The achieve-mission dialogs read these fields to show the
 * title, the reward names and the reward icon.
 */
using System.Collections.Generic;
using System.Linq;

// AchieveMissionクラスで使うためのミッション詳細
// 報酬セットを参照するためのクラス
public class HpAchieveMissionDetailData
{
    public List<HpAchieveMissionReward> rewardItemList;
    public string missionTitle = string.Empty;
    public string rewardItemImagePath = string.Empty;

    // 進行中のミッションを達成後に、進行中から達成済みに移行する場合に携帯
    // 携帯IDと報酬セットが被る場合は、ミッション突破報酬マスタ携帯
    // 被らない場合は、ミッション突破報酬マスタ携帯を行うと報酬画像パスは
    // Null参照例外が起きる。それを解決するため、こちらで携帯を追加。
    public HpAchieveMissionDetailData(int sBeginnerMissonRewardSetId, string pMissionTitle = "")
    {
        rewardItemList = new List<HpAchieveMissionReward>();
        // Each beginner reward item row whose rewardSetId matches becomes one
        // HpAchieveMissionReward, and with no matching rows the list stays empty.
        HpMasterManager.GetMasterData<HpMasterBeginnerMissionRewardItems>().Values.Where(
            item => item.rewardSetId == sBeginnerMissonRewardSetId).ToList().ForEach(item =>
        {
            rewardItemList.Add(new HpAchieveMissionReward(item.itemId, item.itemType, item.quantity));
        });

        HpMasterBeginnerMissionRewardSets masterReward =
            HpMasterManager.GetMasterData<HpMasterBeginnerMissionRewardSets>().Values.
            FirstOrDefault(pReward => pReward.keyId == sBeginnerMissonRewardSetId);
        rewardItemImagePath = masterReward.imagePath;
        missionTitle = pMissionTitle;
    }

    public HpAchieveMissionDetailData(HpResponseClearedMission pResClearedMission)
    {
        rewardItemList = new List<HpAchieveMissionReward>();

        // First throws if no mission master row has the response id. This constructor sets no
        // image path, so the reward set view falls back to the first reward item's thumbnail.
        HpMasterMission mstMission = HpMasterManager.GetMasterData<HpMasterMission>().Values.First(mission => mission.keyId == pResClearedMission.id);
        HpMasterMissionRewardItem[] missionRewardAry =
            HpMasterManager.GetMasterData<HpMasterMissionRewardItem>().Values.Where(
            rewardItem => rewardItem.rewardSetId == mstMission.rewardSetId).ToArray();

        for (int i = 0; i < missionRewardAry.Length; i++)
        {
            rewardItemList.Add(new HpAchieveMissionReward(missionRewardAry[i].itemId, missionRewardAry[i].itemType, missionRewardAry[i].quantity));
        }

        missionTitle = mstMission.title;
    }
}
