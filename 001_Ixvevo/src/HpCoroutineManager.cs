/*
 * Exposes a scene object's coroutine start and stop through the static I, which Awake overwrites
 * and OnDestroy clears without checking the instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HpCoroutineManager : MonoBehaviour
{
	public static HpCoroutineManager I = null;

	public void Awake()
	{
		I = this;
	}

	public void OnDestroy()
	{
		I = null;
	}

	public new Coroutine StartCoroutine( IEnumerator pCoroutineFunc ) {
		return base.StartCoroutine( pCoroutineFunc );
	}

	public new void StopCoroutine( Coroutine pCoroutineClass ) {
		base.StopCoroutine( pCoroutineClass );
	}
}
