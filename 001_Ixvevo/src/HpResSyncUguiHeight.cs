/*
 * Scales the RectTransform's sizeDelta height once at Start by the MOVE_Y rate, leaving the width
 * unchanged; for example, a height of 200 on a 4:3 screen becomes about 266.7.
 */
using UnityEngine;

public class HpResSyncUguiHeight : MonoBehaviour {
	void Start() {
		if ( !enabled ) {
			return;
		}
		RectTransform tmpRectTransform = GetComponent<RectTransform>();
		if ( tmpRectTransform != null ) {
			float tmpWidth = tmpRectTransform.sizeDelta.x;
			float tmpHeight = tmpRectTransform.sizeDelta.y;
			float tmpAdjustedHeight = 
				tmpHeight * HpResSyncUgui.CalcResRate( HpResSyncUgui.eSYNC_TYPE.MOVE_Y );
			tmpRectTransform.sizeDelta = new Vector2( tmpWidth, tmpAdjustedHeight );
		}
	}
}
