/*
 * Holds one reference per service in public fields for the rest of the program to fill and read. A
 * private constructor means only the static factory methods can create it.
 */
using UnityEngine;

public class HpServiceLocator
{
    public HpUIService pUIService = null;
    public HpWaitService pWaitService = null;
    public HpMasterDataService pMasterDataService = null;
    public HpUserDataService pUserDataService = null;
    public HpApiService pApiService = null;
    public HpLocalDataService pLocalDataService = null;
    public HpFileSystemService pFileSystemService = null;
    public HpAssetDownloadService pAssetDownloadService = null;
    public HpLocalizeService pLocalizeService = null;
    public HpSpriteService pSpriteService = null;

    private static HpServiceLocator I = null;

	private HpServiceLocator()
    {
    }

    public static HpServiceLocator GetOrCreateInstance()
    {
        // Creates the instance on first use; later calls return the same object.
        return I ?? CreateInstance();
    }

    public static HpServiceLocator CreateInstance()
    {
        // Replaces any existing instance, so services assigned to the old one are no longer
        // reachable through I.
        I = new HpServiceLocator();
        return I;
    }
}
