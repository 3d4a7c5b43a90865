/*
 * One row of the bond list, reused by the scroll grid as it scrolls. Init gives it the whole
 * HpKizunaSet list, and it redraws from the entry at its scroll item index whenever the grid
 * reports a new index. UpdateItemUi fills the level and experience texts, splits the gauge between
 * existing and newly gained experience, and toggles the max-level frame, performance effects and
 * formation icon. The two character icons are loaded once, after which their data changes only
 * when the character id differs. The index handler is subscribed in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// このクラスは画面「編成」に投影される。
/// </summary>
public class HpKizunaListItem : MonoBehaviour
{

    [SerializeField]
    HpScrollItemFast scrollItem;

    [SerializeField]
    Text kizunaLevelText;

    [SerializeField]
    Text kizunaExpText;

    [SerializeField]
    Text uppedKizunaExpText;

    [SerializeField]
    HpUIGauge kizunaExpGauge;

    [SerializeField]
    HpUIGauge uppedKizunaExpGauge;

    [SerializeField]
    RectTransform leftCharaIconParent;

    [SerializeField]
    RectTransform rightCharaIconParent;

    [SerializeField]
    Text leftCharaName;

    [SerializeField]
    Text rightCharaName;

    [SerializeField]
    GameObject[] performanceEffects;

    [SerializeField]
    GameObject iconInFormation;

    [SerializeField]
    GameObject frameComplete;

    /// <summary>
    /// When off, no gain is shown even if the set carries upped experience.
    /// </summary>
    [SerializeField]
    bool showUppedExp = true;

    public void Start()
    {
        ErrorCheckPublicObject();
        scrollItem.cb_OnItemIndexChanged += cbItemIndexChanged;
    }

    void OnDestroy()
    {
        scrollItem.cb_OnItemIndexChanged -= cbItemIndexChanged;
    }

    /// <summary>Error check public object</summary>
    void ErrorCheckPublicObject()
    {
    }

    HpMasterCharacter mbrCharacter1;
    HpMasterCharacter mbrCharacter2;

    /// <summary>
    /// -1 until an icon is first filled. These ids let a recycled row skip SetCharaData when the
    /// new entry shows the same character.
    /// </summary>
    private long mbrMainCharaId = -1;
    private long mbrSubCharaId = -1;

    List<HpKizunaSet> mbrKizunaSet;

    public void Init( List<HpKizunaSet> pKizunaSetList )
    {
        this.mbrKizunaSet = pKizunaSetList;
        // The list must have an entry at the row's current scroll index.
        this.UpdateItemUi( mbrKizunaSet[scrollItem.itemIndex] );
    }

    public void UpdateItemUi( HpKizunaSet pKizunaSet )
    {
        HpUserKizuna pUserKizuna = pKizunaSet.GetUserData();

        int sLevelUpExp  = pUserKizuna.CalcLevelUpExp();
        int sCurrentExp  = pUserKizuna.CalcCurrentExp();
        int sUppedExp    = pKizunaSet.GetUppedExp();

        kizunaLevelText.text = string.Format( "{0}/{1}", pUserKizuna.GetLevel(), pUserKizuna.CalcMaxLevel() );
        kizunaExpText.text   = string.Format( "{0}/{1}", sCurrentExp, sLevelUpExp );

        // A level-up requirement of 0 or less is drawn as max level.
        if (sLevelUpExp > 0)
        {
            // 絆経験値表示
            if (sUppedExp > 0 && showUppedExp)
            {
                uppedKizunaExpText.gameObject.SetActive(true);

                uppedKizunaExpText.text = "+" + sUppedExp;
                // Example with 100 needed and 60 current: a gain of 20 draws a base of 0.4 and a
                // gain of 0.2, together 0.6. A gain of 80 (at least 60) draws a base of 0 and a
                // gain of 0.6, so all current experience shows as gain.
                if (sUppedExp >= sCurrentExp)
                {
                    kizunaExpGauge.UpdateGauge(0);
                    uppedKizunaExpGauge.UpdateGauge((float)sCurrentExp / sLevelUpExp);
                }
                else
                {
                    kizunaExpGauge.UpdateGauge(((float)sCurrentExp - sUppedExp) / sLevelUpExp);
                    uppedKizunaExpGauge.UpdateGauge((float)sUppedExp / sLevelUpExp);
                }
            }
            else
            {
                uppedKizunaExpText.gameObject.SetActive(false);
                kizunaExpGauge.UpdateGauge((float)sCurrentExp / sLevelUpExp);
                uppedKizunaExpGauge.UpdateGauge(0f);
            }
        }
        else
        {
            // 最大レベルの場合
            kizunaExpText.text = HpLocalizeManager.GetMessage("common/max").message;
            // At max level any gain fills the whole bar as gain; otherwise the base bar is full.
            if (sUppedExp > 0 && showUppedExp)
            {
                uppedKizunaExpText.gameObject.SetActive(true);

                uppedKizunaExpText.text = "+" + sUppedExp;
                kizunaExpGauge.UpdateGauge(0f);
                uppedKizunaExpGauge.UpdateGauge(1f);
            }
            else
            {
                uppedKizunaExpText.gameObject.SetActive(false);
                kizunaExpGauge.UpdateGauge(1f);
                uppedKizunaExpGauge.UpdateGauge(0f);
            }
        }

        // Decided from the level compare alone, separately from the level-up experience branch
        // above.
        bool bIsMaxLevel = (pUserKizuna.GetLevel() >= pUserKizuna.CalcMaxLevel());
        frameComplete.SetActive(bIsMaxLevel);

        mbrCharacter1 = pKizunaSet.GetMainCharacter();
        mbrCharacter2 = pKizunaSet.GetSubCharacter();
        this.leftCharaName.text  = mbrCharacter1.name;
        this.rightCharaName.text = mbrCharacter2.name;

        // The icon is created in its parent the first time this row is filled and reused
        // afterwards.
        if (mbrMainCharaIcon == null)
        {
            mbrMainCharaIcon = HpCharaIcon.LoadCharaIcon(leftCharaIconParent);
            mbrMainCharaIcon.SetCharaData(mbrCharacter1, null);
            mbrMainCharaId = mbrCharacter1.keyId;
        }
        else
        {
            if (mbrCharacter1.keyId != mbrMainCharaId)
            {
                mbrMainCharaIcon.SetCharaData(mbrCharacter1, null);
                mbrMainCharaId = mbrCharacter1.keyId;
            }
        }
        if (mbrSubCharaIcon == null)
        {
            mbrSubCharaIcon = HpCharaIcon.LoadCharaIcon(rightCharaIconParent);
            mbrSubCharaIcon.SetCharaData(mbrCharacter2, null);
            mbrSubCharaId = mbrCharacter2.keyId;
        }
        else
        {
            if (mbrCharacter2.keyId != mbrSubCharaId)
            {
                mbrSubCharaIcon.SetCharaData(mbrCharacter2, null);
                mbrSubCharaId = mbrCharacter2.keyId;
            }
        }

        for (int i = 0; i < performanceEffects.Length; ++i)
        {
            performanceEffects[i].SetActive(pKizunaSet.GetIsPerformance());
        }
        iconInFormation.SetActive(pKizunaSet.GetIsInFormation());
    }

    private HpCharaIcon mbrMainCharaIcon;
    private HpCharaIcon mbrSubCharaIcon;

    public void cbItemIndexChanged(int itemIndex)
    {
        // The scroll grid calls this with the index of the entry this recycled row now shows.
        UpdateItemUi(mbrKizunaSet[itemIndex]);
    }
}
