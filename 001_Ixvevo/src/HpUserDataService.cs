/// <summary>
/// ユーザーデータの取得.
/// </summary>
public interface HpUserDataService
{
	uint GetUserId();

	HpUserDataCommon GetUserDataCommon();

	HpUserCards GetUserCards();

	/// <summary>
	/// The character is picked by its master character id, given as an int.
	/// </summary>
	HpUserCharacter GetUserCharacter(int sMasterCharacterId);
}
