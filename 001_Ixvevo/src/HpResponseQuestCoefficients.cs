using System;

// クエストに対して消費APに適用される各種係数のリストを取得.
[Serializable]
public class HpResponseQuestCoefficients : HpResponseBase
{
	// クエストボーナス係数情報.
	public HpResponseQuestCoefficient[] questCoefficients;
}
