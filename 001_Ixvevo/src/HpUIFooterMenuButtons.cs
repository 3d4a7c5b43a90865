/*
 * Wires the footer's navigation buttons and shows or hides their badge and balloon indicators.
 * Each SetButtonCallback method registers a press handler that switches its button's toggle off
 * and a release handler that switches it back on, then adds the caller's non-null handlers after
 * them. ResetButtonState restores the released state on every assigned button, and the balloon
 * setters simply show or hide their objects.
 */
using System;
using UnityEngine;

public class HpUIFooterMenuButtons : MonoBehaviour {
    public HpButtonEX btnMenu;
    public HpButtonEX btnDeckEdit;
    public HpButtonEX btnIdolList;
    public HpButtonEX btnOutwork;
    public HpButtonEX btnSaikoLive;
    public HpButtonEX btnGasha;
    public HpButtonEX btnProduce;
    public Transform newMenuBatchParent;
    public GameObject inSaleBaloon;
    public GameObject isCompleteOutworkBaloon;
    public GameObject isProduceingBaloon;
    public GameObject isNewGashaBaloon;
    /// <summary>
    /// Created by the first SetMenuNewBatch call and reused afterwards; if HpBadge.Load returns
    /// null it stays null, and each later call tries the load again.
    /// </summary>
    HpBadge mbrNewMenuBatch;

    /// <summary>
    /// The toggle handlers are registered before the caller's, so passing null for both callbacks
    /// still gives the pressed and released look. An unassigned button makes the call do nothing.
    /// </summary>
    public void SetButtonCallbackMenu( Action onClickDown, Action onClickUp ) {
        if( btnMenu == null ) { 
			return; 
		}
        
		btnMenu.OnClickDown( () => { btnMenu.SwitchToggle( false ); } );
        if (onClickDown != null ) {
			btnMenu.OnClickDown( onClickDown );
		}

        btnMenu.OnClickUp( () => { btnMenu.SwitchToggle ( true );  } );
        if ( onClickUp != null ) {
			btnMenu.OnClickUp( onClickUp );		
		}
    }

    /// <summary>
    /// Follows the same registration order as the menu button.
    /// </summary>
    public void SetButtonCallbackDeckEdit( Action onClickDown , Action onClickUp) {
        if( btnDeckEdit == null ) { 
			return; 
		}
        btnDeckEdit.OnClickDown( () => { btnDeckEdit.SwitchToggle( false );} );
        if ( onClickDown != null ) {
			btnDeckEdit.OnClickDown( onClickDown );
		}

        btnDeckEdit.OnClickUp( () => { btnDeckEdit.SwitchToggle( true ); } );
        if ( onClickUp != null ) {
			btnDeckEdit.OnClickUp( onClickUp );
		}
    }

    public void SetButtonCallbackIdolList( Action onClickDown, Action onClickUp ) 
    {
        if( btnIdolList == null ) { 
			return; 
		}
        btnIdolList.OnClickDown( () => { btnIdolList.SwitchToggle( false );} );
        if ( onClickDown != null ) {
			btnIdolList.OnClickDown( onClickDown );
		}

        btnIdolList.OnClickUp( () => { btnIdolList.SwitchToggle( true ); });
        if ( onClickUp != null ) {
			btnIdolList.OnClickUp( onClickUp );
		}
    }

    public void SetButtonCallbackOutwork( Action onClickDown, Action onClickUp ) 
    {
        if( btnOutwork == null ) { 
			return; 
		}
        btnOutwork.OnClickDown( () => { btnOutwork.SwitchToggle( false ); } );
        if ( onClickDown != null ) {
			btnOutwork.OnClickDown( onClickDown );	
		}

        btnOutwork.OnClickUp( () => { btnOutwork.SwitchToggle( true ); } );
        if ( onClickUp != null ) {
			btnOutwork.OnClickUp( onClickUp );
		}			
    }

    public void SetButtonCallbackSaikoLive( Action onClickDown, Action onClickUp ) 
    {
        if( btnSaikoLive == null ) { return; }
        
		btnSaikoLive.OnClickDown( () => { btnSaikoLive.SwitchToggle( false );} );
        if ( onClickDown != null ) {
			btnSaikoLive.OnClickDown( onClickDown );
		}

        btnSaikoLive.OnClickUp( () => { btnSaikoLive.SwitchToggle( true ); } );
        if ( onClickUp != null  ) {
			btnSaikoLive.OnClickUp( onClickUp );
		}			
    }

    public void SetButtonCallbackGasha( Action onClickDown, Action onClickUp ) 
    {
        if( btnGasha == null ) { return; }
        
		btnGasha.OnClickDown( () => { btnGasha.SwitchToggle( false );} );
        if ( onClickDown != null ) {
			btnGasha.OnClickDown( onClickDown );
		}

        btnGasha.OnClickUp( () => { btnGasha.SwitchToggle( true ); } );
        if ( onClickUp != null  ) {
			btnGasha.OnClickUp( onClickUp );
		}			
    }

    public void SetButtonCallbackProduce( Action onClickDown, Action onClickUp ) 
    {
        if( btnProduce == null ) { return; }
        
		btnProduce.OnClickDown( () => { btnProduce.SwitchToggle( false );} );
        if ( onClickDown != null ) {
			btnProduce.OnClickDown( onClickDown );
		}

        btnProduce.OnClickUp( () => { btnProduce.SwitchToggle( true ); } );
        if ( onClickUp != null  ) {
			btnProduce.OnClickUp( onClickUp );
		}			
    }

    /// <summary>
    /// Switches every assigned toggle back to the state that each release handler restores, and
    /// skips buttons left unassigned.
    /// </summary>
    public void ResetButtonState() {
        if ( btnMenu != null ) { btnMenu.SwitchToggle( true ); }
        if ( btnDeckEdit != null ) { btnDeckEdit.SwitchToggle( true ); }
        if ( btnIdolList != null ) { btnIdolList.SwitchToggle( true );}
        if ( btnOutwork != null ) {btnOutwork.SwitchToggle( true );}
        if ( btnSaikoLive != null ) { btnSaikoLive.SwitchToggle( true ); }
        if ( btnGasha != null ) { btnGasha.SwitchToggle( true ); }
        if (btnProduce != null) { btnProduce.SwitchToggle(true); }
    }

    /// <summary>
    /// The badge is loaded only when none exists yet, so repeated calls reuse one badge under
    /// newMenuBatchParent.
    /// </summary>
    public void SetMenuNewBatch( bool bInSale, bool bIsNew ) {
        if( mbrNewMenuBatch == null ) {
            mbrNewMenuBatch = HpBadge.Load ( newMenuBatchParent, "!" );
        }
        
		// Set before the badge check, so the sale balloon still updates when no badge could be
		// loaded.
		inSaleBaloon.SetActive ( bInSale );
        if( mbrNewMenuBatch == null ) {
            return;
        }

        // IF bInSale -> Hide
        if( bInSale ) {
            mbrNewMenuBatch.SetActive ( false );
        } else {
            // With no sale, the badge shows only when bIsNew is true.
            mbrNewMenuBatch.SetActive ( bIsNew );
        }
    }

    /// <summary>
    /// Each balloon setter ignores the call when its object is unassigned.
    /// </summary>
    public void SetOutworkBallon( bool bIsComplete ) {
        if( isCompleteOutworkBaloon != null ) {
			isCompleteOutworkBaloon.SetActive( bIsComplete );
		}
    }
	public void SetProduceingBallon( bool bIsProduceing ) {
		if( isProduceingBaloon != null ) {
			isProduceingBaloon.SetActive( bIsProduceing );
		}
	}
    public void SetNewGashaBallon( bool bIsNew ) {
        if( isNewGashaBaloon != null ) {
			isNewGashaBaloon.SetActive( bIsNew );
		}
    }
}
