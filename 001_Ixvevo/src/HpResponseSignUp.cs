/*
 * Sign-up result: numeric user ID, session token and identifier string.
 */
using UnityEngine;

public class HpResponseSignUp
{
    public uint userId;
    public string sessionToken = string.Empty;
    public string identifier = string.Empty;
}
