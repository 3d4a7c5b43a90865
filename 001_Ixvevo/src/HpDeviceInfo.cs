/*
 * Exposes device, app and locale details as static getters, most routed through InternalProcess,
 * which sets up the native device-info instance on first use. That setup assigns two per-install
 * secrets read from the "Auth" local data group; random 32-character values are created and saved
 * when none are stored. The advertising id is fetched asynchronously and reported through success
 * or failure callbacks.
 */
using UnityEngine;
using System;
using Daybreak;
using UnityNativeDeviceInfo;

public class HpDeviceInfo
{
  /// <summary>
  /// These are the keys under which the two secrets are stored in the "Auth" data group.
  /// </summary>
  private const string c_UDID_SECRET_KEY = "UDIDSecret";
  private const string c_ID_SECRET_KEY = "IdentifierSecret";
  private const int c_SECRET_KEY_LENGTH = 32;

  private static UnityNativeDeviceInfo.DeviceInfo s_DEVICE_INFO = null;

  public static void RequestAdvertisingId( Action<string> pOnSuccess, Action<string> pOnFailure )
  {
    UnityEngine.Application.AdvertisingIdentifierCallback callback = ( pAdvertisingId, bTrackingEnabled, pError ) =>
    {
      if ( string.IsNullOrEmpty( pAdvertisingId ) )
      {
        pOnFailure( string.Empty );
      }
      else
      {
        pOnSuccess( pAdvertisingId );
      }
    };
    
    // pOnFailure receives an empty string when the id comes back empty. It also receives one right
    // away when the async request could not be started.
    bool bCall= Daybreak.DeviceInfo.RequestAdvertisingIdAsync( callback );
    if ( bCall == false )
    {
      pOnFailure( string.Empty );
    }
  }
  
  public static string UDIDForVendor()
  {
    return InternalProcess<string>( () => s_DEVICE_INFO.UDIDForVendor(), "UDIDForVendor" );
  }

  public static string GenerateUUID()
  {
    // A fresh Guid is appended to the device UUID, so each call returns a different value.
    return InternalProcess( () => Daybreak.DeviceInfo.GetUUID() + System.Guid.NewGuid(), "Generate UUID" );
  }

  public static string CountryCode()
  {
    return InternalProcess( () => Daybreak.DeviceInfo.GetCountry(), "Country Code" );
  }

  public static string CurrencyCode()
  {
    return InternalProcess( () => Daybreak.DeviceInfo.GetCurrencyCode(), "Currency Code" );
  }

  public static string Device()
  {
    return InternalProcess<string>( () => s_DEVICE_INFO.Device(), "Device" );
  }
  
  public static string DeviceName()
  {
    return InternalProcess<string>( () => s_DEVICE_INFO.DeviceName(), "Device Name" );
  }
  
  public static string DeviceModel()
  {
    return InternalProcess( () => Daybreak.DeviceInfo.GetDeviceModel(), "Device Model" );
  }

  public static string Platform()
  {
    return InternalProcess<string>( () => s_DEVICE_INFO.Platform(), "Platform" );
  }

  public static string OSVersion()
  {
    return InternalProcess<string>( () => s_DEVICE_INFO.OSVersion(), "OS Version" );
  }

  public static string PlatformUserId()
  {
    return InternalProcess( () => Daybreak.DeviceInfo.GetUUID(), "Platform User Id" );
  }
  
  public static string AppVersionCode()
  {
    return InternalProcess<string>( () => s_DEVICE_INFO.AppVersionCode(), "App Version Code" );
  }
  
  public static string AppVersionName()
  {
    return InternalProcess<string>( () => s_DEVICE_INFO.AppVersionName(), "App Version Name" );
  }
  
  [Obsolete( "Please do not use this method. ( See HpMigrationDAO. )" )]
  public static string GetIdentifier()
  {
    return InternalProcess<string>( () => s_DEVICE_INFO.GetIdentifier(), "Get Identifier" );
  }

  [Obsolete( "Please do not use this method. ( See HpMigrationDAO. )" )]
  public static bool SetIdentifier( string pIdentifier )
  {
    return InternalProcess<bool>( () => s_DEVICE_INFO.SetIdentifier( pIdentifier ), "Set Identifier" );
  }

  [Obsolete( "Please do not use this method. ( See HpMigrationDAO. )" )]
  public static bool HasIdentifier()
  {
    return InternalProcess<bool>( () => s_DEVICE_INFO.HasIdentifier(), "Has Identifier" );
  }

  [Obsolete( "Please do not use this method. ( See HpMigrationDAO. )" )]
  public static bool DeleteIdentifier()
  {
    return InternalProcess<bool>( () => s_DEVICE_INFO.DeleteIdentifier(), "Delete Identifier" );
  }

  // ビルドバージョンを取得
  // 戻り値: ビルドバージョン
  public static string Version()
  {
    // Reads the version directly instead of through InternalProcess, so no secrets are set up.
    return Daybreak.DeviceInfo.GetVersion();
  }

  // ----- private

  private static T InternalProcess<T>( Func<T> pFunc, string pLogTitle )
  {
    // Init runs before every call, so getters that rely on s_DEVICE_INFO never see it unset.
    Init();
    T tReturn= pFunc();
    return tReturn;
  }

  private static void Init()
  {
    // Once set, the instance and its secrets are not reassigned for the rest of the process.
    if ( s_DEVICE_INFO != null ) { return; }
    s_DEVICE_INFO= UnityNativeDeviceInfo.DeviceInfo.Instance;
    s_DEVICE_INFO.UDIDSecret= GetSecret( c_UDID_SECRET_KEY );
    s_DEVICE_INFO.IdentifierSecret = GetSecret( c_ID_SECRET_KEY );
  }
  
  private static string GetSecret( string pKey )
  {
    string tSecret= HpLocalDataManager.Get<string>( pKey, "", "Auth" );
    if ( string.IsNullOrEmpty( tSecret ) == true )
    {
      // Guid.ToString("N") yields 32 hex digits without dashes, so the substring keeps all of
      // them. The value is saved at once so that later launches reuse it.
      tSecret= Guid.NewGuid().ToString( "N" ).Substring( 0, c_SECRET_KEY_LENGTH );
      HpLocalDataManager.Set<string>( pKey, tSecret, "Auth" );
      HpLocalDataManager.Save( "Auth" );
    }
    return tSecret;
  }
}
