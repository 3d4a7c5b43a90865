/*
 * Serializable pair holding a banner's image URL and its link target, each empty by default.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class HpBannerData
{
	public string imageUrl = String.Empty;
	public string linkTo   = String.Empty;

	public HpBannerData(string imageUrl, string linkTo)
	{
		this.imageUrl = imageUrl;
		this.linkTo   = linkTo;
	}
}
