/*
 * Fills one rarity row from the dialog's current table, using the row's list index: the name comes
 * from the rarity and its background set, and the percentage goes into the label's own format
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogGashaAvailableIdolRarityListItem : MonoBehaviour
{
    public HpScrollItem			thisItem	= null;
    public Text					textRarity	= null;
    public Text					textProb	= null;

    //------------------------------

    public void Start()
    {
        // レア度・割合はガシャ共通で作成するため、ここで初期化をしています
        var	rarity		= HpDialogGashaAvailableIdolFast.GetRarity(thisItem.itemIndex);
        textRarity.text	= HpDialogGashaAvailableIdolFast.GetRarityName(rarity.rarity, rarity.isChanged);
        textProb.text	= string.Format(textProb.text, rarity.probPercent);
    }
}
