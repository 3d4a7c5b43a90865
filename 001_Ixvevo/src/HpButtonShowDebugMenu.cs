/*
 * Makes releasing the assigned button request the debug menu dialog from HpUIManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpButtonShowDebugMenu : MonoBehaviour
{
  public HpButtonEX thisButton = null;
  
  static Action bal;

  public void Start()
  {
    thisButton.OnClickUp( () =>
    {
      HpUIManager.ReqDialog( "Dialog/DialogDebugMenu" );
    }
    );
  }
}
