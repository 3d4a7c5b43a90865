/// <summary>
/// 端末に保存するクラス単位のローカルデータ.
/// </summary>
public interface HpLocalDataService
{
	/// <summary>
	/// The pNamespace string names the stored entry that the save, load, delete and exists calls
	/// share.
	/// </summary>
	void SaveUserClass(object pInClass, string pNamespace);

	T LoadUserClass<T>(string pNamespace) where T : new();

	void DeleteUserClass(string pNamespace);

	bool ExistsUserClassData(string pNamespace);
}
