/*
 * Stores small app data on the device as encrypted JSON files under the persistent data path, in
 * two forms. Key-value data is grouped by namespace. The first Get, Set, HasKey or Delete on a
 * namespace loads its file from LocalData/DefaultClass into an in-memory HpLocalDataSource kept in
 * the shared singleton; later calls change only that cache, and Save or SaveAll writes it back.
 * Whole objects are written and read straight through as one file per namespace under
 * LocalData/UserClass, with no cache. Every read and write passes through HpCrypt with the same
 * key, and the "Auth" namespace is spared from the deletions that follow read failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// 기기내 데이터 저장 관련 클래스
/// </summary>
public class HpLocalDataManager
{
    /// <summary>
    /// NilGuardNamespace maps every null or empty namespace to this name, so all of them share the
    /// one file DEFAULT_LOCAL_NAMESPACE.json.
    /// </summary>
    private const string c_NIL_NAMESPACE = "DEFAULT_LOCAL_NAMESPACE";
    private const string c_FILE_EXTENSION = ".json";

    //UserClass는 해당 클래스별로 하나의 파일에 저장되어있다.
    private static readonly string c_LOCAL_DATA_PATH = HpDefinedPathSetter.s_PERSISTENT_DATA_PATH + "/LocalData/DefaultClass";
    private static readonly string c_LOCAL_DATA_PATH_USER_CLASS = HpDefinedPathSetter.s_PERSISTENT_DATA_PATH + "/LocalData/UserClass";
    private static readonly string c_P = "YOUR_LOCAL_DATA_PASSWORD";

    /// <summary>
    /// Set stores a value's index in this list as its type tag, so the order is part of the saved
    /// format. Reordering or inserting entries would make existing files decode to the wrong type,
    /// and InternalGet would then return defaults.
    /// </summary>
    private static readonly List<Type> c_TYPES = new List<Type>()
    {
        typeof(string),
        typeof(int),
        typeof(float),
        typeof(bool),
        typeof(long),
        typeof(uint)
    };

    /// <summary>
    /// Loaded namespaces keyed by their guarded name; an entry exists only once LoadFile has run
    /// for that namespace.
    /// </summary>
    public Dictionary<string, HpLocalDataSource> dataSourceDic;

    private HpLocalDataManager()
    {
        dataSourceDic = new Dictionary<string, HpLocalDataSource>();
    }

    /// <summary>
    /// Created lazily by CreateInstance and dropped by Unload or UnloadAll, after which the next
    /// call starts with an empty cache and reloads from disk.
    /// </summary>
    private static HpLocalDataManager I = null;

    //////////////////////////////////////////////////////////

    #region UserClass
    public static void SaveUserClass<T>(T pInClass, string pNamespace)
    {
        CreateInstance();

        if (string.IsNullOrEmpty(pNamespace) == true)
        {
            return;
        }

        // Written at once as its own encrypted file; nothing is cached, so user classes need no
        // Save step.
        I.Write(HpJson.Encode(pInClass), true, pNamespace);
    }

    public static T LoadUserClass<T>(string pNamespace)
        where T : new()
    {
        CreateInstance();

        if (string.IsNullOrEmpty(pNamespace) == true)
        {
            return default(T);
        }

        // T는 Reference타입만 보장된다해도, new()를 보장받지 못하기 때문에
        // 아래과 같이 처리라도 안하면 (T)null로 인식해버려서 오류가 발생한다.
        T loadClass = default(T);
        // default(T) is non-null only for value types, which keep their default. Reference types
        // are null here and get a fresh new T(), so Decode has an object to overwrite.
        if (loadClass != null)
        {
            loadClass = default(T);
        }
        else
        {
            loadClass = new T();
        }

        //From. Local. 파일이 없으면 디폴트 값으로 파일 생성.
        if (I.Exists(true, pNamespace) == false)
        {
            // A missing file is first created from the default object, so the Read below finds a
            // file.
            I.Write(HpJson.Encode(loadClass), true, pNamespace);
        }

        //From. Local.
        try
        {
            // Only ArgumentException from parsing is handled here; a CryptographicException thrown
            // by Read passes on to the caller.
            HpJson.Decode(I.Read(true, pNamespace), loadClass);
            return loadClass;
        }
        catch (ArgumentException e)
        {
            // 인증과 관련된 정보라면, 파일을 지우면 안된다.
            if (pNamespace != "Auth")
            {
                // A file that fails to parse is removed so the next load rebuilds defaults, except
                // for "Auth", whose file is kept; the error is rethrown in both cases.
                I.Delete(true, pNamespace);
            }
            string errorStr = e.Message + " -- Failed to parse local file. : " + pNamespace;
            throw new ArgumentException(errorStr);
        }
    }



    public static void DeleteUserClass(string pNamespace)
    {
        CreateInstance();

        if (I.Exists(true, pNamespace) == true)
        {
            I.Delete(true, pNamespace);
        }
    }
    public static bool ExistsUserClassData(string pNamespace)
    {
        CreateInstance();
        return I.Exists(true, pNamespace);
    }

    #endregion



    //////////////////////////////////////////////////////////

    #region DefaultClass

    public static void Delete(string pKey, string pNamespace = "")
    {
        NilGuardNamespace(ref pNamespace);

        Load(false, pNamespace);

        HpLocalDataSource source = I.dataSourceDic[pNamespace];
        if (source != null && source.dataDic != null)
        {
            if (source.dataDic.ContainsKey(pKey) == true)
            {
                // Removes the key from the cache only, so Save is needed to make the removal reach
                // disk; a missing key is ignored.
                source.dataDic.Remove(pKey);
            }
        }
    }

    public static void DeleteAll(string pNamespace = "")
    {
        NilGuardNamespace(ref pNamespace);

        Load(false, pNamespace);

        HpLocalDataSource source = I.dataSourceDic[pNamespace];
        if (source != null && source.dataDic != null)
        {
            // Clears the cache only; the file keeps its keys until Save.
            source.dataDic.Clear();
        }
    }

    /// <summary>
    /// string은 default값 null이 가능
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pKey"></param>
    /// <param name="pNamespace"></param>
    /// <returns></returns>
    public static T Get<T>(string pKey, T defaultValue = default(T), string pNamespace = "") where T : IComparable<T>
    {
        // Load applies NilGuardNamespace itself, so an empty namespace works here too.
        Load(false, pNamespace);

        // Handles Get<string> with a null default: the lookup falls back to string.Empty, so a
        // missing key returns "" rather than null.
        if (typeof(T) == typeof(string) && defaultValue is string == false)
        {
            string temp = InternalGet<string>(pKey, string.Empty, pNamespace);
            return (T)Convert.ChangeType(temp, typeof(T));
        }

        return InternalGet<T>(pKey, defaultValue, pNamespace);
    }


    public static bool HasKey(string pKey, string pNamespace = "")
    {
        NilGuardNamespace(ref pNamespace);

        Load(false, pNamespace);

        HpLocalDataSource source = I.dataSourceDic[pNamespace];
        if (source != null && source.dataDic != null)
        {
            if (source.dataDic.ContainsKey(pKey) == true)
            {
                return true;
            }
        }

        return false;
    }



    /// <summary>
    /// The default bBruteForce true rereads the file and discards cached changes that were not yet
    /// saved; internal callers pass false to reuse the cache.
    /// </summary>
    public static void Load(bool bBruteForce = true, string pNamespace = "")
    {
        CreateInstance();

        NilGuardNamespace(ref pNamespace);

        I.LoadFile(bBruteForce, pNamespace);
    }

    public static void Save(string pNamespace = "")
    {
        CreateInstance();

        NilGuardNamespace(ref pNamespace);

        // Only a loaded namespace is written; for an unloaded one nothing happens, so its file is
        // not replaced by an empty source.
        if (I.dataSourceDic.ContainsKey(pNamespace) == true && I.dataSourceDic[pNamespace] != null)
        {
            I.Write(HpJson.Encode(I.dataSourceDic[pNamespace]), false, pNamespace);
        }
    }

    public static void SaveAll()
    {
        CreateInstance();

        if (I.dataSourceDic != null)
        {
            foreach (KeyValuePair<string, HpLocalDataSource> item in I.dataSourceDic)
            {
                Save(item.Key);
            }
        }
    }

    /// <summary>
    /// Null values and types outside c_TYPES are ignored without notice; like Delete, this changes
    /// only the cache until Save.
    /// </summary>
    public static void Set<T>(string pKey, T pValue, string pNamespace = "")
    {
        if (pValue == null)
        {
            return;
        }

        Type type = typeof(T);
        if (c_TYPES.Contains(type) == false)
        {
            return;
        }

        NilGuardNamespace(ref pNamespace);

        Load(false, pNamespace);

        HpLocalDataSource source = I.dataSourceDic[pNamespace];
        if (source != null && source.dataDic != null)
        {
            HpLocalDataValue item = new HpLocalDataValue();
            item.type = c_TYPES.IndexOf(type);
            // Values are kept as ToString text; e.g. Set<uint>("UserId", 42) stores tag 5 and
            // "42", and InternalGet converts the text back.
            item.str = pValue.ToString();

            if (source.dataDic.ContainsKey(pKey) == true)
            {
                source.dataDic[pKey] = item;
            }
            else
            {
                source.dataDic.Add(pKey, item);
            }
        }
    }


    public static void Unload(string pNamespace = "")
    {
        CreateInstance();

        NilGuardNamespace(ref pNamespace);

        if (I.dataSourceDic != null && I.dataSourceDic.ContainsKey(pNamespace) == true)
        {
            I.dataSourceDic.Remove(pNamespace);
        }

        // Dropping the last namespace also drops the singleton.
        if (I.dataSourceDic != null && I.dataSourceDic.Count() == 0)
        {
            I = null;
        }
    }

    public static void UnloadAll()
    {
        CreateInstance();

        if (I.dataSourceDic != null)
        {
            I.dataSourceDic.Clear();
        }

        I = null;
    }

    public static void ClearLocalData()
    {
        CreateInstance();

        // Cached namespaces are discarded before the files go, so a later SaveAll has nothing from
        // before the wipe to write back.
        UnloadAll();

        if (System.IO.Directory.Exists(c_LOCAL_DATA_PATH) == true)
        {
            string[] files = System.IO.Directory.GetFiles(c_LOCAL_DATA_PATH);
            // The pattern matches any file path containing "Auth", so every such DefaultClass file
            // survives the sweep.
            System.Text.RegularExpressions.Regex match = new System.Text.RegularExpressions.Regex("Auth");

            for (int i = 0; i < files.Length; ++i)
            {
                if (match.IsMatch(files[i]) == true)
                {
                    continue;
                }

                System.IO.File.Delete(files[i]);
            }
        }

        if (System.IO.Directory.Exists(c_LOCAL_DATA_PATH_USER_CLASS) == true)
        {
            // Deletes the whole UserClass directory, including any file saved under an "Auth"
            // namespace.
            System.IO.Directory.Delete(c_LOCAL_DATA_PATH_USER_CLASS, true);
        }
    }

    #endregion





    //////////////////////////////////////////////////////////

    #region Private

    private static void CreateInstance()
    {
        if (I == null)
        {
            I = new HpLocalDataManager();
        }
    }

    private static void NilGuardNamespace(ref string pNamespace)
    {
        if (string.IsNullOrEmpty(pNamespace) == true)
        {
            pNamespace = c_NIL_NAMESPACE;
        }
    }

    private static T InternalGet<T>(string pKey, T defaultValue = default(T), string pNamespace = "") where T : IComparable<T>
    {
        Type type = typeof(T);
        if (c_TYPES.Contains(type) == false)
        {
            return defaultValue;
        }

        NilGuardNamespace(ref pNamespace);

        Load(false, pNamespace);

        HpLocalDataSource source = I.dataSourceDic[pNamespace];
        if (source != null && source.dataDic != null)
        {
            if (source.dataDic.ContainsKey(pKey) == true)
            {
                T tempValue = defaultValue;
                HpLocalDataValue item = source.dataDic[pKey];
                // The stored tag must name the requested type. E.g. a value saved with Set<uint>
                // has tag 5; read with Get<int>, c_TYPES[5] is uint rather than int, so the
                // default comes back.
                if (item.type < c_TYPES.Count() && c_TYPES[item.type] == type)
                {
                    // Parse leaves tempValue at defaultValue if the conversion fails.
                    I.Parse<T>(item.str, ref tempValue);
                    return tempValue;
                }
            }
        }

        return defaultValue;
    }



    //////////////////////////////////////////////////////////

    private void CreateBaseDirectory(bool bUserClass)
    {
        string path = GetBasePath(bUserClass);

        if (System.IO.Directory.Exists(path) == false)
        {
            System.IO.Directory.CreateDirectory(path);
        }
    }

    private string GetBasePath(bool bUserClass)
    {
        if (bUserClass == true)
        {
            return c_LOCAL_DATA_PATH_USER_CLASS;
        }
        else
        {
            return c_LOCAL_DATA_PATH;
        }
    }

    private string GetFullPath(bool bUserClass, string pNamespace)
    {
        if (bUserClass == true)
        {
            return c_LOCAL_DATA_PATH_USER_CLASS + "/" + pNamespace + HpLocalDataManager.c_FILE_EXTENSION;
        }
        else
        {
            return c_LOCAL_DATA_PATH + "/" + pNamespace + HpLocalDataManager.c_FILE_EXTENSION;
        }
    }

    private void LoadFile(bool bBruteForce, string pNamespace)
    {
        // Not BruteForcing
        if (bBruteForce == false && I.dataSourceDic.ContainsKey(pNamespace) && I.dataSourceDic[pNamespace] != null)
        {
            return;
        }

        // BruteForcing, or It's not loaded.
        I.dataSourceDic[pNamespace] = new HpLocalDataSource();
        HpJson.Decode(Read(false, pNamespace), I.dataSourceDic[pNamespace]);
    }

    private void Parse<T>(string pValueString, ref T pValue)
    {
        try
        {
            object obj = Convert.ChangeType(pValueString, typeof(T));
            pValue = (T)obj;
        }
        catch
        {

        }
    }

    //////////////////////////////////////////////////////////

    private bool Exists(bool bUserClass, string pNamespace)
    {
        // Creates the base directory as a side effect, so even an existence check can touch the
        // file system.
        CreateBaseDirectory(bUserClass);

        string path = GetFullPath(bUserClass, pNamespace);

        return System.IO.File.Exists(path);
    }

    private void Delete(bool bUserClass, string pNamespace)
    {
        if (Exists(bUserClass, pNamespace) == true)
        {
            string path = GetFullPath(bUserClass, pNamespace);
            System.IO.File.Delete(path);
        }
    }

    private string Read(bool bUserClass, string pNamespace)
    {
        CreateBaseDirectory(bUserClass);

        string path = GetFullPath(bUserClass, pNamespace);
        if (System.IO.File.Exists(path) == true)
        {
            byte[] fileBytes = System.IO.File.ReadAllBytes(path);

            try
            {
                // If decryption fails, the file is removed (except for "Auth") and the error is
                // rethrown with the namespace added.
                string result = HpCrypt.DecryptString(fileBytes, c_P);

                return result;
            }
            catch (CryptographicException e)
            {
                // 인증과 관련된 정보라면, 파일을 지우면 안된다.
                if( pNamespace != "Auth" )
                {
                    Delete(bUserClass, pNamespace);
                }
                string errorStr = e.Message + " -- Failed to decrypt local file. : " + pNamespace;
                throw new CryptographicException(errorStr);
            }
        }

        return string.Empty;
    }

    private void Write(string pJson, bool bUserClass, string pNamespace)
    {
        CreateBaseDirectory(bUserClass);

        string path = GetFullPath(bUserClass, pNamespace);

        if (System.IO.File.Exists(path) == true)
        {
            // Any previous file is deleted first, then the encrypted bytes are written in full.
            System.IO.File.Delete(path);
        }

        System.IO.File.WriteAllBytes(path, HpCrypt.EncryptString(pJson, c_P));
    }
    #endregion

}
