using UnityEngine;

public class HpDialogUnitIdolList : MonoBehaviour
{
    //
    // Member Fields
    //
    public HpCenteredList centerdList;
    public HpButtonEX buttonClose;
    public HpDialog thisDialog;

    public GameObject mainObject;
    public GameObject errorMessageObject;

    private HpUserDeck mbrUserDeck;

    //
    // Build-in Parameter Fields
    //
    public static HpDialogUnitIdolList I = null;

    //
    // Unity system functions
    //
    public void Awake(){
        I = this;
    }

    public void OnDestroy(){
        I = null;
    }

    public void Start()
    {
        Init();
    }

    //
    // Public methods
    //
    public void SetUnitIdol(HpDialogUnitIdolListItem item, int index)
    {
        // index comes from the item's scroll item and must fall inside the deck's card array,
        // which Init used to size the list.
        HpUserCard[] cards = mbrUserDeck.GetCards();
        item.SetUnitIdol(cards[index]);
    }

    private void Init()
    {
        if(HpProducePartManager.IsProducing())
        {
            ToggleDialog(true);
            mbrUserDeck = HpProducePartManager.CurrentQuest().GetUserDeck();
            // itemNum must be set before Create so the list builds one item per card.
            centerdList.itemNum = mbrUserDeck.GetCards().Length;
            centerdList.Create();
        }else
        {
            ToggleDialog(false);
        }

        // ボタンコールバック
        buttonClose.OnClickUp(() =>
        {
            // ダイアログを閉じる
            thisDialog.CloseDialog();
        });
    }

    private void ToggleDialog(bool isUnitExist){

        if(isUnitExist){
            mainObject.SetActive(true);
            errorMessageObject.SetActive(false);
        }else{
            mainObject.SetActive(false);
            errorMessageObject.SetActive(true);
        }
    }

}
