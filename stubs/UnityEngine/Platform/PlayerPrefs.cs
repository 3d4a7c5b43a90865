// Stand-in for the Unity engine: PlayerPrefs (kept in a file under persistentDataPath) and Caching
// (the bundle cache folder under the data root that WWW.LoadFromCacheOrDownload fills).
// Plain replacement, not Unity's code.
using System.IO;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        internal static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        public static void DeleteAll()
        {
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
    }

    public static partial class Caching
    {
        internal static string folder => Path.Combine(Application.dataRoot, "bundle-cache");

        public static bool CleanCache()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            return true;
        }
    }
}
