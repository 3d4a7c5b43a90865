/*
 * Shows one card in the list. SetData fills the name, pickup mark, frame and thumbnail from the
 * dialog's caches, then re-parents the view into a grid. One instance is reused for many cards
 * through the pool, so the GameObject and RectTransform lookups are cached and the probability
 * text is rebuilt only when the value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogGashaAvailableIdolInfo : MonoBehaviour
{
    private const string c_NAME_FORMAT = "<size=16>{0}</size>{1} {2}";

    [SerializeField]
    private Image	idolIcon		= null;
    [SerializeField]
    private Image	idolFrame		= null;
    [SerializeField]
    private Image	pickUpIcon		= null;
    [SerializeField]
    private Text		idolName		= null;
    [SerializeField]
    private Text		idolProbability	= null;

    private int				mbrSetCount				= 0;
    private GameObject		mbrSelfGameObject		= null;
    private RectTransform	mbrSelfTransform		= null;
    /// <summary>
    /// The last probability written. It starts at 0.0, so a first card with probPercent 0 leaves
    /// the prefab's text unchanged.
    /// </summary>
    private double			mbrProbability			= 0.0;

    //------------------------------

    private void Start()
    {
    }

    //------------------------------

    private void OnDestroy()
    {
        // Spriteの参照を外す
        idolIcon.sprite	= null;
        idolFrame.sprite	= null;
        pickUpIcon.sprite	= null;
    }

    //------------------------------

    public GameObject GetSelfGameObject()
    {
        if(mbrSelfGameObject == null)
        {
            mbrSelfGameObject	= gameObject;
        }
        return mbrSelfGameObject;
    }

    //------------------------------

    public RectTransform GetSelfTransform()
    {
        if(mbrSelfTransform == null)
        {
            mbrSelfTransform	= GetComponent<RectTransform>();
        }
        return mbrSelfTransform;
    }

    //------------------------------

    public void SetData(HpResponseGashaItemsCard gashaCard, Transform parent)
    {
        mbrSetCount++;

        HpMasterCard	masterCard		= null;
        // The card id must exist in the master data, since masterCard is used directly below.
        bool				isSucceeded		= HpMasterManager.GetMasterDataCard().TryGetValue(gashaCard.cardId, out masterCard);

        // 名前　ニックネーム　キャラ名
        idolName.text	= string.Format(c_NAME_FORMAT, masterCard.nickname, System.Environment.NewLine, masterCard.GetMasterCharacter().name);

        // 排出確率
        if(mbrProbability != gashaCard.probPercent)
        {
            string	textFormat		= HpLocalizeManager.GetMessage("gasha/idol_probability_format").message;
            idolProbability.text	= string.Format(textFormat, gashaCard.probPercent);

            mbrProbability	= gashaCard.probPercent;
        }

        idolFrame.sprite	= HpDialogGashaAvailableIdolFast.GetFrameSprite(masterCard);
        idolIcon.sprite		= HpDialogGashaAvailableIdolFast.GetCardThumbnail(masterCard);
        pickUpIcon.enabled	= gashaCard.isPickup;

        // Parented last, with worldPositionStays false; the grid sets the local position
        // afterwards.
        GetSelfTransform().SetParent(parent, false);
    }
}
