/*
 * Pairs a character id with an image path and a long time stamp, and tests whether that stamp
 * falls on today's local date.
 */
using System;

public class HpMasterBirthdayChibicharaAssets : HpMasterData
  {
    public int characterId;
    public string imagePath = string.Empty;
    public long datetime;

    public bool IsInTimeRange()
    {
      // Comparing the .Date values drops the time of day, so 09:00 and 23:59 on the same local day
      // match.
      DateTime date = HpDef.ConvertUnixTimeToLocalTime(HpDef.GetCurrentClientTime()).Date;
      return date.CompareTo(HpDef.ConvertUnixTimeToLocalTime(this.datetime).Date) == 0;
    }

    public override string ToString()
    {
      string str = "[HpMasterBirthdayChibicharaAssets] ";
      return (((str + "KeyID = " + this.keyId.ToString() + ", ") + "characterId = " + this.characterId.ToString() + ", ") + "imagePath = " + this.imagePath + ", ") + "datetime = " + this.datetime.ToString() + ", ";
    }
  }
