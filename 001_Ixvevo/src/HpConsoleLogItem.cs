/*
 * Holds one captured log entry (message, stack trace, Unity log type and the local time it was
 * built) and renders it as text for a console. CreateLogText picks a colored marker from the log
 * type through IsError and IsWarning, then appends the message and, optionally, the trace, each
 * ending in a newline.
 */
using System;
using UnityEngine;


//! コンソールログ用のデータ構造体
public class HpConsoleLogItem
{
    private string mbrDebug = string.Empty;         //!< デバッグメッセージ（ログ）
    private string mbrTrace = string.Empty;         //!< スタックトレース
    private LogType mbrLogType = LogType.Log;       //!< ログタイプ
    /// <summary>
    /// Reassigned in the constructor, so it records the creation time of the entry.
    /// </summary>
    private DateTime mbrTime = DateTime.Now;        //!< 発生時間

    public HpConsoleLogItem(string pDebug, string pTrace, LogType pLogType)
    {
        mbrDebug = pDebug;
        mbrTrace = pTrace;
        mbrLogType = pLogType;
        mbrTime = DateTime.Now;
    }

    public static HpConsoleLogItem Create(string pDebug, string pTrace, LogType pLogType)
    {
        HpConsoleLogItem c = new HpConsoleLogItem(pDebug, pTrace, pLogType);
        return c;
    }
    public string GetDebug()
    {
        return mbrDebug;
    }
    public string GetTrace()
    {
        return mbrTrace;
    }
    public LogType GetLogType()
    {
        return mbrLogType;
    }
    public DateTime GetTime()
    {
        return mbrTime;
    }

    /// <summary>
    /// コンソールログの文章を生成します.
    /// </summary>
    /// <param name="bShowStacTrace">スタックトレースを表示するかどうか</param>
    /// <returns>コンソールログ用文字列</returns>
    public string CreateLogText(bool bShowStacTrace)
    {
        string str = string.Empty;
        // Logタイプに合わせて表示を切り替える
        if (IsError())
        {
            str += "<color=red>(▲)</color>";
        }
        else if (IsWarning())
        {
            str += "<color=yellow>(▲)</color>";
        }
        else
        {
            str += "(●)";
        }
        
        // コマンドテキスト
        str += GetDebug() + "\n";

        // Example: a Warning with message "x" and no trace gives "<color=yellow>(▲)</color>x"
        // followed by a newline.
        if (bShowStacTrace)
        {
            // スタックトレース
            str += GetTrace() + "\n";
        }

        return str;
    }
    public bool IsError()
    {
        return (mbrLogType == LogType.Error || mbrLogType == LogType.Assert || mbrLogType == LogType.Exception);
    }
    public bool IsLog()
    {
        return (mbrLogType == LogType.Log);
    }
    public bool IsWarning()
    {
        return (mbrLogType == LogType.Warning);
    }
}
