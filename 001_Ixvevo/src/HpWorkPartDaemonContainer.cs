/*
 * Keeps a static reference to the live instance. Awake sets it and OnDestroy clears it, so
 * GetInstance returns null outside that span.
 */
using UnityEngine;

public class HpWorkPartDaemonContainer : MonoBehaviour {
	// 唯一のインスタンス
	//===========================================================================
	private static HpWorkPartDaemonContainer I = null;

	public static HpWorkPartDaemonContainer GetInstance() {
		return ( I );
	}

	private void Awake() {
		I = this;
	}

	private void OnDestroy() {
		I = null;
	}
}
