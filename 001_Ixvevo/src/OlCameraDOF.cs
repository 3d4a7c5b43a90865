/*
 * Wraps an OmniDepthOfField component on a camera: Init attaches it with fixed starting values,
 * and SetEnable and SetParam then adjust it. Both do nothing before Init.
 */
using UnityEngine;

public class OlCameraDOF
{
    // ========================================================
    private OmniDepthOfField m_pDOF_fast;


	// Use this for initialization
	public OlCameraDOF()
    {
	}

    public void Init( Camera pCam, Transform pTransformForDofFocus )
    {
        m_pDOF_fast = OlDef.GameObjectAddComponent<OmniDepthOfField>( pCam.gameObject );
        m_pDOF_fast.blurDownsample = 1;
        m_pDOF_fast.focalDistance = 2f;
        m_pDOF_fast.hardness = 4f;
        m_pDOF_fast.maxBlurRadius = 1f;


    }
    public void SetEnable(bool bON)
    {
        if( m_pDOF_fast != null )
        {
            m_pDOF_fast.enabled = bON;
        }
    }

    public void SetParam( float fFocalSize, float fBlurSpread )
    {
        if( m_pDOF_fast != null )
        {
            // Focal size is written to focalDistance and blur spread to maxBlurRadius.
            m_pDOF_fast.focalDistance = fFocalSize;
            m_pDOF_fast.maxBlurRadius = fBlurSpread;
        }
    }
}
