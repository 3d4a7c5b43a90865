/// <summary>
/// クエストのお仕事マスターデータ管理クラス
/// </summary>
public class HpMasterQuestWork : HpMasterData
{

    //--------------------------------------------------------------
    // インスタンス変数
    //--------------------------------------------------------------
    public int workGroupId;                     //  お仕事グループID
    /// <summary>
    /// A raw int; nothing here maps it to a named type.
    /// </summary>
    public int workType;                        //  お仕事のタイプ

    public string name = string.Empty;          //  お仕事の名称

    /// <summary>
    /// Four image paths are kept, but ToString prints only imagePath and imageThumbnailPath.
    /// </summary>
    public string imagePath = string.Empty;     //  画像パス
    public string imageMPath = string.Empty;    //  中画像パス
    public string imageSPath = string.Empty;    //  小画像パス

    public string imageThumbnailPath = string.Empty;    //  サムネイル画像パス


    /// <summary>
    /// 基本情報を返却します。
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterWork] ";
        sMessage += "workGroupId=" + this.workGroupId + ", ";
        sMessage += "workType=" + this.workType + ", ";
        sMessage += "name=" + this.name + ", ";
        sMessage += "imagePath=" + this.imagePath + ", ";
        sMessage += "imageThumbnailPath=" + this.imageThumbnailPath + ", ";
        return(sMessage);
    }
}
