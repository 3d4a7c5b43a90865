/*
 * Resource locations for masters, assets and asset bundles, each a base URL plus a summary path,
 * all non-null and empty by default.
 */
using System;

// レスポンスクラス
[Serializable]
public class HpResponseResource
{
    public HpResponseResourceInfo masters = new HpResponseResourceInfo();
    public HpResponseResourceInfo assets = new HpResponseResourceInfo();
    public HpResponseResourceInfo assetBundles = new HpResponseResourceInfo();
}

[Serializable]
public class HpResponseResourceInfo
{
    public string baseUrl = string.Empty;
    public HpResponseResourceSummary summary = new HpResponseResourceSummary();
}

[Serializable]
public class HpResponseResourceSummary
{
    public string path = string.Empty;
}
