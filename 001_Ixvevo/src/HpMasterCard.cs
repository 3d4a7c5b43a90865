/*
 * Holds one card's master row and derives values from it: display names built from the nickname
 * and the linked character's name, stats interpolated across levels, the level cap after limit
 * breaking, and costume and SP lesson lookups. Several methods read other master tables through
 * HpMasterManager or the service locator, so those tables must be loaded before the methods are
 * called. The character name, element and costume count are fetched on first use and kept in
 * private fields. HasFullSprite uses the same rarity threshold of 2 that HpMasterCardCostume uses
 * to decide whether a MYDESK sprite exists.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class HpMasterCard : HpMasterData
{
    public int characterId;
    public string nickname = string.Empty;
    public int rarity;
    public string description = string.Empty;
    public int levelMax = 1;
    public int vocalMin;
    public int vocalMax;
    public int danceMin;
    public int danceMax;
    public int visualMin;
    public int visualMax;
    public int centerSkillId;
    public int subSkillId;
    public int soloPerformanceId = -1;
    public int spPerformanceId = -1;
    public int spLessonId;
    public int limitBreakingsMaxCount = 1;
    public int limitBreakingLevelUp = 1;
    public int soloPerformanceIndex;
    public int specialPerformanceIndex;

    /// <summary>
    /// Filled from the linked HpMasterCharacter on the first name request. An empty string means
    /// not fetched yet, so a character whose name is empty is looked up again on every call.
    /// </summary>
    private string characterName = string.Empty;

    //外部からは属性があれば必ず取得できるので　-1かどうかの判定は検査済　を意味する
    private int mbrElement = -1;

    /// <summary>
    /// Cached count of HpMasterCardCostume rows for this card, -1 until counted.
    /// </summary>
    private int mbrAllCostumeNum = -1;

    public HpMasterCard()
    {
        
    }

    /**
     * @change  アドステにに一律「+」
     */
    private string GetAdditionalStringToCardName(bool bIsChanged)
    {
        if (bIsChanged)
        {
            return "+";
        }
        else
        {
            return string.Empty;
        }
    }

    /**
     * @brief   カードから対応するCharacter名を表示する
     */
    private string GetCharacterName(bool bIsChanged)
    {
        // The "+" suffix is appended after the cache is filled, so the cache holds only the bare
        // name and serves both the changed and the unchanged form.
        if (characterName == string.Empty)
        {
            characterName = GetMasterCharacter().name;
        }
        return characterName + GetAdditionalStringToCardName(bIsChanged);
    }

    /// <summary>
    /// 衣装が1つしかないか判定
    /// </summary>
    /// <returns></returns>
    public bool IsChangeOnly()
    {
        // The check is <= 0 rather than == -1, so a card with no costume rows is recounted on each
        // call. The method still returns true in that case, since 0 <= 1.
        if (mbrAllCostumeNum <= 0)
        {
            // keyId is cast to int and compared with each costume's cardId, which scans the whole
            // costume table.
            mbrAllCostumeNum = HpServiceLocator.GetOrCreateInstance().pMasterDataService.GetMasterData<HpMasterCardCostume>().Values.Count(pCostume => pCostume.cardId == (int)keyId);
        }
        return mbrAllCostumeNum <= 1;
    }

    /// <summary>
    /// ライブ衣装が複数ないか判定
    /// </summary>
    /// <returns></returns>
    public bool IsNotMultipleLiveCostume()
    {
        // Unlike IsChangeOnly, this count is not cached, so the live costume table is scanned on
        // every call.
        int liveCostumeNum = HpMasterManager.GetMasterData<HpMasterCardLiveCostume>().Values.Count(pCostume => pCostume.cardId == (int)keyId);
        return liveCostumeNum <= 1;
    }

    public int FindElement()
    {
        if (mbrElement == -1)
        {
            // The element is read from the character row for characterId, not from the card row
            // itself.
            mbrElement = HpMasterManager.GetMasterData<HpMasterCharacter>()[this.characterId].element;
        }
        return mbrElement;
    }

    public HpMasterCharacter GetMasterCharacter()
    {
        HpMasterCharacter masterCharacter = HpMasterManager.GetMasterDataCharacter()[characterId];
        return masterCharacter;
    }

    public HpMasterCardCostume GetDefaultCostume()
    {
        // A card with a single costume asks for the CHANGE state and any other card asks for
        // NOT_CHANGE. HpDef.GetCardCostumeFromMasterCard then picks the costume for that state.
        HpDef.eCHANGE_STATE changeState = HpDef.eCHANGE_STATE.NOT_CHANGE;
        if (IsChangeOnly())
        {
            changeState = HpDef.eCHANGE_STATE.CHANGE;
        }
        return HpDef.GetCardCostumeFromMasterCard(this, changeState);
    }

    /**
     * @brief カード名を整形して返す
     */
    public string GetFormattedName(bool bIsChanged)
    {
        // The nickname and the character name go on two lines, and the name gets a trailing "+"
        // when bIsChanged is set.
        return (nickname + Environment.NewLine + GetCharacterName(bIsChanged));
    }

    /// <summary>
    /// 一行にして返す
    /// </summary>
    /// <returns></returns>
    public string GetFormattedOneLinedName(bool bIsChanged)
    {
        return (nickname + GetCharacterName(bIsChanged));
    }

    public string[] GetSplitNames(bool bIsChanged = false)
    {
        return new string[] { nickname, GetCharacterName(bIsChanged) };
    }

    public string[] GetSplitNames(int sMaxLength, bool bIsChanged)
    {
        string[] names = GetSplitNames(bIsChanged);

        // Only the nickname is shortened. It keeps sMaxLength - 1 characters and gains "…】", so
        // sMaxLength 5 with an 8-character nickname gives 4 characters plus the two-character
        // suffix. An sMaxLength below 1 makes Substring throw ArgumentOutOfRangeException once
        // truncation is reached.
        if (names[0].Length > sMaxLength)
        {
            names[0] = names[0].Substring(0, sMaxLength - 1) + "…】";
        }

        return names;
    }


    public int CalcMaxLevel()
    {
        // The cap is the base cap plus the gain from every allowed limit break. For example,
        // levelMax 50, limitBreakingLevelUp 5 and limitBreakingsMaxCount 4 give 50 + 5 * 4 = 70.
        return levelMax + limitBreakingLevelUp * limitBreakingsMaxCount;
    }

    public int GetVocal(int level)
    {
        int SpecLevelMin = HpDef.s_CARD_MIN_LEVEL;
        // Interpolates linearly from vocalMin at HpDef.s_CARD_MIN_LEVEL to vocalMax at levelMax,
        // and integer division truncates the result. For example, with a minimum level of 1,
        // vocalMin 100, vocalMax 200, levelMax 51 and level 26, the gain is 100 * 25 / 50 = 50,
        // giving 150. Levels above levelMax extrapolate past vocalMax, and a levelMax equal to the
        // minimum level divides by zero.
        int currentLevel = (vocalMax - vocalMin) * (level - SpecLevelMin) / (levelMax - SpecLevelMin);
        return vocalMin + currentLevel;
    }

    public int GetDance(int level)
    {
        int SpecLevelMin = HpDef.s_CARD_MIN_LEVEL;
        // Uses the same interpolation as GetVocal, running from danceMin to danceMax.
        int currentLevel = (danceMax - danceMin) * (level - SpecLevelMin) / (levelMax - SpecLevelMin);
        
        
        return danceMin + currentLevel;
    }

    public int GetVisual(int level)
    {
        int SpecLevelMin = HpDef.s_CARD_MIN_LEVEL;
        // Uses the same interpolation as GetVocal, running from visualMin to visualMax.
        int currentLevel = (visualMax - visualMin) * (level - SpecLevelMin) / (levelMax - SpecLevelMin);
        return visualMin + currentLevel;
    }

    /// <summary>
    /// 自身のSPレッスンを全て返す
    /// </summary>
    /// <returns></returns>
    public List<HpMasterSpLessonMenus> GetSpLessonMenuList()
    {
        // Scans every SP lesson menu row and keeps those whose spLessonId matches this card's
        // spLessonId. The rows keep the dictionary's enumeration order, and the list is empty when
        // no row matches.
        Dictionary<int, HpMasterSpLessonMenus> masterData = HpMasterManager.GetMasterDataSpLessonMenus();
        List<HpMasterSpLessonMenus> spLessons = new List<HpMasterSpLessonMenus>();

        foreach (HpMasterSpLessonMenus element in masterData.Values)
        {
            if (spLessonId == element.spLessonId)
            {
                spLessons.Add(element);
            }
        }
        return spLessons;
    }

    /// <summary>
    /// sIdのSPレッスンのビジュアル上昇値の合計を返す
    /// </summary>
    /// <param name="spLessonId">判定SPレッスンID</param>
    /// <returns></returns>
    public int SumAdditonalVisualValueSpLessons(int spLessonId)
    {

        // The list is already limited to the card's own spLessonId, so an argument that differs
        // from that field sums to 0. Otherwise the method adds up additionalValue over the VISUAL
        // rows.
        List<HpMasterSpLessonMenus> masterDataList = GetSpLessonMenuList();

        //合計
        return masterDataList.Where(s => (s.spLessonId == spLessonId && s.GetLessonType() == HpDef.eSP_LESSON_TYPE.VISUAL)).Select(s => s.additionalValue).Sum();
    }

    /// <summary>
    /// sIdのSPレッスンのボーカル上昇値の合計を返す
    /// </summary>
    /// <param name="spLessonId">判定SPレッスンID</param>
    /// <returns></returns>
    public int SumAdditonalVocalValueSpLessons(int spLessonId)
    {
        // Follows the same rule as the visual sum, adding up additionalValue over the VOCAL rows.
        List<HpMasterSpLessonMenus> masterDataList = GetSpLessonMenuList();

        //合計
        return masterDataList.Where(s => (s.spLessonId == spLessonId && s.GetLessonType() == HpDef.eSP_LESSON_TYPE.VOCAL)).Select(s => s.additionalValue).Sum();
    }

    /// <summary>
    /// sIdのSPレッスンのダンス上昇値の合計を返す
    /// </summary>
    /// <param name="spLessonId">判定SPレッスンID</param>
    /// <returns></returns>
    public int SumAdditonalDanceValueSpLessons(int spLessonId)
    {
        // Follows the same rule as the visual sum, adding up additionalValue over the DANCE rows.
        List<HpMasterSpLessonMenus> masterDataList = GetSpLessonMenuList();

        //合計
        return masterDataList.Where(s => (s.spLessonId == spLessonId && s.GetLessonType() == HpDef.eSP_LESSON_TYPE.DANCE)).Select(s => s.additionalValue).Sum();
    }

    public bool HasFullSprite()
    {
        return rarity >= 2;
    }

    public override string ToString()
    {
        string sMsg = "[HpMasterCard] ";
        sMsg = sMsg + "masterCharacterId=" + characterId.ToString() + ", ";
        sMsg = sMsg + "nickname=" + nickname + ", ";
        sMsg = sMsg + "rarity=" + rarity.ToString() + ", ";
        // FindElement reads the character table on first use and caches the element, so building
        // this string has that side effect.
        sMsg = sMsg + "element=" + FindElement().ToString() + ", ";
        sMsg = sMsg + "description=" + description + ", ";
        sMsg = sMsg + "levelMax" + levelMax.ToString() + ", ";
        sMsg = sMsg + "vocalMin=" + vocalMin.ToString() + ", ";
        sMsg = sMsg + "vocalMax=" + vocalMax.ToString() + ", ";
        sMsg = sMsg + "danceMin=" + danceMin.ToString() + ", ";
        sMsg = sMsg + "danceMax=" + danceMax.ToString() + ", ";
        sMsg = sMsg + "visualMin=" + visualMin.ToString() + ", ";
        sMsg = sMsg + "visualMax=" + visualMax.ToString() + ", ";
        sMsg = sMsg + "centerSkillId=" + centerSkillId.ToString() + ", ";
        sMsg = sMsg + "subSkillId=" + subSkillId.ToString() + ", ";
        sMsg = sMsg + "soloPerformanceId=" + soloPerformanceId.ToString() + ", ";
        sMsg = sMsg + "spPerformanceId=" + spPerformanceId.ToString() + ", ";
        sMsg = sMsg + "spLessonId=" + spLessonId.ToString() + ", ";
        sMsg = sMsg + "limitBreakingsMaxCount" + limitBreakingsMaxCount.ToString() + ", ";
        sMsg = sMsg + "limitBreakingLevelUp" + limitBreakingLevelUp.ToString();
        sMsg = sMsg + "soloPerformanceIndex" + soloPerformanceIndex.ToString() + ", ";
        sMsg = sMsg + "specialPerformanceIndex" + specialPerformanceIndex.ToString();
        return sMsg;
    }
}
