/// <summary>
/// サイクルキャンペーン参照
/// </summary>
public class HpResponseCyclePromotion {
	/// <summary>
	/// Array without initializer, so it is null on a new instance.
	/// </summary>
	public HpResponseEventPromotion[] cyclePromotions; // サイクルキャンペーン
}
