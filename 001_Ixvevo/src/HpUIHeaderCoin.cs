/*
 * Shows the premium and trade coin counts, which are read through HpDef each time
 * UpdatePossessionInfo is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpUIHeaderCoin : MonoBehaviour {
   /// <summary>
   /// Formats a thousands-grouped integer with no decimals, so 1234567 becomes "1,234,567" under a
   /// culture that groups with commas.
   /// </summary>
   private const string c_FORMAT_NUMERIC = "{0:#,0}";

    [SerializeField]
    private Text premiumCoinText;
    [SerializeField]
    private Text tradeCoinText;

    private void Start() {

    }

    public void UpdatePossessionInfo() {
        int nKEY_ID_COIN_PREMIUM = 1000;
        int nKEY_ID_COIN_NORMAL = 1001;

        int nCountPremiumCoin = HpDef.GetPossessionItemNum( nKEY_ID_COIN_PREMIUM, HpDef.eMAJOR_ITEM.ITEM );
        int nCountNormalCoin = HpDef.GetPossessionItemNum( nKEY_ID_COIN_NORMAL, HpDef.eMAJOR_ITEM.ITEM );

        premiumCoinText.text = string.Format( c_FORMAT_NUMERIC, nCountPremiumCoin );
        tradeCoinText.text = string.Format( c_FORMAT_NUMERIC, nCountNormalCoin );
    }
}
