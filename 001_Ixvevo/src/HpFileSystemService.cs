/// <summary>
/// ファイルシステム.
/// </summary>
public interface HpFileSystemService
{
	bool ExistFile(string pFullPath);

	void WriteAllBytes(string pFullPath, byte[] pData);

	void DeleteFile(string pFullPath);

	/// <summary>
	/// ストレージの空き容量 (MB).
	/// </summary>
	int GetStorageAvailableMB();
}
