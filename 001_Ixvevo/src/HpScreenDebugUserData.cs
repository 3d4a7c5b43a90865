using UnityEngine;

public class HpScreenDebugUserData : MonoBehaviour
{
    // Use this for initialization
	public void Start ()
    {
        
	}
	
	// Update is called once per frame
	public void Update ()
    {
        // Requests the screen selected on HpScreenDebugger every frame. HpScreenDebugger.I must be
        // set while this runs.
        HpUIManager.ReqScreen(HpScreenDebugger.I.dstScreenPath, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}
}
