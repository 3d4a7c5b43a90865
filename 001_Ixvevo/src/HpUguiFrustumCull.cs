/*
 * Keeps the CanvasRenderer's cull flag equal to enableFrustumCulling, applying it in Start and
 * again every frame so runtime changes to the field take effect.
 */
using Ixvevo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UIにCullをかけるやつ
/// </summary>
public class HpUguiFrustumCull : MonoBehaviour 
{
	public bool enableFrustumCulling = true;
	
	public void Start () 
	{
		ProcessFrustumCulling();
	}

	public void Update()
	{
		ProcessFrustumCulling();
	}

	private void ProcessFrustumCulling()
	{
		CanvasRenderer pCanvasRenderer = transform.GetComponent<CanvasRenderer>();
		// Writes only when the value differs, and objects without a CanvasRenderer are skipped.
		if(null != pCanvasRenderer && pCanvasRenderer.cull != enableFrustumCulling)
		{
			pCanvasRenderer.cull = enableFrustumCulling;
		}
	}
}
