/*
 * Builds migration DAOs, each an HpMigrationDAO wrapping the executor for its type: HpAuthIdDAE
 * for auth ids and HpUuidDAE for UUIDs.
 */
using UnityEngine;

public class HpMigrationDAOFactory
{
    public static HpMigrationDAO<HpAuthId> CreateAuthIdDAO()
    {
        IMigrationDataAccessExecutor<HpAuthId> dae = new HpAuthIdDAE(); // custom 0
        return new HpMigrationDAO<HpAuthId>(dae);
    }

    public static HpMigrationDAO<HpUUID> CreateUuidDAO()
    {
        IMigrationDataAccessExecutor<HpUUID> dae = new HpUuidDAE(); // custom 1
        return new HpMigrationDAO<HpUUID>(dae);
    }

}//end of class HpMigrationDAOFactory
