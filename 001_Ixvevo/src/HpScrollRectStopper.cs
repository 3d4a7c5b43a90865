/*
 * Holds a scroll view at fixedPosition until a dialog reports that its pop-up has ended, then sets
 * the ScrollRect's enabled state to scrollRectEnabled. The end flag and the watched dialog are
 * static, so all stoppers share one dialog's state. A stopper that starts after the flag is set
 * skips the pinning.
 */
using UnityEngine;

public class HpScrollRectStopper : MonoBehaviour {
	static bool s_PopUpEnd = false;
	static HpDialog s_TargetDialog = null;

	public HpDialog dialog = null;
	public UnityEngine.UI.ScrollRect scrollRect = null;
	public Vector2 fixedPosition = Vector2.zero;
	public bool scrollRectEnabled = true;
	bool mbrIsDone = false;
	System.Action mbrOnPopUpEnd = null;

	void Start () {
		RegistPopUpEndEvent( dialog );
		if ( !s_PopUpEnd ) {
			FixPosition( Vector2.zero );
			// Pinning again on each value change cancels any scroll until Update sees the flag.
			scrollRect.onValueChanged.AddListener( FixPosition );
		} else {
			scrollRect.enabled = scrollRectEnabled;
			mbrIsDone = true;
		}

	}

	void Update() {
		if ( mbrIsDone ) {
			return;
		}
		if ( s_PopUpEnd ) {
			FixPosition( Vector2.zero );
			scrollRect.onValueChanged.RemoveListener( FixPosition );
			scrollRect.enabled = scrollRectEnabled;
			mbrIsDone = true;
		}
	}

	public void SetOnPopUpEnd( System.Action pOnPopUpEnd ) {
		mbrOnPopUpEnd = pOnPopUpEnd;
	}

	void FixPosition( Vector2 noUse ) {
		scrollRect.normalizedPosition = fixedPosition;
	}

	void RegistPopUpEndEvent( HpDialog dialog ) {
		// s_TargetDialog records the registered dialog, so a stopper for the same dialog neither
		// registers again nor sets the flag back to false.
		if ( s_TargetDialog != dialog ) {
			s_TargetDialog = dialog;
			s_PopUpEnd = false;
			// The lambda captures this instance. So only the mbrOnPopUpEnd of the stopper that
			// registered runs, not those set on later stoppers for the same dialog.
			dialog.SetOnPopUpEnd( () => {
				s_PopUpEnd = true;
				if ( mbrOnPopUpEnd != null ) {
					mbrOnPopUpEnd();
				}
			} );
		}
	}
}
