/*
 * Empty abstract base that lets HpAPICacheData hold every response cache in one dictionary.
 */
using UnityEngine;

public abstract class HpAPICacheTableBase
{
	protected HpAPICacheTableBase()
	{
	}
}
