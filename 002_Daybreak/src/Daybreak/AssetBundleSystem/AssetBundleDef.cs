/*
 * Holds the shared settings that turn a bundle path into a load location and a version hash. The
 * location mode, base URL and loaded manifest are static and set by other code, and every URL or
 * hash call reads them at the moment it is made. Paths are lowercased before use, and the manifest
 * URL is the platform name resolved like any bundle path. Version hashes come from the manifest
 * except in Simulation mode.
 */
using System;
using System.IO;
using UnityEngine;

namespace Daybreak.AssetBundleSystem
{
    /// <summary>
    /// Selects how GetAssetBundleURL builds URLs and whether manifest hashes and downloads are
    /// used.
    /// </summary>
    public enum AssetBundleLocationType
    {
        /// <summary>
        /// シミュレーション用です。
        /// MapEditor向け
        /// </summary>
        Simulation,

        /// <summary>
        /// StreamingAssetsに格納されていることを示します。
        /// </summary>
        StreamingAssets,

        Network

    }



    public class AssetBundleDef
    {
        // ------------------------------------------
        // public
        // ------------------------------------------




        public const string ASSET_BUNDLE_EXTENSION = "abl";

        /// <summary>
        /// GetAssetBundleLocationType returns this field, so changing it switches every later URL
        /// and hash lookup.
        /// </summary>
        public static AssetBundleLocationType AssetBuildLocationType = AssetBundleLocationType.Network;

        /// <summary>
        /// Upper bound on bundle load coroutines the manager runs at once, checked by its Process
        /// loop.
        /// </summary>
        public const int LOAD_PROCESS_MAX = 15;

        /// <summary>
        /// Assigned by the manager after the manifest bundle has loaded, and null until then.
        /// </summary>
        public static AssetBundleManifest Manifest;



        /// <summary>
        /// Must be set before any URL is built in Network mode, since it is passed straight to
        /// Path.Combine.
        /// </summary>
        public static string BaseURL { get; set; }



        /********************************************

              プラットフォーム名を取得する

        *********************************************/
        public static string GetPlatformName() {
            return GetPlatformForAssetBundles(Application.platform);
        }

        public static AssetBundleLocationType GetAssetBundleLocationType() {
            return AssetBuildLocationType;
        }

        /// <summary>
        /// Lowercases the path, e.g. "UI/Title" becomes "ui/title", so one bundle maps to one
        /// dictionary key whatever casing callers use.
        /// </summary>
        public static string GetAssetBundlePath(string path) {
            return path.ToLower();
        }



        /// <summary>
        /// The manifest is fetched as a bundle whose path is the platform name, e.g. "android"
        /// joined to BaseURL in Network mode.
        /// </summary>
        public static string GetAssetBundleManifestURL() {
            return GetAssetBundleURL(GetPlatformName());
        }



        /********************************************

            AssetBundleマニュフェストの保存先
       
        *********************************************/
        public static string GetAssetBundleURL(string assetBundlePath) {
            // Simulation returns the path unchanged, while the other two modes prepend the
            // StreamingAssets location or BaseURL.
            switch (GetAssetBundleLocationType()) {
                case AssetBundleLocationType.Simulation: {
                    return assetBundlePath;
                }
                case AssetBundleLocationType.StreamingAssets: {
                    return Path.Combine(GetStreamingAssetURL(), assetBundlePath);
                }
                case AssetBundleLocationType.Network: {
                    return Path.Combine(BaseURL, assetBundlePath);
                }
                default: {
                    throw new NotSupportedException();
                }
            }
        }

        public static Hash128 GetVersionHash(string assetBundlePath) {
            // Simulation mode and a manifest that has not loaded both fall through to a default
            // Hash128; only the missing-manifest case logs an error.
            if (GetAssetBundleLocationType() != AssetBundleLocationType.Simulation) {
                if (Manifest != null) {
                    return Manifest.GetAssetBundleHash(assetBundlePath);
                }
                else {
                    Debug.LogError("[AssetBundleDef] Manifest がロードされる前に VersionHash を取得しようとしています。");
                }
            }
            return new Hash128();
        }






        // ------------------------------------------
        // private
        // ------------------------------------------






        /********************************************

           Streamingassetの保存先

        *********************************************/
        private static string GetStreamingAssetURL() {
            var assetbundlePath = "AssetBundles/" + GetPlatformName();
            switch (Application.platform) {
                case RuntimePlatform.Android: {
                    return "jar:file://" + Application.dataPath + "!/assets/" + assetbundlePath;
                }
                case RuntimePlatform.IPhonePlayer: {
                    return Application.dataPath + "/Raw/" + assetbundlePath;
                }
                // Desktop players use streamingAssetsPath. Any other platform throws
                // NotSupportedException here, including WebGL, which GetPlatformForAssetBundles
                // does accept.
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXPlayer: {
                    return Application.streamingAssetsPath + "/" + assetbundlePath;
                }
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// assertBundleの対応プラットフォーム文字列を返します。
        /// 
        /// 対応プラットフォームについて
        /// https://docs.unity3d.com/jp/540/ScriptReference/Application-platform.html
        /// </summary>
        /// <param name="platform">Platform.</param>
        private static string GetPlatformForAssetBundles(RuntimePlatform platform) {
            // Returns the names used in bundle paths; platforms not listed, such as the editors,
            // throw NotSupportedException.
            switch (platform) {
                case RuntimePlatform.Android: {
                    return "android";
                }
                case RuntimePlatform.IPhonePlayer: {
                    return "ios";
                }
                case RuntimePlatform.WebGLPlayer: {
                    return "WebGL";
                }
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.OSXWebPlayer: {
                    return "WebPlayer";
                }
                case RuntimePlatform.WindowsPlayer: {
                    return "win";
                }
                case RuntimePlatform.OSXPlayer: {
                    return "mac";
                }
                default: {
                    throw new NotSupportedException();
                }
            }
        }
    }
}
