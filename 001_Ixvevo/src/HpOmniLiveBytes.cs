/*
 * Serializable records that name the assets a live needs: shared data, stage, decoration, kizuna,
 * outro and optional assets, plus one pack of character, extra-data and performance assets per
 * character. ToString renders them as tab-separated lines.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HpOmniLive_CharaPack
{
  public string assetCharacter = string.Empty;
  public string assetDataEx = string.Empty;
  public string assetPerformance = string.Empty;
}

[Serializable]
public class HpOmniLiveBytes
{
  public bool isFileNameOnly = true;
  public string fileExtension = ".unity3d";
  public List<HpOmniLive_CharaPack> packCharacterDataEx = new List<HpOmniLive_CharaPack>();
  public string assetData = string.Empty;
  public string assetStage = string.Empty;
  public string assetStageDeco = string.Empty;
  public string assetKizuna = string.Empty;
  public string assetOutro = string.Empty;
  public string assetOptional = string.Empty;
  public string imgKizunaSerif = string.Empty;

  public override string ToString()
  {
    // Shared fields come first. Each character pack then gets three lines and a blank line,
    // indexed from zero, so two packs print [0] and [1]. assetOptional comes last, and
    // isFileNameOnly and fileExtension are never printed.
    string str = string.Empty + "assetData: \t" + this.assetData + "\n" + "assetStage: \t" + this.assetStage + "\n" + "assetStageDeco: \t" + this.assetStageDeco + "\n" + "assetOutro: \t" + this.assetOutro + "\n" + "assetKizuna: \t" + this.assetKizuna + "\n" + "KizunaSerif: \t" + this.imgKizunaSerif + "\n\n";
    for (int index = 0; index < this.packCharacterDataEx.Count; ++index)
    {
      str = str + "assetChara[" + (object) index + "] : \t" + this.packCharacterDataEx[index].assetCharacter + "\n";
      str = str + "assetDataEx[" + (object) index + "] : \t" + this.packCharacterDataEx[index].assetDataEx + "\n";
      str = str + "assetPerform[" + (object) index + "] : \t" + this.packCharacterDataEx[index].assetPerformance + "\n";
      str += "\n";
    }
    return str + "assetOptional : \t" + this.assetOptional + "\n";
  }
}
