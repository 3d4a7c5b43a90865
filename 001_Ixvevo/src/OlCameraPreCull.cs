/*
 * A component added to a camera on demand, whose OnPreCull fans out to registered callbacks and
 * passes them that camera. Registration is static and keyed by camera: the first registration adds
 * the component, and later ones append to its list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OlCameraPreCull : MonoBehaviour 
{
    // Camera
    private Camera m_pSelfCamera;

    // Function List
    private List<Action<Camera>> m_pDelegateList = new List<Action<Camera>>();

    public void Awake()
    {
        m_pSelfCamera = transform.GetComponent<Camera>();
    }
	public void OnDestroy()
    {
        m_pDelegateList.Clear();
    }

	public void OnPreCull () 
    {
        if( m_pSelfCamera == null )
        {
            return;
        }

        // Callbacks run in registration order, and null entries are skipped.
        for( int i = 0; i < m_pDelegateList.Count; i++ )
        {
            if (m_pDelegateList[i] != null)
            {
                m_pDelegateList[i](m_pSelfCamera);
            }
        }
    }

    // ----------------------------------------
    /// <summary>
    /// PreCull Delegate 등록
    /// </summary>
    /// <param name="pCamTarget">PreCull이 필요한 대상 카메라</param>
    /// <param name="cbOnPreCull">PreCull시 호출될 개체의 함수 delegate</param>
    public static void RegisterCamPreCullFunc( Camera pCamTarget, Action<Camera> cbOnPreCull )
    {
        OlCameraPreCull pHook =  pCamTarget.GetComponent<OlCameraPreCull>();
        if( pHook == null )
        {
            pHook = pCamTarget.gameObject.AddComponent<OlCameraPreCull>();
        }
        // Duplicates are not checked, so registering the same callback twice makes it run twice
        // per cull.
        pHook.m_pDelegateList.Add( cbOnPreCull );
    }

    public static void UnRegisterCamePreCullFunc( Camera pCamTarget, Action<Camera> cbOnPreCull )
    {
        OlCameraPreCull pHook = pCamTarget.GetComponent<OlCameraPreCull>();
        if( pHook != null )
        {
            if( pHook.m_pDelegateList.Contains( cbOnPreCull) == true )
            {
                // List.Remove drops only the first matching entry; delegate equality compares
                // target object and method.
                pHook.m_pDelegateList.Remove( cbOnPreCull );
            }
        }
    }
}
