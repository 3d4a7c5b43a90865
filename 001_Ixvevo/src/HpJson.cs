/// <summary>
/// Thin wrapper over Unity's JsonUtility; Decode fills an existing object instead of creating one.
/// </summary>
public class HpJson
{
    public static string Encode(object inClass)
    {
        return UnityEngine.JsonUtility.ToJson(inClass);
    }

    public static void Decode(string inJsonStr, object outClass)
    {
        UnityEngine.JsonUtility.FromJsonOverwrite(inJsonStr, outClass);
    }
}
