/*
 * Makes a dictionary of string keys to typed string values serializable. It mirrors the dictionary
 * into a list of key/value pairs before serialization and rebuilds the dictionary from that list
 * afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HpLocalDataValue
{
  public int type;
  public string str = "";   // ToString()された値
}

[System.Serializable]
public class HpLocalDataKeyValuePair
{
  public string key = "";
  public HpLocalDataValue value;
}

[System.Serializable]
public class HpLocalDataSource : ISerializationCallbackReceiver
{
  /// <summary>
  /// Unity's serializer does not write dictionaries, so only mbrDataList carries the data.
  /// </summary>
  public Dictionary<string,HpLocalDataValue> dataDic = new Dictionary<string, HpLocalDataValue>();

  [SerializeField] List<HpLocalDataKeyValuePair> mbrDataList = new List<HpLocalDataKeyValuePair>();

  public void OnBeforeSerialize()
  {
    mbrDataList.Clear();

    foreach( KeyValuePair<string,HpLocalDataValue> pair in dataDic )
    {
      HpLocalDataKeyValuePair saveData = new HpLocalDataKeyValuePair();
      saveData.key = pair.Key;
      saveData.value = pair.Value;

      mbrDataList.Add( saveData );
    }
  }

  public void OnAfterDeserialize()
  {
    dataDic.Clear();

    foreach( HpLocalDataKeyValuePair pair in mbrDataList )
    {
      // Duplicate keys in the stored list make Dictionary.Add throw.
      dataDic.Add( pair.key, pair.value );
    }
  }
}
