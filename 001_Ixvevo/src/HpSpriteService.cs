/// <summary>
/// スプライトの読み込み.
/// </summary>
public interface HpSpriteService
{
	/// <summary>
	/// Callers that omit enableVersionControl pass true, its default value.
	/// </summary>
	HpSpriteCache RequestSpriteCache(string imagePath, bool enableVersionControl = true);
}
