/*
 * Creates the placeholder shown in place of a locked song's jacket, in a small and a large
 * variant, by instantiating prefabs from Resources under a given parent. The large variant returns
 * its component so callers can set the unlock condition text.
 */
using UnityEngine;
using UnityEngine.UI;

/*
    未解禁の楽曲アイテムモデル
*/

public class HpMusicSelectLockedItem : MonoBehaviour {

    private const string    c_SMALL_PREFAB_PATH   = "Prefab/LockedSongThumb_Small";
    private const string    c_LARGE_PREFAB_PATH   = "Prefab/LockedSongThumb_Large";
    [SerializeField]
    private Text textReleaseCondition;


    void Start()
    {
    }

    public static GameObject LoadSmall( Transform parent )
    {
        return InstantiatePrefab( c_SMALL_PREFAB_PATH, parent );
    }

    public static HpMusicSelectLockedItem LoadLarge( Transform parent )
    {
        GameObject obj	= InstantiatePrefab( c_LARGE_PREFAB_PATH, parent );
        HpMusicSelectLockedItem component	= obj.GetComponent<HpMusicSelectLockedItem>();

        return component;
    }


    public void SetConditionText( string releaseConditionText )
    {
        // The condition string marks breaks with <br>, which become the platform newline here.
        textReleaseCondition.text = releaseConditionText.Replace( "<br>", System.Environment.NewLine );
    }



    private static GameObject InstantiatePrefab( string prefabPathInResources,  Transform parent )
    {
        GameObject pPrefab = Resources.Load<GameObject>( prefabPathInResources );
        GameObject pInstance = Instantiate( pPrefab );
        // Passing false keeps the prefab's local position, rotation and scale relative to the new
        // parent.
        pInstance.transform.SetParent( parent, false );
		return pInstance;
    }
}
