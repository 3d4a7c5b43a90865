using System;

/// <summary>
/// ユーザーにかかわらず固定の文字列で作るグローバル認証ID.
/// </summary>
public class HpAuthId : IValidator
{
	// MACaccess access_tokenのハッシュ値として使用されるユーザーid.
	private uint mbrUserId;

	// BASIC認証に使用する文字列.
	private string mbrClientId = string.Empty;

	/// <summary>
	/// コンストラクタ メンバの検証を必ず行う.
	/// </summary>
	/// <param name="pClientId">Client identifier.</param>
	/// <param name="uUserId">User identifier.</param>
	/// <param name="bAssert">If set to <c>true</c> b assert.</param>
	private HpAuthId(string pClientId, uint uUserId, bool bAssert)
	{
		// Fields are set before validation, so a failed check still leaves the given values
		// stored; the constructor result is not used to reject.
		mbrClientId = pClientId;
		mbrUserId = uUserId;
		Validate(bAssert);
	}

	/// <summary>
	/// The create.
	/// </summary>
	public static HpAuthId Create(string pClientId, uint uUserId, bool bAssert = true)
	{
		HpAuthId rbrAuthId = new HpAuthId(pClientId, uUserId, bAssert);
		// Validation runs a second time here; a bad client id or a zero user id makes Create
		// return null instead of an instance.
		if (rbrAuthId.Validate(bAssert))
		{
			return rbrAuthId;
		}
		return null;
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
		if(!ValidateClientId())
		{
			//「ClientID」異常.
			bIsValid = false;
		}
		if(!ValidateUserId())
		{
			//「UserID」異常.
			bIsValid = false;
		}
		// Nothing happens here when asserting, so bAssert changes no outcome; only the return
		// value reports failure.
		if (!bIsValid && bAssert)
		{
		}
		return bIsValid;
	}

	/// <summary>
	/// Gets the cliend identifier.
	/// </summary>
	public string GetCliendId()
	{
		// The result is ignored, so an invalid value is still returned.
		Validate();
		return mbrClientId;
	}
	/// <summary>
	/// Gets the user identifier.
	/// </summary>
	public uint GetUserId()
	{
		Validate();
		return mbrUserId;
	}

	/// <summary>
	/// 「ClientID」を検証.
	/// </summary>
	private bool ValidateClientId()
	{
		if (string.IsNullOrEmpty(mbrClientId))
		{
			//nilは異常.
			return false;
		}
		// A client id counts as valid only if it decodes as Base64 into text containing a colon;
		// any exception from the grant call is treated as invalid.
		try
		{
			HpOAuth.GetInstance().AuthorizationGrant( mbrClientId );
			return true;
		}
		catch(System.Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// 「UserID」を検証.
	/// </summary>
	private bool ValidateUserId()
	{
		// Zero is reserved as "no user"; any other uint passes.
		if (mbrUserId == 0)
		{
			return false;
		}
		return true;
	}
}
