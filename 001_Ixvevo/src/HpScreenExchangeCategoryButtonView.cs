/*
 * Wraps one exchange category button: its click callback, its label text, its new-icon visibility
 * and its toggle state. The category view creates these by cloning a template object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenExchangeCategoryButtonView : MonoBehaviour {

    [SerializeField]
    private HpButton thisButton;
    [SerializeField]
    private Text[] buttonTexts;
    [SerializeField]
    private GameObject newIconObject;

    // Use this for initialization
    void Start () {

        NullCheck();
    }

    public void SetButtonCallback( Action pOnClick ) {
        thisButton.OnClickUp( pOnClick );
    }

    public void SetButtonText( string pText ) {
        // Writes the same text into every Text in the array.
        for( int i = 0; i < buttonTexts.Length; i ++ ) {
            buttonTexts[i].text = pText;
        }
    }

    public void SetNewIconActive( bool bActive ) {
        newIconObject.SetActive( bActive );
    }

    public void SwitchToggle( bool bActive ) {
        thisButton.SwitchToggle( bActive );
    }

    void NullCheck() {

    }
}
