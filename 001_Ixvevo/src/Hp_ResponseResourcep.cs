/*
 * Response whose masters block holds a single password string; both the block and the string start
 * non-null, the string empty.
 */
using System;

/// ==========================================
/// ResponseResourcepクラス群
/// ==========================================
[Serializable]
public class HpResponseResourcep
{
    public HpResponseResourcepInfo masters = new HpResponseResourcepInfo();
}

//==================================================================================================================================================

[Serializable]
//SAPIv2対応
public class HpResponseResourcepInfo
{
    public string password = string.Empty;
}
