/*
 * Forwards Unity's RectTransform size-change notification to one stored callback. Setting a new
 * action replaces the old one, and null turns forwarding off.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class HpOnRectTransformDimensionsChangeObserver : UIBehaviour
{
	private Action	mbrOnChanged;

	public void SetAction(Action onChanged)
	{
		this.mbrOnChanged	= onChanged;
	}

	protected override void OnRectTransformDimensionsChange()
	{
		if(this.mbrOnChanged != null){
			this.mbrOnChanged();
		}

		base.OnRectTransformDimensionsChange();
	}

}
