/// <summary>
/// Each constructor sets only the fields it uses. A play request has fadeOutTime 0, and a fade
/// request has null soundArgs.
/// </summary>
public class HpScreenCharagekiBGMRequest
{
    public bool isPlayRequest;
    public float fadeOutTime;
    public Ixvevo.SoundArgs soundArgs;

    /// <summary>
    /// 再生用
    /// </summary>
    /// <param name="soundArgs">Sound arguments.</param>
    public HpScreenCharagekiBGMRequest(Ixvevo.SoundArgs soundArgs)
    {
        this.isPlayRequest = true;
        this.soundArgs = soundArgs;
    }

    /// <summary>
    /// フェードアウト用
    /// </summary>
    /// <param name="fadeOutTime">Fade out time.</param>
    public HpScreenCharagekiBGMRequest(float fadeOutTime)
    {
        this.isPlayRequest = false;
        this.fadeOutTime = fadeOutTime;
    }
}
