/*
 * Reads binary master-data files in the background and decodes them into an int-keyed dictionary,
 * a bounded number of records per frame. LoadAsync forwards to the scene instance I, which starts
 * the file read and queues a HpLoadingProgress. Update works only on the head of that queue: once
 * the read finishes, it decrypts the bytes once, reads the record count, and then calls
 * DecodeToMstDic each frame until all records are registered. When decoding is done, the head's
 * callbacks receive the dictionary and the entry is removed, so files finish one at a time in
 * request order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class HpDecodingProgressToMstDic
{
    /// <summary>
    /// Record count read from the file header by Update.
    /// </summary>
    public long mstBinNum = 0;
    /// <summary>
    /// Index of the next record to decode, saved when a frame's quota runs out so the next frame
    /// resumes there.
    /// </summary>
    public long mstCurrentBinIndex = 0;
    /// <summary>
    /// Byte offset into the decrypted bytes, advanced by ref in each Decode_ call; zero means the
    /// header has not been read yet.
    /// </summary>
    public int mstCurrentClusterIndex = 0;
    public System.Collections.IDictionary mstDataDic = null;
    public bool isDone = false;
    /// <summary>
    /// Records decoded per frame; with 0 the loop returns before decoding anything while records
    /// remain.
    /// </summary>
    public int oneTimeLoopNum = 0;
    /// <summary>
    /// Decodes one record and stores it under its key; it lets DecodeToMstDic stay non-generic.
    /// </summary>
    public System.Action<int, byte[], bool> registerAction = null;
}

public class HpLoadingProgress
{
    public System.Type mstType = null;
    public List<System.Action<System.Collections.IDictionary>> callbackActions = null;
    public HpFileAsyncRequest progressToBin = null;
    public HpDecodingProgressToMstDic progressToMstDic = null;
    public bool isLittleEndian = false;
    /// <summary>
    /// Update runs every frame, so this flag keeps the bytes from being decrypted more than once.
    /// </summary>
    public bool isDecrypted = false;
}

public class HpLoadMasterDataAsync : MonoBehaviour
{
    public const int c_ONE_TIME_LOOP_COUNT_TO_MSTDIC = 100;

    public static HpLoadMasterDataAsync I = null;

    /// <summary>
    /// FIFO queue; only index 0 is ever advanced, so a finished read behind an unfinished one
    /// waits.
    /// </summary>
    private List<HpLoadingProgress> mbrLoadingProgressList = null;

    /// <summary>非同期でマスタデータをロードする.</summary>
    /// <param name="pFilePath">ロードしたいファイルのパス.</param>
    /// <param name="pCallbackAction">ロードしたマスタの辞書をPrams引数として受け取るAction.</param>
    /// <param name="sOneTimeLoopNum">1フレームあたりに非同期処理する件数.</param>
    /// <param name="bIsLittleEndian">マスタデータをリトルエンディアンでエンコードしたかどうか（デフォルトはfalse）.</param>
    public static void LoadAsync<T>(string pFilePath, System.Action<Dictionary<int, T>> pCallbackAction, int sOneTimeLoopNum = c_ONE_TIME_LOOP_COUNT_TO_MSTDIC, bool bIsLittleEndian = false) where T : HpMasterData
    {
        if (I != null)
        {
            I.InternalLoadAsync(pFilePath, pCallbackAction, sOneTimeLoopNum, bIsLittleEndian);
        }
        else
        {
            HpDebug.Log("Please call HpLoadMasterDataAsync.LoadAsync from Scene that has HpLoadMasterDataAsync instance.");
        }
    }

    /// <summary>マスタデータの非同期ロードの進捗.</summary>
    public static List<HpLoadingProgress> GetLoadingProgresses()
    {
        if (I != null)
        {
            // Returns the live queue, not a copy.
            return I.mbrLoadingProgressList;
        }
        return null;
    }

    void Awake()
    {
        I = this;
        this.mbrLoadingProgressList = new List<HpLoadingProgress>();
    }

    void OnDestroy()
    {
        I = null;
    }

    void Update()
    {
        if (this.mbrLoadingProgressList.Count <= 0 || this.mbrLoadingProgressList[0].progressToBin.isDone == false)
        {
            return;
        }

        if (this.mbrLoadingProgressList[0].isDecrypted == false)
        {
            this.mbrLoadingProgressList[0].progressToBin.bytes = HpCrypt.DecryptBytes(this.mbrLoadingProgressList[0].progressToBin.bytes, HpAPICacheData.GetPCache().p);
            this.mbrLoadingProgressList[0].isDecrypted = true;
        }

        // Decode_MstBinNum moves the offset past the count, so this branch runs once per file.
        if (this.mbrLoadingProgressList[0].progressToMstDic.mstCurrentClusterIndex == 0)
        {
            this.mbrLoadingProgressList[0].progressToMstDic.mstBinNum = HpMasterCluster.Decode_MstBinNum(this.mbrLoadingProgressList[0].progressToBin.bytes, ref this.mbrLoadingProgressList[0].progressToMstDic.mstCurrentClusterIndex, this.mbrLoadingProgressList[0].isLittleEndian);
        }

        if (this.mbrLoadingProgressList[0].progressToMstDic.isDone == false)
        {
            this.DecodeToMstDic(this.mbrLoadingProgressList[0]);
        }
        else
        {
            // Callbacks run on the frame after decoding ends, then the entry leaves the queue.
            for (int i = 0; i < this.mbrLoadingProgressList[0].callbackActions.Count; ++i)
            {
                this.mbrLoadingProgressList[0].callbackActions[i](this.mbrLoadingProgressList[0].progressToMstDic.mstDataDic);
            }

            this.mbrLoadingProgressList.RemoveAt(0);
        }
    }

    private void InternalLoadAsync<T>(string pFilePath, System.Action<Dictionary<int, T>> pCallbackAction, int sOneTimeLoopNum, bool bIsLittleEndian = false) where T : HpMasterData
    {
        if (File.Exists(pFilePath) == true)
        {
            HpLoadingProgress _mbrLoadingProgressList = new HpLoadingProgress();
            _mbrLoadingProgressList.progressToBin = HpFileAsync.ReadAllBytes(pFilePath);
            _mbrLoadingProgressList.progressToMstDic = new HpDecodingProgressToMstDic();
            _mbrLoadingProgressList.isLittleEndian = bIsLittleEndian;
            _mbrLoadingProgressList.callbackActions = new List<System.Action<System.Collections.IDictionary>>();
            // The typed callback is wrapped to accept the untyped dictionary stored in mstDataDic.
            _mbrLoadingProgressList.callbackActions.Add(HpDef.ConvertCallbackActionType(pCallbackAction));
            _mbrLoadingProgressList.mstType = typeof(T);
            _mbrLoadingProgressList.progressToMstDic.oneTimeLoopNum = sOneTimeLoopNum;
            _mbrLoadingProgressList.progressToMstDic.mstDataDic = new Dictionary<int, T>();
            _mbrLoadingProgressList.progressToMstDic.registerAction = (int sIndex, byte[] pBinary, bool bIsLittleEndianTmp) =>
            {
                T tmp = HpMasterBin.Decode<T>(pBinary, bIsLittleEndianTmp);
                tmp.keyId = sIndex;
                // Dictionary.Add throws ArgumentException if two records share a key.
                _mbrLoadingProgressList.progressToMstDic.mstDataDic.Add(sIndex, tmp);
            };

            this.mbrLoadingProgressList.Add(_mbrLoadingProgressList);
        }
        else
        {
            // A missing file queues nothing, so the callback is never called.
            HpDebug.Log("No file->" + pFilePath);
        }
    }

    private void DecodeToMstDic(HpLoadingProgress pLoadingProgress)
    {
        byte[] _mbrBytes = pLoadingProgress.progressToBin.bytes;
        HpDecodingProgressToMstDic _mbrLoadingProgressList = pLoadingProgress.progressToMstDic;

        int _mbrLoopCount = 0;
        if (_mbrLoadingProgressList.mstCurrentClusterIndex < _mbrBytes.Length)
        {
            // With 250 records and a quota of 100, frames decode records 0-99, then 100-199, then
            // 200-249, and that third frame sets isDone.
            for (long i = _mbrLoadingProgressList.mstCurrentBinIndex; i < _mbrLoadingProgressList.mstBinNum; ++i)
            {
                if (_mbrLoopCount == _mbrLoadingProgressList.oneTimeLoopNum)
                {
                    _mbrLoadingProgressList.mstCurrentBinIndex = i;
                    return;
                }

                long _mbrKey = HpMasterCluster.Decode_MstBinID(_mbrBytes, ref _mbrLoadingProgressList.mstCurrentClusterIndex, pLoadingProgress.isLittleEndian);
                byte[] _mbrBin = HpMasterCluster.Decode_MstBinData(_mbrBytes, ref _mbrLoadingProgressList.mstCurrentClusterIndex, pLoadingProgress.isLittleEndian);

                // The long key is cast to int to match the dictionary's key type.
                _mbrLoadingProgressList.registerAction((int)_mbrKey, _mbrBin, pLoadingProgress.isLittleEndian);

                ++_mbrLoopCount;
            }
        }

        // Reached both after the last record and when the offset is already at or past the end of
        // the bytes.
        _mbrLoadingProgressList.isDone = true;
    }
}
