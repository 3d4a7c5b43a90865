/*
 * Represents one bond between two characters. It holds the bond's master record, the two character
 * master records it links, and a level/exp tracker. It is built either from master data alone (exp
 * 0) or from a server response entry whose id is looked up in the master friendship table; each
 * path then calls Initialize to resolve the two characters. Level and exp queries and AcquireExp
 * all delegate to the tracker. Clone copies the master fields and builds a separate tracker from
 * the current exp.
 */
using System.Collections.Generic;

public class HpUserKizuna
{
    //マスタの情報
    HpMasterCharacterFriendships mbrMstKizuna;
    //絆に紐づくキャラ情報
    HpMasterCharacter mbrMstChara1;
    HpMasterCharacter mbrMstChara2;

    /// <summary>
    /// Level/exp tracker typed by the friendship level master. Every public constructor creates it,
    /// and Clone assigns it after the private constructor.
    /// </summary>
    HpLvAndExp<HpMasterCharacterFriendshipLevels> mbrLvAndExp;

    /// <summary>
    /// マスタデータのみで初期化
    /// </summary>
    /// <param name="pMstCharaFrindship"></param>
    public HpUserKizuna(HpMasterCharacterFriendships pMstCharaFrindship)
    {
        this.mbrMstKizuna = pMstCharaFrindship;
        // No user progress exists for a master-only bond, so the tracker starts at exp 0.
        this.mbrLvAndExp = new HpLvAndExp<HpMasterCharacterFriendshipLevels>(0);

        this.Initialize();
    }

    /// <summary>
    /// レスポンスデータを元に初期化
    /// </summary>
    /// <param name="pResponseKizuna"></param>
    public HpUserKizuna(HpResponseCharacterFriendshipDetail pResponseKizuna)
    {
        //経験値はレスポンスのもの
        this.mbrLvAndExp = new HpLvAndExp<HpMasterCharacterFriendshipLevels>(pResponseKizuna.exp);

        // If the master table is missing or lacks this id, the constructor returns here. The exp
        // set above is kept, but the master record and both characters stay at their defaults and
        // Initialize is skipped.
        var dicMstKizuna = HpMasterManager.GetMasterDataCharacterFriendships();
        if (null == dicMstKizuna)
        {
            return;
        }

        if (false == dicMstKizuna.ContainsKey(pResponseKizuna.characterFriendshipId))
        {
            return;
        }

        // Must be assigned before Initialize, which reads character1Id and character2Id from this
        // record.
        this.mbrMstKizuna = dicMstKizuna[pResponseKizuna.characterFriendshipId];

        this.Initialize();
    }

    /// <summary>
    /// Used only by Clone, which fills in every field itself.
    /// </summary>
    HpUserKizuna()
    {

    }

    /// <summary>
    /// 絆IDを取得する
    /// </summary>
    /// <returns></returns>
    public int GetKizunaId()
    {
        // HpUserKizunas compares this value with each master entry's keyId, cast the same way, to
        // find which bonds are missing from a response.
        return (int)this.mbrMstKizuna.keyId;
    }

    /// <summary>
    /// レベル取得
    /// </summary>
    /// <returns></returns>
    public int GetLevel()
    {
        return this.mbrLvAndExp.GetLevel();
    }

    /// <summary>
    /// 経験値取得
    /// </summary>
    /// <returns></returns>
    public int GetExp()
    {
        return this.mbrLvAndExp.GetExp();
    }

    /// <summary>
    /// キャラ１情報（マスタ）
    /// </summary>
    /// <returns></returns>
    public HpMasterCharacter GetMstChara1()
    {
        return this.mbrMstChara1;
    }

    /// <summary>
    /// キャラ２情報（マスタ）
    /// </summary>
    /// <returns></returns>
    public HpMasterCharacter GetMstChara2()
    {
        return this.mbrMstChara2;
    }

    /// <summary>
    /// 現レベルの累計経験値取得
    /// </summary>
    public int CalcCurrentExp()
    {
        return this.mbrLvAndExp.CalcExpFromCurrentLevel();
    }

    /// <summary>
    /// 今のレベルから次のレベルに成るまでに必要な経験値
    /// </summary>
    /// <returns>次のレベルに成るまでに必要な経験値</returns>   
    public int CalcLevelUpExp()
    {
        return this.mbrLvAndExp.CalcExpFromCurrentLevelToNextLevel();
    }

    /// <summary>
    /// 最大レベルを取得
    /// </summary>
    public int CalcMaxLevel()
    {
        return this.mbrLvAndExp.CalcMaxLevel();
    }

    /// <summary>
    /// 最大レベルに成るまでに必要な経験値を取得
    /// </summary>
    public int CalcMaxLevelExp()
    {
        return this.mbrLvAndExp.CalcMaxExp();
    }

    /// <summary>
    /// 複製
    /// </summary>
    public HpUserKizuna Clone()
    {
        var clone = new HpUserKizuna();
        clone.mbrMstKizuna = this.mbrMstKizuna;

        clone.mbrMstChara1 = this.mbrMstChara1;
        clone.mbrMstChara2 = this.mbrMstChara2;

        // A new tracker built from the exp value alone, as the response constructor does.
        // AcquireExp on the clone therefore goes to this tracker and not to the original's.
        clone.mbrLvAndExp = new HpLvAndExp<HpMasterCharacterFriendshipLevels>(this.mbrLvAndExp.GetExp());

        return clone;
    }

    /// <summary>
    /// 経験値獲得
    /// </summary>
    /// <param name="sExp">獲得した経験値</param>
    /// <returns>レベルアップしたらtrue、上がってないならfalse</returns>
    public bool AcquireExp(int sExp)
    {
        return this.mbrLvAndExp.AcquireExp(sExp);
    }

    /// <summary>
    /// 初期化する
    /// </summary>
    void Initialize()
    {
        // Both character ids must be present in the master table. If the table is missing or
        // either id is absent, neither character field is assigned.
        var dicMstChara = HpMasterManager.GetMasterDataCharacter();
        if (null == dicMstChara)
        {
            return;
        }

        if (false == dicMstChara.ContainsKey(this.mbrMstKizuna.character1Id))
        {
            return;
        }

        if (false == dicMstChara.ContainsKey(this.mbrMstKizuna.character2Id))
        {
            return;
        }

        // Both characters are assigned together, only after both lookups have passed.
        this.mbrMstChara1 = dicMstChara[this.mbrMstKizuna.character1Id];
        this.mbrMstChara2 = dicMstChara[this.mbrMstKizuna.character2Id];
    }

    /// <summary>
    /// 絆レベルマスタデータ取得
    /// </summary>
    /// <returns></returns>
    Dictionary<int, HpMasterCharacterFriendshipLevels> GetMstDataDicKizunaLevel()
    {
        var dicMstKizunaLevel = HpMasterManager.GetMasterDataCharacterFriendshipLevels();

        return dicMstKizunaLevel;
    }
}
