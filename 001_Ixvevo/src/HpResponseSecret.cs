/*
 * Response holding two string fields, s and t, null unless assigned.
 */
using System;

/// ==========================================
/// ResponseSecretクラス群
/// ==========================================
[Serializable]
public class HpResponseSecret
{
    public string s;
    public string t;
}
