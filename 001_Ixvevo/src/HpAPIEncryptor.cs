/*
 * Encrypts outgoing API request JSON and decrypts responses, using RSA for the secret-fetch API
 * and AES for every other API type. A secret request carries a random string, the client time and
 * a UUID. When its response arrives, CbOnSecretReceived turns the hex secret into the AES key of a
 * lazily created singleton and records the expiry that IsNecessaryUpdateSecret checks. The AES
 * paths read that singleton, so a secret response must be handled before any other API is
 * encrypted or decrypted. Payloads travel as Base64, and AES data is laid out as a 16-byte IV
 * followed by the ciphertext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using ScottGarland;

public class HpAPIEncryptor
{
  // ----- enum

  public enum eENCRYPTION_TYPE
  {
    RSA, // SECRET
    AES, // 以降のAPI
  }

  // ----- constant

  // ランダム文字列
  private static readonly string c_RANDOM_CHARS = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

  // ランダム文字列の長さ
  private const int c_RANDOM_STRING_LENGTH = 32;

  // SECRET取得レスポンスに含まれているExpireの時刻(秒)まで
  // この秒数以下になった時点でSecretの更新を実行する判断基準にします
  private const long c_SECRET_UPDATE_AT = 60;

  // ----- static

  // Secretの有効期限
  private static long s_SECRET_EXPIRE_AT = 0;

  // ----- singleton

  private static HpAPIEncryptor I = null;

  // ----- private

  private RijndaelManaged mbrAesEncryptor;

  private HpAPIEncryptor()
  {
  }

  // ----- public

  // 暗号化対象/対象外の判定
  public static bool IsTargetOfEncryption( HpAPIDef.eAPITYPE apiType )
  {
    // サーバ切替確認APIの時のみ暗号化処理をスキップ
    return apiType != HpAPIDef.eAPITYPE.CHECK_CHANGE_SERVER;
  }

  // Secret取得APIをリクエストする必要性の判定
  public static bool IsNecessaryUpdateSecret()
  {
    // The expiry starts at 0, so this stays true until a secret response sets it. With an expiry
    // of 1000 and a client time of 940, 940 + 60 = 1000 is not below 1000, so a refresh is due; at
    // 939 it is not.
    return ( s_SECRET_EXPIRE_AT <= ( HpDef.GetCurrentClientTime() + c_SECRET_UPDATE_AT ) );
  }

  // Secret取得以外のAPIリクエストで共通に使用するヘッダー用Dictionaryの作成
  public static Dictionary<string,string> CreateHeaderDictWithUniqueId()
  {
    // A new dictionary is built on each call, so callers can add their own headers without
    // affecting other requests.
    Dictionary<string,string> headerDict = new Dictionary<string,string>();
    headerDict["X-Unique-Id"] = HpDef.GetUUID();
    return headerDict;
  }

  // Secret取得API単体の実行
  public static void ReqSecretAPI( Action onSuccess )
  {
    HpRequestSecret request = GenerateRequest();
    // The response goes through CbOnSecretReceived, which stores the AES key and expiry before
    // onSuccess runs, so onSuccess can already send AES-encrypted requests.
    HpAPIManager.ReqAPI<HpResponseSecret>( HpAPIDef.eAPITYPE.SECRET, ( resp ) => { CbOnSecretReceived( resp, onSuccess ); }, request );
  }

  // Secret取得APIのリクエスト用APICacheの生成
  public static HpAPICache CreateSecretAPICache( Action onSuccess )
  {
    // Builds the same request as ReqSecretAPI and wraps the callback the same way, but returns a
    // cache entry instead of sending it.
    HpRequestSecret request = GenerateRequest();

    // 引数で渡されたonSuccessは暗号化のSecretを取得した後の期待動作
    // なので、暗号化の情報を取得するタイミングでコールバックを横取りする

    HpAPICache cache = HpAPICacheSingle.Create<HpResponseSecret>( HpAPIDef.eAPITYPE.SECRET, ( resp ) =>
    {
      CbOnSecretReceived( resp, onSuccess );
    },
    request );

    return cache;
  }

  // API Requestの JsonStringを 暗号化
  public static string EncryptAPIRequest( HpAPIDef.eAPITYPE apiType, string reqJsonStr )
  {
    // Only the secret API maps to RSA and all others map to AES, so the default branch is never
    // taken.
    eENCRYPTION_TYPE encryptionType = DetermineEncryptionType( apiType );
    byte[] dataBytes = null;
    switch( encryptionType )
    {
      case eENCRYPTION_TYPE.RSA:
        dataBytes = EncryptWithRSA( reqJsonStr );
        break;
      case eENCRYPTION_TYPE.AES:
        dataBytes = EncryptWithAES( reqJsonStr );
        break;
      default:
        break;
    }

    return Convert.ToBase64String( dataBytes );
  }

  // API Responseを暗号化の種類に応じて復号処理
  public static string DecryptAPIResponse( HpAPIDef.eAPITYPE apiType, string respBase64String )
  {
    // 復号対象のテキストは冗長な CrLfが入る場合がある
    // CrLfを除去した上で、Base64Stringをバイト配列化する
    byte[] dataBytes = Convert.FromBase64String( respBase64String.Replace( "\r", String.Empty ).Replace( "\n", String.Empty ) );

    // The same type mapping as encryption applies, so a secret response is handled with the RSA
    // modulus and every other response with the AES key.
    eENCRYPTION_TYPE encryptionType = DetermineEncryptionType( apiType );
    string respJsonStr = null;
    switch( encryptionType )
    {
      case eENCRYPTION_TYPE.RSA:
        respJsonStr = DecryptWithRSA( dataBytes );
        break;
      case eENCRYPTION_TYPE.AES:
        respJsonStr = DecryptWithAES( dataBytes );
        break;
      default:
        break;
    }

    return respJsonStr;
  }

  // ----- private

  // RSAで暗号化
  private static byte[] EncryptWithRSA( string reqJsonStr )
  {
    RSACryptoServiceProvider cipher = new RSACryptoServiceProvider();

    // 鍵情報を設定
    RSAParameters param = new RSAParameters();
    byte[] modulus, exponent;
    GetRSAParameters( out modulus, out exponent );
    param.Modulus = modulus;
    param.Exponent = exponent;
    cipher.ImportParameters( param );

    // 暗号化
    byte[] plainBytes = Encoding.UTF8.GetBytes( reqJsonStr );
    // Passing false selects PKCS#1 v1.5 padding rather than OAEP, which limits the UTF-8 JSON to
    // the modulus length minus 11 bytes.
    byte[] encryptedBytes = cipher.Encrypt( plainBytes, false );

    return encryptedBytes;
  }

  // RSAで復号（公開指数によるべき乗剰余を計算）
  private static string DecryptWithRSA( byte[] respEncryptedBytes )
  {
    byte[] c_k_modulus;
    byte[] c_k_publicExponent;
    // Only the modulus and public exponent are available, so the response is raised to the public
    // exponent modulo the modulus by hand with BigInteger.
    GetRSAParameters( out c_k_modulus, out c_k_publicExponent );

    // 法
    BigInteger modulus = new BigInteger( c_k_modulus );

    // 公開指数の 2 進表現で立っているビットの位置 ( 1 始まり ) を列挙
    List<int> respDigitList = new List<int>();
    {
      BigInteger respDecimal = new BigInteger( c_k_publicExponent );
      BigInteger respDecimalElem = new BigInteger( 1 );

      // Each step shifts the exponent right one bit and records the 1-based position of every set
      // bit. For 0x010001 the bits at positions 1 and 17 are set, giving the list [1, 17].
      for( int i = 0; i < c_k_publicExponent.Length * 8 && false == respDecimal.IsZero; respDecimal = BigInteger.RightShift( respDecimal, 1 ), i++ )
      {
        BigInteger digit = BigInteger.BitwiseAnd( respDecimal, respDecimalElem );
        if ( digit.IsZero ) { continue; }

        respDigitList.Add( i + 1 );
      }
    }

    // 立っているビットごとに対応する回数だけ二乗した値を掛け合わせ、法で割ったあまりを求める
    BigInteger decryptDecimal = new BigInteger( 1 );
    for( int i = 0; i < respDigitList.Count; i++ )
    {
      BigInteger respDecimalOperated = new BigInteger( respEncryptedBytes );
      // For a bit at position p, the ciphertext is squared p - 1 times modulo the modulus, giving
      // c^(2^(p-1)). Position 1 leaves c unchanged, and position 17 gives c^65536.
      for( int j = 1; j < respDigitList[ i ]; ++j )
      {
        respDecimalOperated = respDecimalOperated * respDecimalOperated % modulus;
      }

      // Partial products are multiplied without reduction and reduced once afterwards. For [1, 17]
      // this yields c * c^65536 = c^65537 before the final modulo.
      decryptDecimal *= respDecimalOperated;
    }
    decryptDecimal = decryptDecimal % modulus;

    // 16 進文字列にして、最初の "00" までを取り除く
    string decryptedInt16 = decryptDecimal.ToHexString().Substring( decryptDecimal.ToHexString().IndexOf( "00" ) + 2 );

    // Only the hex digits after the first "00" pair are kept, which drops the leading padding
    // block; the remaining bytes are read as UTF-8.
    byte[] plainBytes = HpDef.ConvertHexStringToByteArray( decryptedInt16 );
    string plainText = Encoding.UTF8.GetString( plainBytes );

    return plainText;
  }

  /// <summary>
  /// Returns the RSA modulus as bytes together with the fixed exponent 0x010001. The modulus text
  /// contains colons, spaces and line breaks, which are stripped before hex conversion.
  /// </summary>
  private static void GetRSAParameters( out byte[] modulus, out byte[] exponent )
  {
    // 法
    string modulusString = @"
    00:dc:28:2e:ab:ee:10:ee:78:15:b9:63:bf:90:d2:
    d0:2f:78:7d:47:3a:44:e0:71:6f:09:6a:d6:10:06:
    9f:04:24:e6:4a:5f:85:6f:22:34:dd:d6:dc:11:a2:
    07:f1:05:8a:7e:7b:bb:12:c3:42:d1:77:ae:18:f7:
    e4:b8:b1:d5:52:28:b7:91:86:85:b8:5d:f7:90:2f:
    ea:fd:7f:43:c6:b8:39:5e:d4:1d:4c:94:22:67:d8:
    89:1a:3b:7f:9a:38:81:bd:3e:59:28:51:52:4f:a1:
    cf:d2:93:06:e5:49:27:a6:cb:dc:bb:81:e3:3d:c0:
    09:3e:8e:68:ab:ea:be:0c:b9:0a:c1:c7:e7:3e:a0:
    f5:2b:59:24:6b:ef:6f:ab:01:36:96:7e:4b:b9:ff:
    22:92:9e:97:82:54:ec:14:ab:b7:10:8c:3b:5a:37:
    26:b6:fa:78:3e:f0:20:66:72:96:97:16:17:cb:51:
    63:56:85:93:b6:76:23:e3:4d:5b:97:6a:cb:21:41:
    1c:72:4e:c0:6f:ca:97:d4:2c:ad:8e:98:97:97:c6:
    b4:c8:3a:64:42:a6:98:5a:52:7f:c5:2d:a2:da:3e:
    98:d4:f2:e9:04:be:d5:34:59:ce:38:1d:d4:f0:2e:
    a9:1c:76:5e:b3:25:c4:05:67:d4:2f:6f:85:58:43:
    36:d9"
      .Replace( " ", String.Empty )
      .Replace( ":", String.Empty )
      .Replace( "\r", String.Empty )
      .Replace( "\n", String.Empty );
    // A set IXVEVO_RSA_MODULUS environment variable replaces the built-in modulus. It must be
    // plain hex without separators, because the stripping above has already run.
    modulusString = Environment.GetEnvironmentVariable( "IXVEVO_RSA_MODULUS" ) ?? modulusString;

    modulus = HpDef.ConvertHexStringToByteArray( modulusString );

    // 公開指数 ( 0x010001 = 65537 )
    exponent = new byte[] { 0x01, 0x00, 0x01 };
  }

  // Secretを暗号化器に設定 ( 初回は暗号化器を生成 )
  private static void SetSecret( byte[] secret )
  {
    // 初回起動
    if( I == null )
    {
      // The singleton and its AES object are created only on the first secret; later secrets
      // replace just the key. Zeros padding fills the last block with zero bytes, and decryption
      // does not remove them.
      I = new HpAPIEncryptor();
      I.mbrAesEncryptor = new RijndaelManaged();
      I.mbrAesEncryptor.KeySize = 256;
      I.mbrAesEncryptor.BlockSize = 128;
      I.mbrAesEncryptor.Mode = CipherMode.CBC;
      I.mbrAesEncryptor.Padding = PaddingMode.Zeros;
    }

    // The key setter accepts only AES key sizes, so the hex secret must decode to 16, 24 or 32
    // bytes.
    I.mbrAesEncryptor.Key = secret;
  }

  // AESで暗号化
  private static byte[] EncryptWithAES( string reqJsonStr )
  {
    // CBCモードのため、暗号化ごとにランダムなIVを生成します
    I.mbrAesEncryptor.GenerateIV();

    // Create an encryptor to perform the stream transform.
    ICryptoTransform encryptor = I.mbrAesEncryptor.CreateEncryptor();

    // Convert the passed string to a byte[]
    byte[] plainBytes = Encoding.UTF8.GetBytes( reqJsonStr );

    // Transform the bytes as requested.
    byte[] encryptBytes = encryptor.TransformFinalBlock( plainBytes, 0, plainBytes.Length );

    // IVを先頭に付けた暗号化データをAPIサーバに送信します
    byte[] ivAndEncryptedBytes = new byte[ I.mbrAesEncryptor.IV.Length + encryptBytes.Length ];
    // Output is the 16-byte IV followed by the ciphertext. A 20-byte plaintext is zero-padded to
    // 32 bytes, giving 48 bytes in total, and DecryptWithAES expects this same layout.
    Buffer.BlockCopy( I.mbrAesEncryptor.IV, 0, ivAndEncryptedBytes, 0, I.mbrAesEncryptor.IV.Length );
    Buffer.BlockCopy( encryptBytes, 0, ivAndEncryptedBytes, I.mbrAesEncryptor.IV.Length, encryptBytes.Length );

    return ivAndEncryptedBytes;
  }

  // AESで復号
  private static string DecryptWithAES( byte[] respEncryptedBytes )
  {
    // レスポンスの先頭にはランダム値のIVが入る想定のため、そのサイズを取得
    byte[] ivBytes = new byte[ I.mbrAesEncryptor.BlockSize / 8 ];

    // IVの部分を抜いた暗号化データを格納する配列
    byte[] decryptBytes = new byte[ respEncryptedBytes.Length - ivBytes.Length ];

    // レスポンスデータの先頭からIVをコピー
    Buffer.BlockCopy( respEncryptedBytes, 0, ivBytes, 0, ivBytes.Length );

    // レスポンスデータのIV分の位置から末尾までの暗号化データをコピー
    Buffer.BlockCopy( respEncryptedBytes, ivBytes.Length, decryptBytes, 0, respEncryptedBytes.Length - ivBytes.Length );

    // 復号時はレスポンス内のIVを利用する想定のため、復号器内部のIVを、レスポンス内のIVで差し替える
    I.mbrAesEncryptor.IV = ivBytes;

    // Secret情報が反映された復号器を生成して復号
    ICryptoTransform decryptor = I.mbrAesEncryptor.CreateDecryptor();
    // The IV taken from the first 16 bytes overwrites the shared IV, but encryption generates a
    // fresh IV each time, so it does not carry over. A response shorter than 16 bytes gives a
    // negative array length and throws before this point.
    byte[] decryptedBytes = decryptor.TransformFinalBlock( decryptBytes, 0, decryptBytes.Length );

    return Encoding.UTF8.GetString( decryptedBytes );
  }

  // 暗号化/復号化の種類を判定
  private static eENCRYPTION_TYPE DetermineEncryptionType( HpAPIDef.eAPITYPE apiType )
  {
    switch( apiType )
    {
      case HpAPIDef.eAPITYPE.SECRET: return eENCRYPTION_TYPE.RSA;
    }

    // SECRET以外は、AESで行う
    return eENCRYPTION_TYPE.AES;
  }

  // 特定の桁数の文字列を生成
  // Secret取得APIを発行するためのリクエストのランダムデータに利用しています
  private static string GenerateRandomString( int length )
  {
    StringBuilder builder = new StringBuilder( length );
    // Rejection sampling keeps the characters uniform. 256 % 62 = 8, so limit is 248 and bytes
    // 248–255 are discarded, which leaves exactly four byte values for each of the 62 characters.
    int limit = 256 - ( 256 % c_RANDOM_CHARS.Length );
    using( RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider() )
    {
      byte[] buffer = new byte[ 1 ];
      while( builder.Length < length )
      {
        rng.GetBytes( buffer );
        if( buffer[ 0 ] >= limit ) { continue; }
        builder.Append( c_RANDOM_CHARS[ buffer[ 0 ] % c_RANDOM_CHARS.Length ] );
      }
    }
    return builder.ToString();
  }

  // Secret取得APIレスポンス受信時に実行する共通処理
  private static void CbOnSecretReceived( HpResponseSecret resp, Action cbOnSuccess )
  {
    // 取得したSecretを保存し、暗号化器の作成などを行う
    byte[] secretBytes = HpDef.ConvertHexStringToByteArray( resp.s );
    // The key is installed before the expiry is stored and before the callback runs, so the
    // callback can use AES right away.
    SetSecret( secretBytes );

    // Secretの更新間隔を決めるための期限を保存
    string[] tokens = resp.t.Split( new string[] { "." }, StringSplitOptions.None );
    // Only the part before the first dot is kept, so "1234.5" becomes 1234. A non-numeric value
    // makes long.Parse throw, and the callback is then not called.
    s_SECRET_EXPIRE_AT = long.Parse( tokens[ 0 ] );

    // 暗号化情報の更新後の期待動作を実行する
    cbOnSuccess();
  }


  // Secretを取得APIをリクエストする時に利用するリクエストクラスを作成
  private static HpRequestSecret GenerateRequest()
  {
    // d holds the random string, the client Unix time and the UUID, in that order. As a SECRET
    // request it is encrypted with RSA.
    HpRequestSecret request = new HpRequestSecret();

    // 送信データ
    request.d = new String[ 3 ];

    // ランダム文字列
    request.d[ 0 ] = GenerateRandomString( HpAPIEncryptor.c_RANDOM_STRING_LENGTH );

    // クライアント端末でのUnixtime
    request.d[ 1 ] = HpDef.GetCurrentClientTime().ToString();

    // UUID
    request.d[ 2 ] = HpDef.GetUUID();

    return request;
  }
}
