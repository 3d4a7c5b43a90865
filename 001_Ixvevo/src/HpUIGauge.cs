/*
 * Sizes a fill object along one axis to show a 0 to 1 ratio. The first UpdateGauge records the
 * fill's current rect size as the full size, so the fill must be at full size at that point. Each
 * call then scales only the chosen axis against that stored size.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpUIGauge : MonoBehaviour
{
	private bool mbrInited = false;
	
	public enum eTYPE
	{
        BAR_HORIZONTAL = 0,
        BAR_VERTICAL   = 1,
	};
	
	public eTYPE gaugeType;
	public GameObject gaugeFill;

	Vector2 mbrWidthHeight = new Vector2( 0, 0 );
	
	
	//-------------------------------------------
	public void Awake()
	{
	}

    void ProcessUpdate(float fRateNow)
    {
    	if ( gaugeType == eTYPE.BAR_HORIZONTAL )		UpdateBar( true, fRateNow );
		else if ( gaugeType == eTYPE.BAR_VERTICAL )     UpdateBar( false, fRateNow );
    }
    
    
    
	private void InitBar()
	{
    	RectTransform trsL = gaugeFill.GetComponent<RectTransform>();
    	mbrWidthHeight.x = trsL.rect.width;
    	mbrWidthHeight.y = trsL.rect.height;
    	mbrInited = true;
	}
	private void UpdateBar( bool isHorizontal,  float fRateNow )
	{
    	RectTransform trsL = gaugeFill.GetComponent<RectTransform>();
    	// Out-of-range rates are clamped, so 1.5 fills fully and -0.2 empties. With a 200-wide
    	// horizontal fill, 0.4 gives width 80 and the height stays unchanged.
    	fRateNow = UnityEngine.Mathf.Clamp ( fRateNow, 0.0f, 1.0f );
    	
    	Vector2 v2NewSize =  new Vector2( mbrWidthHeight.x, mbrWidthHeight.y );
    	if ( isHorizontal ) {
    		v2NewSize.x = fRateNow *  mbrWidthHeight.x;
    	}
    	else {
    		v2NewSize.y = fRateNow *  mbrWidthHeight.y;
    	}
		trsL.sizeDelta = v2NewSize;		
	}
	

    //////////////////
    /// PUBLIC
    
	// Controll Erea
	public void UpdateGauge( float fRate ) 
	{
		if( ! mbrInited ) {
			InitBar();
		}
		ProcessUpdate( fRate );
	}	
}
