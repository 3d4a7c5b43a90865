/// <summary>
/// Exchange list row that places a titled list with an image path under a category id, with an
/// integer priority.
/// </summary>
public class HpMasterExchangeLists : HpMasterData
  {
    public int categoryId;
    public string title;
    public string imagePath;
    public int priority;

    public override string ToString()
    {
      string str = "[HpMasterExchangeLists] ";
      return (((str + "categoryId=" + (object) this.categoryId + ", ") + "title=" + this.title + ", ") + "imagePath=" + this.imagePath + ", ") + "priority=" + (object) this.priority;
    }
  }
