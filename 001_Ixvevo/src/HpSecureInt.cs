/*
 * Stores an int as four bytes XORed with a shared static key, and converts implicitly to and from
 * int so it can stand wherever an int is used. A plain copy of the value is also kept in
 * mbrFakeValue. Equality, hashing and formatting all work on the decoded value.
 */
using System;
using UnityEngine;

[Serializable]
public struct HpSecureInt : IFormattable, IEquatable<HpSecureInt>
{
	[SerializeField]
	private byte	mbrHiddenValue0;
	
	[SerializeField]
	private byte	mbrHiddenValue1;
	
	[SerializeField]
	private byte	mbrHiddenValue2;
	
	[SerializeField]
	private byte	mbrHiddenValue3;
	
	[SerializeField]
	private int		mbrFakeValue;
	
	/// <summary>
	/// A default struct has this set to false; _Decrypt then treats the value as zero and encodes
	/// zero before returning it.
	/// </summary>
	[SerializeField]
	private bool	mbrIsInited;
	
	/// <summary>
	/// Shared by every instance. Decrypt XORs with the current key, so values stored before
	/// SetCryptoKey changes the key no longer decode to what was stored.
	/// </summary>
	private static int s_sCryptoKey = 444444;
	
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name='sValue'>
	/// 暗号化する値
	/// </param>
	private HpSecureInt( int sValue )
	{
		mbrHiddenValue0	= 0;
		mbrHiddenValue1	= 0;
		mbrHiddenValue2	= 0;
		mbrHiddenValue3	= 0;
		mbrFakeValue	= sValue;
		mbrIsInited		= true;
		
		Encrypt(sValue);
	}
	
	
	/// <summary>
	/// 内部的に使用する復号化関数
	/// </summary>
	private int _Decrypt()
	{
		if( !mbrIsInited )
		{
			Encrypt(0);
			mbrFakeValue	= 0;
			mbrIsInited		= true;
			return 0;
		}
		
		int sValue = Decrypt();
		
		return sValue;
	}
	
	
	/// <summary>
	/// 暗号化
	/// </summary>
	public void Encrypt( int sValue )
	{
		int sCryptedValue = sValue ^ s_sCryptoKey;
		
		// The value is split low byte first: a crypted value 0x12345678 becomes the bytes 0x78,
		// 0x56, 0x34, 0x12, which ToInt32 reassembles in that order on a little-endian machine.
		mbrHiddenValue0 = (byte)( sCryptedValue );
		mbrHiddenValue1 = (byte)( sCryptedValue >> 8 );
		mbrHiddenValue2 = (byte)( sCryptedValue >> 16 );
		mbrHiddenValue3 = (byte)( sCryptedValue >> 24 );
	}
	
	
	/// <summary>
	/// 復号化を行い int 型で値を返す
	/// </summary>
	/// <returns>
	/// 復号化された値
	/// </returns>
	public int Decrypt()
	{
		byte[] buf = { mbrHiddenValue0, mbrHiddenValue1, mbrHiddenValue2, mbrHiddenValue3 };
		int sCryptedValue = BitConverter.ToInt32( buf, 0 );
		
		return ( sCryptedValue ^ s_sCryptoKey );
	}
	
	
	/// <summary>
	/// 暗号化を行うときのキーとなる値を設定する。
	/// </summary>
	public static void SetCryptoKey( int sKey )
	{
		s_sCryptoKey = sKey;
	}


	public override bool Equals(object pObj)
	{
		if (!(pObj is HpSecureInt))
			return false;

		return Equals((HpSecureInt)pObj);
	}

	public bool Equals(HpSecureInt pInt)
	{
		return (int) this == (int) pInt;
	}

	public override int GetHashCode()
	{
		return _Decrypt().GetHashCode();
	}
	
	public override string ToString()
	{
		return _Decrypt().ToString();
	}
	
	public string ToString(string pFormat, IFormatProvider pProvider)
	{
		return _Decrypt().ToString(pFormat, pProvider);
	}

	
	/// <summary>
	/// int型で暗号化して返す
	/// </summary>
	public static implicit operator HpSecureInt( int sValue )
	{
		return new HpSecureInt(sValue);
	}
	

	/// <summary>
	/// int型で復号化して返す
	/// </summary>
	public static implicit operator int( HpSecureInt sValue )
	{
		return sValue._Decrypt();
	}

	public static implicit operator float(HpSecureInt sValue)
	{
		return (float)sValue._Decrypt();
	}

	public static implicit operator double(HpSecureInt sValue)
	{
		return (double)sValue._Decrypt();
	}

	/// <summary>
	/// In an unchecked context a negative value wraps, so -1 becomes 4294967295.
	/// </summary>
	public static implicit operator uint(HpSecureInt sValue)
	{
		return (uint)sValue._Decrypt();
	}


	/// <summary>
	/// Works on the copy passed in and returns it, so x++ assigns a newly encoded value holding the
	/// old value plus one; int overflow wraps in an unchecked context.
	/// </summary>
	public static HpSecureInt operator ++( HpSecureInt sValue )
	{
		int nValue = sValue._Decrypt() + 1;
		sValue.Encrypt(nValue);
		sValue.mbrFakeValue	= nValue;
		return sValue;
	}
	
	public static HpSecureInt operator --( HpSecureInt sValue )
	{
		int nValue = sValue._Decrypt() - 1;
		sValue.Encrypt(nValue);
		sValue.mbrFakeValue	= nValue;
		return sValue;
	}
}
