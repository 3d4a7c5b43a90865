/*
 * Manages CRI audio data for a staged scene. LoadFromDirectory scans a folder tree for .acf and
 * .acb files, pairs each .acb with an .awb of the same name in the same folder, initialises the
 * audio manager with the first .acf found and loads each cue sheet at once. LoadFromDirectoryAsync
 * does the same scan but reads the .acb bytes asynchronously, and IsLoadAsyncDone must be polled
 * until true to turn them into HpAudioAcb objects. The name lists and acbData grow together by
 * position, which GetAcbData and ToString rely on, and Destroy unloads the data and clears all of
 * them.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;


// 
// 演出Audioを管理するクラス。
// Rev 1.0
//
public class HpCharagekiAudio
{

    /*=========================================================================*/
    /* PRIVATE METHODS                                                                                  */ 
    /*=========================================================================*/
    private List<HpFileAsyncRequest>        mbrFileAsyncReq = new List<HpFileAsyncRequest>();    // AWBリクエスト
    /// <summary>
    /// Filled by LoadFromDirectoryAsync and read by IsLoadAsyncDone, with one entry per pending
    /// request in the same order; it is null when no async load is pending.
    /// </summary>
    private string[]                        mbrAsyncAwb;                                         // ロードしようとしているAWBのパス

    //
    // Acbフルパス配列からAwbフルパスを作る
    //
    private List<string>    ListUpAwbFiles( string[] pAcbFullPath )
    {
        List<string> ret = new List<string>();
        for (int i = 0; i < pAcbFullPath.Length; i++)
        {
            // Example: "/x/voice/v01.acb" gives "/x/voice/v01.awb". A missing file yields an empty
            // string, so the result always has one entry per .acb at the same index.
            string awb = Path.GetDirectoryName(pAcbFullPath[i]) + "/" + Path.GetFileNameWithoutExtension(pAcbFullPath[i]) + ".awb";
            if (File.Exists(awb))
                ret.Add(awb);
            else
                ret.Add(string.Empty);
        }
        return ret;
    }



    /*=========================================================================*/
    /* PUBLIC METHODS                                                                                  */
    /*=========================================================================*/
    //
    // 破棄
    //
    public void Destroy()
    {
        for (int i = 0; i < acbData.Count; i++)
        {
            if (acbData[i] != null)
            {
                // acbData entries are stored as LoadAcbData returns them, so any null ones are
                // skipped here.
                HpAudioManager.UnloadAudioData(acbData[i]);
            }
        }
        acbData.Clear();
        acfNameList.Clear();
        acbNameList.Clear();
        awbNameList.Clear();
    }

    //
    // .acb名を渡してAcbDataを取得する
    //
    public HpAudioAcb GetAcbData(string pAcbName)
    {
        // The name is normalised to file name plus .acb, so "v01", "v01.acb" and "dir/v01.acb" all
        // look up "v01.acb". The loop does not stop at a match, so with duplicate names the last
        // one wins, and an entry that reports IsEmpty is returned as null.
        string lowerName = Path.GetFileNameWithoutExtension(pAcbName) + ".acb";
        HpAudioAcb acb = null;
        for (int i = 0; i < acbNameList.Count; i++)
        {
            if (acbNameList[i] == lowerName)
            {
                acb = acbData[i];
            }
        }
        if (acb == null)
        {
            return acb;
        }
        if (acb.IsEmpty())
        {
            acb = null;
        }
        return acb;
    }

    private void _CollectCriAudioFiles(string pFullFolderPath, out string pOutAcf, out string[] pOutAcb, out string[] pOutAwb)
    {
        pOutAcf = string.Empty;
        pOutAcb = null;
        pOutAwb = null;

        string theDir = pFullFolderPath;
        // Both searches include subfolders, and the names found are appended without clearing, so
        // repeated loads with bAppendExisting accumulate.
        string[] acfFiles = Directory.GetFiles(theDir, "*.acf", SearchOption.AllDirectories);
        string[] acbFiles = Directory.GetFiles(theDir, "*.acb", SearchOption.AllDirectories);
        List<string> awbFiles = ListUpAwbFiles(acbFiles);

        // ファイル名をリストに保持
        for (int i = 0; i < acfFiles.Length; i++)
        {
            string filename =  Path.GetFileName(acfFiles[i]);
            acfNameList.Add(filename);
        }
        for (int i = 0; i < acbFiles.Length; i++)
        {
            string filename = Path.GetFileName(acbFiles[i]);
            acbNameList.Add(filename);
        }
        for (int i = 0; i < awbFiles.Count; i++)
        {
            string filename = Path.GetFileName(awbFiles[i]);
            if (filename != string.Empty)
            {
            }
            // A missing .awb is added as an empty name so awbNameList stays aligned with
            // acbNameList.
            awbNameList.Add(filename);
        }

        // This checks only the files found in this folder.
        if (acfFiles.Length > 0)
        {
            // CriAtomの初期化
            string criAtomConfigFilePath = acfFiles[0];
            // Only the first .acf is used; when none is found the manager is not initialised here
            // and pOutAcf stays empty.
            HpAudioManager.Initialize(criAtomConfigFilePath);

            // 出力
            pOutAcf = criAtomConfigFilePath;
        }

        // 出力
        pOutAcb = acbFiles;
        pOutAwb = awbFiles.ToArray();
    }

    //
    // .acfファイルがあるフォルダのパスを渡して、中身にある.acb.awbを全部読み込む
    // pFullFolderPath    :   フルパス。
    // bAppendExisting    :   既に保持済のデータを保持するか
    //
    public void LoadFromDirectory(string pFullFolderPath, bool bAppendExisting = true)
    {
        if (!bAppendExisting)
        {
            Destroy();
        }

        string criAtomConfigFilePath;       // cri内部でSoundManager系のメソッドを呼ぶときに利用するのでここで取得しとくとよい
        string[] acbFiles;
        string[] awbFiles;
        _CollectCriAudioFiles(pFullFolderPath, out criAtomConfigFilePath, out acbFiles, out awbFiles);

        // 汎用データを入れる
        for (int i = 0; i < acbFiles.Length; i++)
        {
            // A missing .awb is passed as an empty path.
            HpAudioAcb acb = HpAudioManager.LoadAcbData(acbFiles[i], awbFiles[i]);
            acbData.Add(acb);
        }
    }

    //
    // .acfファイルがあるフォルダのパスを渡して、中身にある.acb.awbを全部非同期で読み込む
    // pFullFolderPath :   フルパス。
    // bAppendExisting :   既に保持済のデータを保持するか
    //
    public void LoadFromDirectoryAsync(string pFullFolderPath, bool bAppendExisting)
    {
        if (!bAppendExisting)
        {
            Destroy();
        }

        string criAtomConfigFilePath;       // cri内部でSoundManager系のメソッドを呼ぶときに利用するのでここで取得しとくとよい
        string[] acbFiles;
        _CollectCriAudioFiles(pFullFolderPath, out criAtomConfigFilePath, out acbFiles, out mbrAsyncAwb);

        // The new request list replaces the old one, so starting another async load before
        // IsLoadAsyncDone returned true drops the earlier requests.
        mbrFileAsyncReq = new List<HpFileAsyncRequest>();
        for (int i = 0; i < acbFiles.Length; i++)
        {
            HpFileAsyncRequest req = HpFileAsync.ReadAllBytes(acbFiles[i]);
            mbrFileAsyncReq.Add(req);
        }
    }

    //
    // 非同期読み込みが終わったかを確認。全部終わった場合にはすでにRequestしていたAcbをコンストラクタで読み込む
    //
    public bool IsLoadAsyncDone()
    {
        // With no requests the method reports done at once.
        bool bAllDone = true;
        for (int i = 0; i < mbrFileAsyncReq.Count; i++)
        {
            if (!mbrFileAsyncReq[i].isDone)
            {
                bAllDone = false;
                break;
            }
        }

        if (bAllDone)
        {
            for (int i = 0; i < mbrFileAsyncReq.Count; i++)
            {
                // Request i pairs with the name at the same position among the names added by this load.
                HpAudioAcb acb = HpAudioManager.LoadAcbData(acbNameList[acbNameList.Count - mbrFileAsyncReq.Count + i], mbrFileAsyncReq[i].bytes, mbrAsyncAwb[i]);
                acbData.Add(acb);
            }
            // With the requests cleared, a later call returns true without adding data.
            mbrFileAsyncReq.Clear();
            mbrAsyncAwb = null;
        }

        return bAllDone;
    }

    //
    public override string ToString()
    {
        string texts = "<HpCharagekiAudio>\n";
        texts += "ACF : " + acfNameList.Count + "\n";
        for (int i = 0; i < acfNameList.Count; i++)
        {
            texts += "   " + acfNameList[i] + "\n";
        }
        texts += "=========================================================================\n";
        texts += "ACB : " + acbNameList.Count + " / " + awbNameList.Count + "\n";
        for (int i = 0; i < acbNameList.Count; i++)
        {
            texts += "   " + acbNameList[i] + " , (AWB: " + awbNameList[i] + ")\n";
            // acbData and awbNameList must hold a non-null entry for every acb name here.
            texts += acbData[i].ToString() + "\n";
            texts += "----------------------------------\n";
        }

        return texts;
    }
    


    /*=========================================================================*/
    /* PUBLIC VARIABLES                                                                              */
    /*=========================================================================*/
    public List<string>                         acfNameList = new List<string>();                   // 読み込んだAcfのファイル名
    public List<string>                         acbNameList = new List<string>();                   // 読み込んだAcbのファイル名
    public List<string>                         awbNameList = new List<string>();                   // 読み込んだAwbのファイル名
    public List<HpAudioAcb>                     acbData = new List<HpAudioAcb>();                   // Acbデータ

}
