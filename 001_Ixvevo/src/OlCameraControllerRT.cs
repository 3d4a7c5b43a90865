/*
 * Drives a render-target camera and a mask-filter camera. Each one renders into the RenderTexture
 * already assigned to it, and the class also manages a set of effect objects shown one at a time
 * in front of the render-target camera. Init must run first: it caches both cameras and their
 * textures, moves and layers the effects, activates the first one, configures the camera for the
 * chosen mode and then applies low-spec settings. After that, Update keeps the camera posed each
 * frame on capable hardware, SetMode reconfigures it and SetActiveFx switches effects.
 * GetActiveLowResTex returns a screenshot texture matched to the active effect index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class OlCameraControllerRT : MonoBehaviour {

    /// <summary>
    /// STATIC uses a fixed orthographic pose and ANIMATED uses a perspective camera driven through
    /// m_pAnimatedCamera. Neither _SetupCamera nor _ProcessMode handles MAX, so selecting it leaves
    /// the camera untouched.
    /// </summary>
    public enum eMODE { STATIC = 0, ANIMATED, MAX }

    public enum eRENDERTYPE
    {
        RENDERTARGET = 0,
        MASKFILTER
    };

    private Camera m_pRenderCamera;                     // RenderTarget용 Camera
    private RenderTexture m_pRenderTexture;             // RenderTarget용 RenderTexture

    private Camera m_pCameraFilter;                     // MaskFilter용 Camera
    private RenderTexture m_pRenderFilter;              // MaskFilter용 RenderTexture

    private eMODE m_eMode;

    private Texture2D m_pFilterTex;

    // FX Prefabs
    private List<GameObject> m_pFxPrefabs = new List<GameObject>();
    /// <summary>
    /// Stays -1 until SetActiveFx accepts an index. GetActiveLowResTex clamps it, so -1 maps to the
    /// first low-res texture.
    /// </summary>
    private int m_sActiveFxId = -1;
    private OlCameraCommon m_pAnimatedCamera = new OlCameraCommon();

    // For Low-Spec - BG Screenshot 
    private List<Texture2D> m_pLowTex = new List<Texture2D>();


    // ---------------------------------
    public OlCameraControllerRT()
    {
    }
    public void Start()
    {
    }

    public void Update()
    {
        // On low-spec hardware Init disables both cameras, so per-frame posing is skipped
        // entirely.
        if( OlDef.IsHardwareSpec_LOW() == false )
        {
            _ProcessMode();
        }
    }

    private void _ProcessMode()
    {
        if( m_eMode == eMODE.STATIC )
        {
            // Re-applied every frame, so any other movement of the camera is overridden by the
            // fixed render-target position.
            m_pRenderCamera.transform.position = OlDef.s_CAMERA_RT_POS;
        }
        else if( m_eMode == eMODE.ANIMATED )
        {
            m_pAnimatedCamera.MainUpdate();
        }
    }

    // ---------------------------------
    /// <summary>
    /// Setting up RenderTarget Camera
    /// </summary>
    /// <param name="eMode"></param>
    private void _SetupCamera( eMODE eMode )
    {
        // Both layer names are combined into one mask. STATIC renders only these layers, while
        // ANIMATED renders everything except them.
        string[] lstMask = {
                               OlDef.s_RENDERTARGET_LAYERNAME,
                               OlDef.s_RENDERFILTER_LAYERNAME
                            };

        if( eMode == eMODE.STATIC )
        {
            m_pRenderCamera.orthographic = true;

            m_pRenderCamera.orthographicSize = OlDef.s_CAMERA_ORTHO_SIZE;
            m_pRenderCamera.nearClipPlane = OlDef.s_CAMERA_ORTHO_NEARFAR.x;
            m_pRenderCamera.farClipPlane = OlDef.s_CAMERA_ORTHO_NEARFAR.y;

            int nLayerMask = OlDef.ComputeCameraCullingMask( lstMask );
            m_pRenderCamera.cullingMask = nLayerMask;

            m_pRenderCamera.transform.position = OlDef.s_CAMERA_RT_POS;
            m_pRenderCamera.transform.localEulerAngles = Vector3.zero;
        }
        else if( eMode == eMODE.ANIMATED )
        {
            m_pRenderCamera.orthographic = false;
            m_pRenderCamera.fieldOfView = OlDef.s_CAMERAPERS;
            m_pRenderCamera.nearClipPlane = OlDef.s_CAMERA_PERS_NEARFAR.x;
            m_pRenderCamera.farClipPlane = OlDef.s_CAMERA_PERS_NEARFAR.y;

            int nLayerMask = OlDef.ComputeCameraCullingMask( lstMask );
            // Bitwise complement: every layer except the render-target and filter layers.
            m_pRenderCamera.cullingMask = ~(nLayerMask);


            // Poses the camera immediately rather than waiting for the next Update.
            m_pAnimatedCamera.MainUpdate();
        }
        lstMask = null;
    }

    /// <summary>
    /// 저사양단말에서의 설정
    /// </summary>
    private void _ProcessLowSpecMode()
    {
        // Only disables things; calling it on capable hardware re-enables nothing.
        if( OlDef.IsHardwareSpec_LOW() == true )
        {
            m_pRenderCamera.enabled = false;
            m_pCameraFilter.enabled = false;

            for( int i = 0; i < m_pFxPrefabs.Count; ++i )
            {
                m_pFxPrefabs[i].SetActive( false );
            }
        }
    }

    // ---------------------------------
    /// <summary>
    /// Init
    /// </summary>
    /// <param name="pCamRT"></param>
    /// <param name="pCamFilter"></param>
    /// <param name="eMode"></param>
    /// <param name="pFxPrefabs"></param>
    /// <param name="pFilterTex"></param>
    public void Init( Camera pCamRT, Camera pCamFilter, eMODE eMode, List<GameObject> pFxPrefabs, List<Texture2D> pLowResTexs, Texture2D pFilterTex, Transform pFxParent, Animation pCamAnimated_Anim = null, string pCamBoneName = "" )
    {
        // RenderTarget의 Camera
        m_pRenderCamera = pCamRT;                           
        // Init only caches the target textures, so they must already be assigned, and both cameras
        // must be non-null because they are dereferenced here.
        m_pRenderTexture = pCamRT.targetTexture;

        // 가림 처리용 Camera
        m_pCameraFilter = pCamFilter;
        m_pRenderFilter = pCamFilter.targetTexture;


        m_eMode = eMode;

        // Control Animated Camera by Child Bone
        if( pCamAnimated_Anim != null && pCamBoneName != string.Empty )
        {
            // The animated camera is bound to the bone only when both an Animation and a non-empty
            // bone name are supplied.
            m_pAnimatedCamera.Init_TypePos( pCamRT, pCamAnimated_Anim, pCamBoneName, OlCameraCommon.eANIMTYPE.DIGITAL_LIVE );
            // worldPositionStays is false, so the animation object keeps its local offsets under
            // the render-target root.
            pCamAnimated_Anim.transform.SetParent( OmniLiveManager.GetRootObject(OmniLiveManager.eROOTOBJ.RENDERTARGET).transform, false );
        }

        // FX Setting
        m_pFxPrefabs = new List<GameObject>();
        for( int i = 0; i < pFxPrefabs.Count; ++i )
        {
            // Fx를 RT쪽으로 이동
            Vector3 vPos = OlDef.s_CAMERA_RT_POS;
            // Effects take the camera's x and y but sit at z = 0; for example, a camera at (100,
            // 0, -10) puts each effect at (100, 0, 0).
            vPos.z = 0f;
            pFxPrefabs[i].transform.position = vPos;

            // With worldPositionStays false the effect keeps its current local position, so if it
            // had no parent, the value just set becomes an offset from pFxParent.
            if( pFxParent != null )
            {
                pFxPrefabs[i].transform.SetParent( pFxParent, false );
            }

            // Rendering을 위해서 Layer를 설정
            OlDef.GameObjectSetLayer( pFxPrefabs[i], OlDef.s_RENDERTARGET_LAYERNAME, true );
            // The caller's objects are copied into a fresh list, so later changes to pFxPrefabs do
            // not alter this list.
            m_pFxPrefabs.Add( pFxPrefabs[i] );
        }

        if( m_pFxPrefabs.Count > 0 )
        {
            // Shows the first effect and hides the rest; on low-spec hardware only the index is
            // recorded.
            SetActiveFx( 0 );
        }

        // For Low-Spec
        m_pLowTex = pLowResTexs;
        m_pFilterTex = pFilterTex;

        // Setting Camera
        _SetupCamera( m_eMode );
        // Runs after camera setup and effect activation, so its disabling has the final word on
        // low-spec hardware.
        _ProcessLowSpecMode();
    }

    public Camera GetCamera( eRENDERTYPE eType )
    {
        if( eType == eRENDERTYPE.RENDERTARGET )
        {
            return m_pRenderCamera;
        }
        else if( eType == eRENDERTYPE.MASKFILTER )
        {
            return m_pCameraFilter;
        }
        // Reached only for a value outside the two defined members.
        return null;
    }

    public RenderTexture GetRenderTexture( eRENDERTYPE eType )
    {
        if( eType == eRENDERTYPE.RENDERTARGET )
        {
            return m_pRenderTexture;
        }
        else if( eType == eRENDERTYPE.MASKFILTER )
        {
            return m_pRenderFilter;
        }
        return null;
    }

    public void SetMode( eMODE eMode )
    {
        m_eMode = eMode;

        // Only reconfigures the camera; the low-spec disabling done in Init is not repeated.
        _SetupCamera( m_eMode );
    }

    public void SetActiveFx( int sIndex )
    {
        // Out-of-range indices are ignored and leave the active id unchanged.
        if( sIndex >= 0 && sIndex < m_pFxPrefabs.Count )
        {
            // Visibility is left alone on low-spec hardware, where Init already hid every effect.
            if( OlDef.IsHardwareSpec_LOW() == false )
            {
                for( int i = 0; i < m_pFxPrefabs.Count; ++i )
                {
                    if( i == sIndex)
                    {
                        m_pFxPrefabs[i].SetActive( true );
                    }
                    else
                    {
                        m_pFxPrefabs[i].SetActive( false );
                    }
                }
            }



            // Recorded even on low-spec hardware so that GetActiveLowResTex follows the chosen
            // effect.
            m_sActiveFxId = sIndex;
        }
    }

    public int GetActiveFxId()
    {
        return m_sActiveFxId;
    }

    public List<GameObject> GetFxPrefabs()
    {
        return m_pFxPrefabs;
    }

    // for <Animation> Template
    public OlAnimationDigital GetCameraAnimDigital()
    {
        return m_pAnimatedCamera.GetCameraAnimDigital();
    }

    // For Low-Spec - BG Screenshot 
    public Texture2D GetActiveLowResTex()
    {
        if( m_pLowTex.Count > 0 )
        {
            int nIndex = GetActiveFxId();
            // Example: with three textures, an active id of -1 gives index 0 and an id of 5 gives
            // index 2.
            nIndex = Mathf.Clamp( nIndex, 0, m_pLowTex.Count - 1 );
            return m_pLowTex[nIndex];
        }
        return null;
    }

    // For MaskFilter
    public Texture2D GetFilterTex()
    {
        return m_pFilterTex;
    }
}
