/*
 * Keeps a serializable list of distinct integer ids and loads or saves it under a caller-given
 * key, using the local data service taken from the service locator at construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class HpIdListDataStore
{
	[SerializeField]
	public List<int> ids;

	private HpLocalDataService mbrLocalDataService;


	public HpIdListDataStore()
	{
		ids = new List<int>();
		mbrLocalDataService = HpServiceLocator.GetOrCreateInstance().pLocalDataService;
	}

	public void LoadLocalData( string pKeyName)
	{
		ids = mbrLocalDataService.LoadUserClass<HpIdListDataStore>(pKeyName).ids;
	}

	public void SaveLocalData(string pKeyName)
	{
		mbrLocalDataService.SaveUserClass(this, pKeyName);
	}

	public bool Contains( int sId )
	{
		return ids.Contains(sId);
	}

	public void AddId(int sId)
	{
		// Adding an id that is already present does nothing.
		if (!ids.Contains(sId))
			ids.Add(sId);
	}
}
