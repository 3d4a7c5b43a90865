/*
 * Holds one row of outwork master data and answers three questions about it: which rewards it is
 * expected to give, which background sprite it shows, and whether a given user card meets its
 * entry conditions. The reward list is built on first request by joining HpMasterOutworkRewardCell
 * rows to HpMasterOutworkReward rows through the master data service. It is then cached until
 * ResetExpectedRewardList clears it. The background sprite cache is likewise created on first
 * request and released with UnloadOutworkBgSprite. CheckCondition runs five separate filters in
 * turn, and each one is skipped when its condition field holds -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 外部仕事データ
/// </summary>
public class HpMasterOutwork : HpMasterData
{

    public int outworkSetId;
    public int no;
    public string title = string.Empty;
    public string imagePath = string.Empty;

    /// <summary>
    /// Each condition field defaults to -1, which the Check methods below treat as no restriction,
    /// so a row that never sets them accepts any card.
    /// </summary>
    public int conditionElement = -1;
    public int conditionUnitId = -1;
    public int conditionCharacterId = -1;
    public int conditionRarity = -1;
    public int conditionLevel = -1;
    public int conditionCount = -1;
    public string conditionText = string.Empty;
    public int durationMinutes;
    public int acquireFansCount;

    /// <summary>
    /// Created on the first GetOutworkBgSprite call from imagePath as it was at that moment; later
    /// changes to imagePath do not reach a cache that already exists.
    /// </summary>
    private HpSpriteCache mbrOutworkBgCache;
    /// <summary>
    /// Null means the list must be rebuilt on the next request; ResetExpectedRewardList returns it
    /// to this state.
    /// </summary>
    private List<HpMasterOutworkReward> mbrExpectedRewardList = null; // ※遅延検索するので最初は非設定とします。


    //--------------------------------------------------------------
    //  コンストラクタ
    //--------------------------------------------------------------
    public HpMasterOutwork()
    {
        // 処理無し
    }


    //--------------------------------------------------------------
    // 獲得予定報酬リストを取得する。
    //--------------------------------------------------------------
    public List<HpMasterOutworkReward> GetExpectedRewardList(HpMasterDataService pMasterDataService)
    {
        // The list is built at most once between resets, so cell or reward data changed in the
        // service afterwards is not seen until ResetExpectedRewardList is called.
        if (mbrExpectedRewardList == null)
        {
            // 獲得予定報酬のセル一覧を取得
            var rewardCellList = pMasterDataService.GetMasterData<HpMasterOutworkRewardCell>()
                .Select(pSrc => pSrc.Value)
                .Where(pSrc => pSrc.outworkId == (int)keyId)
                .OrderByDescending(pSrc => pSrc.priority)
                .ToList();

            // rewardCellList now holds only the cells whose outworkId equals this row's keyId,
            // highest priority first. OrderByDescending is stable, so cells with equal priority
            // keep the service's enumeration order. Example: cells with priorities 5, 10 and 1
            // yield rewards in the order of 10, 5 and 1.
            var rewardDb = pMasterDataService.GetMasterData<HpMasterOutworkReward>();

            // An outwork with no matching cells gets an empty list, which is cached like any
            // other, so the query does not rerun on later calls.
            mbrExpectedRewardList = new List<HpMasterOutworkReward>();
            for (int i = 0; i < rewardCellList.Count; i++)
            {
                var rewardCell = rewardCellList[i];
                // Each cell's outworkRewardId indexes the reward table directly, so two cells that
                // name the same reward add it twice.
                var reward = rewardDb[rewardCell.outworkRewardId];
                mbrExpectedRewardList.Add(reward);
            }
        }

        // Callers receive the cached list itself, so changes they make to it persist for later
        // callers until the next reset.
        return mbrExpectedRewardList;
    }

    public void ResetExpectedRewardList()
    {
        mbrExpectedRewardList = null;
    }

    public void GetOutworkBgSprite(Action<Sprite> cbReceive,
                                    HpSpriteService pSpriteService)
    {
        // The cache is requested only once. After UnloadOutworkBgSprite the field stays set, so
        // the next call reuses the same cache object.
        if (mbrOutworkBgCache == null) {
            mbrOutworkBgCache = pSpriteService.RequestSpriteCache(imagePath, true);
        }

        // The sprite is handed to cbReceive rather than returned.
        mbrOutworkBgCache.GetAsync(cbReceive);
    }

    public void UnloadOutworkBgSprite()
    {
        if (mbrOutworkBgCache != null) {
            mbrOutworkBgCache.Unload();
        }
    }

    /// <summary>
    ///  外部仕事できるかどうかの判定
    /// </summary>
    public bool CheckCondition(HpUserCard pUserCard)
    {
        // Checks run in the order element, unit, character, rarity, level and stop at the first
        // failure, so the card lookups of later checks are skipped once one fails.
        if (!CheckElement(pUserCard)) {
            return(false);
        }

        if (!CheckUnitId(pUserCard)) {
            return(false);
        }

        if (!CheckCharacterId(pUserCard)) {
            return(false);
        }

        if (!CheckRarity(pUserCard)) {
            return(false);
        }

        if (!CheckLevel(pUserCard)) {
            return(false);
        }

        return(true);
    }

    /// <summary>
    /// 文字列化します
    /// </summary>
    public override string ToString()
    {
        // Every field is followed by a comma and a space, including the last one.
        string sMessage = "[HpMasterOutwork]";
        sMessage += "outworkSetId=" + outworkSetId + ", ";
        sMessage += "no=" + no + ", ";
        sMessage += "title=" + title + ", ";
        sMessage += "imagePath=" + imagePath + ", ";
        sMessage += "conditionElement=" + conditionElement + ", ";
        sMessage += "conditionUnitId=" + conditionUnitId + ", ";
        sMessage += "conditionCharacterId=" + conditionCharacterId + ", ";
        sMessage += "conditionRarity=" + conditionRarity + ", ";
        sMessage += "conditionLevel=" + conditionLevel + ", ";
        sMessage += "conditionCount=" + conditionCount + ", ";
        sMessage += "conditionText=" + conditionText + ", ";
        sMessage += "durationMinutes=" + durationMinutes + ", ";
        sMessage += "acquireFansCount=" + acquireFansCount + ", ";
        return sMessage;
    }


    //------------------------------------------------
    // ブロック(内部実装)
    //------------------------------------------------
    /// <summary>
    ///  条件を満たしているか、属性のチェックを行います
    ///   ※-1の場合、どの値でも成功
    /// </summary>
    private bool CheckElement(HpUserCard pUserCard)
    {
        // 無条件であれば検査しない
        if (conditionElement == -1) {
            return(true);
        }

        // Element comes from the card's character master row and must equal conditionElement
        // exactly.
        int iElement = pUserCard.GetUserCharacter().GetMasterCharacter().element;
        if (conditionElement != iElement) {
            return(false);
        }

        return(true);
    }

    /// <summary>
    ///  条件を満たしているか、ユニットのチェックを行います
    ///   ※-1の場合、どの値でも成功
    /// </summary>
    private bool CheckUnitId(HpUserCard pUserCard)
    {
        // 無条件であれば検査しない
        if (conditionUnitId == -1) {
            return(true);
        }

        // Unit must match exactly as well; for example, conditionUnitId 2 rejects a character in
        // unit 3.
        int iUnitId = pUserCard.GetUserCharacter().GetMasterCharacter().unitId;
        if (conditionUnitId != iUnitId) {
            return(false);
        }

        return(true);
    }

    /// <summary>
    ///  条件を満たしているか、キャラクターIDのチェックを行います
    ///   ※-1の場合、どの値でも成功
    /// </summary>
    private bool CheckCharacterId(HpUserCard pUserCard)
    {
        // 無条件であれば検査しない
        if (conditionCharacterId == -1) {
            return(true);
        }

        // Unlike element and unit, the character id is read from the user character itself rather
        // than from its master row.
        int iCharacterId = pUserCard.GetUserCharacter().characterId;
        if (conditionCharacterId != iCharacterId) {
            return(false);
        }

        return(true);
    }

    /// <summary>
    ///  条件を満たしているか、レアリティのチェックを行います。
    ///   ※-1の場合、どの値でも成功
    /// </summary>
    private bool CheckRarity(HpUserCard pUserCard)
    {
        // 無条件であれば検査しない
        if (conditionRarity == -1) {
            return(true);
        }

        int iRarity = pUserCard.GetMasterCard().rarity;
        // Rarity is a minimum, not an exact match: with conditionRarity 3, a card of rarity 2
        // fails, while rarity 3 or 4 passes.
        if (conditionRarity > iRarity) {
            return(false);
        }

        return(true);
    }

    /// <summary>
    ///  条件を満たしているか、レベルのチェックを行います
    ///   ※-1の場合、どの値でも成功
    /// </summary>
    private bool CheckLevel(HpUserCard pUserCard)
    {
        // 無条件であれば検査しない
        if (conditionLevel == -1) {
            return(true);
        }

        int iLevel = pUserCard.level;
        // Level is also a minimum, read from the user card: conditionLevel 20 rejects level 19 and
        // accepts level 20 and above.
        if (conditionLevel > iLevel) {
            return(false);
        }

        return(true);
    }

}
