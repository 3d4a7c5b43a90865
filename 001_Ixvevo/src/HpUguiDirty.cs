/*
 * Marks the vertices of the Graphic on this object dirty in every LateUpdate, forcing uGUI to
 * rebuild its mesh each frame; without a Graphic it does nothing.
 */
using Ixvevo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 強制的にDirtyをつけるやつ
/// </summary>
public class HpUguiDirty : MonoBehaviour 
{	
	private Graphic cache_Graphic = null;

	public void Start () 
	{
		cache_Graphic = GetComponent<Graphic>();
	}
	
	public void LateUpdate () 
	{
		if(null != cache_Graphic)
		{
			cache_Graphic.SetVerticesDirty();
		}
	}
}
