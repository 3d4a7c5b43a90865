/*
 * Holds the master version (-1 by default), the base URL and the file name list; unlike its
 * neighbours, it carries no Serializable attribute.
 */
using System.Collections.Generic;

public class HpResponseMaster
{
    public int                  version = -1;      //  マスタバージョン.
    public string               baseUrl = string.Empty;         //  マスタ取得URL.
    public List<string>         masterFileName = new List<string>();     //  マスタファイル名.
}
