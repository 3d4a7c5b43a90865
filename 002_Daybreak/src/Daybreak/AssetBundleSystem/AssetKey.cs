/*
 * Provides the dictionary key for loaded assets, plus a comparer that matches names
 * case-insensitively and treats a missing type as matching any type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Daybreak.AssetBundleSystem {

    public struct AssetKey
    {
        public string name;
        /// <summary>
        /// A null type matches any type when compared by AssetKeyComparer.
        /// </summary>
        public System.Type type;

        public static AssetKey Create(string name)
        {
            var key = new AssetKey();
            key.name = name;
            key.type = null;
            return key;
        }

        public static AssetKey Create(string name, System.Type type)
        {
            return new AssetKey() { name = name, type = type };
        }

        public static AssetKey Create(UnityEngine.Object obj)
        {
            return new AssetKey() { name = obj.name, type = obj.GetType() };
        }
    }



    public class AssetKeyComparer : IComparer<AssetKey>, IEqualityComparer<AssetKey>
    {
        public static readonly AssetKeyComparer Default = new AssetKeyComparer();

        public int Compare(AssetKey x, AssetKey y)
        {
            // Orders by name ignoring case, then by type name when both types are set.
            var result = System.StringComparer.OrdinalIgnoreCase.Compare(x.name, y.name);
            if (result != 0)
                return result;
            if (x.type == null || y.type == null)
                return result;

            return x.type.Name.CompareTo(y.type.Name);
        }

        public bool Equals(AssetKey x, AssetKey y)
        {
            var result = System.StringComparer.OrdinalIgnoreCase.Compare(x.name, y.name);
            if (result != 0)
                return false;
            // A null type on either side matches, which is how an untyped Get finds typed entries.
            if (x.type == null || y.type == null)
                return true;

            return x.type.Equals(y.type);
        }

        public int GetHashCode(AssetKey obj)
        {
            // Hashes only the lowercased name, so keys that Equals treats as equal across types
            // land in the same bucket.
            return obj.name.ToLower().GetHashCode();
        }
    }

}
