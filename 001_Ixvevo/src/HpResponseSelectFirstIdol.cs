/*
 * Gasha draw response extended with a tutee flag and an integer status.
 */
using System;

/// ==========================================
///　ResponseSelectFirstIdolクラス群
/// ==========================================
[Serializable]
public class HpResponseSelectFirstIdol : HpResponseGashaDraw
{
    public bool isTutee;
    public int status;
}
