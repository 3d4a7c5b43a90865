/*
 * Holds the serializable live settings stored through HpLocalDataManager under two keys, one for
 * the user's settings and one for defaults. Both loaders clamp noteLatency to the range -1000 to
 * 1000, and the savers write values unchanged. Static helpers convert latency between its stored
 * value and the 0 to 200 slider scale used by the settings dialog.
 */
using System;
using UnityEngine;

/// <summary>
/// ライブ設定データ
/// </summary>
[Serializable]
public class HpLocalDataLiveSetting
{
    //デフォルト設定
    const string c_DEFAULT_SETTING = "DefaultLiveSettings";
    const string c_NAMESPACE = "LiveSettings";

    /// <summary>
    /// 演出設定
    /// </summary>
    public HpScreenOmniLive.eLIVE_OPERATION_TYPE liveOperationType;
    /// <summary>
    /// 演出ON/OFF
    /// </summary>
    public bool isEffectEnabled = true;
    /// <summary>
    /// 演出設定 タイミング
    /// </summary>
    public int noteLatency;
    /// <summary>
    /// 演出設定 リズムノート
    /// </summary>
    public OrDef.eNOTE_VISUAL_TYPE noteVisualType;
    /// <summary>
    /// 演出設定 音
    /// </summary>
    public OrDef.eNOTE_SOUND_TYPE noteSoundType;

    /// <summary>
    /// MV 設定 歌詞 ON/OFF
    /// </summary>
    public bool doShowLyricsOnMV = true;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public HpLocalDataLiveSetting() 
    {
    }

    /// <summary>
    /// コピーコンストラクタ
    /// </summary>
    /// <param name="origin"></param>
    public HpLocalDataLiveSetting( HpLocalDataLiveSetting origin )
    {
        // Copies each field by value; a new field has to be added here for Copy to carry it.
        this.liveOperationType = origin.liveOperationType;
        this.isEffectEnabled = origin.isEffectEnabled;
        this.noteLatency = origin.noteLatency;
        this.noteVisualType = origin.noteVisualType;
        this.noteSoundType = origin.noteSoundType;
        this.doShowLyricsOnMV = origin.doShowLyricsOnMV;
    }

    //ライブ設定データ取得
    public static HpLocalDataLiveSetting LoadLiveSetting()
    {
        HpLocalDataLiveSetting setting = HpLocalDataManager.LoadUserClass<HpLocalDataLiveSetting>(c_NAMESPACE);
        // Clamps out-of-range stored values; for example, 1500 loads as 1000.
        setting.noteLatency = Mathf.Clamp( setting.noteLatency, -1000, 1000 );
        return setting;
    }

    //ライブ設定データ取得（デフォルト）
    public static HpLocalDataLiveSetting LoadDefaultLiveSetting()
    {
        HpLocalDataLiveSetting setting = HpLocalDataManager.LoadUserClass<HpLocalDataLiveSetting>(c_DEFAULT_SETTING);
        setting.noteLatency = Mathf.Clamp( setting.noteLatency, -1000, 1000 );
        return setting;
    }

    //ライブ設定データセーブ
    public static void SaveLiveSetting(HpLocalDataLiveSetting setting)
    {
        HpLocalDataManager.SaveUserClass(setting, c_NAMESPACE);
    }

    //ライブ設定データセーブ（デフォルト）
    public static void SaveDefaultLiveSetting(HpLocalDataLiveSetting setting)
    {
        HpLocalDataManager.SaveUserClass(setting, c_DEFAULT_SETTING);
    }

    public static bool IsExistsLocalData()
    {
        // Checks only the user key; the default key is not consulted.
        return HpLocalDataManager.ExistsUserClassData(c_NAMESPACE);
    }

    //タイミング設定値の変換
    public static int ConvertNoteLatencyInToOut(int noteLatency)
    {
        // Integer division truncates toward zero: 25 gives 2 + 100 = 102, and -25 gives -2 + 100 =
        // 98.
        return (noteLatency / 10) + 100;
    }
    public static int ConvertNoteLatencyOutToIn(int noteLatency)
    {
        // Reverses the mapping only for multiples of 10; 102 gives 20, so a stored 25 comes back
        // as 20.
        return (noteLatency - 100) * 10;
    }

    public HpLocalDataLiveSetting Copy()
    {
        return new HpLocalDataLiveSetting(this);
    }
}
