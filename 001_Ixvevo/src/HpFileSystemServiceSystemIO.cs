/*
 * Implements HpFileSystemService with direct System.IO calls on full paths; only the free-space
 * query goes elsewhere, to UniStorage.
 */
using System.IO;

public class HpFileSystemServiceSystemIO : HpFileSystemService
{
	public bool ExistFile(string pFullPath)
	{
		return File.Exists(pFullPath);
	}
	public void WriteAllBytes(string pFullPath, byte[] pData)
	{
		File.WriteAllBytes(pFullPath, pData);
	}
	public byte[] ReadAllBytes(string pFullPath)
	{
		return File.ReadAllBytes(pFullPath);
	}
	public void DeleteFile(string pFullPath)
	{
		File.Delete(pFullPath);
	}
	public bool ExistDirectory(string pFullPath)
	{
		return Directory.Exists(pFullPath);
	}
	public void CreateDirectory(string pFullPath)
	{
		Directory.CreateDirectory(pFullPath);
	}
	public void DeleteDirectory(string pFullPath)
	{
		// The true argument deletes the directory together with all files and subdirectories in
		// it.
		Directory.Delete(pFullPath, true);
	}
	public int GetStorageAvailableMB()
	{
		return UniStorage.StorageAvailableMb();
	}
}
