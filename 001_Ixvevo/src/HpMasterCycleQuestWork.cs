/// <summary>
/// Cycle form of the event quest work row; it prints the inherited group id, type, name, both image
/// paths and the event weight.
/// </summary>
public class HpMasterCycleQuestWork : HpMasterEventQuestWork
  {
    public override string ToString()
    {
      string str = "[HpMasterCycleQuestWork] ";
      return (((((str + "workGroupId=" + (object) this.workGroupId + ", ") + "workType=" + (object) this.workType + ", ") + "name=" + this.name + ", ") + "imagePath=" + this.imagePath + ", ") + "imageThumbnailPath=" + this.imageThumbnailPath + ", ") + "weight=" + (object) this.weight + ", ";
    }
  }
