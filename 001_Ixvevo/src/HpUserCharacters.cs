/*
 * Holds the player's character records and log rows of limit-break count changes, each copied
 * field by field from server response objects. HpUserCharacters loads the character list in one of
 * two ways: it fetches it directly through HpAPIManager, or it registers a handler with an
 * HpAPICacheCluster. Both handlers clear the list, rebuild it through Parse and then run the
 * optional callback. Each HpUserCharacter keeps its trust experience in an HpLvAndExp and hands
 * every trust query or gain to that object, so level and exp come from one stored value.
 */
using System;
using System.Collections.Generic;

public class HpUserLimitBreakingLogs
{
    public ulong id;

    public int beforeCount;

    public int afterCount;

    public long updatedAt;

    public HpUserLimitBreakingLogs(HpResponseLimitBreakingLogs pResLogs)
    {
        id = pResLogs.id;
        beforeCount = pResLogs.beforeCount;
        afterCount = pResLogs.afterCount;
        updatedAt = pResLogs.updatedAt;
    }
}

public class HpUserCharacters : HpUserTableBase
{
    /// <summary>
    /// Filled only by Parse, which appends, so the list holds one entry per response character
    /// since the last Clear.
    /// </summary>
    public List<HpUserCharacter> characters = new List<HpUserCharacter>();

    public HpUserCharacters()
    {
        // Tags this table with the CHARACTER key, the same key HpUserData uses for it in its table
        // dictionary.
        eUserTable = HpDef.eUSERTABLE.CHARACTER;
    }

    public void Parse(HpResponseCharacters pResponseCharacters)
    {
        for (int i = 0; i < pResponseCharacters.characters.Count; i++)
        {
            var pCharTmp = pResponseCharacters.characters[i];
            characters.Add(new HpUserCharacter(pCharTmp));
        }
    }

    public override void RequestAPI(Action pCbOnEnd)
    {
        var reqParam = new HpRequestGeneric();
        reqParam.user_id = HpDef.GetUserIDFromPersistent();
        
        HpAPIManager.ReqAPI<HpResponseCharacters>(HpAPIDef.eAPITYPE.GET_CHARACTERS,
            delegate(HpResponseCharacters pResponse)
            {
                // - Parse でリストに対して Add しているので、以下に変更しました。
                characters.Clear();
                Parse(pResponse);
                if (null != pCbOnEnd)
                {
                    pCbOnEnd();
                }
            }, reqParam);
    }

    public override void AddApiCacheToCluster(HpAPICacheCluster pCluster, Action pCbOnEnd)
    {
        var reqParam = new HpRequestGeneric();
        reqParam.user_id = HpDef.GetUserIDFromPersistent();

        // Registers the same clear, Parse and callback handler as RequestAPI, but hands it to
        // pCluster instead of sending the request here.
        pCluster.AddCache<HpResponseCharacters>(HpAPIDef.eAPITYPE.GET_CHARACTERS,
            delegate(HpResponseCharacters pResponse)
            {
                characters.Clear();
                Parse(pResponse);
                if (null != pCbOnEnd)
                {
                    pCbOnEnd();
                }
            }, reqParam);
    }

    /// <summary>
    /// 親愛度が最高のものを取得する
    /// </summary>
    public HpUserCharacter FindHighestTrustLevel()
    {
        if (characters.Count == 0)
        {
            // An empty list yields null, so callers must check the result before use.
            return null;
        }
        if (characters.Count == 1)
        {
            return characters[0];
        }
        
        // The scan keeps the best entry so far. A higher trust level wins, an equal level falls
        // back to higher trust exp, and a full tie keeps the earlier entry. Example: A(lv3, exp
        // 50), B(lv3, exp 80), C(lv4, exp 0) gives B after the second step and C at the end.
        HpUserCharacter userChar = characters[0];

        for (int i = 1; i < characters.Count; i++)
        {
            int maxTrustLv = userChar.GetTrustLevel();
            int trustLv = characters[i].GetTrustLevel();
            if (trustLv > maxTrustLv)
            {
                userChar = characters[i];
            }
            else if (trustLv == maxTrustLv)
            {
                int maxTrustExp = userChar.GetTrustExp();
                int trustExp = characters[i].GetTrustExp();
                if (trustExp > maxTrustExp)
                {
                    userChar = characters[i];
                }
                else
                {
                    // do nothing
                }
            }
            else
            {
                // do nothing
            }
        }
        return userChar;
    }
}

public class HpUserCharacter
{
    public ulong id;

    public long userId;

    public int characterId;

    public int fansCount;

    /// <summary>
    /// The single source for trust level and exp. Both constructors and Clone assign it before any
    /// getter can run.
    /// </summary>
    private HpLvAndExp<HpMasterCharacterTrustLevel> mbrTrustLvAndExp = null;

    public HpUserCharacter()
    {
        mbrTrustLvAndExp = new HpLvAndExp<HpMasterCharacterTrustLevel>(0);
    }

    public HpUserCharacter(HpResponseCharacter pResponseUserCharacter)
    {
        id = pResponseUserCharacter.id;
        userId = pResponseUserCharacter.userId;
        characterId = pResponseUserCharacter.characterId;
        fansCount = pResponseUserCharacter.fansCount;
        // Only the total exp is passed in; the level is whatever HpLvAndExp derives from that exp.
        mbrTrustLvAndExp = new HpLvAndExp<HpMasterCharacterTrustLevel>(pResponseUserCharacter.exp);
    }

    public int GetTrustLevel()
    {
        return mbrTrustLvAndExp.GetLevel();
    }

    public int GetTrustExp()
    {
        return mbrTrustLvAndExp.GetExp();
    }

    public int CalculateMaxTrustLevel()
    {
        return mbrTrustLvAndExp.CalcMaxLevel();
    }

    public HpUserCharacter Clone()
    {
        // The trust tracker is rebuilt from the current exp rather than shared, so AcquireTrustExp
        // on the clone leaves this instance unchanged.
        return new HpUserCharacter
        {
            id = id,
            userId = userId,
            characterId = characterId,
            fansCount = fansCount,
            mbrTrustLvAndExp = new HpLvAndExp<HpMasterCharacterTrustLevel>(mbrTrustLvAndExp.GetExp()),
        };
    }

    public bool AcquireTrustExp(int sTrustExp)
    {
        // Passes on whatever HpLvAndExp.AcquireExp reports; the meaning of the bool comes from
        // that class.
        return mbrTrustLvAndExp.AcquireExp(sTrustExp);
    }

    public int CalculateNextTrustLevelExp()
    {
        return mbrTrustLvAndExp.CalcExpFromCurrentLevelToNextLevel();
    }

    public int CalculateCurrentTrustExp()
    {
        return mbrTrustLvAndExp.CalcExpFromCurrentLevel();
    }

    public HpMasterCharacter GetMasterCharacter()
    {
        return HpDef.GetMasterCharacterByMasterCharacterId(characterId);
    }
}
