/*
 * Forwards every local-data call unchanged to the static HpLocalDataManager, so all state lives
 * there. One group of calls stores whole objects under a namespace. The other reads and writes
 * single keys within a namespace and brackets them with load, save and unload calls.
 */
using System;

public class HpLocalDataServiceWithManager : HpLocalDataService
{
    public void SaveUserClass(object pInClass, string pNamespace)
    {
        HpLocalDataManager.SaveUserClass(pInClass, pNamespace);
    }

    /// <summary>
    /// T needs a parameterless constructor, matching the constraint the manager's LoadUserClass
    /// places on it.
    /// </summary>
    public T LoadUserClass<T>(string pNamespace) where T : new()
    {
        return HpLocalDataManager.LoadUserClass<T>(pNamespace);
    }

    public void DeleteUserClass(string pNamespace)
    {
        HpLocalDataManager.DeleteUserClass(pNamespace);
    }

    public bool ExistsUserClassData(string pNamespace)
    {
        return HpLocalDataManager.ExistsUserClassData(pNamespace);
    }
	
    public void Delete(string pKey, string pNamespace = "")
    {
        HpLocalDataManager.Delete(pKey, pNamespace);
    }

    public void DeleteAll(string pNamespace = "")
    {
        HpLocalDataManager.DeleteAll(pNamespace);
    }

    /// <summary>
    /// T must implement IComparable&lt;T&gt;. If the caller leaves out defaultValue, default(T) is
    /// passed instead, for example 0 for int or null for string.
    /// </summary>
    public T Get<T>(string pKey, T defaultValue = default(T), string pNamespace = "") where T : IComparable<T>
    {
        return HpLocalDataManager.Get<T>(pKey, defaultValue, pNamespace);
    }

    public bool HasKey(string pKey, string pNamespace = "")
    {
        return HpLocalDataManager.HasKey(pKey, pNamespace);
    }

    /// <summary>
    /// bBruteForce is forwarded unchanged; its effect is decided entirely by
    /// HpLocalDataManager.Load.
    /// </summary>
    public void Load(bool bBruteForce, string pNamespace = "")
    {
        HpLocalDataManager.Load(bBruteForce, pNamespace);
    }

    public void Save(string pNamespace = "")
    {
        HpLocalDataManager.Save(pNamespace);
    }

    public void SaveAll()
    {
        HpLocalDataManager.SaveAll();
    }

    public void Set<T>(string pKey, T pValue, string pNamespace = "")
    {
        HpLocalDataManager.Set<T>(pKey, pValue, pNamespace);
    }

    public void Unload(string pNamespace = "")
    {
        HpLocalDataManager.Unload(pNamespace);
    }

    public void UnloadAll()
    {
        HpLocalDataManager.UnloadAll();
    }

    public void ClearLocalData()
    {
        HpLocalDataManager.ClearLocalData();
    }
}
