/*
 * Keeps the shared OAuth token state (token, secret, expiry, signature port) in one lazily created
 * instance, and offers helpers for Basic credentials, expiry checks, HMAC-SHA256 signatures and
 * hex nonces. Reset runs on construction. HpAuthId's client-ID check calls AuthorizationGrant and
 * treats any exception as an invalid ID.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using BestHTTP;

public class HpOAuth
{
	private const string c_NONCE_CHARS = "0123456789abcdef";
	private const int c_NONCE_LENGTH = 32;
	private const long c_BUFFER_TIME = 10;

	public string accessToken = string.Empty;

	public string tokenSecret = string.Empty;

	public long expireAt = 0;

	public int signaturePort = 0;

	private HpOAuth()
	{
		Reset();
	}

	// Singleton ==============.
	private static HpOAuth I = null;
	public static HpOAuth GetInstance()
	{
		if (I == null)
		{
			I = new HpOAuth();
		}
		return I;
	}

	/// <summary>
	/// Base64-decodes the input, swaps the parts around the first colon and re-encodes with a Basic
	/// prefix: decoded "a:b" becomes "Basic " plus Base64 of "b:a". Text after a second colon is
	/// dropped, input with no colon throws IndexOutOfRangeException, and bad Base64 throws
	/// FormatException.
	/// </summary>
	public string AuthorizationGrant(string pIdentifierBase)
	{
		byte[] data = System.Convert.FromBase64String(pIdentifierBase);
		string result = System.Text.Encoding.UTF8.GetString(data);
		
		string[] resultArr = result.Split(':');
		string inverseResult = resultArr[1] + ":" + resultArr[0];
		
		byte[] invarsedData = System.Text.Encoding.UTF8.GetBytes(inverseResult);
		return "Basic " + System.Convert.ToBase64String(invarsedData);
	}

	public void Reset()
	{
		accessToken = string.Empty;
		tokenSecret = string.Empty;
		expireAt = 0;
		signaturePort = 0;
	}

	public bool IsExpired()
	{
		// With expireAt 1000 this turns true once server time passes 990; after Reset, expireAt 0
		// makes any server time above -10 count as expired.
		return (HpAPIManager.GetServerTime() > (expireAt - c_BUFFER_TIME));
	}

	private string GenerateSignature(string pData, string pKey)
	{
		byte[] aData = System.Text.Encoding.UTF8.GetBytes(pData);
		byte[] bKey = System.Text.Encoding.UTF8.GetBytes(pKey);
		using (HMACSHA256 hmacsha256 = new HMACSHA256(bKey))
		{
			byte[] hmac = hmacsha256.ComputeHash(aData);
            // A SHA-256 HMAC is 32 bytes, so this is always 44 Base64 characters.
            return System.Convert.ToBase64String(hmac);
        }
    }

	private string CreateSignatureBase(string pServerTime, string pNonce, System.Uri pUri, HpWeb.ePARAMMETHOD eParamMethod)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// With time 100, nonce n, POST, path /a?b=1, host h and port 0 the result is
		// 100\n100:n\nPOST\n/a?b=1\nh\n0\n plus one extra newline.
		string[] strArray = new string[] { pServerTime, pServerTime + ":" + pNonce, eParamMethod.ToString(), pUri.PathAndQuery, pUri.Host, signaturePort.ToString() };
		for (int i = 0; i < strArray.Length; i++)
		{
			stringBuilder.Append(strArray[i]);
			stringBuilder.Append("\n");
		}
		stringBuilder.Append("\n");
		return stringBuilder.ToString();
	}

	private string CreateNonce()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(c_NONCE_LENGTH);
		byte[] randomBytes = new byte[c_NONCE_LENGTH];
		using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
		{
			random.GetBytes(randomBytes);
		}
		int j;
		for (int i = 0; i < c_NONCE_LENGTH; i++)
		{
			// 256 is a multiple of 16, so each byte maps evenly onto one lowercase hex digit.
			j = randomBytes[i] % c_NONCE_CHARS.Length;
			char item = c_NONCE_CHARS[j];
			stringBuilder.Append(item);
		}
		return stringBuilder.ToString();
	}
}
