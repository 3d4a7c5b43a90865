/*
 * Gathers the rhythm code's shared enums, constants and static helpers. Chart loading uses
 * MakeNote and CalcKeyOnAndOffSample to turn tick positions into sample positions at
 * s_sSampleRate. TryToMakeChainData and TryToMakeSameNoteData build link records kept apart from
 * the notes, and ConnectFlickChains and ConnectSameNotes then write those links into notes held in
 * per-lane dictionaries keyed by tick, so every note a record names must already be in the maps.
 * Input code queries lists of OrTapInputData through the TapType helpers, and the canvas helpers
 * convert between screen pixels and a canvas space whose origin is its centre.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;


public class OrDef
{
    /// <summary>
    /// MAX follows the three real levels and counts them; GetBntName has no case for it and returns
    /// string.Empty.
    /// </summary>
    public enum eDIFFICULTY : int
    {
        DEBUT = 0,
        REGULAR,
        PRO,
        MAX
    }

    /// <summary>
    /// The HOLDING group (HOLDING and its four flick forms) is what TapTypeHolding tests, and the
    /// five END values are what IsTapEnd tests.
    /// </summary>
    public enum eTAP_INPUT_TYPE : int
    {
        NONE = 0,
        BEGIN,
        HOLDING,

        HOLDING_FLICK_UP,
        HOLDING_FLICK_DOWN,
        HOLDING_FLICK_LEFT,
        HOLDING_FLICK_RIGHT,

        END_NORMAL,
        END_FLICK_UP,
        END_FLICK_DOWN,
        END_FLICK_LEFT,
        END_FLICK_RIGHT,
    }


    /// <summary>
    /// Each LONG_ value is exactly 9 above its short counterpart, which MakeNote relies on when it
    /// adds 9 for notes longer than one tick; NONE comes after them at 18.
    /// </summary>
    public enum eNOTE_TYPE : int
    {
        NORMAL = 0,                 // ノーマルノーツ
        FLICK_UP,                   // 上のみのフリック
        FLICK_DOWN,                 // 下のみのフリック
        FLICK_LEFT,                 // 左のみのフリック
        FLICK_RIGHT,                // 右のみのフリック
        FLICK_UP_DOUBLE,            // 上に同じタイミングで２つのフリック
        FLICK_LEFT_RIGHT,           // 左右に同じタイミングで２つのフリック
        DOUBLE,                     // 同じタイミングで二つのノーマルノーツ
        TRIPLE,                     // 同じタイミングで三つのノーマルノーツ
        LONG_NORMAL = 9,            // ロングノーマルノーツ
        LONG_FLICK_UP,              // ロング上のみのフリック
        LONG_FLICK_DOWN,            // ロング下のみのフリック
        LONG_FLICK_LEFT,            // ロング左のみのフリック
        LONG_FLICK_RIGHT,           // ロング右のみのフリック
        LONG_FLICK_UP_DOUBLE,       // ロング上に同じタイミングで２つのフリック
        LONG_FLICK_LEFT_RIGHT,      // ロング左右に同じタイミングで２つのフリック
        LONG_DOUBLE,                // ロング同じタイミングで二つのノーマルノーツ
        LONG_TRIPLE,                // ロング同じタイミングで三つのノーマルノーツ
        NONE
    }

    public enum eNOTE_SOUND_TYPE : int
    {
        SOUND_A = 0,
        SOUND_B = 1,
    }

    /// <summary>
    /// FALSE means no link and TryToMakeChainData refuses it; TRUE, HEAD and ZIGZAG are continuous
    /// flicks and the eight SLIDE_ values are slides, so ConnectFlickChains writes the two kinds to
    /// different next-note fields.
    /// </summary>
    public enum eFLICKCHAINFLAG : int
    {
        FALSE = 0,
        TRUE,
        HEAD,
        ZIGZAG,

        SLIDE_HEAD,
        SLIDE_NEXT_RIGHT,
        SLIDE_NEXT_LEFT,
        SLIDE_LEFT_RIGHT,
        SLIDE_RIGHT_LEFT,
        SLIDE_TAIL,
        SLIDE_TAIL_FLICK,
        SLIDE_TAIL_FLICK_REV,
    }

    public enum eLIVE_TYPE : int
    {
        STANDARD = 0,
        SAIKO_LIVE,
        MARATHON_EVENT,
        CYCLE_EVENT,
        SCENARIO
    }

    public enum eRHYTHM_ON_OFF_FLAG : int
    {
        EFFECT = 0,
        SE,
        VOICE,
    }

    public enum eNOTE_JUDGE_TYPE : int
    {
        NONE = 0,
        LOST,
        MISS,
        GOOD,
        GREAT,
        PERFECT
    }

    /// <summary>
    /// The four ON/OFF values index each note's pNextNote_SAME array in ConnectSameNotes; MAX is
    /// the count after them, and TryToMakeSameNoteData refuses it.
    /// </summary>
    public enum eSAME_NOTE_TIMING : int
    {
        ON_ON = 0,
        ON_OFF,
        OFF_ON,
        OFF_OFF,

        MAX,
    }
    public enum eFirstFlick : int
    {
        LEFT = 0,
        RIGHT = 1,
    }

    public enum eRANK_TYPE : int
    {
        RANK_C = 0,
        RANK_B,
        RANK_A,
        RANK_S,
        RANK_SS
    }

    /// <summary>
    /// NOP sits at -1 so the three real pieces keep the indices 0 to 2.
    /// </summary>
    public enum eQTE_PIECE_TYPE : int
    {
        NOP = -1,
        STAR = 0,               // 星型（青）
        CIRCLE,                 // 円形（オレンジ）
        SQUARE,                 // 四角形（黄）
    }

    public enum eRHYTHM_MODE : int
    {
        A_MODE = 0,     // ノーツ演出+エゴサークル演出
        B_MODE,         // セリフ+ボタン演出
    }

    public enum eNOTE_VISUAL_TYPE : int
    {
        VISUAL_A = 0,
        VISUAL_B,
        VISUAL_C,
    }

    public enum eTIMELINE_BLOCK_STATE : int
    {
        WAIT = 0,
        NOTICE,
        IN_GROOVE,
        SCORE_FEEDBACK,
        SELECTING_CARD,
        SHOW_SELECTED_CARD,
        IN_QTE,
        STOP_PERFORMANCE,
        END,
    }


    public const string c_pBntFormatId = "BNT";

    public const float c_fDetectHeadsetInterval = 0.5f;

    // ハードからの値を信じる音声同期インターバル(sample単位)
    public const long c_sSyncInterval = 1;

    public const int c_sCardCountFirst = 2;
    public const int c_sCardCountSecond = 1;

    // ライブ中の選択アイドルのデフォルト値
    public const int c_sCenterIdolID = 2;

    // レイテンシのデフォルト設定
    public const int c_sDefaultLatency = 0;

    // レイテンシ設定の最小:-1000ミリ秒(-1秒)
    public const int c_sMinLatency = -1000;

    // レイテンシ設定の最大:1000ミリ秒(1秒)
    public const int c_sMaxLatency = 1000;
    #region アトリビュートのキー
    public const string c_pATTR_KEY_BASIC = "BASIC";
    public const string c_pATTR_KEY_OPTION = "OPTION";
    public const string c_pATTR_KEY_BPM = "BPM";
    public const string c_pATTR_KEY_CONTINUOUS = "CONTINUOUS";
    public const string c_pATTR_KEY_SAME = "SAME";

    #endregion

    // キューシート名
    public static string s_pCRI_DATA_PATH = "cri_data";
    public static string s_pACB_NAME = "or_acb";
    public static string s_pAWB_NAME = "or_awb";
    /// <summary>
    /// These names are static fields rather than constants, so they can be reassigned at run time;
    /// GetBntName reads the three chart names each time it is called.
    /// </summary>
    public static string s_pBNT_NAME_DEBUT = "or_bnt_01";
    public static string s_pBNT_NAME_REGULAR = "or_bnt_02";
    public static string s_pBNT_NAME_PRO = "or_bnt_03";
    public static string s_pLYRICS_NAME = "or_lyrics";


    // データがセーブされているディレクトリ名
    public static string s_pSERIALIZE_DATA_PATH = "play_data";

    // 楽曲ファイルのサンプリングレート
    public static int s_sSampleRate = 44100;

    // カード選択の位置からボックスの値へのテーブル
    public static int[] s_pCardSelectBox = { 2, 1, 3, 0, 4 };

    // ディレクトリ名から楽曲IDを取得するための正規表現
    public static Regex s_pRegexDataFolder = new Regex(@"da\d+");

    /// <summary>
    /// Maps a difficulty to its chart cue sheet name; MAX or any value outside the three levels
    /// falls through the switch and returns string.Empty.
    /// </summary>
    public static string GetBntName(OrDef.eDIFFICULTY eDifficulty)
    {
        string pResultName = string.Empty;
        switch (eDifficulty)
        {
            case OrDef.eDIFFICULTY.DEBUT: pResultName = s_pBNT_NAME_DEBUT; break;
            case OrDef.eDIFFICULTY.REGULAR: pResultName = s_pBNT_NAME_REGULAR; break;
            case OrDef.eDIFFICULTY.PRO: pResultName = s_pBNT_NAME_PRO; break;

        }
        return pResultName;
    }

    /// <summary>
    /// Checks two closed ranges of eNOTE_TYPE, 1 to 4 and 10 to 13, so FLICK_UP_DOUBLE,
    /// FLICK_LEFT_RIGHT and their long forms lie outside both and return false.
    /// </summary>
    public static bool IsFlickNote(OrDef.eNOTE_TYPE eType)
    {
        return (OrDef.eNOTE_TYPE.FLICK_UP <= eType && eType <= OrDef.eNOTE_TYPE.FLICK_RIGHT) ||
            (OrDef.eNOTE_TYPE.LONG_FLICK_UP <= eType && eType <= OrDef.eNOTE_TYPE.LONG_FLICK_RIGHT);
    }

    /// <summary>
    /// Linear scan for any entry whose input type equals eType; a null or empty list gives false.
    /// </summary>
    public static bool TapTypeContains(List<OrTapInputData> pList, eTAP_INPUT_TYPE eType)
    {
        if (pList != null)
        {
            for (int i = 0; i < pList.Count; i++)
                if (eType == pList[i].eTapInputType)
                    return true;
        }
        return false;
    }
    /// <summary>
    /// Same scan as TapTypeContains, but also reports the finger of the first matching entry in
    /// list order; sOutFingerId stays -1 when nothing matches or the list is null.
    /// </summary>
    public static bool TapTypeContainsEx(List<OrTapInputData> pList, out int sOutFingerId, eTAP_INPUT_TYPE eType)
    {
        sOutFingerId = -1;
        if (pList != null)
        {
            for (int i = 0; i < pList.Count; i++)
            {
                if (eType == pList[i].eTapInputType)
                {
                    sOutFingerId = pList[i].sFingerID;
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Tries each requested type in argument order and stops at the first one present; with no
    /// types given it returns false.
    /// </summary>
    public static bool TapTypeContains_OR(List<OrTapInputData> pList, params eTAP_INPUT_TYPE[] pTypes)
    {
        for (int i = 0; i < pTypes.Length; i++)
        {
            if (TapTypeContains(pList, pTypes[i]))
                return true;
        }
        return false;
    }
    /// <summary>
    /// The finger id comes from the first type in argument order that has a match, not from the
    /// earliest entry in the list. Example: a list of [finger 3 END_NORMAL, finger 5 BEGIN] queried
    /// with (BEGIN, END_NORMAL) returns true with finger 5.
    /// </summary>
    public static bool TapTypeContainsEx_OR(List<OrTapInputData> pList, out int sOutFingerId, params eTAP_INPUT_TYPE[] pTypes)
    {
        sOutFingerId = -1;
        for (int i = 0; i < pTypes.Length; i++)
        {
            if (TapTypeContainsEx(pList, out sOutFingerId, pTypes[i]))
                return true;
        }
        return false;
    }
    /// <summary>
    /// True when any entry is HOLDING or one of the four HOLDING_FLICK types; BEGIN and the END
    /// types do not count, and a null list gives false.
    /// </summary>
    public static bool TapTypeHolding(List<OrTapInputData> pList)
    {
        if (pList != null)
        {
            for (int i = 0; i < pList.Count; i++)
                if (pList[i].eTapInputType == eTAP_INPUT_TYPE.HOLDING ||
                    pList[i].eTapInputType == eTAP_INPUT_TYPE.HOLDING_FLICK_UP ||
                    pList[i].eTapInputType == eTAP_INPUT_TYPE.HOLDING_FLICK_DOWN ||
                    pList[i].eTapInputType == eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT ||
                    pList[i].eTapInputType == eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT
                    )
                    return true;
        }
        return false;
    }
    /// <summary>
    /// Tests a single value rather than a list: true for END_NORMAL and the four END_FLICK types
    /// only.
    /// </summary>
    public static bool IsTapEnd(eTAP_INPUT_TYPE eType)
    {
        switch (eType)
        {
            case eTAP_INPUT_TYPE.END_NORMAL:
            case eTAP_INPUT_TYPE.END_FLICK_UP:
            case eTAP_INPUT_TYPE.END_FLICK_DOWN:
            case eTAP_INPUT_TYPE.END_FLICK_LEFT:
            case eTAP_INPUT_TYPE.END_FLICK_RIGHT:
                return true;

        }
        return false;
    }

    /// <summary>
    /// Appends s_pSERIALIZE_DATA_PATH to Application.persistentDataPath with a forward slash; it
    /// only builds the path and does not create the directory.
    /// </summary>
    public static string GetSerializePath()
    {
        string pPlatformPath = Application.persistentDataPath;

        //保存path
        string pFilePath = pPlatformPath + "/" + s_pSERIALIZE_DATA_PATH;

        return pFilePath;

    }

    /// <summary>
    /// Reads Screen.width and Screen.height on each call, so the result follows resolution changes.
    /// </summary>
    public static Vector2 GetGameScreenRes()
    {
        Vector2 vRes = new Vector2(Screen.width, Screen.height);
        return vRes;
    }
    /// <summary>
    /// Returns the screen size in the canvas's reference units, with z set to 0. A size comes only
    /// from a CanvasScaler in MatchWidthOrHeight mode whose match value is 0 or below, or 1 or
    /// above; no scaler, another match mode, or a value strictly between 0 and 1 returns
    /// Vector3.zero.
    /// </summary>
    public static Vector3 GetScreenResInCanvasSpace(Canvas pCanvas)
    {
        // エラーメッセージ用の名前を取得.
        string pErrorMessageFormat = "[OrDef] failed to get ScreenRes in canvas:" + pCanvas.name;
        // キャンバスのCanvasScalerを撮ってくる.
        CanvasScaler pScaler = pCanvas.GetComponent<CanvasScaler>();
        // スケーラー内装の場合.
        if (pScaler != null)
        {
            // 解像度を調整する方法が MatchWidthOrHeight の場合.
            if (pScaler.screenMatchMode == CanvasScaler.ScreenMatchMode.MatchWidthOrHeight)
            {
                // マッチングモードがMatchWidthならば、キャンバスの横の大きさ方向に調整基準.
                // マッチングモードがMatchHeightならば、キャンバスの縦の大きさ方向に調整基準.
                if (pScaler.matchWidthOrHeight > 0.0f && pScaler.matchWidthOrHeight < 1.0f)
                {

                }
                else
                {
                    // A match value above 0 (here 1 or more) keeps the reference height fixed; 0
                    // or less keeps the reference width fixed.
                    bool isMatchLandscape = pScaler.matchWidthOrHeight > 0.0f;
                    Vector2 vReferenceRes = pScaler.referenceResolution;
                    Vector2 vGameScreenRes = GetGameScreenRes();

                    if (isMatchLandscape)
                    {
                        // Example: a 1920x1080 screen with a 1280x720 reference gives aspect
                        // 1.777..., so x = 1.777... * 720 = 1280 and the result is (1280, 720, 0).
                        float fAspectValue = vGameScreenRes.x / vGameScreenRes.y;
                        float fHeight = fAspectValue * vReferenceRes.y;
                        return new Vector3(fHeight, vReferenceRes.y, 0.0f);
                    }
                    else
                    {
                        // This branch reads Screen directly for the inverse aspect. Example: a
                        // 1080x2160 screen with reference width 750 gives 2 * 750 = 1500, so the
                        // result is (750, 1500, 0).
                        float fAspectValue = (float)Screen.height / (float)Screen.width;
                        float fWidth = fAspectValue * vReferenceRes.x;
                        return new Vector3(vReferenceRes.x, fWidth, 0.0f);
                    }
                }
            }
        }
        return Vector3.zero;
    }
    /// <summary>
    /// 指定したキャンバス空間の左端座標と1レーンあたりの横幅を返す
    /// </summary>
    /// <param name="fScreenWidthInCanvas">キャンバス空間での画面横幅</param>
    /// <param name="fValidRange">判定有効領域の割合</param>
    /// <param name="sLaneNum">レーン数</param>
    /// <param name="fMostLeftX">返す左端x座標</param>
    /// <param name="fDistXPerLane">返す1レーンあたりの横幅</param>
    /// <param name="bCenterPos">左端がレーン中央かどうか</param>
    public static void GetLanePosLeft_and_Distance(float fScreenWidthInCanvas, float fValidRange, int sLaneNum, out float fMostLeftX, out float fDistXPerLane, bool bCenterPos)
    {
        // 判定有効領域の横幅.
        float fValidWidth = fScreenWidthInCanvas * fValidRange;
        // レーンの横幅: 判定有効領域の横幅 ÷ レーン数.
        fDistXPerLane = fValidWidth / (float)sLaneNum;
        // キャンバスの左端のx座標.
        float fCanvasLeftX = fScreenWidthInCanvas * (-0.5f);
        // 判定が無い領域の横幅の半分.
        float fInValidWidthHalf = (fScreenWidthInCanvas - fValidWidth) * 0.5f;
        // 判定有効領域の左端のx座標: キャンバスの左端 + 判定が無い領域の横幅の半分.
        fMostLeftX = fCanvasLeftX + fInValidWidthHalf;
        // レーン中心位置なら、レーン左端 + 横幅の半分.
        if (bCenterPos)
        {
            // The left edge assumes the canvas origin is at its centre. Example: width 1280, valid
            // range 0.8 and 4 lanes give 1024 valid units and 256 per lane, a left edge of -640 +
            // 128 = -512, and -384 when bCenterPos moves it to the first lane's centre.
            fMostLeftX += fDistXPerLane * 0.5f;
        }
    }
    /// <summary>
    /// Shifts a centred canvas position by half the canvas size, divides by the canvas size, then
    /// scales by the screen size in pixels. Example: a 1280x720 canvas on a 1920x1080 screen maps
    /// (0, 0) to (960, 540) and (-640, -360) to (0, 0); z of the result is always 0.
    /// </summary>
    public static Vector3 GetPos_Canvas2ScreenSpace(Vector3 vPosCanvasSpace, Canvas pCanvas)
    {
        Vector2 vScreenCanvasRes = GetScreenResInCanvasSpace(pCanvas);
        vPosCanvasSpace.x += vScreenCanvasRes.x * 0.5f;
        vPosCanvasSpace.y += vScreenCanvasRes.y * 0.5f;
        Vector2 vPercentPos = new Vector2();
        vPercentPos.x = vPosCanvasSpace.x / vScreenCanvasRes.x;
        vPercentPos.y = vPosCanvasSpace.y / vScreenCanvasRes.y;

        Vector2 vGameResScreenSpace = GetGameScreenRes();
        Vector3 vResult = new Vector3();
        vResult.x = vPercentPos.x * vGameResScreenSpace.x;
        vResult.y = vPercentPos.y * vGameResScreenSpace.y;

        return vResult;
    }
    /// <summary>
    /// Inverse of GetPos_Canvas2ScreenSpace: divide by the screen size, scale by the canvas size,
    /// then subtract half the canvas size so the screen centre becomes (0, 0); z of the result is
    /// 0.
    /// </summary>
    public static Vector3 GetPos_Screen2CanvasSpace(Vector3 vPosScreenSpace, Canvas pCanvas)
    {
        Vector2 vGameResScreenSpace = GetGameScreenRes();
        Vector2 vPercentPos = new Vector2();
        vPercentPos.x = vPosScreenSpace.x / vGameResScreenSpace.x;
        vPercentPos.y = vPosScreenSpace.y / vGameResScreenSpace.y;

        Vector2 vScreenCanvasRes = GetScreenResInCanvasSpace(pCanvas);
        Vector3 vResult = new Vector3();
        vResult.x = vPercentPos.x * vScreenCanvasRes.x;
        vResult.y = vPercentPos.y * vScreenCanvasRes.y;
        vResult.x -= vScreenCanvasRes.x * 0.5f;
        vResult.y -= vScreenCanvasRes.y * 0.5f;

        return vResult;

    }

    /// <summary>
    /// Ignores a null object and calls SetActive only when the object's own activeSelf flag differs
    /// from the request; the parent's state is not looked at.
    /// </summary>
    public static void GoSetActive(GameObject pGo, bool bActive)
    {
        if (pGo == null)
            return;

        if (pGo.activeSelf != bActive)
            pGo.SetActive(bActive);
    }

    /// <summary>
    /// beat単位からサンプル単位の計算
    /// </summary>
    public static void CalcKeyOnAndOffSample(float fBpm, int sTickPerBeat, int sTick, int sLength, out long lOutKeyOn, out long lOutKeyOff)
    {
        // 楽曲のBPM.
        double iMusicBpmPerSec = fBpm / 60.0;
        // 秒間BPM → サンプル長BPM.
        double iSampleLengthBpmPerSec = iMusicBpmPerSec * sTickPerBeat;
        // 何サンプルで1Beat?
        double iSamplePer1Beat = (double)s_sSampleRate / iSampleLengthBpmPerSec;
        // キーオン.
        lOutKeyOn = (long)(sTick * iSamplePer1Beat);
        // キーオフ.
        lOutKeyOff = (long)((sTick + sLength) * iSamplePer1Beat);
        // サンプル単位の長さが１なら即削除.
        if (sLength == 1)
        {
            // Samples per tick is s_sSampleRate / (fBpm / 60 * sTickPerBeat), and the casts
            // truncate toward zero. Example: 120 BPM at 480 ticks per beat is 960 ticks per second
            // and 45.9375 samples per tick, so tick 960 with length 480 gives key-on 44100 and
            // key-off 66150; with length 1 the key-off is forced to 44101 instead of 44145.
            lOutKeyOff = lOutKeyOn + 1;
        }
    }

    /// <summary>
    /// 楽曲のBPMのノーツデータを作る.
    /// </summary>
    /// <param name="sLane">レーン数.</param>
    /// <param name="sTick">ティック数.</param>
    /// <param name="sLength">長さ.</param>
    public static OrNote MakeNote(int sLane, int sTick, int sLength, int sGenerate, int sType_, int sTickPerBeat, float fBpm)
    {
        int iType = sType_;

        if (1 < sLength)
        {
            // Turns a short type into its long form, which sits 9 higher in eNOTE_TYPE; example:
            // FLICK_UP (1) with length 4 becomes LONG_FLICK_UP (10), while a length of 1 or less
            // keeps the short type.
            iType += 9;
        }

        long lNoteKeyOnSample;
        long lNoteKeyOffSample;
        CalcKeyOnAndOffSample(fBpm, sTickPerBeat, sTick, sLength, out lNoteKeyOnSample, out lNoteKeyOffSample);
        OrNote pNote = new OrNote(lNoteKeyOnSample, lNoteKeyOffSample, sGenerate, iType);
        pNote.sLaneId = sLane;

        return pNote;
    }

    /// <summary>
    /// フリック用の情報格納先を用意する
    /// フリック判定用のデータはノートと切り離されているので注意
    /// </summary>
    /// <param name="eChain"></param>
    /// <param name="sLaneFrom">現在のレーン</param>
    /// <param name="sTickFrom">現在のティック</param>
    /// <param name="sLaneTo">次のレーン</param>
    /// <param name="sTickTo">次のティック</param>
    /// <param name="pOutChainData">完成したフリックチェイン情報</param>
    /// <returns></returns>
    public static bool TryToMakeChainData(eFLICKCHAINFLAG eChain,
        int sLaneFrom, int sTickFrom, int sLaneTo, int sTickTo,
        out OrFlickChainData pOutChainData)
    {
        // The out value is cleared first so every false return leaves it null.
        pOutChainData = null;
        // Only the destination is checked; a negative source lane or tick is stored as given.
        if (eChain == eFLICKCHAINFLAG.FALSE ||
            sLaneTo < 0 || sTickTo < 0)
        {
            return false;
        }

        // The record holds only lane and tick pairs; ConnectFlickChains later resolves them
        // against the note maps.
        pOutChainData = new OrFlickChainData();
        pOutChainData.eChainFlag = eChain;
        pOutChainData.sPreviousLaneNumber = sLaneFrom;
        pOutChainData.sPreviousTickNumber = sTickFrom;
        pOutChainData.sNextLaneNumber = sLaneTo;
        pOutChainData.sNextTickNumber = sTickTo;

        return true;
    }

    /// <summary>
    /// 同時押し用の情報格納先を用意する
    /// 同時押し判定用のデータはノートと切り離されているので注意
    /// </summary>
    /// <param name="eSame">同時押しの形</param>
    /// <param name="sLaneFrom">現在のレーン</param>
    /// <param name="sTickFrom">現在のティック</param>
    /// <param name="sLaneTo">次のレーン</param>
    /// <param name="sTickTo">次のティック</param>
    /// <param name="pOutSameData">完成した同時押し情報</param>
    /// <returns></returns>
    public static bool TryToMakeSameNoteData(eSAME_NOTE_TIMING eSame,
        int sLaneFrom, int sTickFrom, int sLaneTo, int sTickTo,
        out OrSameNoteData pOutSameData)
    {
        pOutSameData = null;

        // Equal or right-to-left lanes are refused, so every stored pair runs from a lower lane to
        // a higher one and the out value stays null.
        if (sLaneFrom >= sLaneTo)    // 同じレーンか、右から左へのセットであるか
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[OrDef] Lane numbers are invalid.");
            sb.Append("\n  From lane : " + sLaneFrom);
            sb.Append("\n  From tick : " + sTickFrom);
            sb.Append("\n  To   lane : " + sLaneTo);
            sb.Append("\n  To   tick : " + sTickTo);
            return false;
        }

        // MAX is the count after the four timings, so it is refused along with a negative
        // destination lane or tick.
        if (eSame == eSAME_NOTE_TIMING.MAX ||
            sLaneTo < 0 || sTickTo < 0)
        {
            return false;
        }

        pOutSameData = new OrSameNoteData();
        pOutSameData.eSameTiming = eSame;
        pOutSameData.sFromLaneNumber = sLaneFrom;
        pOutSameData.sFromTickNumber = sTickFrom;
        pOutSameData.sToLaneNumber = sLaneTo;
        pOutSameData.sToTickNumber = sTickTo;

        return true;
    }
    /// <summary>
    /// フリックのデータを入れたリストをノーツマップに当てはめながら
    /// ノーツそれぞれのpNextNote_CHAIN, pNextNote_SLIDEをセット
    /// </summary>
    /// <param name="pNoteMaps">全ての有効なノーツデータ</param>
    /// <param name="pChains">フリックのためのチェインデータ</param>
    public static void ConnectFlickChains(List<Dictionary<int, OrNote>> pNoteMaps, List<OrFlickChainData> pChains)
    {
        // Records are applied in list order, so when two records start at the same note with the
        // same kind of link, the later one's target replaces the earlier one's.
        for (int i = 0; i < pChains.Count; i++)
        {
            OrFlickChainData pChain = pChains[i];

            // Each note is found by lane index and then by tick key; a lane outside the list
            // throws ArgumentOutOfRangeException and a missing tick throws KeyNotFoundException,
            // so every record must name notes already in the maps.
            OrNote pStart = pNoteMaps[pChain.sPreviousLaneNumber][pChain.sPreviousTickNumber];
            OrNote pEnd = pNoteMaps[pChain.sNextLaneNumber][pChain.sNextTickNumber];

            // Both link fields are checked here, but the assignment below runs whatever the
            // result.
            if (pStart.pNextNote_CHAIN != null || pStart.pNextNote_SLIDE != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("[OrDef] Next chain note is overwritten.");
                sb.Append("\n  Previous lane : " + pChain.sPreviousLaneNumber);
                sb.Append("\n  Previous tick : " + pChain.sPreviousTickNumber);
                sb.Append("\n  Next     lane : " + pChain.sNextLaneNumber);
                sb.Append("\n  Next     tick : " + pChain.sNextTickNumber);
            }

            // The two flag sets share no value, so each record sets at most one field, and a FALSE
            // flag sets neither.
            if (IsContinuousFlick(pChain.eChainFlag))
            {
                pStart.pNextNote_CHAIN = pEnd;
            }
            else if (IsSlide(pChain.eChainFlag))
            {
                pStart.pNextNote_SLIDE = pEnd;
            }
        }
    }
    /// <summary>
    /// 同時押し情報に従ってpNextNote_SAMEを設定
    /// </summary>
    public static void ConnectSameNotes(List<Dictionary<int, OrNote>> pNoteMaps, List<OrSameNoteData> pSameNotes)
    {
        // Each timing type has its own slot on the first note, so one note can hold up to four
        // partners, and a later record with the same note and type replaces the earlier link.
        for (int i = 0; i < pSameNotes.Count; i++)
        {
            OrSameNoteData pSameNote = pSameNotes[i];
            OrDef.eSAME_NOTE_TIMING eType = pSameNote.eSameTiming;
            // Both lookups need the lane and tick to exist in the maps, or the list or dictionary
            // indexer throws.
            OrNote pNote1 = pNoteMaps[pSameNote.sFromLaneNumber][pSameNote.sFromTickNumber];
            OrNote pNote2 = pNoteMaps[pSameNote.sToLaneNumber][pSameNote.sToTickNumber];

            if (pNote1.pNextNote_SAME[(int)eType] != null) // 警告メッセージ
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("[OrDef] The same note connection is invalid.");
                sb.Append("\n  Same type : " + eType);
                sb.Append("\n  From lane : " + pSameNote.sFromLaneNumber);
                sb.Append("\n  From tick : " + pSameNote.sFromTickNumber);
                sb.Append("\n  To   lane : " + pSameNote.sToLaneNumber);
                sb.Append("\n  To   tick : " + pSameNote.sToTickNumber);
            }
            // The link goes one way, from the lower-lane note to the higher-lane one given the
            // order TryToMakeSameNoteData keeps; pNote2 gets no link back.
            pNote1.pNextNote_SAME[(int)eType] = pNote2;
        }
    }
    /// <summary>
    /// Recognises all eight SLIDE_ values; FALSE, TRUE, HEAD and ZIGZAG return false.
    /// </summary>
    public static bool IsSlide(eFLICKCHAINFLAG eChainFlag)
    {
        return
            eChainFlag == eFLICKCHAINFLAG.SLIDE_HEAD ||
            eChainFlag == eFLICKCHAINFLAG.SLIDE_NEXT_RIGHT ||
            eChainFlag == eFLICKCHAINFLAG.SLIDE_NEXT_LEFT ||
            eChainFlag == eFLICKCHAINFLAG.SLIDE_LEFT_RIGHT ||
            eChainFlag == eFLICKCHAINFLAG.SLIDE_RIGHT_LEFT ||
            eChainFlag == eFLICKCHAINFLAG.SLIDE_TAIL ||
            eChainFlag == eFLICKCHAINFLAG.SLIDE_TAIL_FLICK ||
            eChainFlag == eFLICKCHAINFLAG.SLIDE_TAIL_FLICK_REV;
    }
    /// <summary>
    /// Recognises TRUE, HEAD and ZIGZAG, none of which IsSlide accepts.
    /// </summary>
    public static bool IsContinuousFlick(eFLICKCHAINFLAG eChainFlag)
    {
        return
            eChainFlag == eFLICKCHAINFLAG.HEAD ||
            eChainFlag == eFLICKCHAINFLAG.TRUE ||
            eChainFlag == eFLICKCHAINFLAG.ZIGZAG;
    }

    /// <summary>
    /// Finds the first run of "da" followed by digits anywhere in the name, strips "da" and parses
    /// the digits; example: "music_da0123" gives 123. A name without such a run returns -1, and a
    /// digit run too long for an int makes int.Parse throw OverflowException.
    /// </summary>
    public static int GetMusicIdFromName(string pName)
    {
        Match pMatch = s_pRegexDataFolder.Match(pName);
        if (pMatch.Success)
        {
            string pResult = pMatch.Value.Replace("da", string.Empty);
            return int.Parse(pResult);
        }

        return -1;
    }
}
