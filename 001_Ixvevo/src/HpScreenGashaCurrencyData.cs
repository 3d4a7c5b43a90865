/*
 * Describes a gasha currency by type, master id and quantity, with static helpers that classify
 * ids and parse type names.
 */
using UnityEngine;

public class HpScreenGashaCurrencyData
{
    public const string c_TYPE_STRING_POINT = "Point";
    public const string c_TYPE_STRING_ITEM = "Item";
    /// <summary>
    /// Gems and producer points share the point type and differ only by id, which is what IsGem and
    /// IsProducerPoint check.
    /// </summary>
    public const eCURRENCY_TYPE c_GemCurrencyType = eCURRENCY_TYPE.TYPE_POINT;
    public const eCURRENCY_TYPE c_ProducerPointType = eCURRENCY_TYPE.TYPE_POINT;
    public const int c_ProducerPointId = 3;

    public enum eCURRENCY_TYPE
    {
        TYPE_POINT,
        TYPE_ITEM,
    }

    public eCURRENCY_TYPE type;
    public int masterID;
    public int quantity;

    public static bool IsGem( eCURRENCY_TYPE type, int id, bool paidOnly = false )
    {
        if (type != eCURRENCY_TYPE.TYPE_POINT)
            return false;

        // With paidOnly, only id 5 counts; otherwise ids 5, 1 and 4 all count.
        if (paidOnly)
            return (id == 5);
        else
            return (id == 5 || id == 1 || id == 4);
    }

    public static bool IsProducerPoint( eCURRENCY_TYPE type, int id )
    {
        return type == eCURRENCY_TYPE.TYPE_POINT && id == c_ProducerPointId;
    }

    public static eCURRENCY_TYPE ConvertStringToCurrencyType(string typeString)
    {
        // Matches by prefix, so "Item01" gives TYPE_ITEM, and a string with neither prefix falls
        // back to TYPE_POINT.
        if (typeString.StartsWith(c_TYPE_STRING_POINT))
        {
            return eCURRENCY_TYPE.TYPE_POINT;
        }
        if (typeString.StartsWith(c_TYPE_STRING_ITEM))
        {
            return eCURRENCY_TYPE.TYPE_ITEM;
        }

        return eCURRENCY_TYPE.TYPE_POINT;
    }

}
