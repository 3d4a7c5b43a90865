/*
 * HpScreenAssetDownload.cs
 * Asset downloading screen class.
 */

using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asset downloading screen class.
/// </summary>
public class HpScreenAssetDownload : MonoBehaviour
{
    /// <summary>The asset path to be downloaded.</summary>
    static string[] s_AssetPaths = null;

    /// <summary>The ingame AssetBundle path to be downloaded.</summary>
    static string[] s_IngameAssetBundlePaths = null;

    /// <summary>The outgame AssetBundle path to be downloaded.</summary>
    static string[] s_OutgameAssetBundlePaths = null;

    /// <summary>Action to be executed at the end of the download.</summary>
    static Action s_OnFinishDownload = null;

    /// <summary>Whether download is finished.</summary>
    bool mbrIsDownloadFinished = false;

    /// <summary>Download DL system object.</summary>
    HpAssetDownloadObserver mbrDownloader = null;


    /// <summary>The button to push the next unit.</summary>
    public HpButton nextUnitButton = null;
    /// <summary>Button to press the previous unit.</summary>
    public HpButton previousUnitButton = null;
    /// <summary>InertList for unitcontents.</summary>
    public HpInertList unitInertList = null;
    /// <summary>ScreenBase of this screen.</summary>
    public HpScreen thisScreen = null;

    /// <summary>The loading progress of this screen.</summary>
    public HpScreenCommonLoadingProgress loadingProgress = null;

    /// <summary>Character information list.</summary>
    public List<HpMasterCharacter> masterCharacter = null;
    /// <summary>Unit information list.</summary>
    public List<HpMasterUnit> masterUnit = null;


    #region Instance

    /// <summary>Instance of this instance.</summary>
    public static HpScreenAssetDownload I = null;

    #endregion // Instance

    #region MonoBehaviour functions.

    /// <summary>Called when script instance wakes up.</summary>
    private void Awake()
    {
        // Single instance for other scripts to reach.
        I = this;
    }

    /// <summary>Called when object is destroyed.</summary>
    private void OnDestroy()
    {
        I = null;
        // A pending finish callback is dropped on destroy so it cannot fire on a later download
        // screen.
        s_OnFinishDownload = null;
    }

    /// <summary>Start is called on the frame when a script is enabled.</summary>
    private void Start()
    {
        // Paths are consumed by StartDownload, so SetDownloadPaths must be called before this
        // screen starts.
        ErrorCheck();

        // The downloader must exist before the first Update, which reads its progress.
        StartDownload();

        // Initialize icon list display.
        InitializeCharacterList();

        // BGM
        HpUIAudioPlayer.RequestBgm(HpUIAudioPlayer.eBGM_TYPE.INITIAL,
            () => HpUIAudioPlayer.PlayBgm(HpAcbManager.eINITIAL_BGM_CUE_ID.ASSET_DOWNLOAD), gameObject.name);

        // Transition back by Android return key.
        thisScreen.OnBackKeyPressed(() => { });
    }

    /// <summary>Update this instance.</summary>
    private void Update()
    {
        // Progress is polled every frame rather than pushed by the downloader.
        UpdateProgress();

        // The finish action runs on the main thread inside Update and is cleared, so it runs only
        // once.
        if (mbrIsDownloadFinished && s_OnFinishDownload != null) {
            s_OnFinishDownload();
            s_OnFinishDownload = null;
        }
    }
    #endregion // MonoBehaviour functions.


    #region Public interface

    /// <summary>Set Action to be executed when the download is completed.</summary>
    /// <param name="onFinish">Action to execute when the download is completed.</param>
    public static void SetOnFinishDownload(Action onFinish)
    {
        // Only one action is kept; a later call replaces the earlier one.
        s_OnFinishDownload = onFinish;
    }

    /// <summary>Set the path of the asset to be downloaded etc.</summary>
    /// <param name="assetPaths">The asset path to be downloaded.</param>
    /// <param name="ingameAssetBundlePaths">The ingame AssetBundle path to be downloaded.</param>
    /// <param name="outgameAssetBundlePaths">The outgame AssetBundle path to be downloaded.</param>
    public static void SetDownloadPaths(string[] assetPaths, string[] ingameAssetBundlePaths, string[] outgameAssetBundlePaths)
    {
        // Read once by StartDownload and then cleared.
        s_AssetPaths = assetPaths;

        s_IngameAssetBundlePaths = ingameAssetBundlePaths;

        s_OutgameAssetBundlePaths = outgameAssetBundlePaths;
    }

    #endregion // Public interface


    #region Private function

    /// <summary>Start the download.</summary>
    void StartDownload()
    {
        // Start a procedure to download necessary data.
        mbrDownloader = new HpAssetDownloadObserver(s_AssetPaths, s_IngameAssetBundlePaths, s_OutgameAssetBundlePaths,
            () => mbrIsDownloadFinished = true);

        // The static variable used for download is unnecessary, so wipe it.
        s_AssetPaths = null;

        // Cleared so a later download screen cannot reuse these paths by mistake.
        s_IngameAssetBundlePaths = null;

        s_OutgameAssetBundlePaths = null;
    }


    /// <summary>Initialize display of icon list.</summary>
    void InitializeCharacterList()
    {
        // Update InertList by connecting callbacks to buttons for moving icon list.
        nextUnitButton.OnClickUp(unitInertList.GoToNextItem);
        // Buttons only step the carousel; they do not touch the download.
        previousUnitButton.OnClickUp(unitInertList.GoToPrevItem);

        nextUnitButton.enabled = true;
        previousUnitButton.enabled = true;

        // Get the information of all the characters and units when the download is completed.
        masterCharacter = HpMasterManager.GetMasterDataCharacter().Values
            .OrderBy(character => character.keyId).ToList();
        // Units are sorted by key id so the carousel order is fixed; the item count follows the
        // unit list.
        masterUnit = HpMasterManager.GetMasterDataUnit().Values
            .OrderBy(unit => unit.keyId).ToList();

        unitInertList.itemNum = masterUnit.Count;
        unitInertList.Create();
    }


    /// <summary>Update the loading progress bar.</summary>
    void UpdateProgress()
    {
        var allAssetNum = mbrDownloader.GetAllAssetNumToDownload();
        var nowAssetNum = mbrDownloader.GetDownloadedAssetNum();

        // With nothing to download the bar stays at 0 instead of dividing by zero.
        if (allAssetNum == 0) {
            loadingProgress.SetProgress(0);
        } else {
            // Percent from 0 to 100; 30 of 120 assets gives 25.
            loadingProgress.SetProgress((float)nowAssetNum / (float)allAssetNum * 100.0f);
        }
    }

    /// <summary>Error Check</summary>
    void ErrorCheck()
    {
    }

    #endregion // Private function
}
