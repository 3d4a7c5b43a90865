using System.Security.Cryptography;
using System.Text;

/// <summary>
/// パスワードによるファイル暗号 (マスタデータ・ローカルデータ).
/// A file is [16-byte salt][AES-256-CBC cipher text, PKCS7 padding]. The key (32 bytes) and the IV (16 bytes)
/// are both taken from PBKDF2-SHA256 of the password and the file's salt, so every file only needs the password.
/// A wrong password or a damaged file throws CryptographicException.
/// </summary>
public class HpCrypt
{
	private const int c_SALT_SIZE = 16;
	private const int c_KEY_SIZE = 32;
	private const int c_IV_SIZE = 16;
	private const int c_ITERATIONS = 1000;

	/// <summary>
	/// 暗号化. A fresh random salt is drawn for each call.
	/// </summary>
	public static byte[] EncryptBytes(byte[] pPlain, string pPassword)
	{
		byte[] salt = RandomNumberGenerator.GetBytes(c_SALT_SIZE);
		using (Aes aes = CreateAes(pPassword, salt, out byte[] iv))
		{
			byte[] cipher = aes.EncryptCbc(pPlain, iv, PaddingMode.PKCS7);
			byte[] result = new byte[c_SALT_SIZE + cipher.Length];
			salt.CopyTo(result, 0);
			cipher.CopyTo(result, c_SALT_SIZE);
			return result;
		}
	}

	/// <summary>
	/// 復号.
	/// </summary>
	public static byte[] DecryptBytes(byte[] pEncrypted, string pPassword)
	{
		if (pEncrypted == null || pEncrypted.Length < c_SALT_SIZE + c_IV_SIZE || (pEncrypted.Length - c_SALT_SIZE) % c_IV_SIZE != 0)
		{
			throw new CryptographicException("The encrypted data is too short or not whole blocks.");
		}
		byte[] salt = new byte[c_SALT_SIZE];
		System.Array.Copy(pEncrypted, salt, c_SALT_SIZE);
		using (Aes aes = CreateAes(pPassword, salt, out byte[] iv))
		{
			return aes.DecryptCbc(new System.ReadOnlySpan<byte>(pEncrypted, c_SALT_SIZE, pEncrypted.Length - c_SALT_SIZE), iv, PaddingMode.PKCS7);
		}
	}

	/// <summary>
	/// 文字列を UTF-8 で暗号化.
	/// </summary>
	public static byte[] EncryptString(string pText, string pPassword)
	{
		return EncryptBytes(Encoding.UTF8.GetBytes(pText ?? string.Empty), pPassword);
	}

	/// <summary>
	/// UTF-8 の文字列に復号.
	/// </summary>
	public static string DecryptString(byte[] pEncrypted, string pPassword)
	{
		return Encoding.UTF8.GetString(DecryptBytes(pEncrypted, pPassword));
	}

	private static Aes CreateAes(string pPassword, byte[] pSalt, out byte[] pIV)
	{
		byte[] derived = Rfc2898DeriveBytes.Pbkdf2(pPassword ?? string.Empty, pSalt, c_ITERATIONS, HashAlgorithmName.SHA256, c_KEY_SIZE + c_IV_SIZE);
		pIV = derived[c_KEY_SIZE..];
		Aes aes = Aes.Create();
		aes.Key = derived[..c_KEY_SIZE];
		return aes;
	}
}
