using System;

/// ==========================================
/// ResponseMiniLiveStartクラス群
/// ==========================================
[Serializable]
public class HpResponseMiniLiveStart
{
}
