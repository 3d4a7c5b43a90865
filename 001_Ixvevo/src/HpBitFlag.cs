/*
 * Stores up to 32 on/off flags as the bits of one uint, with slot n mapping to bit n. Slot ids
 * outside 0 to 31 are ignored by SetFlag and read as off by IsFlag.
 */
using UnityEngine;


/// <summary>
/// フラグ管理クラス
/// </summary>
public class HpBitFlag
{
    public const int c_sMAXSLOT = 32;

    private uint m_uBits;

    public HpBitFlag()
    {
    }

    /// <summary>
    /// 全てのフラグを操作する
    /// </summary>
    /// <param name="bON">ONにするかどうか</param>
    public void SetFlagAll(bool bON)
    {
        uint uBits = 0;
        if(bON)
        {
            // Complementing zero sets all 32 bits at once.
            uBits = ~uBits;
        }
        m_uBits = uBits;
    }

    /// <summary>
    /// フラグを操作する
    /// </summary>
    /// <param name="sSlotId">スロットID</param>
    /// <param name="bON">ONにするかどうか</param>
    public void SetFlag(int sSlotId, bool bON)
    {
        if (sSlotId >= 0 && sSlotId < c_sMAXSLOT)
        {
            // Example: slot 5 gives mask 0x20. OR sets that bit, and AND with the inverted mask
            // clears it, leaving the other bits unchanged.
            uint uBits = 1u << sSlotId;
            if (bON)
            {
                m_uBits |= uBits;     // 存在するかどうかは演算上問題なし
            }
            else
            {
                m_uBits &= ~uBits;    // 存在するかどうかは演算上問題なし
            }
        }
    }

    /// <summary>
    /// フラグを参照する
    /// </summary>
    /// <param name="sSlotId">スロットID</param>
    /// <returns>TRUEならON。FALSEならOFF</returns>
    public bool IsFlag(int sSlotId)
    {
        if (sSlotId >= 0 && sSlotId < c_sMAXSLOT)
        {
            uint uBits = 1u << sSlotId;
            uint uResult = m_uBits & uBits;
            return (uResult != 0) ? true : false;
        }
        return false;
    }
}
