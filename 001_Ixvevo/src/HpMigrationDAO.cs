using UnityEngine;

/// <summary>
/// Reads and writes one value across a new store and an older one, with the new store taking
/// priority.
/// </summary>
public class HpMigrationDAO<T> where T : class, IValidator
{
    IMigrationDataAccessExecutor<T> mbrDAE;

    public HpMigrationDAO(IMigrationDataAccessExecutor<T> pDAE)
    {
        this.mbrDAE = pDAE as IMigrationDataAccessExecutor<T>;
        this.ValidateDAE();
    }

    public T Read()
    {
        // 구버전 데이터를 읽는 코드가 없으면, 이 구문은 사용하지 않도록 수정해도 된다!
        // 구버전 데이버를 더이상 참조할 필요가 없다.

        T temp = null;

        // get from new source
        temp = this.mbrDAE.ReadByNewWay();
        // The new store takes precedence; the old one is only a fallback when the new one holds
        // nothing valid.
        if (Validate(temp) == true)
        {
            return temp;
        }

        // get from old source
        temp = this.mbrDAE.ReadByOldWay();
        if (Validate(temp) == true)
        {
            return temp;
        }

        return null;
    }

    public bool Update(T pNewValue)
    {
        // 구버전 데이터를 쓰는 코드가 없으면, 이 구문은 사용하지 않도록 수정해도 된다!
        // 구버전 데이버를 더이상 참조할 필요가 없다.

        // update new source
        bool result = this.mbrDAE.UpdateByNewWay(pNewValue);
        // The old store is only rewritten after the new store accepted the value, and only when it
        // already holds a valid value.
        if (result == false)
        {
            return false;
        }

        // update old soruce
        // 구버전 데이버를 더이상 참조할 필요 없다면, 삭제처리해주어도 된다. 
        T oldValue = this.mbrDAE.ReadByOldWay();
        if (Validate(oldValue) == true)
        {
            this.mbrDAE.UpdateByOldWay(pNewValue);
        }

        return true;
    }

    public bool Exists()
    {
        // get from new source
        T temp = this.mbrDAE.ReadByNewWay();
        if (Validate(temp) == true)
        {
            return true;
        }

        // get from old source
        temp = this.mbrDAE.ReadByOldWay();
        if (Validate(temp) == true)
        {
            return true;
        }

        return false;
    }

    public bool Delete()
    {
        bool isSuccessNew = this.mbrDAE.DeleteByNewWay();
        bool isSuccessOld = this.mbrDAE.DeleteByOldWay();

        // Both deletes always run, even when the first one fails.
        return (isSuccessNew && isSuccessOld) ? true : false;
    }

    /// <summary>
    /// Migration is skipped once the new store is valid, so old data never overwrites new data.
    /// </summary>
    public void MigrateIfNecessary()
    {
        // Migrate 처리가 한번만 실행되도록 보장해주어야됨.
        // Migrate 처리 후, Old Data는 더이상 사용하지 않고, 항상 New Data만 사용하도록 해주어야된다.
        // 이렇게 처리하지 않으면, Old Data 로 New Data를 덮어쓰기 때문에 문제가 발생한다.
        if (this.HasFinishedMigrate() == false)
        {
            bool blockReturn = this.Migrate();
        }
    }

    private bool Validate(T pValue)
    {
        if (pValue == null)
        {
            return false;
        }

        if (pValue.Validate() == false)
        {
            return false;
        }

        return true;
    }

    private void ValidateDAE()
    {
        // CreateAuthIdDAO() 등의 DAO 생성 Factory를 이용하면, mbrDAE를 통한 DAE 객체는 반드시 IMiggrationDataAccessExecutor<T> 타입을 구현한 객체다.
    }

    private bool Migrate()
    {
        // Migrate 처리가 한번만 실행되도록 보장해주어야됨.
        // Migrate 처리 후, Old Data는 더이상 사용하지 않고, 항상 New Data만 사용하도록 해주어야된다.
        // 이렇게 처리하지 않으면, Old Data 로 New Data를 덮어쓰기 때문에 문제가 발생한다.
        if (this.HasFinishedMigrate() == true)
        {
            return true;
        }

        T oldValue = this.mbrDAE.ReadByOldWay();
        if (Validate(oldValue) == true)
        {
            // The old value is copied only when it is valid; no old data at all still counts as
            // success.
            return this.mbrDAE.UpdateByNewWay(oldValue);
        }

        return true;
    }

    private bool HasFinishedMigrate()
    {
        T temp = this.mbrDAE.ReadByNewWay();
        if (Validate(temp))
        {
            return true;
        }

        return false;
    }

}// end of class HpMigrationDAO<T>
