/*
 * Keeps the user's list of bonds. The list is built from a server response and then padded with
 * master entries the response lacks. RequestAPI sends the same get-all request that
 * AddApiCacheToCluster queues in a cache cluster. Both handle the response alike: clear the list,
 * Parse, then run the optional end callback. FindHighestLevel scans the resulting list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary> 絆ユーザデータ </summary>
public class HpUserKizunas : HpUserTableBase
{
    /// <summary> 保有絆データリスト </summary>
    public List<HpUserKizuna> kizunas = new List<HpUserKizuna>();

    /// <summary> ユーザ絆テーブル </summary>
    public HpUserKizunas()
    {
        //データテーブル
        eUserTable = HpDef.eUSERTABLE.KIZUNA;
    }

    /// <summary>
    /// Only appends to the list, so callers clear it first. Calling Parse twice without clearing
    /// would duplicate entries.
    /// </summary>
    public void Parse(HpResponseCharacterFriendship pResponseCharacterFriendship)
    {
        //■■■レスポンスデータを元に保有絆データリストを作成■■■
        for (int i = 0; i < pResponseCharacterFriendship.userCharacterFriendships.Count; ++i)
        {
            HpResponseCharacterFriendshipDetail responseCharFriend = pResponseCharacterFriendship.userCharacterFriendships[i];
            kizunas.Add(new HpUserKizuna(responseCharFriend));
        }

        //レスポンスに絆情報が足りない所があるので補完する
        var mstCharaFriendDic = HpMasterManager.GetMasterDataCharacterFriendships();
        foreach (var pKVP in mstCharaFriendDic)
        {
            // Linear search per master entry. Any id not in the list gets an exp-0 entry from the
            // master-only constructor. Example: response ids 1 and 3 with master ids 1, 2 and 3
            // gives a list ordered 1, 3, 2.
            var hasData = kizunas.Any(pKizuna => { return pKizuna.GetKizunaId() == (int)pKVP.Value.keyId; });
            if (false == hasData)
            {
                kizunas.Add(new HpUserKizuna(pKVP.Value));
            }
        }
    }

    /// <summary>
    /// 通信でデータ取得
    /// パラメータとから情報取得
    /// </summary>
    /// <param name="pCbOnEnd"></param>
    public override void RequestAPI(Action pCbOnEnd)
    {
        var apiType = HpAPIDef.eAPITYPE.CHARACTER_FRIENDSHIP_GET_ALL;
        var parameter = new HpRequestGeneric();
        parameter.user_id = HpDef.GetUserIDFromPersistent();

        HpAPIManager.ReqAPI<HpResponseCharacterFriendship>(
            apiType,
            (pResponse) => {
                // Cleared first because Parse only appends; without this a refresh would stack a
                // second copy of every bond.
                this.kizunas.Clear();
                Parse(pResponse);
                // The callback runs only after the list is fully rebuilt.
                if (null != pCbOnEnd) pCbOnEnd();
            },
            parameter, null, null);
    }

    /// <summary>
    ///APIキャッシュ追加
    /// 完了で呼ばれるコールバックに注意
    /// </summary>
    /// <param name="pCbOnEnd"></param>
    public override void AddApiCacheToCluster(HpAPICacheCluster pCluster, Action pCbOnEnd)
    {
        var apiType = HpAPIDef.eAPITYPE.CHARACTER_FRIENDSHIP_GET_ALL;
        var parameter = new HpRequestGeneric();
        parameter.user_id = HpDef.GetUserIDFromPersistent();

        pCluster.AddCache<HpResponseCharacterFriendship>(
            apiType,
            (pResponse) => {
                this.kizunas.Clear();
                Parse(pResponse);
                if (null != pCbOnEnd) pCbOnEnd();
            },
            parameter, null, null);
    }

    /// <summary>
    /// 最高レベル絆データを探す
    /// </summary>
    /// <returns></returns>
    public HpUserKizuna FindHighestLevel()
    {
        // Returns null for an empty list; a single entry is returned without comparison.
        if (kizunas.Count == 0)
        {
            return null;
        }
        else if (kizunas.Count == 1)
        {
            return kizunas[0];
        }
        
        // Higher level wins. At equal level, higher CalcCurrentExp wins, and a full tie keeps the
        // earlier entry. Example: levels 3, 5, 5 with current exp 0, 10, 20 picks the third.
        var maxKizuna = kizunas[0];
        for (int i = 1; i < kizunas.Count; ++i)
        {
            var costancy0 = maxKizuna.GetLevel();
            var costancy1 = kizunas[i].GetLevel();

            if (costancy1 > costancy0)
            {
                maxKizuna = kizunas[i];
            }
            else if (costancy1 == costancy0)
            {
                //絆経験値が高い方を採用
                var exp0 = maxKizuna.CalcCurrentExp();
                var exp1 = kizunas[i].CalcCurrentExp();

                if (exp1 > exp0)
                {
                    maxKizuna = kizunas[i];
                }
                else
                {
                    //何もしない
                }
            }
        }

        return maxKizuna;
    }
}
