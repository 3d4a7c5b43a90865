/// <summary>
/// Holds a category name together with the user items grouped under it.
/// </summary>
public class HpItemCategory
{
    public const string c_NIL_CATEGORY_NAME = "その他";

    public string name = string.Empty;
    public HpUserItems categoryItems = new HpUserItems();
}
