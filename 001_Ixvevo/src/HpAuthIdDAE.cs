/*
 * Keeps an HpAuthId, a client id plus numeric user id, in two stores. The new way uses the keys
 * "ClientId" and "UserId" in HpLocalDataManager's "Auth" namespace. The old way uses
 * HpDeviceInfo's identifier and a text file that holds the user id. Each pair of methods fills one
 * side of IMigrationDataAccessExecutor, so a migration wrapper can move data between the two
 * stores.
 */
using UnityEngine;
using System.IO;

public class HpAuthIdDAE : IMigrationDataAccessExecutor<HpAuthId>
{
    public HpAuthId ReadByNewWay()
    {
        // Getter
        // key-value를 이용하여, 파일시스템 구현.

        if (HpLocalDataManager.HasKey("ClientId", "Auth") == false)
        {
            return null;
        }

        if (HpLocalDataManager.HasKey("UserId", "Auth") == false)
        {
            return null;
        }

        string clientId = HpLocalDataManager.Get<string>("ClientId", string.Empty, "Auth");
        uint userId = HpLocalDataManager.Get<uint>("UserId", (uint)0, "Auth");

        HpAuthId tempId = HpAuthId.Create(clientId, userId, true);
        if (tempId != null && tempId.Validate() == true)
        {
            return tempId;
        }

        return null;
    }

    public HpAuthId ReadByOldWay()
    {
        // Getter

        string clientId = HpDeviceInfo.GetIdentifier();
        uint userId = this.ReadUserIdByOldWay();

        return HpAuthId.Create(clientId, userId, false);
    }

    public bool UpdateByNewWay(HpAuthId pNewId)
    {
        if (pNewId == null || pNewId.Validate() == false)
        {
            return false;
        }

        HpLocalDataManager.Set<string>("ClientId", pNewId.GetCliendId(), "Auth");
        HpLocalDataManager.Set<uint>("UserId", pNewId.GetUserId(), "Auth");
        // Set only changes memory; Save writes the "Auth" file to disk.
        HpLocalDataManager.Save("Auth");

        return true;
    }

    public bool UpdateByOldWay(HpAuthId pNewId)
    {
        // On failure the user id file is left as it was.
        bool isSetId = HpDeviceInfo.SetIdentifier(pNewId.GetCliendId());
        if (isSetId == false)
        {
            return false;
        }

        // Overwrites the file with the user id as decimal text, e.g. 42 as "42", which
        // ReadUserIdByOldWay parses back.
        StreamWriter sw = new StreamWriter(HpAPIDef.GetValidUserIdPath(), false);
        sw.Write(pNewId.GetUserId());
        sw.Flush();
        sw.Close();

        return true;
    }

    public bool DeleteByNewWay()
    {
        bool result = false;
        if (HpLocalDataManager.HasKey("ClientId", "Auth") == true)
        {
            HpLocalDataManager.Delete("ClientId", "Auth");
            result = true;
        }

        if (HpLocalDataManager.HasKey("UserId", "Auth") == true)
        {
            HpLocalDataManager.Delete("UserId", "Auth");
            result = true;
        }

        // The file is rewritten only if a key was removed; the method returns true either way.
        if (result == true)
        {
            HpLocalDataManager.Save("Auth");
        }

        return true;
    }

    public bool DeleteByOldWay()
    {
        bool isDeleteId = HpDeviceInfo.DeleteIdentifier();

        if (isDeleteId == false)
        {
            return false;
        }

        string path = HpAPIDef.GetValidUserIdPath();
        if (File.Exists(path) == true)
        {
            File.Delete(path);
        }

        return true;
    }


    // -----------------

    private uint ReadUserIdByOldWay()
    {
        string path = HpAPIDef.GetValidUserIdPath();
        if (File.Exists(path) == true)
        {
            string readStr = File.ReadAllText(path);
            // No file yields user id 0.
            return uint.Parse(readStr);
        }

        return 0;
    }

}// end of class HpAuthIdDAE
