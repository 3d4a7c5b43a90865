/*
 * One row of the unit idol list: on Start it asks the list instance for its card by scroll index,
 * then fills in the face icon, level text and gauge, max-level marker and formatted card name.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogUnitIdolListItem : MonoBehaviour
{

    //
    // Member Fields
    //
    public Transform faceIconParent;
    public UnityEngine.UI.Text textCharacterExp;
    public UnityEngine.UI.Text textSpecialLessonOpenRate;
    public HpScrollItem scrollItem;

    public HpUIGauge gaugeLevel;
    public UnityEngine.UI.Text textLevel;
    public GameObject levelMaxTextObject;
    public UnityEngine.UI.Text textCharacterName;


    private HpFaceIcon mbrFaceIcon;


    //
    // Unity system functions
    //
    public void Start()
    {
        Init();
    }

    //
    // Public methods
    //
    public void SetUnitIdol(HpUserCard card){

        // カードアイコン
        mbrFaceIcon = HpFaceIcon.LoadFaceIconXS(faceIconParent);
        mbrFaceIcon.SetCardData(card);

        // カードレベル
        textLevel.text = card.level.ToString();
        // Level is shown as a fraction of 100, e.g. level 40 fills the gauge to 0.4, and from 100
        // up the max text appears.
        gaugeLevel.UpdateGauge(card.level / 100f);

        // カードレベル最大テキスト
        levelMaxTextObject.SetActive(card.level >= 100);

        // カード名
        textCharacterName.text = HpMasterManager.GetMasterDataCard()[card.cardId].GetFormattedName(card.isChanged);
    }

    private void Init()
    {
        // Relies on HpDialogUnitIdolList.I already being set by the list's Awake.
        HpDialogUnitIdolList.I.SetUnitIdol(this, scrollItem.itemIndex);
    }

}
