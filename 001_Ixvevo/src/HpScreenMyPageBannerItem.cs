/*
 * MonoBehaviour for a banner entry in a scroll list that keeps its scroll item and banner image,
 * calls UpdateUI once from Start and calls ProcessViewedBannerId on every frame from Update.
 */
#region using

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#endregion

/// <summary>	BANNER	</summary>
public class HpScreenMyPageBannerItem : MonoBehaviour
{
    #region public

    public HpScrollItem selfScrollItem;
    public Image imgBanner;
    #endregion

    #region Unity event

    public void Start()
    {
        UpdateUI();
    }

    public void Update()
    {
        //既読済みバナーの登録
        ProcessViewedBannerId();
    }

    #endregion

    #region private 

    private void UpdateUI()
    {

    }

    private void ProcessViewedBannerId()
    {

    }
    #endregion
}
