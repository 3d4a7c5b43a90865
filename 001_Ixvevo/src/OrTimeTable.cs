/// <summary>
/// Plain holder for an id, a title and five section start times in seconds.
/// </summary>
public class OrTimeTable
{
    public int sId;
    public string pTitle = string.Empty;
    public float fGroove1StartSec;
    public float fGroove2StartSec;
    public float fGroove3StartSec;
    public float fPerform1StartSec;
    public float fPerform2StartSec;

    public OrTimeTable()
    {
    }
}
