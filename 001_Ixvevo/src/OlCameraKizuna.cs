/*
 * Holds a cached camera pose and applies it to one camera just before that camera culls. The pose
 * is a position plus either a look-at target or Euler rotation, together with a field of view.
 * Setters only write the cache, and MainUpdate only arms a flag. The pre-cull callback registered
 * by either Init method applies the cache once and then clears the flag. An Init method must run
 * before MainUpdate has any effect, because until then there is no camera and no callback.
 */
using UnityEngine;

public class OlCameraKizuna  
{
    private Camera m_pTheCamera;
    private OlCameraCommon.eUPDATETYPE m_eUpdateType;

    /// <summary>
    /// Set by MainUpdate and consumed by the camera's next pre-cull, so several MainUpdate calls
    /// before one cull produce a single apply.
    /// </summary>
    private bool m_bCallActualMainUpdate = false;

    private bool m_bEnable = true;

    // Camera Properties
    private Vector3 m_vCacheCamPos = new Vector3();
    private Vector3 m_vCacheCamTarget = new Vector3();
    private Vector3 m_vCacheCamRot = new Vector3();
    private float m_fCacheCamFOV = 60f;


    public OlCameraKizuna()
    {
    }

    // --------------------------------------------
    private void _UpdateCamera( Camera pCam, Vector3 vCamPos, Vector3 vCamTarget )
    {
        pCam.transform.position = vCamPos;
        pCam.transform.LookAt( vCamTarget );
    }

    private void _UpdateCamera( Camera pCam, Vector3 objCamPos, Quaternion qCamRot ) 
    {
        pCam.transform.position = objCamPos;
        pCam.transform.rotation = qCamRot;
    }

    private void _InitCameraOnPreCull()
    {
        if( m_pTheCamera != null )
        {
            // Seeds the cache from the camera's current FOV, so the first apply keeps it instead
            // of the 60 default.
            SetCameraFieldOfView( m_pTheCamera.fieldOfView );                               // 초기 FOV 읽어서 넣어줌
        }

        OlCameraPreCull.RegisterCamPreCullFunc( m_pTheCamera, _cbOnCameraPreCull );          // 처리함수 - _cbOnCameraPreCull 은 백그라운드 렌더링에서는 호출되지 않음.
    }

    private void _cbOnCameraPreCull( Camera pCam )
    {
        // The same hook may serve other listeners on this camera, so the camera is checked before
        // applying.
        if( m_pTheCamera != null && pCam == m_pTheCamera )
        {
            ActualMainUpdate();
        }
    }

    public void MainUpdate()
    {
        m_bCallActualMainUpdate = true;
    }

    private void ActualMainUpdate()
    {
        if( m_bCallActualMainUpdate == true )
        {
            if( m_pTheCamera == null )
            {
                return;
            }

            // When updates are disabled the flag is still cleared below, so the armed update is
            // dropped rather than deferred.
            if( m_bEnable == true )
            {
                if( m_eUpdateType == OlCameraCommon.eUPDATETYPE.POS_TARGET )
                {
                    _UpdateCamera( m_pTheCamera, m_vCacheCamPos, m_vCacheCamTarget );
                }
                else
                {
                    // Euler angles are in degrees and are converted on each apply.
                    Quaternion qRot = Quaternion.Euler( m_vCacheCamRot );
                    _UpdateCamera( m_pTheCamera, m_vCacheCamPos, qRot );
                }
                m_pTheCamera.fieldOfView = m_fCacheCamFOV;
            }
        }

        m_bCallActualMainUpdate = false;
    }

    // --------------------------------------------
    /// <summary>
    /// 카메라 Setting (Target)
    /// </summary>
    /// <param name="pCam"></param>
    /// <param name="vCamPos"></param>
    /// <param name="vCamTarget"></param>
    public void Init_TypePosTarget( Camera pCam, Vector3 vCamPos, Vector3 vCamTarget )
    {
        m_pTheCamera = pCam;
        m_eUpdateType = OlCameraCommon.eUPDATETYPE.POS_TARGET;
        m_bEnable = true;

        SetCameraPosition( vCamPos );
        SetCameraTarget( vCamTarget );

        // Registration follows the pose caching so the first pre-cull already has values; each
        // Init call registers the callback again.
        _InitCameraOnPreCull();
    }

    /// <summary>
    /// 카메라 Setting (Rotation)
    /// </summary>
    /// <param name="pCam"></param>
    /// <param name="vCamPos"></param>
    /// <param name="vCamRot"></param>
    public void Init_TypePos( Camera pCam, Vector3 vCamPos, Vector3 vCamRot )
    {
        m_pTheCamera = pCam;
        m_eUpdateType = OlCameraCommon.eUPDATETYPE.POS_ROTATION;
        m_bEnable = true;

        SetCameraPosition( vCamPos );
        SetCameraRotation( vCamRot );

        _InitCameraOnPreCull();
    }

    public OlCameraCommon.eUPDATETYPE GetUpdateType()
    {
        return m_eUpdateType;
    }

    public Camera GetCamera()
    {
        return m_pTheCamera;
    }

    public void EnableCamUpdate( bool bON )
    {
        m_bEnable = bON;
    }

    public void SetCameraFieldOfView( float fPers )
    {
        m_fCacheCamFOV = fPers;
    }

    public void SetCameraPosition( Vector3 vCamPos )
    {
        m_vCacheCamPos = vCamPos;
    }

    public void SetCameraTarget( Vector3 vCamTarget )
    {
        m_vCacheCamTarget = vCamTarget;
    }

    // --------------------------------------------
    public void SetCameraRotation( Vector3 vEuler )
    {
        m_vCacheCamRot = vEuler;    
    }
}
