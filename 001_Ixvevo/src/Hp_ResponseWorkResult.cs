/*
 * Work result holding per-idol growth and per-bond experience from the server, with a Test method
 * that walks local idol and bond models alongside those lists to read matching values for checking
 * the server calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// ==========================================
/// ResponseWorkResultクラス群
/// ==========================================
[Serializable]
public class HpResponseWorkResult
{
    /// <summary>
    /// The order of characters must match pIdolModels in Test.
    /// </summary>
    public List<HpResponseWorkResultCharacter> characters = new List<HpResponseWorkResultCharacter>();                 // IDOLの成長情報（配列）
    public List<HpResponseWorkResultCharacterFriendship> characterFriendships = new List<HpResponseWorkResultCharacterFriendship>();   // キズナの情報（配列）

    // サーバー計算式検証用
    public void Test(bool bUseNextValue, HpWorkPartIdolModel[] pIdolModels, HpWorkPartKizunaModels pKizunaModels)
    {
        // Bond models are fetched once and searched by ID below.
        HpWorkPartKizunaModel[] Kizunas = pKizunaModels.GetKizunas();

        // IDOL検証
        for (int i = 0; i < pIdolModels.Length; ++i)
        {
            // Idols are paired with characters by index, so characters must have at least as many
            // entries as pIdolModels or the indexer throws.
            int nCharaId = (int)pIdolModels[i].GetMstChara().keyId;
            int nCharaIdReq = characters[i].id;
            int nMotivation = pIdolModels[i].GetMotivation().Get(true);
            int nMotivationReq = characters[i].motivation;
            // With bUseNextValue, the next-step motivation replaces the current one and the next
            // trust gain is added to the total.
            if (bUseNextValue) nMotivation = pIdolModels[i].GetMotivationNext().Get(true);
            int nTrustExp = pIdolModels[i].GetAcquireTrustExpTotal();
            int nTrustExpReq = characters[i].trustExp;
            if (bUseNextValue) nTrustExp += pIdolModels[i].GetAcquireTrustExpNext();
        }

        // キズナ検証
        for (int i = 0; i < Kizunas.Length; ++i)
        {
            int sKizunaIdLocal = Kizunas[i].GetUserKizuna().GetKizunaId();
        }
        for (int i = 0; i < this.characterFriendships.Count; ++i)
        {
            int sKizunaIdRes = characterFriendships[i].id;
        }
        for (int i = 0; i < this.characterFriendships.Count; ++i)
        {
            int sKizunaIdRes = characterFriendships[i].id;
            // Bond entries are matched by ID, not position; FirstOrDefault yields null when no
            // local bond has that ID, and the following call then throws.
            var pKizunaLocal = Kizunas.FirstOrDefault(pKizuna => pKizuna.GetUserKizuna().GetKizunaId() == sKizunaIdRes);
            int nTrustExp = pKizunaLocal.GetAcquireKizunaExpTotal();
            int nTrustExpReq = this.characterFriendships[i].exp;
            if (bUseNextValue) nTrustExp += pKizunaLocal.GetAcquireKizunaExpNext();
            var pMstIdol1 = pKizunaLocal.GetIdolModel1().GetMstChara();
            var pMstIdol2 = pKizunaLocal.GetIdolModel2().GetMstChara();
        }
    }
}

[Serializable]
public class HpResponseWorkResultCharacter
{
    // str名 変更禁止
    public int id;           // IDOL_ID
    public int motivation;   // やる気
    public int trustExp;     // 信頼度＋経験値（計算後の加算総量を返します。）
}

[Serializable]
public class HpResponseWorkResultCharacterFriendship
{
    // str名 変更禁止
    public int id;          // キズナID
    public int exp;         // 経験値（計算後の加算総量を返します。）
}
