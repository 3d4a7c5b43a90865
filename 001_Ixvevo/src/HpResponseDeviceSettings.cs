using System;

/// <summary>
/// 機種ごとの設定情報
/// </summary>
[System.Serializable]
public class HpResponseDeviceSettings {
    public HpResponseLiveSetting deviceSetting = new HpResponseLiveSetting(); // 機種ごとの設定情報
}

/// <summary>
/// 設定情報
/// </summary>
[System.Serializable]
public class HpResponseLiveSetting {
    public bool isEffectEnabled = false; // エフェクトのオン・オフ
    /// <summary>
    /// Defaults to 1 on a new instance, while effects default to off.
    /// </summary>
    public int liveOperationType = 1; // ライブ操作タイプ
}
