/*
 * Makes this object appear to spin. On the Z axis, Update sets the local rotation every frame from
 * elapsed time, one full turn per rotDuration. On X or Y, Start builds a child HpAnimPlayer whose
 * four scale keys squash the chosen axis from the initial scale to zero, then to the mirrored
 * scale and back, replaying the keys whenever all of them end. The axis is read only in Start and
 * Update, so switching to X or Y after Start starts no animation.
 */
using UnityEngine;

public class HpUIRotator : MonoBehaviour {
    public enum eAXIS { X, Y, Z };

    public const float c_ANIMEASE = 3.0f;
    
    public eAXIS rotationAxis = eAXIS.Z;
    public float rotDuration = 1.0f;
    
    private float mbrTimeZNow;
    
    private HpAnimPlayer mbrAnimPlayer;
    
    /// <summary>
    /// Captured in Awake, before Start builds the keys, so the animation uses the object's scale at
    /// that point as its rest pose.
    /// </summary>
    private Vector3 mbrInitScale = new Vector3( );
    
    public void Awake() {
        mbrInitScale = this.transform.localScale;
    }
    public void Start() {
        // Any axis other than Z uses the scale animation: Y uses the Y presets and X uses the X
        // ones.
        if ( rotationAxis != eAXIS.Z ) {
            InitAnimPlayer();
        }
    }
    public void Update() {
        if ( rotationAxis == eAXIS.Z ) {
            RotateZ();
        }
    }
    
    
    void InitAnimPlayer()
    {
        // The player sits on a new child object, so it is destroyed together with this object.
        GameObject goPlayer = new GameObject( "AnimPlayer" );
        goPlayer.transform.SetParent( transform, false );
        mbrAnimPlayer = goPlayer.AddComponent<HpAnimPlayer>();

	    /* Prepare presets */
	    Vector4[] posList_X = new Vector4[] {
	        new Vector4( mbrInitScale.x,  mbrInitScale.y, mbrInitScale.z, 0.0f ),
	        new Vector4( mbrInitScale.x,              0f, mbrInitScale.z, 0.0f ),
	        new Vector4( mbrInitScale.x, -mbrInitScale.y, mbrInitScale.z, 0.0f ),
	    };
	    // These are the same three poses as the X presets, but they flip x instead of y.
	    Vector4[] posList_Y = new Vector4[] {
	        new Vector4( mbrInitScale.x,  mbrInitScale.y, mbrInitScale.z, 0.0f ),
	        new Vector4(             0.0f, mbrInitScale.y, mbrInitScale.z, 0.0f ),
	        new Vector4(-mbrInitScale.x,  mbrInitScale.y, mbrInitScale.z, 0.0f ),
	    };
	    
	    
	    /* Prepare rotate scale patterns */
	    mbrAnimPlayer.animKeys.Clear(); // Layered by the key.
        // Delays grow by a quarter of rotDuration per key, so with rotDuration 1 the keys start at
        // 0, 0.25, 0.5 and 0.75 and one cycle lasts one second.
        float animDelay = 0.0f;
        // Keys moving toward the zero-scale pose use EASE_IN, and keys moving away from it use
        // EASE_OUT.
        HpAnimKey theNewKey = new HpAnimKey
        {
            animDelay       = 0.0f,
            animDuration    = rotDuration * 0.25f,
            animType        = HpAnimPlayer.eANIMTYPE.SCALE,
            easeType        = HpAnimPlayer.eEASETYPE.EASE_IN,
            animEase        = c_ANIMEASE,
            isReverse       = false,
            theObject       = this.transform.gameObject,
            tweenFrom       = ( rotationAxis == eAXIS.Y ) ? posList_Y[ 0 ] : posList_X[ 0 ],
            tweenTo         = ( rotationAxis == eAXIS.Y ) ? posList_Y[ 1 ] : posList_X[ 1 ],
        };
        mbrAnimPlayer.animKeys.Add ( theNewKey );
        animDelay += theNewKey.animDuration;
     
        theNewKey = new HpAnimKey
        {
            animDelay       = animDelay,
            animDuration    = rotDuration * 0.25f,
            animType        = HpAnimPlayer.eANIMTYPE.SCALE,
            easeType        = HpAnimPlayer.eEASETYPE.EASE_OUT,
            animEase        = c_ANIMEASE,
            isReverse       = false,
            theObject       = this.transform.gameObject,
            tweenFrom       = ( rotationAxis == eAXIS.Y ) ? posList_Y[ 1 ] : posList_X[ 1 ],
            tweenTo         = ( rotationAxis == eAXIS.Y ) ? posList_Y[ 2 ] : posList_X[ 2 ],
        };
        mbrAnimPlayer.animKeys.Add ( theNewKey );
        animDelay += theNewKey.animDuration;
        
     
        theNewKey = new HpAnimKey
        {
            animDelay       = animDelay,
            animDuration    = rotDuration * 0.25f,
            animType        = HpAnimPlayer.eANIMTYPE.SCALE,
            easeType        = HpAnimPlayer.eEASETYPE.EASE_IN,
            animEase        = c_ANIMEASE,
            isReverse       = false,
            theObject       = this.transform.gameObject,
            tweenFrom       = ( rotationAxis == eAXIS.Y ) ? posList_Y[ 2 ] : posList_X[ 2 ],
            tweenTo         = ( rotationAxis == eAXIS.Y ) ? posList_Y[ 1 ] : posList_X[ 1 ],
        };
        mbrAnimPlayer.animKeys.Add ( theNewKey );
        animDelay += theNewKey.animDuration;
     
        theNewKey = new HpAnimKey
        {
            animDelay       = animDelay,
            animDuration    = rotDuration * 0.25f,
            animType        = HpAnimPlayer.eANIMTYPE.SCALE,
            easeType        = HpAnimPlayer.eEASETYPE.EASE_OUT,
            animEase        = c_ANIMEASE,
            isReverse       = false,
            theObject       = this.transform.gameObject,
            tweenFrom       = ( rotationAxis == eAXIS.Y ) ? posList_Y[ 1 ] : posList_X[ 1 ],
            tweenTo         = ( rotationAxis == eAXIS.Y ) ? posList_Y[ 0 ] : posList_X[ 0 ],
        };
        mbrAnimPlayer.animKeys.Add ( theNewKey );        

        // Restarting from the end-of-all callback makes the four keys loop for as long as the
        // player exists.
        mbrAnimPlayer.SetOnEndAll( () => { mbrAnimPlayer.PlayAll(); } );
        mbrAnimPlayer.PlayAll();
    }
    
    public void RotateZ()
    {
        // Time wraps back by one period, so with rotDuration 2 a time of 2.1 becomes 0.1.
        this.mbrTimeZNow += Time.deltaTime;
        if( this.mbrTimeZNow >= rotDuration ) {
            this.mbrTimeZNow -= rotDuration;
        }
        
        // You have to inverse the Degree value for clockwise rotation
        float timeRadiusZ = this.mbrTimeZNow / rotDuration * 360;
        // The angle is in degrees; for example, rotDuration 2 at 0.5 seconds gives 90 degrees
        // about the forward axis.
        Quaternion targetRotation = Quaternion.AngleAxis( timeRadiusZ, Vector3.forward );
        this.transform.localRotation = targetRotation;
    }
}
