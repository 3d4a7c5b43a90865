/*
 * Loads a card background prefab under a parent and skins it from card master data. Load
 * instantiates the prefab from Resources, attaches it to the given parent and returns its
 * component. SetBg then sets two separate images: the color image gets a sprite chosen by the
 * card's element, and the design image gets a sprite chosen by rarity and by a "changed" flag.
 * When an element or rarity matches none of the listed cases, that image keeps its current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpCommonCardBg : MonoBehaviour {

    #region Serialize Fields

    [SerializeField]
    private Image backgroundColor;

    [SerializeField]
    private Image BackgroundDesign;

    [SerializeField]
    private Sprite designN;

    [SerializeField]
    private Sprite designNPlus;

    [SerializeField]
    private Sprite designR;

    [SerializeField]
    private Sprite designRPlus;

    [SerializeField]
    private Sprite physicalColorSprite;

    [SerializeField]
    private Sprite intelliColorSprite;

    [SerializeField]
    private Sprite mentalColorSprite;

    #endregion

    #region Static Fields

    /// <summary>
    /// Resources.Load takes this path relative to a Resources folder, with no file extension.
    /// </summary>
    static private string c_PrefabPath = "Prefab/CardCommonBg";

    #endregion

    #region Static Functions

    static public HpCommonCardBg Load( Transform parent ) {
        var prefab = (GameObject)Resources.Load( c_PrefabPath );
        var go     = (GameObject)Instantiate( prefab );

        // SetParent with one argument keeps the world position, so the local position and scale
        // are reset next to put the object at the parent's origin at unit scale.
        go.transform.SetParent( parent );
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale    = Vector3.one;

        // Returns null if the prefab root has no HpCommonCardBg component.
        return go.GetComponent<HpCommonCardBg>();
    }

    #endregion

    #region Member Functions

    /// <summary>
    /// カードの背景をセットします
    /// </summary>
    /// <param name="cardData">カードマスターデータ</param>
    public void SetBg( HpMasterCard cardData, bool isChanged = false ) {
        ErrorCheck();
        SetBackgroundColor( cardData );
        SetBackgroundDesign( cardData, isChanged );
    }

    /// <summary>
    /// 背景色設定
    /// </summary>
    /// <param name="card">カードデータ</param>
    private void SetBackgroundColor( HpMasterCard card ) {
        // Any element other than PHYSICAL, INTELLI or MENTAL falls to the default case and leaves
        // the sprite unchanged, so a reused instance can still show the previous card's color.
        switch ( (HpDef.eCHARATYPE) card.FindElement() ) {
            case HpDef.eCHARATYPE.PHYSICAL:
                backgroundColor.sprite = physicalColorSprite;
                break;
            case HpDef.eCHARATYPE.INTELLI:
                backgroundColor.sprite = intelliColorSprite;
                break;
            case HpDef.eCHARATYPE.MENTAL:
                backgroundColor.sprite = mentalColorSprite;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 背景デザイン設定
    /// </summary>
    /// <param name="card">カードデータ</param>
    private void SetBackgroundDesign( HpMasterCard card, bool isChanged = false ) {
        // The Plus sprite is used when either the card reports IsChangeOnly or the caller passes
        // true. For example, an N card that is not change-only, called with isChanged true, gets
        // designNPlus.
        var isChange = card.IsChangeOnly() || isChanged;
        // rarity is an int compared against enum casts. Rarities other than N and R leave the
        // design sprite unchanged.
        switch ( card.rarity ) {
            case (int) HpDef.eRARITY.N:
                SetBackgroundDesignN( isChange );
                break;
            case (int) HpDef.eRARITY.R:
                SetBackgroundDesignR( isChange );
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 背景デザイン設定N
    /// </summary>
    /// <param name="isChanged">限定変更カードかどうか</param>
    private void SetBackgroundDesignN( bool isChanged ) {
        BackgroundDesign.sprite = isChanged ? designNPlus : designN;
    }

    /// <summary>
    /// 背景デザイン設定R
    /// </summary>
    /// <param name="isChanged">限定変更カードかどうか</param>
    private void SetBackgroundDesignR( bool isChanged ) {
        BackgroundDesign.sprite = isChanged ? designRPlus : designR;
    }

    private void ErrorCheck() {
    }



    #endregion
}
