/*
 * Attaches extra objects to a character's bones. Each OlOptParam_CharaAttach names an object, a
 * bone, and a local offset, Euler rotation and scale. Process_CharaAttachment finds the bone under
 * the character's animation object, parents the object to it, applies those local values, and adds
 * the object's renderers to the character's renderer list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]	// Inspectorから触れるようにしたい場合は必須
public class OlOptParam_CharaAttach
{
	public	GameObject			pObj2attach;	// アタッチするオブジェクト
	public	string				pBoneName		= "j_head";		// ボーン名
	public	Vector3				vOffsetPos		= Vector3.zero;
	public	Vector3				vRotation		= Vector3.zero;	// Euler
	public	Vector3				vScale			= Vector3.one;
}

[Serializable]	// Inspectorから触れるようにしたい場合は必須
public class OlOptionalParam
{
	public	List<OlOptParam_CharaAttach>	pCharaAttachments	= new List<OlOptParam_CharaAttach>();	// キャラにアタッチ
}

/// <summary>
/// キャラにオブジェを持たせたり出来る機能の実装
/// </summary>
public class OlOptional {

	/// <summary>
	/// モデルのボーンに、オブジェクトを追加
	/// </summary>
	/// <param name="pCharaModel">キャラ</param>
	/// <param name="pParam">指定用</param>
	public static void Process_CharaAttachment(OlModelController pCharaModel, OlOptParam_CharaAttach pParam)
	{
		if (pCharaModel != null)
		{
			// A null model, animation, object or bone makes the call do nothing.
			OlAnimationLive anim = pCharaModel.GetOlAnimation();
			if (anim != null)
			{
				GameObject bone = OlDef.GameObjectFind(anim.gameObject, pParam.pBoneName);
				if (pParam.pObj2attach != null && bone != null)
				{
					// Passing false keeps the local values, which are then overwritten with the
					// parameter's offset, rotation and scale.
					pParam.pObj2attach.transform.SetParent(bone.transform, false);
					pParam.pObj2attach.transform.localPosition	= pParam.vOffsetPos;
					pParam.pObj2attach.transform.localEulerAngles	= pParam.vRotation;
					pParam.pObj2attach.transform.localScale		= pParam.vScale;

					// ボーンに付けたものからもRendererを収集するように改善
					List<Renderer> rends = OlDef.ListUpRendererInsideGameObject(pParam.pObj2attach);
					for (int ii=0; ii < rends.Count; ii++)
					{
						for (int j=0; j < rends[ii].sharedMaterials.Length; j++)
						{
							// Reading materials makes Unity create per-renderer material instances
							// for these renderers.
							rends[ii].sharedMaterials[j] = rends[ii].materials[j];
						}
					}
					List<Renderer> charaRends = pCharaModel.GetRenderers();
					// Appends the attached object's renderers to the list that GetRenderers
					// returns.
					charaRends.AddRange(rends);
				}
			}
			else {
			}
		}
	}
}
