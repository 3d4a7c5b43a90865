/*
 * Moves a UI object at Start so that its layout follows the screen's shape relative to a 1334×750
 * base, with a limit at 1334×1000. CalcResRate gives the factor by which the screen's ratio
 * departs from the base along one axis. CoreSync multiplies the local position on that axis by
 * this factor. CoreSyncWithAlignment instead shifts the object to an edge of its RectTransform,
 * scales its viewport offset from the centre, and shifts it back. Screens wider than the base are
 * treated as exactly the base size, and other components reuse the static rate methods.
 */
using UnityEngine;

public class HpResSyncUgui : MonoBehaviour {
	public enum eSYNC_TYPE {
		NONE,
		MOVE_X,
		MOVE_Y
	}

	public enum eALIGN_TYPE_X {
		CENTER,
		RIGHT,
		LEFT
	}

	public enum eALIGN_TYPE_Y {
		CENTER,
		TOP,
		BOTTOM
	}

	/// <summary>
	/// Base layout size; the rates below are measured against its ratio.
	/// </summary>
	public static readonly Vector2 c_SCREEN_RESOLUTION_DEFAULT = new Vector2( 1334.0f, 750.0f );
	/// <summary>
	/// Limit of the tallest shape that is followed; taller screens are treated as this shape.
	/// </summary>
	public static readonly Vector2 c_SCREEN_RESOLUTION_MAX = new Vector2( 1334.0f, 1000.0f );

	/// <summary>
	/// autoSync sets syncType to MOVE_Y and uses centred CoreSync, so the serialized syncType and
	/// alignment settings are not used.
	/// </summary>
	[Header( "Automatic " )]
	[Tooltip( "auto decide Sync Type based on UIManager's canvas" )]
	[SerializeField] bool autoSync = true;


	[Tooltip( "align type x is valid if move type is x" )]
	[SerializeField] eALIGN_TYPE_X alignTypeX;
	[Tooltip( "align type y is valid if move type is y" )]
	[SerializeField] eALIGN_TYPE_Y alignTypeY;
	[Header( "Manual" )]
	[SerializeField] eSYNC_TYPE syncType = eSYNC_TYPE.MOVE_Y;

	/// <summary>
	/// MOVE_Y example: a 1334×1000 screen gives 0.7496 / 0.5622 ≈ 1.333. A taller phone is clamped
	/// to the same 1.333, and a wider screen reads as the base and gives 1. For MOVE_X the
	/// width-to-height ratio is at most the base ratio and is raised to at least 1.334, so the
	/// result lies between 0.75 and 1.
	/// </summary>
	public static float CalcResRate( eSYNC_TYPE eSyncType ) {
		if ( eSyncType == eSYNC_TYPE.MOVE_X ) {
			float tmpRate = ( float )GetScreenWidth() / ( float )GetScreenHeight();
			float tmpResolution = c_SCREEN_RESOLUTION_DEFAULT.x / c_SCREEN_RESOLUTION_DEFAULT.y;
			float tmpMaxResolution = c_SCREEN_RESOLUTION_MAX.x / c_SCREEN_RESOLUTION_MAX.y;
			if ( tmpRate < tmpMaxResolution ) {
				tmpRate = tmpMaxResolution;
			}
			return tmpRate / tmpResolution;
		}
		if ( eSyncType == eSYNC_TYPE.MOVE_Y ) {
			float tmpRate = ( float )GetScreenHeight() / ( float )GetScreenWidth();
			float tmpResolution = c_SCREEN_RESOLUTION_DEFAULT.y / c_SCREEN_RESOLUTION_DEFAULT.x;
			float tmpMaxResolution = c_SCREEN_RESOLUTION_MAX.y / c_SCREEN_RESOLUTION_MAX.x;
			if ( tmpRate > tmpMaxResolution ) {
				tmpRate = tmpMaxResolution;
			}
			return tmpRate / tmpResolution;
		}
		return 1.0f;
	}

	/// <summary>
	/// The fixed end of the CalcResRate range: about 1.333 for MOVE_Y and 0.75 for MOVE_X.
	/// </summary>
	public static float CalcMaxResRate( eSYNC_TYPE eSyncType ) {
		if ( eSyncType == eSYNC_TYPE.MOVE_X ) {
			float tmpResolution = c_SCREEN_RESOLUTION_DEFAULT.x / c_SCREEN_RESOLUTION_DEFAULT.y;
			float tmpMaxResolution = c_SCREEN_RESOLUTION_MAX.x / c_SCREEN_RESOLUTION_MAX.y;
			return tmpMaxResolution / tmpResolution;
		}
		if ( eSyncType == eSYNC_TYPE.MOVE_Y ) {
			float tmpResolution = c_SCREEN_RESOLUTION_DEFAULT.y / c_SCREEN_RESOLUTION_DEFAULT.x;
			float tmpMaxResolution = c_SCREEN_RESOLUTION_MAX.y / c_SCREEN_RESOLUTION_MAX.x;

			return tmpMaxResolution / tmpResolution;
		}
		return 1.0f;
	}

	void Start() {
		if ( !enabled ) {
			return;
		}
		if ( autoSync ) {
			SyncAuto();
		} else {
			SyncManual();
		}
	}

	void SyncAuto() {
		// Overwrites the serialized value before the move.
		syncType = eSYNC_TYPE.MOVE_Y;
		CoreSync();
	}
	void SyncManual() {
		if ( syncType == eSYNC_TYPE.MOVE_X ) {
			if ( alignTypeX == eALIGN_TYPE_X.CENTER ) {
				CoreSync();
			} else {
				CoreSyncWithAlignment();
			}
		} else if ( syncType == eSYNC_TYPE.MOVE_Y ) {
			if ( alignTypeY == eALIGN_TYPE_Y.CENTER ) {
				CoreSync();
			} else {
				CoreSyncWithAlignment();
			}
		}

	}

	/// <summary>
	/// The position is multiplied once, at Start. For example, y 100 at rate 1.333 becomes 133.3;
	/// running this again would compound the factor.
	/// </summary>
	void CoreSync() {
		if ( syncType == eSYNC_TYPE.MOVE_X ) {
			float tmpRate = CalcResRate( syncType );

			Vector3 tmpLocalPos = transform.localPosition;
			tmpLocalPos.x *= tmpRate;
			transform.localPosition = tmpLocalPos;
		} else if ( syncType == eSYNC_TYPE.MOVE_Y ) {
			float tmpRate = CalcResRate( syncType );

			Vector3 tmpLocalPos = transform.localPosition;
			tmpLocalPos.y *= tmpRate;
			transform.localPosition = tmpLocalPos;
		}
	}

	/// <summary>
	/// A half width or half height of the rect moves the reference point from the object's position
	/// toward the chosen edge. That edge point is then scaled in viewport space, and the same
	/// offset is removed afterwards.
	/// </summary>
	void CoreSyncWithAlignment() {
		float tmpXOffset = 0.0f;
		float tmpYOffset = 0.0f;

		Vector2 tmpScreenSize = new Vector2( GetScreenWidth(), GetScreenHeight() );
		Vector2 tmpBasicSize = c_SCREEN_RESOLUTION_DEFAULT;

		// オフセットの算出開始
		RectTransform tmpRect = gameObject.GetComponent<RectTransform>();
		if ( tmpRect != null ) {
			if ( syncType == eSYNC_TYPE.MOVE_X ) {
				if ( alignTypeX == eALIGN_TYPE_X.LEFT ) {
					tmpXOffset = -1.0f * tmpRect.rect.width / 2.0f;
				} else if ( alignTypeX == eALIGN_TYPE_X.RIGHT ) {
					tmpXOffset = tmpRect.rect.width / 2.0f;
				}
			}
			if ( syncType == eSYNC_TYPE.MOVE_Y ) {
				if ( alignTypeY == eALIGN_TYPE_Y.TOP ) {
					tmpYOffset = tmpRect.rect.height / 2.0f;
				} else if ( alignTypeY == eALIGN_TYPE_Y.BOTTOM ) {
					tmpYOffset = -1.0f * tmpRect.rect.height / 2.0f;
				}
			}
		}
		transform.localPosition += new Vector3( tmpXOffset, tmpYOffset, 0.0f );

		// スクリーンの算出開始
		Vector3 tmpWP = Camera.main.WorldToViewportPoint( transform.position );

		// Viewport coordinates run from 0 to 1 with the centre at 0.5. The offset from the centre
		// is scaled and then re-centred. For example, with MOVE_Y at ratio 1.333, y 0.8 becomes
		// 0.3 × 1.333 + 0.5 = 0.9.
		if ( syncType == eSYNC_TYPE.MOVE_X ) {
			// 算出対象スクリーン情報を算出開始
			float tmpBasicRatio = tmpBasicSize.x / tmpBasicSize.y;
			float tmpRatio = tmpScreenSize.x / tmpScreenSize.y;

			// 算出対象スクリーン情報を算出開始
			float tmpMaxRatio = c_SCREEN_RESOLUTION_MAX.x / c_SCREEN_RESOLUTION_MAX.y;
			if ( tmpRatio > tmpMaxRatio ) {
				tmpRatio = tmpMaxRatio;
			}

			tmpWP.x -= 0.5f;
			if ( tmpScreenSize.y == 0.0f ) {
				return;
			}
			float tmpResolutionRatio = tmpRatio / tmpBasicRatio;
			float tmpToSubtractResolutionRatio = tmpWP.x * tmpResolutionRatio;
			tmpWP.x = tmpToSubtractResolutionRatio;
			tmpWP.x += 0.5f;
		} else if ( syncType == eSYNC_TYPE.MOVE_Y ) {
			// 算出対象スクリーン情報を算出開始
			float tmpBasicRatio = tmpBasicSize.y / tmpBasicSize.x;
			float tmpRatio = tmpScreenSize.y / tmpScreenSize.x;

			// 算出対象スクリーン情報を算出開始
			float tmpMaxRatio = c_SCREEN_RESOLUTION_MAX.y / c_SCREEN_RESOLUTION_MAX.x;
			if( tmpRatio > tmpMaxRatio ) {
				tmpRatio = tmpMaxRatio;
			}

			tmpWP.y -= 0.5f;
			if ( tmpScreenSize.x == 0.0f ) {
				return;
			}
			float tmpResolutionRatio = tmpRatio / tmpBasicRatio;
			float tmpToSubtractResolutionRatio = tmpWP.y * tmpResolutionRatio;
			tmpWP.y = tmpToSubtractResolutionRatio;
			tmpWP.y += 0.5f;
		}

		// The world position is rebuilt from the adjusted viewport point, and its z keeps the
		// distance from the camera.
		transform.position = Camera.main.ViewportToWorldPoint( tmpWP );

		// オフセットの適用を解除開始
		transform.localPosition -= new Vector3( tmpXOffset, tmpYOffset, 0.0f );
	}

	/// <summary>
	/// Wider screens report the base height, so every calculation treats them as 1334×750.
	/// </summary>
	static int GetScreenHeight() {
		if ( IsWiderThanDefaultScreen() ) {
			return ( int )c_SCREEN_RESOLUTION_DEFAULT.y;
		} else {
			return Screen.height;
		}
	}

	static int GetScreenWidth() {
		if ( IsWiderThanDefaultScreen() ) {
			return ( int )c_SCREEN_RESOLUTION_DEFAULT.x;
		} else {
			return Screen.width;
		}
	}

	/// <summary>
	/// True only for a strictly wider ratio. For example, 2436×1125 gives 2.165, which is greater
	/// than 1.7787.
	/// </summary>
	static bool IsWiderThanDefaultScreen() {
		float tmpRatio = c_SCREEN_RESOLUTION_DEFAULT.x / c_SCREEN_RESOLUTION_DEFAULT.y;
		float tmpNowScreenRatio = ( float )Screen.width / ( float )Screen.height;

		return tmpNowScreenRatio > tmpRatio;
	}
}
