/*
 * Builds a scrollable list of bonds between two characters. The list holds either every bond of
 * one character or the bonds whose two characters are both in a deck. The static Instantiate
 * overloads load a large or small prefab, parent it and call Initialize. Initialize sizes the
 * HpScrollGridFast to the entry count, turns scrolling off when every entry fits, builds the grid
 * and hands the whole list to each HpKizunaListItem child. HpKizunaSets collects the user's bonds
 * from HpUserData, wraps each in an HpKizunaSet with the chosen character as main, flags
 * membership and sorts the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// 画面「編成」投影用絆リスト
/// </summary>
public class HpKizunaList : MonoBehaviour
{
    /// <summary> キズナリストの大サイズプレハブ </summary>
    const string c_pPrefabPathL = "Prefab/KizunaList";
    /// <summary> キズナリストの小サイズプレハブ </summary>
    const string c_pPrefabPathS = "Prefab/KizunaListS";
    /// <summary> イベント種別名</summary>
    const string c_pEventType = "Character::Friendship";
    /// <summary> スクリーン名</summary>
    const string c_pScreenName = "HpScreenDeckEdit";

    #region Inspector

    /// <summary>キズナリスト</summary>
    [SerializeField]
    HpScrollGridFast kizunaScrollList;

    /// <summary>Tipsボタン</summary>
    [SerializeField]
    HpButtonEX TipsButton;

    /// <summary>スクロールバー</summary>
    [SerializeField]
    GameObject scrollBar;

    #endregion

    /// <summary>初期化</summary>
    public void Start()
    {
        ErrorCheckPublicObject();
        if(TipsButton != null)
        {
            // The handler is registered only when the inspector assigned a button, so a prefab
            // without a tips button does not throw here.
            TipsButton.OnClickUp(cbOnClickUpTips);
        }
    }

    /// <summary>初期化</summary>
    public void Initialize(List<HpKizunaSet> pKizunaSetList)
    {
        // All entries go into one group. Example: with 3 entries and lineNum 5 the branch is
        // taken, lineNum becomes 3, and the scroll rect and bar are switched off because nothing
        // can scroll. With 8 entries the grid keeps lineNum 5 and stays scrollable.
        kizunaScrollList.itemNumPerGroup = pKizunaSetList.Count;
        if (kizunaScrollList.itemNumPerGroup <= kizunaScrollList.lineNum)
        {
            kizunaScrollList.lineNum = kizunaScrollList.itemNumPerGroup;
            kizunaScrollList.theScrollRect.enabled = false;
            scrollBar.SetActive(false);

            Vector3 pos = kizunaScrollList.transform.localPosition;
            // With the scroll bar hidden, the grid is moved to x 0 in its parent; y and z are
            // kept.
            pos.x = 0;
            kizunaScrollList.transform.localPosition = pos;
        }
        // The grid is created only after its line and item counts are adjusted above. It is then
        // put back at the top before the rows are filled.
        kizunaScrollList.Create();
        ResetScrollPosition();

        // Each row gets the full list, not a single entry; each row picks its own entry by its
        // scroll index in Init. Only active children are found, because includeInactive is not
        // passed.
        HpKizunaListItem[] pScrollItemArray = kizunaScrollList.GetComponentsInChildren<HpKizunaListItem>();
        for (int i = 0; i < pScrollItemArray.Length; ++i)
        {
            pScrollItemArray[i].Init(pKizunaSetList);
        }
    }

    /// <summary>スクロールビュー位置の初期化</summary>
    public void InitScrollViewPos()
    {
        // In Unity's ScrollRect a vertical normalized position of 1 is the top of the content.
        kizunaScrollList.theScrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>Tipsボタンタップ</summary>
    void cbOnClickUpTips()
    {
        // The event type is set through a static call before the dialog is requested, because
        // ReqDialog only takes the dialog path.
        HpDialogImageDescription.SetEventType(c_pEventType, 0);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION);
    }

    /// <summary>Error check public object</summary>
    void ErrorCheckPublicObject()
    {
    }

    /// <summary>
    /// Puts the list back at the top and sets Clamped movement, so the content can't be dragged
    /// past its edges. The scrollbar value is set to 1 as well, but only when the scroll rect has a
    /// vertical scrollbar.
    /// </summary>
    public void ResetScrollPosition()
    {
        kizunaScrollList.theScrollRect.verticalNormalizedPosition = 1;
        kizunaScrollList.theScrollRect.movementType = UnityEngine.UI.ScrollRect.MovementType.Clamped;
        if (kizunaScrollList.theScrollRect.verticalScrollbar != null)
        {
            kizunaScrollList.theScrollRect.verticalScrollbar.value = 1;
        }
    }

    #region インスタンス化
    /// <summary>インスタンス生成</summary>
    public static HpKizunaList Instantiate(Transform pParent, int sCharaId, HpUserDeck pUserDeck = null)
    {
        // Lists every bond of one character. When a deck is given, bonds whose partner is in that
        // deck are flagged. This overload always uses the large prefab.
        return HpKizunaList.Instantiate(pParent, new HpKizunaSets(sCharaId, pUserDeck));
    }

    /// <summary>インスタンス生成</summary>
    public static HpKizunaList Instantiate(Transform pParent, HpUserDeck pUserDeck)
    {
        // Lists only the bonds whose two characters are both in the deck, using the large prefab.
        return HpKizunaList.Instantiate(pParent, new HpKizunaSets(pUserDeck));
    }

    /// <summary>インスタンス生成</summary>
    public static HpKizunaList Instantiate(Transform pParent, HpKizunaSets pKizunaSets)
    {
        return InternalInstantiate(c_pPrefabPathL, pParent, pKizunaSets.GetKizunaSetList());
    }

    /// <summary>インスタンス生成</summary>
    public static HpKizunaList InstantiateS(Transform pParent, List<HpKizunaSet> pKizunaSetList)
    {
        // Uses the small prefab with a list the caller has already built, so the contents and
        // order are the caller's.
        return InternalInstantiate(c_pPrefabPathS, pParent, pKizunaSetList);
    }

    /// <summary>
    /// Passing false to SetParent keeps the prefab's local layout under the new parent. The prefab
    /// root must carry an HpKizunaList. Initialize runs at once, before the new object's Start.
    /// </summary>
    private static HpKizunaList InternalInstantiate(string pPrefabPath, Transform pParent, List<HpKizunaSet> pKizunaSetList)
    {
        GameObject pPrefab = HpResourceManager.LoadResource<GameObject>(pPrefabPath);
        GameObject pGameObject = Instantiate(pPrefab);
        pGameObject.transform.SetParent(pParent, false);
        HpKizunaList pInstance = pGameObject.GetComponent<HpKizunaList>();

        pInstance.Initialize(pKizunaSetList);

        return pInstance;
    }
    #endregion
}
/// <summary>絆一覧ダイアログ表示用データ</summary>
public class HpKizunaSets
{
    /// <summary>
    /// Built and sorted once in the constructor. GetKizunaSetList returns this same list instance,
    /// so a caller that changes it changes this object's data.
    /// </summary>
    private List<HpKizunaSet> mbrKizunaSetList;

    /// <summary>
    /// コンストラクタ（編成画面の構成カードから取得するパターン用）
    /// </summary>
    public HpKizunaSets(HpUserDeck pUserDeck)
    {
        UpdateKizunaSetList(pUserDeck);
    }

    /// <summary>
    /// コンストラクタ（指定キャラクターの絆を全て取得するパターン）
    /// </summary>
    public HpKizunaSets(int sCharaId, HpUserDeck pUserDeck = null)
    {
        UpdateKizunaSetList(sCharaId, pUserDeck);
    }

    /// <summary>
    /// 絆一覧ダイアログ表示用データを返却する
    /// </summary>
    public List<HpKizunaSet> GetKizunaSetList()
    {
        return mbrKizunaSetList;
    }

    /// <summary>
    /// 引数のキャラクターIDが入っている絆のHpKizunaSetを返却する
    /// </summary>
    public HpKizunaSet GetKizunaSetBySubCharacterIds(int sId)
    {
        // Linear search on the sub character's key id; returns the first match, or null when none
        // matches. In the one-character pattern the sub is the partner, so this finds the bond
        // with a given partner.
        for (int i = 0; i < mbrKizunaSetList.Count; i++)
        {
            HpKizunaSet pKizunaSet = mbrKizunaSetList[i];
            if (pKizunaSet.GetSubCharacter().keyId == sId)
            {
                return pKizunaSet;
            }
        }
        return null;
    }

    /// <summary>絆一覧ダイアログ表示用データの更新（指定キャラクターの絆を全て取得するパターン）</summary>
    private void UpdateKizunaSetList(int sCharacterID, HpUserDeck pUserDeck = null)
    {
        List<HpKizunaSet> pKizunaSetList = new List<HpKizunaSet>();

        HpUserKizunas pUserKizunas = HpUserData.GetUserKizunas();
        for (int i = 0; i < pUserKizunas.kizunas.Count; ++i)
        {
            HpUserKizuna pUserKizuna = pUserKizunas.kizunas[i];

            int sCombinationA = (int)pUserKizuna.GetMstChara1().keyId;
            int sCombinationB = (int)pUserKizuna.GetMstChara2().keyId;

            // A bond is kept when either of its two characters is the requested one.
            if (sCombinationA == sCharacterID || sCombinationB == sCharacterID)
            {
                // The constructor orients the set so the requested character is main and the
                // partner is sub.
                pKizunaSetList.Add(new HpKizunaSet(pUserKizuna, sCharacterID));
                
                // The deck flag is only set when a deck is given. Last() is the set added just
                // above.
                if (pUserDeck != null)
                {
                    // One of the two ids is the selected character itself, and cards of that
                    // character are skipped inside. In effect, true means the partner has a card
                    // in the deck.
                    if (IsInUserDeckCombination(sCharacterID, sCombinationA, sCombinationB, pUserDeck.GetCards()))
                    {
                        pKizunaSetList.Last().SetIsInDeck(true);
                    }
                }
            }
        }

        // ソート順
        // 陣形 > 構成 > 絆レベル(降順) > キャラID(昇順)
        pKizunaSetList.Sort((HpKizunaSet a, HpKizunaSet b) => { return this.SortKizunaSet(a, b); });

        this.mbrKizunaSetList = pKizunaSetList;
    }

    /// <summary>2人で絆を組み合わせたキャラクターが、対象キャラクター含めて同じデッキに入っているか</summary>
    private bool IsInUserDeckCombination(int sSelectCharacterID, int sCombinationA, int sCombinationB, HpUserCard[] pUserCards)
    {
        for (int i = 0; i < pUserCards.Length; ++i)
        {
            // カード未選択スロットは飛ばす
            if (pUserCards[i].cardId <= 0)
            {
                continue;
            }

            int sCharaId = pUserCards[i].GetUserCharacter().characterId;
            // Because the selected character's own cards are skipped, a deck holding only that
            // character gives false.
            if (sCharaId == sSelectCharacterID)
            {
                continue;
            }
            if (sCharaId == sCombinationA || sCharaId == sCombinationB)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>絆一覧ダイアログ表示用データの更新（編成画面の構成カードから取得するパターン）</summary>
    private void UpdateKizunaSetList(HpUserDeck pUserDeck)
    {
        List<HpKizunaSet> pKizunaSetList = new List<HpKizunaSet>();

        HpUserKizunas pUserKizunas = HpUserData.GetUserKizunas();
        for (int i = 0; i < pUserKizunas.kizunas.Count; ++i)
        {
            HpUserKizuna pUserKizuna = pUserKizunas.kizunas[i];
            int sChara1ID = (int)pUserKizuna.GetMstChara1().keyId;
            int sChara2ID = (int)pUserKizuna.GetMstChara2().keyId;

            // 構成にそのキャラクターの絆が含まれるか
            if (HasUserKizunaCharas(pUserDeck, pUserKizuna))
            {
                // 構成に含まれている絆を取得する
                // その際、キャラクター順に並ぶようにデータを入れ替えて格納する
                if (sChara1ID < sChara2ID)
                {
                    pKizunaSetList.Add(new HpKizunaSet(pUserKizuna, sChara1ID));
                }
                else
                {
                    pKizunaSetList.Add(new HpKizunaSet(pUserKizuna, sChara2ID));
                }
                // Every entry in this pattern is flagged as in formation and none as in deck, so
                // the sort is decided by level and then sub id.
                pKizunaSetList.Last().SetIsInFormation(true);
            }
        }

        // ソート順
        // 陣形 > 構成 > 絆レベル(降順) > キャラID(昇順)
        pKizunaSetList.Sort((HpKizunaSet a, HpKizunaSet b) => { return this.SortKizunaSet(a, b); });

        this.mbrKizunaSetList = pKizunaSetList;
    }

    /// <summary>絆がユーザーデッキのカードに含まれているか</summary>
    private bool HasUserKizunaCharas(HpUserDeck pUserDeck, HpUserKizuna pUserKizuna)
    {
        int sChara1ID = (int)pUserKizuna.GetMstChara1().keyId;
        int sChara2ID = (int)pUserKizuna.GetMstChara2().keyId;
        
        bool bHasChara1 = false;
        bool bHasChara2 = false;
        foreach (HpUserCard pCard in pUserDeck.GetCards())
        {
            // Slots with a card id of 0 or less are empty and are skipped. A character seen on any
            // card sets its flag, so duplicates do no harm.
            if (pCard.cardId > 0)
            {
                int charaId = pCard.GetMasterCard().characterId;
                if (sChara1ID == charaId)
                {
                    bHasChara1 = true;
                }
                if (sChara2ID == charaId)
                {
                    bHasChara2 = true;
                }
            }
        }
        // Both members of the pair must be present in the deck.
        return bHasChara1 && bHasChara2;
    }

    /// <summary>
    /// ソート順
    /// 陣形 > 構成 > 絆レベル(降順) > キャラID(昇順)
    /// </summary>
    private int SortKizunaSet(HpKizunaSet a, HpKizunaSet b)
    {
        // A flagged set maps to 0 and an unflagged one to 1, so flagged sets sort first. Example:
        // a in formation and b not gives 0 - 1 = -1, which puts a before b.
        int isInFormationA = a.GetIsInFormation() ? 0 : 1;
        int isInFormationB = b.GetIsInFormation() ? 0 : 1;
        int isFormationDiff = (isInFormationA - isInFormationB);

        if (isFormationDiff != 0)
        {
            return isFormationDiff;
        }

        int isInDeckA = a.GetIsInDeck() ? 0 : 1;
        int isInDeckB = b.GetIsInDeck() ? 0 : 1;
        int isDeckDiff = (isInDeckA - isInDeckB);

        if (isDeckDiff != 0)
        {
            return isDeckDiff;
        }

        // Subtracting a from b gives descending level. Example: a at level 5 and b at level 3
        // gives 3 - 5 = -2, so a comes first.
        int kizunaExpDiff = b.GetUserData().GetLevel() - a.GetUserData().GetLevel();
        if (kizunaExpDiff != 0)
        {
            return kizunaExpDiff;
        }

        // Last key: ascending sub character key id. The difference is cast to int.
        int charaIDDiff = (int)(a.GetSubCharacter().keyId - b.GetSubCharacter().keyId);
        return charaIDDiff;
    }
}
/// <summary>絆一覧ダイアログ表示用絆データ</summary>
public class HpKizunaSet
{
    private HpUserKizuna mbrUserKizuna;

    /// <summary>
    /// Chosen in the constructor from the bond's two characters; they do not change afterwards.
    /// </summary>
    private HpMasterCharacter mbrMstCharaMain;
    private HpMasterCharacter mbrMstCharaSub;

    // 陣形と構成の判定はコンストラクタで行っていない。後で個別に判定して代入する必要あり。
    private bool mbrIsInFormation;
    private bool mbrIsInDeck;
    
    /// <summary>
    /// Stay false and 0 until SetIsPerformance and SetUppedExp are called. HpKizunaListItem reads
    /// them to show the gain effect and the gain gauge.
    /// </summary>
    private bool mbrIsPerformance;
    private int mbrUppedExp;

    public HpKizunaSet(HpUserKizuna pUserKizuna, int sMainCharacterId)
    {
        mbrUserKizuna = pUserKizuna;
        HpMasterCharacter mstCharaA = mbrUserKizuna.GetMstChara1();
        HpMasterCharacter mstCharaB = mbrUserKizuna.GetMstChara2();

        // Example: for a bond of characters 4 and 9, id 4 gives main 4 and sub 9, and id 9 gives
        // main 9 and sub 4. Any id that matches neither also falls to the else branch, making
        // character 2 main.
        if (mstCharaA.keyId == sMainCharacterId)
        {
            this.mbrMstCharaMain = mstCharaA;
            this.mbrMstCharaSub  = mstCharaB;
        }
        else
        {
            this.mbrMstCharaMain = mstCharaB;
            this.mbrMstCharaSub  = mstCharaA;
        }
    }

    /// <summary>ユーザー絆データを返却する</summary>
    public HpUserKizuna GetUserData()
    {
        return mbrUserKizuna;
    }

    /// <summary>キャラクターマスター情報1を返却する</summary>
    public HpMasterCharacter GetMainCharacter()
    {
        return mbrMstCharaMain;
    }

    /// <summary>キャラクターマスター情報2を返却する</summary>
    public HpMasterCharacter GetSubCharacter()
    {
        return mbrMstCharaSub;
    }

    /// <summary>この絆が陣形に含まれるかどうかを返却する</summary>
    public bool GetIsInFormation()
    {
        return mbrIsInFormation;
    }

    /// <summary>この絆が構成に含まれるかどうかを返却する</summary>
    public bool GetIsInDeck()
    {
        return mbrIsInDeck;
    }

    /// <summary>経験値にプラスされた演出を出すかを返却する</summary>
    public bool GetIsPerformance()
    {
        return mbrIsPerformance;
    }

    /// <summary>アップする経験値を返却する</summary>
    public int GetUppedExp()
    {
        return mbrUppedExp;
    }

    /// <summary>この絆が陣形に含まれるかどうかを設定する</summary>
    public void SetIsInFormation(bool bIsInFormation)
    {
        this.mbrIsInFormation = bIsInFormation;
    }

    /// <summary>この絆が構成に含まれるかどうかを設定する</summary>
    public void SetIsInDeck(bool bIsInDeck)
    {
        this.mbrIsInDeck = bIsInDeck;
    }

    /// <summary>経験値にプラスされた演出を出すかを設定する</summary>
    public void SetIsPerformance(bool bIsPerformance)
    {
        this.mbrIsPerformance = bIsPerformance;
    }

    /// <summary>アップする経験値を設定する</summary>
    public void SetUppedExp(int sUppedExp)
    {
        this.mbrUppedExp = sUppedExp;
    }

    /// <summary>ユーザー絆データをCloneする</summary>
    public void UseCloneData()
    {
        // Swaps the held reference for whatever Clone returns. The main and sub characters chosen
        // from the earlier bond are kept.
        mbrUserKizuna = this.mbrUserKizuna.Clone();
    }
}
