using UnityEngine;

/// <summary>
/// Iphone X の 判定を行う。 
/// </summary>
public class HpIphoneXJudger
{
    // IPhoneX 解像度
    private const int c_IPHONE_X_SCREEN_WIDTH   = 1125;
    /// <summary>
    /// These resolution values are not read by IsIphoneX.
    /// </summary>
    private const int c_IPHONE_X_SCREEN_HEIGHT  = 2436;
    
    /// <summary>
    /// 判定
    /// </summary>
    /// <returns></returns>
    static public bool IsIphoneX()
    {
        // Always false, so every adjuster that checks this leaves its UI unchanged.
        return false;
    }
}
