/// <summary>
/// UUID値オブジェクト.
/// </summary>
public class HpUUID : IValidator
{
	// コンストラクタ メンバの検証を必ず行う.
	private HpUUID(string pValue, bool bAssert)
	{
		mbrValue = pValue;
		// The result is ignored here; Create makes the decision.
		Validate(bAssert);
	}

	public static HpUUID Create(string pValue, bool bAssert = true)
	{
		HpUUID rUuid = new HpUUID(pValue, bAssert);
		if (rUuid.Validate(bAssert))
		{
			return rUuid;
		}
		return null;
	}

	/// <summary>
	/// Create the uuid.
	/// </summary>
	public static HpUUID CreateNewUUID()
	{
		// Returns null if the generated value is null or empty.
		return Create(HpDeviceInfo.GenerateUUID());
	}

	/// <summary>
	/// 検証(検証結果Logはout). T:正常 F:異常
	/// </summary>
	public bool Validate()
	{
		return Validate(false);
	}

	/// <summary>
	/// 検証(検証結果Logはout).
	/// </summary>
	public bool Validate(bool bAssert)
	{
		bool bIsValid = true;
		if(!ValidateValue())
		{
			//「Value」異常.
			bIsValid = false;
		}
		if (!bIsValid && bAssert)
		{
		}
		return bIsValid;
	}


	/// <summary>
	/// Gets the value.
	/// </summary>
	public string GetValue()
	{
		// The value is returned even when validation fails.
		Validate(true);
		return mbrValue;
	}

	/// <summary>
	/// 「Value」を検証.
	/// </summary>
	bool ValidateValue()
	{
		// 文字列形式の検証はStringのextensions側で行うため、ここでは特に行わない
		return !string.IsNullOrEmpty(mbrValue);
	}

	private string mbrValue = string.Empty;
}
