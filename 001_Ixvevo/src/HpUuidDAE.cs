using UnityEngine;

public class HpUuidDAE : IMigrationDataAccessExecutor<HpUUID> 
{
    public HpUUID ReadByNewWay()
    {
        // Getter
        // key-value를 이용하여, 파일시스템 구현.
        if (HpLocalDataManager.HasKey("UUID", "Auth") == false)
        {
            return null;
        }

        string uuid = HpLocalDataManager.Get<string>("UUID", string.Empty, "Auth");

        HpUUID tempId = HpUUID.Create(uuid, true);
        if (tempId != null && tempId.Validate() == true)
        {
            return tempId;
        }

        return null;
    }

    /// <summary>
    /// Every read of the old store asks the device for its identifier again.
    /// </summary>
    public HpUUID ReadByOldWay()
    {
        // Getter
        return HpUUID.Create(HpDeviceInfo.UDIDForVendor(), true);
    }

    public bool UpdateByNewWay(HpUUID pNewId)
    {
        if (pNewId == null || pNewId.Validate() == false)
        {
            return false;
        }

        HpLocalDataManager.Set<string>("UUID", pNewId.GetValue(), "Auth");
        HpLocalDataManager.Save("Auth");

        return true;
    }

    /// <summary>
    /// Returning false has no effect in HpMigrationDAO.Update, because its result is not checked
    /// there.
    /// </summary>
    public bool UpdateByOldWay(HpUUID pNewId)
    {
        // UpdateByNewWay() 메소드 실행시 마이그레이션 되었으므로, 사용하지 않음.
        return false;
    }

    /// <summary>
    /// Because this always returns false, HpMigrationDAO.Delete always reports failure for UUIDs.
    /// </summary>
    public bool DeleteByNewWay()
    {
        // 플랫폼 정책상 디바이스 정보는 삭제할 수 없음.
        return false;
    }

    public bool DeleteByOldWay()
    {
        // 플랫폼 정책상 디바이스 정보는 삭제할 수 없음.
        return false;
    }
}
