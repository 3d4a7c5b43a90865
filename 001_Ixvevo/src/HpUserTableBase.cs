using System;

/// <summary>
/// ユーザデータテーブル基底
/// API通信系
/// 
/// </summary>
public abstract class HpUserTableBase
{
    //ユーザーデータテーブル情報
    protected HpDef.eUSERTABLE eUserTable = HpDef.eUSERTABLE.NONE;

    /// <summary>
    /// 通信でデータ取得
    /// パラメータとから情報取得
    /// </summary>
    /// <param name="pCbOnEnd"></param>
    public abstract void RequestAPI(Action pCbOnEnd);

    /// <summary>
    /// API通信キャッシュに追加
    /// </summary>
    public abstract void AddApiCacheToCluster(HpAPICacheCluster pCluster, Action pCbOnEnd);
}
