/*
 * Stores asset path and Unity object pairs inside a ScriptableObject so they can be serialized
 * together. GenerateDependencyHolder creates the instance through ScriptableObject.CreateInstance
 * and copies the given list into the serialized array. The getters hand back the stored fields as
 * they are.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class HpCharagekiDependencyAssetInfo
{
	[SerializeField]
	private	string			mbrAssetPath;
	[SerializeField]
	private	UnityEngine.Object	mbrAssetObject;

	public					HpCharagekiDependencyAssetInfo()
	{
	}

	public					HpCharagekiDependencyAssetInfo(string assetPath,UnityEngine.Object assetObject)
	{
		mbrAssetPath		= assetPath;
		mbrAssetObject		= assetObject;
	}

	public	string			GetAssetPath()
	{
		return mbrAssetPath;
	}

	public 	UnityEngine.Object	GetAssetObject()
	{
		return mbrAssetObject;
	}
}

[Serializable]
public class HpCharagekiDependencyHolder : ScriptableObject
{
	[SerializeField]
	private HpCharagekiDependencyAssetInfo[]	mbrCharagekiAssetsInfo;


	public					HpCharagekiDependencyHolder()
	{
	}

	public	HpCharagekiDependencyAssetInfo[]	GetDependencyAssetInfo()
	{
		return mbrCharagekiAssetsInfo;
	}

	public	static	HpCharagekiDependencyHolder	GenerateDependencyHolder(List<HpCharagekiDependencyAssetInfo> assets)
	{
		HpCharagekiDependencyHolder holder	= ScriptableObject.CreateInstance<HpCharagekiDependencyHolder>();
		// ToArray copies the list, so later changes to the caller's list do not reach the holder;
		// a null list throws here.
		holder.mbrCharagekiAssetsInfo		= assets.ToArray();
		return holder;
	}
}
