/*
 * Wraps one user card, or an empty slot, for the idol list and passes its display state on to
 * every bound HpScreenIdolListItem. The constructor resolves the card master, the live condition,
 * the special-event flag and a one-time stat snapshot. Later setters store selection, gray and
 * badge state and push them to the bound items, and AddBindComponent replays the stored state to
 * an item bound later. A dataset without a master card makes its items show the remove button
 * instead of a face icon.
 */
using System.Collections.Generic;

public class HpIdolDataSet
{
    private HpMasterCard mbrMaster = null;
    public HpUserCard pUserCard = null;
    public HpUserCharacter pUserCharacter = null;
    private bool mbrIsSelected = false;
    private bool mbrIsGray = false;
    private bool mbrIsRemoveButton;
    /// <summary>
    /// Every list item currently showing this dataset; AddBindComponent keeps it free of duplicates
    /// and ClearBindComponents empties it.
    /// </summary>
    private List<HpScreenIdolListItem> mbrBindComponents = new List<HpScreenIdolListItem>();

    private HpDef.eSAIKO_LIVE_CONDITION mbrCondition = HpDef.eSAIKO_LIVE_CONDITION.NONE;

    private HpDef.eCARD_STATUS mbrStatusType = HpDef.eCARD_STATUS.STANDARD;

    /// <summary>
    /// -1 means no badge stored yet; AddBindComponent shows a badge only for values above 0, so
    /// both -1 and the default 0 leave it off.
    /// </summary>
    private int mbrPositionNumber = -1;

    /// <summary>マスターだけ渡すパターン</summary>
    public HpIdolDataSet()
    {
        // Empty slot: mbrMaster stays null, so bound items get the remove button and every getter
        // returns its fallback value.
        mbrIsRemoveButton = true;
    }

    /// <summary>ユーザーカードのパターン</summary>
    public HpIdolDataSet(HpUserCard pCard, bool bIsMarathonEdit = false)
    {
        pUserCard = pCard;
        // Early returns leave mbrMaster null, status STANDARD, condition NONE and every stat cache
        // at 0, so such a dataset behaves like the empty slot.
        if (null == pUserCard) {
            // カードなし
            return;
        }

        // キャラ情報のキャッシュ
        pUserCharacter = pUserCard.GetUserCharacter();

        // カードマスターのキャッシュ
        Dictionary<int, HpMasterCard> cMasterCards = HpMasterManager.GetMasterDataCard();

        if (false == cMasterCards.ContainsKey(pUserCard.cardId)) {
            // カードマスターにCardIDが存在しない
            return;
        }

        mbrMaster = cMasterCards[pUserCard.cardId];

        // The status type chosen here decides which stat variant GetVocal, GetDance and GetVisual
        // read, both for the cache below and for later live calls.
        mbrStatusType = bIsMarathonEdit ? HpDef.eCARD_STATUS.EVENT : HpDef.eCARD_STATUS.STANDARD;

        mbrCondition = HpAPICacheData.GetSaikoLiveCache().GetConditionByCharaID(GetCharacterID());

        float fSpecial = HpEventContainer.I.GetInSessionEventSpecial(pUserCard);
        // Any positive special value from the running event marks the card; 0 or below does not.
        mIsSpecialEffectTarget = (fSpecial > 0f);

        //各ステの格納
        mCacheVocal = GetVocal();
        mCacheDance = GetDance();
        mCacheVisual = GetVisual();
        // Snapshot taken once; e.g. Vo 100, Da 200, Vi 300 gives a cached total of 600, which
        // stays fixed even if the card's stats change later.
        mCacheTotal = mCacheVocal + mCacheDance + mCacheVisual;
    }

    // 選ばれた
    public void SetSelected(bool bSelected)
    {
        mbrIsSelected = bSelected;
        for (int i = 0; i < mbrBindComponents.Count; i++) {
            mbrBindComponents[i].SetSelected(mbrIsSelected);
        }
    }

    // 選ばれてる
    public bool IsSelected()
    {
        return mbrIsSelected;
    }

    /// <summary>
    /// グレー
    /// </summary>
    public bool IsGray()
    {
        return mbrIsGray;
    }

    /// <summary>
    /// ポジション番号取得
    /// </summary>
    public int GetPositionNumber()
    {
        return mbrPositionNumber;
    }

    // 編成中バッジ
    public void SetBadge(bool bActive, int sPositionNum = 0)
    {
        // Without a master the position is not stored and bound items keep their badge as it is.
        if (null == mbrMaster) {
            return;
        }
        // The number is stored even when bActive is false, so a later AddBindComponent shows a
        // badge whenever it is above 0.
        mbrPositionNumber = sPositionNum;
        for (int i = 0; i < mbrBindComponents.Count; i++) {
            mbrBindComponents[i].SetBadge(bActive, sPositionNum);
        }
    }

    /// <summary>
    /// グレー
    /// </summary>
    public void SetGray(bool bIsGray)
    {
        mbrIsGray = bIsGray;
        for (int i = 0; i < mbrBindComponents.Count; i++) {
            mbrBindComponents[i].SetGray(bIsGray);
        }
    }

    /// <summary>
    /// コンディション
    /// </summary>
    public void SetCondition()
    {
        // Pushes the condition cached at construction; AddBindComponent does not replay it, so
        // this is called after binding.
        for (int i = 0; i < mbrBindComponents.Count; i++) {
            mbrBindComponents[i].SetCondition(mbrCondition);
        }
    }

    public HpDef.eSAIKO_LIVE_CONDITION GetCondition()
    {
        return mbrCondition;
    }

    /// <summary>
    /// マラソンイベント中のアイコンセット
    /// </summary>
    public void SetMarathonMode()
    {
        for (int i = 0; i < mbrBindComponents.Count; i++) {
            mbrBindComponents[i].SetSpecialIcon();
        }
    }

    /// <summary>
    /// アイコンの切り替え
    /// </summary>
    public void SwitchDisplay()
    {
        // イメージ<->ステータス表示
        for (int i = 0; i < mbrBindComponents.Count; i++) {
            // Each item compares this card with its own and toggles only on a match.
            mbrBindComponents[i].SwitchDisplay(pUserCard);
        }
    }

    // コンポーネントと紐付ける
    public void AddBindComponent(HpScreenIdolListItem pCom)
    {
        if (mbrBindComponents.Contains(pCom)) {
            return;
        }

        // The remove-button state is applied to every bound item first, then selection, badge and
        // gray are replayed only to the new item, and only when a master exists.
        mbrBindComponents.Add(pCom);

        bool isNull = (null == mbrMaster);
        SetRemoveButtonEnable(isNull);
        if (isNull) {
            return;
        }

        pCom.SetSelected(mbrIsSelected);
        pCom.SetBadge((mbrPositionNumber > 0), mbrPositionNumber);
        pCom.SetGray(mbrIsGray);
    }

    // リストが合ってるかどうか
    public bool IsBindComponents(HpScreenIdolListItem pCom)
    {
        for (int i = 0; i < mbrBindComponents.Count; i++) {
            if (mbrBindComponents.Contains(pCom)) {
                return true;
            }
        }
        return false;
    }

    // リストをクリア
    public void ClearBindComponents()
    {
        mbrBindComponents.Clear();
    }


    /// <summary>
    /// カードマスター
    /// </summary>
    public HpMasterCard GetMasterCard()
    {
        return mbrMaster;
    }

    /// <summary>
    /// 属性
    /// </summary>
    public int GetElement()
    {
        if (null == mbrMaster) {
            return -1;
        }
        return mbrMaster.FindElement();
    }

    /// <summary>
    /// レア
    /// </summary>
    public int GetRarity()
    {
        if (null == mbrMaster) {
            return -1;
        }
        return mbrMaster.rarity;
    }

    /// <summary>
    /// 初回ソート時のステータスのキャッシュ
    /// </summary>
    public int GetCacheVocal()
    {
        return mCacheVocal;
    }
    public int GetCacheDance()
    {
        return mCacheDance;
    }
    public int GetCacheVisual()
    {
        return mCacheVisual;
    }
    public int GetCacheTotal()
    {
        return mCacheTotal;
    }

    /// <summary>
    /// Vo
    /// </summary>
    public int GetVocal()
    {
        if (null == pUserCard) {
            return 0;
        }
        // Read live from the card on each call, unlike the GetCache values.
        return pUserCard.GetVocal(mbrStatusType);
    }

    /// <summary>
    /// Da
    /// </summary>
    public int GetDance()
    {
        if (null == pUserCard) {
            return 0;
        }
        return pUserCard.GetDance(mbrStatusType);
    }

    /// <summary>
    /// Vi
    /// </summary>
    public int GetVisual()
    {
        if (null == pUserCard) {
            return 0;
        }
        return pUserCard.GetVisual(mbrStatusType);
    }

    public int GetCharacterID()
    {
        if (null == mbrMaster) {
            return 0;
        }
        return mbrMaster.characterId;
    }

    public ulong GetUserCardID()
    {
        if (null == pUserCard) {
            return 0;
        }
        return pUserCard.id;
    }

    public int GetCardLevel()
    {
        if (null == pUserCard) {
            return 0;
        }
        return pUserCard.level;
    }

    public long GetCreatedAt()
    {
        if (null == pUserCard) {
            return 0;
        }
        return pUserCard.createdAt;
    }


    // リムーブ
    public bool IsRemoveButton()
    {
        return mbrIsRemoveButton;
    }


    //スペシャル効果対象かどうか
    private bool mIsSpecialEffectTarget;

    //初回算出のステをキャッシュしておく
    private int mCacheVocal;
    private int mCacheDance;
    private int mCacheVisual;
    private int mCacheTotal;

    //スペシャル対象なら
    public bool IsSpecialEffectTarget()
    {
        return mIsSpecialEffectTarget;
    }


    public void SetRemoveButtonEnable(bool bIsActive)
    {
        for (int i = 0; i < mbrBindComponents.Count; i++) {
            mbrBindComponents[i].SetRemoveButtonEnable(bIsActive);
        }
    }
}
