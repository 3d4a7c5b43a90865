/*
 * Response extending the shared base with one nonce string, empty by default.
 */
using System;

//レスポンスクラス
[Serializable]
public class HpResponseSafetyNetNonce : HpResponseBase
{
    public string nonce = string.Empty;
}
