using UnityEngine;

public class HpMainAlpha : MonoBehaviour
{
    public HpDef.eSCREENPATHTYPE firstScreen;

	// Use this for initialization
	public void Start ()
    {
	}
	
	// Update is called once per frame
	public void Update ()
    {
		// Each frame this forces the screen that follows initial loading back to the one set in
		// the inspector.
		if( HpScreenInitialLoading.s_NextScreen != firstScreen ){
			HpScreenInitialLoading.s_NextScreen = firstScreen;
		}
	}
}
