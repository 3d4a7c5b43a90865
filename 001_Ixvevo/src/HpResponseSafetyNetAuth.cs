/*
 * Response extending the shared base with a single expiry timestamp.
 */
using System;

//レスポンスクラス

[Serializable]
public class HpResponseSafetyNetAuth : HpResponseBase
{
    public long expiresAt;
}
