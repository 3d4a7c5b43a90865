/// <summary>
/// Marathon quest work row whose dump lists the inherited workGroupId, workType, name, both image
/// paths and weight, ending with a trailing separator.
/// </summary>
public class HpMasterMarathonQuestWork : HpMasterEventQuestWork
{
// 생성자
	#region create
	#endregion

// 시리얼라이즈
	#region serialize

	/// <summary>
	/// 덤프
	/// </summary>
	public override string ToString()
	{
		string outstr = "[HpMasterMarathonQuestWork] ";
		outstr += "workGroupId=" + this.workGroupId + ", ";
		outstr += "workType=" + this.workType + ", ";
		outstr += "name=" + this.name + ", ";
		outstr += "imagePath=" + this.imagePath + ", ";
		outstr += "imageThumbnailPath=" + this.imageThumbnailPath + ", ";
		outstr += "weight=" + this.weight + ", ";
		return outstr;
	}

	#endregion
}
