/// <summary>
/// 時間・フレーム待ち (HpWait). The game calls nothing on it through the service locator.
/// </summary>
public interface HpWaitService
{
}
