using UnityEngine;

public class HpScreenDebugger : MonoBehaviour
{
    public HpDef.eSCREENPATHTYPE dstScreenPath;

    //
    // シングルトンインスタンス
    //
    public static HpScreenDebugger I = null;
    public void Awake()
    {
        if( isActiveAndEnabled )
        	I = this;
    }
    public void OnDestroy()
    {
        I = null;
    }

    // Use this for initialization
    public void Start ()
    {
		
	}
	
	// Update is called once per frame
	public void Update ()
    {
		
	}
}
