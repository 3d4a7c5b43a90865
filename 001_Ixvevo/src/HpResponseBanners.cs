using System;
using System.Collections.Generic;

/// <summary>
/// バナー情報
/// </summary>
[System.Serializable]
public class HpResponseBanners {
    /// <summary>
    /// Has no initializer, so a new instance starts with null here.
    /// </summary>
    public List<HpBannerData> banners; // バナー情報
}
