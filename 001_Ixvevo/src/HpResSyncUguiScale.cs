/*
 * Enlarges this object's localScale once at Start according to how much taller than 1334×750 the
 * screen is.
 */
using UnityEngine;
using System.Diagnostics;

public class HpResSyncUguiScale : MonoBehaviour {
	[SerializeField] float customMaxScale = 1.33f;	// 端末ごとのscaleを考慮した制限サイズ

	void Start() {
		if ( !enabled ) {
			return;
		}

		float yMax = HpResSyncUgui.CalcMaxResRate( HpResSyncUgui.eSYNC_TYPE.MOVE_Y );
		float yRate = HpResSyncUgui.CalcResRate( HpResSyncUgui.eSYNC_TYPE.MOVE_Y );
		// Linear remap: a rate of 1 stays 1 and the largest rate becomes customMaxScale. For
		// example, a rate of 1.1667 with a maximum of 1.3333 and customMaxScale 1.33 gives 1.165.
		yRate = ( yRate - 1.0f ) * ( customMaxScale - 1.0f ) / ( yMax - 1.0f ) + 1.0f;
		transform.localScale *= yRate;
	}

	[Conditional( "DEBUG" )]
	void ErrorCheck() {
		string tmpLogHeader = "[HpResSyncUguiScale]";

	}
}
