// 라이브 캐릭터 보이스에 대한 마스터 데이터를 표현합니다.
public class HpMasterLiveCharacterVoice : HpMasterData
{
    /// <summary>
    /// Character ID that owns this voice cue.
    /// </summary>
    public int characterId;								// 캐릭터 ID
    public string cueName;								// 큐 이름

    /// <summary>
    /// Outro length in seconds, stored as float so fractional times are kept.
    /// </summary>
    public float outroSecond;							// 아웃로 경과 시간(초)
	
	//--------------------------------------------------
	
	#region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        // A null cueName throws here, because ToString is called on it.
        string outstr = "[HpMasterLiveCharacterVoice]";
        outstr += "characterId=" + this.characterId.ToString() + ", ";
        outstr += "cueName=" + this.cueName.ToString() + ", ";
        outstr += "outroSecond=" + this.outroSecond.ToString();
        return outstr;
    }
	#endregion
}
