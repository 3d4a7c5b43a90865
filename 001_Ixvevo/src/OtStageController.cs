/*
 * Shows the stage texture on this object's renderer and sets the object's x scale to match the
 * texture's aspect.
 */
using UnityEngine;

public class OtStageController : MonoBehaviour {
	private Renderer m_pRenderer = null;

	private void _InitRenderer()
	{
		m_pRenderer = transform.GetComponent<Renderer>();
		if(m_pRenderer)
		{
			// Renderer.material returns this renderer's own instance; storing it as the shared
			// material means later sharedMaterial changes affect only this renderer.
			m_pRenderer.sharedMaterial = m_pRenderer.material;
			m_pRenderer.sharedMaterial.SetColor("_CustomColor", Color.white);
		}
	}

	public void Init( Texture2D pStageTex )
	{
		_InitRenderer();
		if(m_pRenderer)
		{
			m_pRenderer.sharedMaterial.mainTexture = pStageTex;
		}

		AutoRescaleByTexAspect( pStageTex );
	}


	public void AutoRescaleByTexAspect( Texture2D pStageTex ) {
		if( pStageTex != null ) {
			// Example: a 2048x1024 texture gives an aspect of 2, so with scale.y at 5 the x scale
			// becomes 10; a null texture leaves the scale unchanged.
			float fNewAspect = (float)(pStageTex.width) / (float)(pStageTex.height);
			Vector3 scale = transform.localScale;
			scale.x = (fNewAspect * scale.y);
			transform.localScale = scale;
		}
	}
}
