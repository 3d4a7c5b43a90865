using UnityEngine;

public static class HpCheckRoot
{
  // Root化判定 ( 常に false を返す )
  public static bool IsRoot()
  {
    // Always returns false, whatever the device state.
    return false;
  }
}
