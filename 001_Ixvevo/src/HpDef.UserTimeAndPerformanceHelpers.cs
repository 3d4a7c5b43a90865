/*
 * Static helpers shared across the client: master-data lookups for marathon focus cards and card
 * costumes, platform and sleep settings, the persisted auth ID and UUID, Unix-time conversion and
 * countdown text, sprite and texture creation, clearing of stored data and caches, and
 * performance-effect scoring. The marathon lookups chain together: a level range gives a focus
 * card number, the number gives a focus card, its card ID gives a master card, and
 * GetCardCostumeFromMasterCard picks the costume for the change state. Time helpers all go through
 * ConvertUnixTimeToUTC and add the fixed s_TIME_DIFFERENCE for display. Scoring runs
 * CalculationPerformanceScore, then FilterPerfEffectTargetCard and FilterDeckCardByElement, then
 * CalcScoreByParam, which calls CalcEventSpecialEffectCoefficient for each card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

/* 共通定義(他の定義クラスの方に定義してください) */
public partial class HpDef
{
    /// <summary>
    /// マラソンの特別なリミットブレーキングを検索
    /// </summary>
    public static int FindMarathonSpecialCardLimitBreakng( int sSetId, int sLimitBreakCount )
    {
        // The master table is fetched again on every call, and entries are matched by their values
        // rather than looked up by key.
        var masterSpecialLimitBreakingDict = HpMasterManager.GetMasterData<HpMasterMarathonSpecialCardLimitBreaking>();

        // Takes the first entry, in the dictionary's enumeration order, whose set ID and
        // limit-break count both match. If nothing matches, FirstOrDefault yields the default
        // key/value pair, so Value is the default for its type.
        var specialLimitBreaking = masterSpecialLimitBreakingDict.FirstOrDefault( pData =>
        {
            return sSetId == pData.Value.setId && sLimitBreakCount == pData.Value.limitBreakingsCount; 
        }).Value;

        return specialLimitBreaking.additionalPercent;
    }

    /// <summary>
    /// Picks the level band whose inclusive range contains the marathon level and whose target type
    /// equals the stage type as an int. For example, a band with start 1 and end 10 matches levels
    /// 1 through 10. The band's focus card number is then resolved to a costume.
    /// </summary>
    public static HpMasterCardCostume GetMarathonLevelFocusCardCostume( int sMarathonId, int sFocusCardLevelSetId, int sMarathonLevel, HpDef.eEVENT_STAGE_TYPE eStageType )
    {
        var masterMarathonFocusCardLevelDict = HpMasterManager.GetMasterDataMarathonLevelFocusCards();

        // If two bands overlap for the same set and stage type, whichever comes first in
        // enumeration order wins.
        var marathonFocusCardLevel = masterMarathonFocusCardLevelDict.FirstOrDefault( pData =>
        {
            return pData.Value.setId == sFocusCardLevelSetId && pData.Value.startLevel <= sMarathonLevel && pData.Value.endLevel >= sMarathonLevel && pData.Value.targetType == (int)eStageType;
        } ).Value;

        return GetMarathonFocusCardCostume( sMarathonId, marathonFocusCardLevel.focusCardNumber );
    }

    /// <summary>
    /// Uses the same level-band match as GetMarathonLevelFocusCardCostume, but returns the focus
    /// card record itself through the two-argument overload.
    /// </summary>
    public static HpMasterMarathonFocusCard GetMarathonFocusCard( int sMarathonId, int sFocusCardLevelSetId, int sMarathonLevel, HpDef.eEVENT_STAGE_TYPE eStageType )
    {
        var masterMarathonFocusCardLevelDict = HpMasterManager.GetMasterDataMarathonLevelFocusCards();

        var marathonFocusCardLevel = masterMarathonFocusCardLevelDict.FirstOrDefault( pData =>
        {
            return pData.Value.setId == sFocusCardLevelSetId && pData.Value.startLevel <= sMarathonLevel && pData.Value.endLevel >= sMarathonLevel && pData.Value.targetType == (int)eStageType;
        } ).Value;

        return HpDef.GetMarathonFocusCard( sMarathonId, marathonFocusCardLevel.focusCardNumber );
    }

    public static HpMasterMarathonFocusCard GetMarathonFocusCard( int sMarathonId, int sNumber )
    {
	    var marathonFocusCardDict = HpMasterManager.GetMasterDataMarathonFocusCards();

        // A focus card is identified by the pair of marathon ID and number, not by its dictionary
        // key.
        var marathonFocusCard = marathonFocusCardDict.FirstOrDefault( pData =>
       {
            return pData.Value.marathonId == sMarathonId && pData.Value.number == sNumber;
		}).Value;

        return marathonFocusCard;
    }

    /// <summary>
    /// Repeats the lookup from GetMarathonFocusCard, then converts the card into the costume that
    /// matches the focus card's change state.
    /// </summary>
    public static HpMasterCardCostume GetMarathonFocusCardCostume( int sMarathonId, int sNumber )
	{
	    var marathonFocusCardDict = HpMasterManager.GetMasterDataMarathonFocusCards();

		var marathonFocusCard = marathonFocusCardDict.FirstOrDefault( pData =>
		{
            return pData.Value.marathonId == sMarathonId && pData.Value.number == sNumber;
		}).Value;

	    var masterCardDict = HpMasterManager.GetMasterDataCard();

		// Precondition: the focus card's cardId must be a key in the card master, because the
		// dictionary indexer throws KeyNotFoundException otherwise.
		var masterCard = masterCardDict[marathonFocusCard.cardId];

	    return GetCardCostumeFromMasterCard(masterCard, marathonFocusCard.GetChengeState()); 
	}

    /// <summary>
    /// Overload for a focus card that is already in hand; it skips the marathon and number search.
    /// </summary>
    public static HpMasterCardCostume GetMarathonFocusCardCostume( HpMasterEventFocusCard pMarathonFocusCard )
    {
	    var masterCardDict = HpMasterManager.GetMasterDataCard();

		var masterCard = masterCardDict[pMarathonFocusCard.cardId];

	    return GetCardCostumeFromMasterCard(masterCard, pMarathonFocusCard.GetChengeState()); 
	}

	/// <summary>
    /// AutoSleepをOFFにする
    /// </summary>
    public static void DisableAutoSleep()
    {
        // Keeps the screen from dimming. RestoreAutoSleepSetting is the counterpart that hands the
        // timeout back to the OS.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// AutoSleepをOSの設定に戻す
    /// </summary>
    public static void RestoreAutoSleepSetting()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// 自プラットフォーム取得
    /// </summary>
    public static ePLATFORM GetSelfPlatform()
    {
        // Editor builds are mapped to their host OS. Any platform not listed, such as WebGL or
        // Linux, falls through to WINDOWS.
        if( Application.platform == RuntimePlatform.Android )
        {
            return ePLATFORM.ANDROID;
        }
        else if( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            return ePLATFORM.IOS;
        }
        else if( Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor )
        {
            return ePLATFORM.MAC;
        }
        else if( Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor )
        {
            return ePLATFORM.WINDOWS;
        }
        else
        {
            return ePLATFORM.WINDOWS;
        }
    }

    /// <summary>
    /// 自プラットフォームの文字列取得
    /// </summary>
    public static string GetSelfPlatformString()
    {
        // The final else catches MAC and any other enum value, so every result is one of four
        // fixed strings.
        ePLATFORM eType = HpDef.GetSelfPlatform();

        if( eType == ePLATFORM.ANDROID )
            return "android";
        if( eType == ePLATFORM.IOS )
            return "ios"    ;
        if( eType == ePLATFORM.WINDOWS )
            return "win"    ;
        else
            return "mac"    ;
    }


    /// <summary>
    /// 自アプリのバージョン取得
    /// </summary>
    public static string GetApplicationVersion()
    {
        return HpDeviceInfo.Version();
    }


    /// <summary>
    /// クライアントIDを端末から取得する
    /// </summary>
    public static string GetClientIDFromPersistent()
    {
		// Reads the stored auth record through the migration DAO. Returns null both when no record
		// exists and when the record fails Validate.
		HpAuthId authId = HpMigrationDAOFactory.CreateAuthIdDAO().Read();
		if( authId != null && authId.Validate())
		{
			return authId.GetCliendId();
		}
		return null;
    }

    /// <summary>
    /// ユーザーIDを端末から取得する
    /// </summary>
    public static uint GetUserIDFromPersistent()
    {
		// Same read as GetClientIDFromPersistent; 0 stands for no valid stored user.
		HpAuthId authId = HpMigrationDAOFactory.CreateAuthIdDAO().Read();
		if( authId != null && authId.Validate())
		{
			return authId.GetUserId();
		}
		return 0;
    }

    /// <summary>
    /// ユーザーIDを取得
    /// </summary>
    public static uint GetUserID()
    {
        // Reads from the in-memory user singleton rather than storage, so it returns 0 until
        // HpUserData has been created.
        if( HpUserData.I != null )
        {
            return HpUserData.I.userId;
        }
        return 0;
    }

    /// <summary>
    /// ユーザーＩＤセーブ(前)
    /// </summary>
    public static void SaveUserId( uint uUserId, string pIdentifier )
    {
		// Writes through the same DAO that GetClientIDFromPersistent and GetUserIDFromPersistent
		// read, so those calls see the new user ID and identifier afterwards.
		HpMigrationDAO<HpAuthId> migrationDAO = HpMigrationDAOFactory.CreateAuthIdDAO();
		migrationDAO.Update(HpAuthId.Create(pIdentifier, uUserId, true));
    }

	/// <summary>
	/// 端末のユーザーIDをユーザーデータに設定する
	/// </summary>
	public static void SetUpUserId()
	{
		// Either creates the singleton with the stored ID or overwrites the ID on the existing
		// one. In both cases the value can be 0 when storage holds no valid record.
		if (HpUserData.I == null)
		{
			HpUserData.Init(HpDef.GetUserIDFromPersistent());
		}
		else
		{
			HpUserData.I.userId = HpDef.GetUserIDFromPersistent();
		}
	}

    /// <summary>
    /// 登録済み判定
    /// </summary>
    public static bool IsRegistered()
    {
		// Exists only checks that a record is present. Unlike the read helpers, it does not call
		// Validate.
		HpMigrationDAO<HpAuthId> migrationDAO = HpMigrationDAOFactory.CreateAuthIdDAO();
		return migrationDAO.Exists();
    }

    /// <summary>
    /// 広告IDは取得したこととする
    /// </summary>
    public static void RecordAdvertisingId()
    {
        // Only the presence of the key is checked later, so the stored value true is never read
        // back. Save persists the change right away.
        HpLocalDataManager.Set<bool>( c_KEY_ADVERTISING, true );
        HpLocalDataManager.Save();
    }

    /// <summary>
    /// 広告ID登録済み判定
    /// </summary>
    public static bool IsRegisteredAdvertising()
    {
        // Loads first, so the check reflects what is on disk rather than stale in-memory data.
        HpLocalDataManager.Load();
        return HpLocalDataManager.HasKey( c_KEY_ADVERTISING );
    }

	public static string GetUUID()
	{
		// Same read-and-validate pattern as the auth ID; null means no valid UUID.
		HpMigrationDAO<HpUUID> migrationDAO = HpMigrationDAOFactory.CreateUuidDAO();
		HpUUID uuID = migrationDAO.Read();
		if( uuID != null && uuID.Validate())
		{
			return uuID.GetValue();
		}
		return null;
	}

	/// <summary>
    /// ユーザデータを移行する
    /// </summary>
	public static void MigrateIfNecessary()
	{
		// Migrates the auth ID first, then the UUID. Each DAO decides for itself whether any work
		// is needed.
		HpMigrationDAOFactory.CreateAuthIdDAO().MigrateIfNecessary();
        HpMigrationDAOFactory.CreateUuidDAO().MigrateIfNecessary();
	}

    /// <summary>
    /// 分を時間と分に分割
      /// </summary>
    public static void DevideMinuteToHourAndMinute(int minute, out int outHour, out int outMinute)
    {
        // Example: 135 minutes gives 2 hours and 15 minutes. A negative input truncates toward
        // zero, so -75 gives -1 and -15.
        outHour   = minute / 60;
        outMinute = minute % 60;
    }

    /// <summary>
    /// 秒を時間と分と秒に分割
    /// </summary>
    public static void DevideSecondToHourAndMinuteAndSeconds(int second, out int outHour, out int outMinute, out int outSecond)
    {
        // Example: 3725 seconds gives 1 hour, 2 minutes and 5 seconds. Minutes come from the
        // remainder after whole hours, so they stay below 60.
        outHour   = second / (60 * 60);
        outMinute = (second % (60 * 60)) / 60;
        outSecond = (second % 60);
    }

    /// <summary>
    /// 秒を分と秒に分割
    /// </summary>
    public static void DevideSecondToMinuteAndSeconds(int second, out int outMinute, out int outSecond)
    {
        // Minutes are not capped here. For example, 3725 seconds gives 62 minutes and 5 seconds.
        outMinute = second / 60;
        outSecond = (second % 60);
    }

    /// <summary>
    /// DateTimeを指定の形で文字列に変換する.
    /// 表示文字列用なのでカルチャー情報を指定して地域ごとの表示が行える
    /// </summary>
    /// <returns>文字列</returns>
    /// <param name="pDate">日付</param>
    /// <param name="pFormat">書式</param>
    public static string FormatDateToString( DateTime pDate, string pFormat = "" )
    {
        // A null or empty format falls back to s_DATE_FORMAT_DEFAULT. The culture passed to
        // ToString is the class member pCulture.
        if( string.IsNullOrEmpty( pFormat ) )
        {
            pFormat = s_DATE_FORMAT_DEFAULT;
        }
        return pDate.ToString( pFormat, pCulture );
    }

    /// <summary>
    /// UnixTimeをUTCのDatetimeに変換する.
    /// </summary>
    public static DateTime ConvertUnixTimeToUTC( long pUnixTimeStamp )
    {
        // Treats the timestamp as whole seconds counted from s_UNIX_EPOCH_TIME.
        return s_UNIX_EPOCH_TIME.AddSeconds( pUnixTimeStamp );
    }
    /// <summary>
    /// UTCからUnixTimeに変換する
    /// </summary>
    public static long ConvertUTCDateTimeToUnixTime( DateTime pDateTimeUTC )
	{
		// Inverse of ConvertUnixTimeToUTC. The cast truncates fractional seconds, so 1.9 seconds
		// after the epoch gives 1.
		return (long)pDateTimeUTC.Subtract(s_UNIX_EPOCH_TIME).TotalSeconds;
	}
    /// <summary>
    /// UnixTimeをローカルタイムのDatetimeに変換する.
    /// </summary>
    public static DateTime ConvertUnixTimeToLocalTime( long pUnixTimeStamp )
    {
        // Adds the fixed offset s_TIME_DIFFERENCE instead of the device's time zone, so every
        // device shows the same local time.
        return ConvertUnixTimeToUTC( pUnixTimeStamp ) + s_TIME_DIFFERENCE;
    }

	/// <summary>
    /// UnixTimeを指定書式の文字列時刻に変換する.
    /// </summary>
    public static string ConvertUnixTimeToString( long pUnixTimeStamp, string pFormat = "" )
    {
        // Display strings are built from the offset time, not the UTC value.
        var pLocalTime = ConvertUnixTimeToLocalTime( pUnixTimeStamp );
        return FormatDateToString( pLocalTime, pFormat );
    }

    /// <summary>
    /// 現在のクライアントUnixTime
    /// </summary>
    public static long GetCurrentClientTime()
	{
        // Converts the client Unix time to a DateTime and back to seconds. The result equals
        // HpTime.GetClientTime apart from truncation.
        return (long)( CurrentClientDateTime() - s_UNIX_EPOCH_TIME ).TotalSeconds;
	}

    /// <summary>
    /// 現在のクライアントDateTime
    /// </summary>
    public static DateTime CurrentClientDateTime()
	{
        // HpTime.GetClientTime is treated as Unix seconds, because it is passed to
        // ConvertUnixTimeToUTC.
        DateTime pDatetime = HpDef.ConvertUnixTimeToUTC( HpTime.GetClientTime() );

        return pDatetime;
	}

	/// <summary>
    /// 指定した時間までの残り時間を取得する.
    /// </summary>
    public static TimeSpan RemainingTime( long sEndAt )
	{
        // Both sides use the same UTC basis, so the display offset never enters. The span is
        // negative once the end time has passed.
        DateTime pNow = CurrentClientDateTime();
        return ConvertUnixTimeToUTC( sEndAt ) - pNow;
    }
    /// <summary>
    /// 残り時間があるか判定.
    /// </summary>
    public static bool IsRemaining( TimeSpan pTimeSpan )
	{
        // A span of exactly zero counts as finished.
        return pTimeSpan > TimeSpan.Zero;
    }
    /// <summary>
    /// 指定した時間までの残り時間を文字列にして取得する.
    /// 仕様：
    /// 1日以上     -> 残り時間（時間単位）を表示
    /// 1時間以上   ->「時：分：秒」を表示
    /// 1時間未満   ->「分：秒」を表示
    /// </summary>
    public static string ConvertRemainingTimeToString( long lEndAt )
	{
        // Worked cases: 2 days 3 hours left gives TotalDays >= 1, so the message is formatted with
        // 51 hours. 1:05:30 formats as hours, minutes and seconds. 0:04:10 uses the
        // minutes-and-seconds format. An expired span reaches the last line.
        var remainingTime = RemainingTime( lEndAt );

        if( remainingTime.TotalDays >= 1 )
        {
            var message = HpLocalizeManager.GetMessage( "common/hours" ).message;
            return string.Format( message, (long) remainingTime.TotalHours );
        }
        // Hours is the hour component (0–23), not the total. Days are already excluded above, so
        // here it equals the whole hours left.
        if (0 < remainingTime.Hours)
        {
            // Adding the span to new DateTime(), midnight of year 1, lets a time-of-day format
            // string render a duration.
            return new DateTime().Add(remainingTime).ToString(s_DATE_FORMAT_REMAIN_HOUR);
        }
        // A negative span has non-positive components, so expired or sub-second remainders skip
        // this branch.
        if (0 < remainingTime.Minutes || 0 < remainingTime.Seconds)
        {
            return new DateTime().Add(remainingTime).ToString(s_DATE_FORMAT_REMAIN_SEC);
        }

        // Formats midnight, so the countdown shows zero.
        return new DateTime().ToString(s_DATE_FORMAT_REMAIN_SEC);
    }

	/// <summary>
    /// Texture2DからSpriteをロードする
    /// </summary>
    /// <param name="pTex">対象のテクスチャ2D</param>
    /// <returns>生成したスプライト</returns>
	public static UnityEngine.Sprite LoadSpriteFromTexture( UnityEngine.Texture2D pTex )
    {
        if( pTex != null )
        {
            // Uses the whole texture as the sprite rectangle, with the pivot at the centre.
            var sprite = Sprite.Create( pTex, new Rect(0,0,pTex.width,pTex.height), new Vector2( 0.5f, 0.5f ) );
            return sprite;
        }

        return null;
    }

	/// <summary>
    /// アセットバイナリからテクスチャを作成する
    /// </summary>
    /// <param name="pBytes">対象のアセットのバイナリ</param>
    /// <returns>生成したテクスチャ</returns>
	public static Texture LoadTextureFromByte( byte[] pBytes )
    {
		if (pBytes != null)
		{
            // The 1x1 size is a placeholder. LoadImage replaces the size and pixels with the
            // decoded PNG or JPG data. The texture is ARGB32 with no mipmaps.
            var tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            tex.LoadImage(pBytes);
			return tex;
		}
		else
		{
			return null;
		}
	}

	public static string GetChangeCostumeEffectAnimName( int sCostumeTypeId )
	{
		string animName = string.Empty;

		// Only the two known change states map to an animation name. Any other costume type ID
		// returns an empty string.
		switch( (eCHANGE_STATE)sCostumeTypeId ){
			case eCHANGE_STATE.NOT_CHANGE:
				animName = c_COSTUME_CHANGE_BEFORE_ANIM_NAME;
				break;
			case eCHANGE_STATE.CHANGE:
				animName = c_COSTUME_CHANGE_AFTER_ANIM_NAME;
				break;
			default:
				break;
		}

		return animName;
	}

	public static HpMasterCardCostume GetCardCostumeFromUserCard( HpUserCard userCard ) {
		// Precondition: the user card's current costume ID must exist in the costume master,
		// because the indexer throws otherwise.
		HpMasterCardCostume costume = HpMasterManager.GetMasterDataCardCostume()[userCard.currentCostume.cardCostumeId];
		return costume;
	}

	public static HpMasterCardCostume GetCardCostumeFromMasterCard( HpMasterCard masterCard, eCHANGE_STATE changeState = eCHANGE_STATE.NOT_CHANGE ) {

		// マスターカードID割り出し.
		int nMasterCardId = 0;
		// Finds the card's key by comparing each master entry with == against the given card. If
		// none matches, the ID stays 0.
		foreach( var card in HpMasterManager.GetMasterDataCard() )
		{
			if( card.Value == masterCard )
			{
				nMasterCardId = card.Key;
				break;
			}
		}

		// 同一カードから変身状態と一致するカードを見つけて返す.
		HpMasterCardCostume costume = null;
		// Returns the first costume, in enumeration order, whose card ID and costume type both
		// match. Returns null if there is none. Both tables are scanned linearly on every call.
		foreach( var cost in HpMasterManager.GetMasterDataCardCostume().Values )
		{
			int nCostumeTypeId = cost.GetCostumeTypeId();
			if( cost.cardId == nMasterCardId && nCostumeTypeId == (int)changeState )
			{
				costume = cost;
				break;
			}
		}

		return costume;
	}

    /// <summary>
    /// ユーザーデータを消去する
    /// </summary>
    public static void ClearUserData(string[] pExcludeFiles = null, String[] pExcludeFolders = null)
    {
        // プレイヤープリファレンスを全削除
        PlayerPrefs.DeleteAll();

        // 全アセットキャッシュ削除
        Caching.CleanCache();

        // カレントパスピックアップ
        string pCurrentPath = Application.persistentDataPath;
	  	// カレント以下のファイル取得
        string[] pFileNames               = Directory.GetFiles ( pCurrentPath, "*", SearchOption.TopDirectoryOnly ); // 全部とる
        // Both listings are top level only. Exclusions apply to direct children, and a folder that
        // is not excluded is deleted with everything in it.
        string[] pFolderNames             = Directory.GetDirectories( pCurrentPath, "*", SearchOption.TopDirectoryOnly ); // 全部とる
        // Empty arrays make Any return false, so with no exclusion lists every file and folder is
        // removed.
        Regex[]  pExcludeFileRegexArray   = {};
        Regex[]  pExcludeFolderRegexArray = {};
        // 削除除外ファイル、フォルダ
        if( pExcludeFiles != null )
            pExcludeFileRegexArray = pExcludeFiles.Select( pKeysTmp => new System.Text.RegularExpressions.Regex( pKeysTmp ) ).ToArray();
        // Patterns are matched against the full path returned by the listing. A pattern without
        // anchors matches anywhere in the path, including the persistent-data prefix.
        if( pExcludeFolders != null )
            pExcludeFolderRegexArray = pExcludeFolders.Select( pKeysTmp => new System.Text.RegularExpressions.Regex( pKeysTmp ) ).ToArray();

        // ファイル
        for( int i = 0; i < pFileNames.Length; ++ i )
        {
            // 除外
            if( pExcludeFileRegexArray.Any( pRegexTmp => pRegexTmp.IsMatch( pFileNames[i] ) ) )
                continue;
            File.Delete( pFileNames[i] );
        }
        // フォルダ
        for( int i = 0; i < pFolderNames.Length; ++ i )
        {
            // 除外
            if( pExcludeFolderRegexArray.Any( pRegexTmp => pRegexTmp.IsMatch( pFolderNames[i] ) ) )
                continue;
            // The second argument makes the delete recursive.
            Directory.Delete( pFolderNames[i], true );
        }
    }

    /// <summary>
    /// ローカルキャッシュを削除する
    /// </summary>
    public static void ClearLocalCache()
    {
        // 全アセットキャッシュ削除
        Caching.CleanCache();

        // Persistentディレクトリのアセット情報をクリア
        HpLocalDataManager.DeleteUserClass( HpAssetDownloadManager.c_ASSETS_KEY_NAME );
        // Removes the stored records for masters and asset bundles, along with the assets record
        // above, so the download manager will not trust stale entries.
        HpLocalDataManager.DeleteUserClass( HpAssetDownloadManager.c_MASTERS_KEY_NAME );
        HpLocalDataManager.DeleteUserClass( HpAssetDownloadManager.c_ASSET_BUNDLES_KEY_NAME );

        // Persistentディレクトリの削除
        if( Directory.Exists( HpDef.s_ASSETS_CST_FILE_PATH ) )
        {
            // Each folder is checked before deletion, because Directory.Delete throws
            // DirectoryNotFoundException for a missing path.
            Directory.Delete( HpDef.s_ASSETS_CST_FILE_PATH, true );
        }

        if( Directory.Exists( HpDef.s_ASSET_BUNDLES_CST_FILE_PATH ) )
        {
            Directory.Delete( HpDef.s_ASSET_BUNDLES_CST_FILE_PATH, true );
        }

        if( Directory.Exists( HpDef.s_MASTERS_CST_FILE_PATH ) )
        {
            Directory.Delete( HpDef.s_MASTERS_CST_FILE_PATH, true );
        }

        if( Directory.Exists( HpDef.s_PATH_SPRITE ) )
        {
            Directory.Delete( HpDef.s_PATH_SPRITE, true );
        }

        // マスターマネージャが初期化されていたら初期化しなおす
        if( HpMasterManager.I != null )
        {
            // Re-initialises master data only if the manager already exists. The download manager
            // below is always re-initialised.
            HpMasterManager.Initialize();
        }

        // アセットダウンロードマネージャを初期化しなおす
        HpAssetDownloadManager.Initialize();
    }

	/// <summary>
	/// The outer loop runs over attributes and the inner loop over cards, so a card counts once per
	/// listed attribute. Example: vocal 1000 with special coefficient 1.1 gives 1100, and
	/// motivation 0.5 then gives ceil(1100 + 550) = 1650.
	/// </summary>
	private static int CalcScoreByParam( List<HpUserCard> pCardList, List<int> pAttributeList, float fMotivationCoeff, HpDef.eLIVE_TYPE eLive, int sEventId )
	{
		int nScore = 0;

		for( int i = 0; i < pAttributeList.Count; i++ )	
        {
			for( int j = 0; j < pCardList.Count; j++ )
            {
				// The coefficient depends only on the card, live type and event, so it is
				// recomputed for each attribute pass.
				float fSpecialEffectCoeff = CalcEventSpecialEffectCoefficient(pCardList[j], eLive, sEventId);

                switch( (HpDef.ePARAM_ATTRIBUTE)pAttributeList[i] )
                {
                    case HpDef.ePARAM_ATTRIBUTE.VOCAL:

                        int nWithSpecial = pCardList[j].CalculateVocal(pCardList[j].level);
                        // Rounds up twice: once after the special coefficient and once after
                        // motivation.
                        nWithSpecial = Mathf.CeilToInt(nWithSpecial * fSpecialEffectCoeff);
						nScore += Mathf.CeilToInt(nWithSpecial + nWithSpecial * fMotivationCoeff);

                        break;

                    case HpDef.ePARAM_ATTRIBUTE.DANCE:

						int danceWithSpecial = pCardList[j].CalculateDance(pCardList[j].level);
						danceWithSpecial = Mathf.CeilToInt(danceWithSpecial * fSpecialEffectCoeff);
						nScore += Mathf.CeilToInt(danceWithSpecial + danceWithSpecial * fMotivationCoeff);
						break;

                    case HpDef.ePARAM_ATTRIBUTE.VISUAL:

						int visualWithSpecial = pCardList[j].CalculateVisual(pCardList[j].level);
						visualWithSpecial = Mathf.CeilToInt(visualWithSpecial * fSpecialEffectCoeff);
						nScore += Mathf.CeilToInt(visualWithSpecial + visualWithSpecial * fMotivationCoeff);
                        break;
                }
			}
		}

		return nScore;
	}

	/// <summary>
	/// Returns the base coefficient for event IDs of 0 or less. The default -1 from
	/// CalculationPerformanceScore therefore means no boost.
	/// </summary>
	private static float CalcEventSpecialEffectCoefficient( HpUserCard pUsercard, HpDef.eLIVE_TYPE eLive, int sEventId )
	{
		//指定が無かったら補正なし
		if( sEventId <= 0 )   
        {
			return c_BASE_SPECIAL_EFFECT_COEFFICIENT;                                      
		}

		if(eLive == HpDef.eLIVE_TYPE.MARATHON_EVENT)
		{
            // マラソン特別枠取得、UP率添付.
			int nOverLimit =  GetMarathonSpecialEffectPercent(pUsercard, sEventId);	
			// The marathon boost is the card's special percent divided by
			// c_BASE_MARATHON_SPECIAL_PERCENT, added to the base coefficient.
			return c_BASE_SPECIAL_EFFECT_COEFFICIENT + ( nOverLimit / c_BASE_MARATHON_SPECIAL_PERCENT );
		}
		else if( eLive == HpDef.eLIVE_TYPE.CYCLE_EVENT )
		{
			//開催中のイベントがサイクルイベントじゃなかったら補正なし
			var pActiveEvent = HpEventContainer.I.GetInSessionEvent();
			if( pActiveEvent == null )
			{
				// 万が一開催していないイベントでライブを設定したとき
				return c_BASE_SPECIAL_EFFECT_COEFFICIENT;
			}
			// The boost applies only when the running event is a cycle event and has the requested
			// ID. Otherwise the base coefficient is kept.
			if( (pActiveEvent.GetEventType() != eEVENT_TYPE.CYCLE) || ( !pActiveEvent.IsEqualId( sEventId ) ) )
			{
				//開催中のイベントがサイクルイベントじゃなかったら補正なし
				return c_BASE_SPECIAL_EFFECT_COEFFICIENT;
			}
			// サイクルイベントの特別補正度を取得
			int nSpecialEffect = pActiveEvent.GetEventSpecial( pUsercard );	// 特別枠取得、UP率添付.
			// Same shape as the marathon case, scaled by c_BASE_CYCLE_SPECIAL_PERCENT.
			return c_BASE_SPECIAL_EFFECT_COEFFICIENT + ( nSpecialEffect / c_BASE_CYCLE_SPECIAL_PERCENT );
		}

		//マラソン、サイクル以外のイベント、通常ライブ以外だったら補正なし
        return c_BASE_SPECIAL_EFFECT_COEFFICIENT;        
    }
    
    /// <summary>
    /// Maps one target code to cards. MY_SELF returns only the performing card. An unknown code
    /// leaves the list empty.
    /// </summary>
    private static List<HpUserCard> FilterPerfEffectTargetCard( int sTargetType, HpUserCard pPerfUserCard, HpUserCard[] pUserCards )
    {
        List<HpUserCard> pTargetCardList = new List<HpUserCard>();
        ePERFORMANCE_TARGET eType = (ePERFORMANCE_TARGET)sTargetType;
        switch( eType )
        {
            // 演出カード自身のみ.
        case ePERFORMANCE_TARGET.MY_SELF:
            pTargetCardList.Add( pPerfUserCard );
            return pTargetCardList;
            // デッキカードすべて.
        case ePERFORMANCE_TARGET.DECK_ALL:
            // A copy of the deck, so the caller can append to the list without touching the array.
            pTargetCardList = pUserCards.ToList();
            break;
            // デッキカードを属性で絞り込む.
        case ePERFORMANCE_TARGET.PHYSICAL:
            // Element codes 0, 1 and 2 are compared with FindElement on each card's master record.
            pTargetCardList = FilterDeckCardByElement(0, pUserCards);
            break;
        case ePERFORMANCE_TARGET.MENTAL:
            pTargetCardList = FilterDeckCardByElement(1, pUserCards);
            break;
        case ePERFORMANCE_TARGET.INTELLI:
            pTargetCardList = FilterDeckCardByElement(2, pUserCards);
            break;
        }
        return pTargetCardList;
    }

    private static List<HpUserCard> FilterDeckCardByElement( int sElement, HpUserCard[] pUserCards )
    {
        List<HpUserCard> pCardList = new List<HpUserCard>();

        for( int i = 0; i < pUserCards.Length; ++ i )
        {
            // Relies on GetMasterCardByCardID, which throws if a deck card's ID is missing from
            // the master.
            HpMasterCard pCard = GetMasterCardByCardID( pUserCards[i].cardId );
            
            if( sElement == pCard.FindElement() )
            {
                pCardList.Add( pUserCards[i] );
            }
        }
        return pCardList;
    }

    /// <summary>
    /// 属性ごとのテキストカラーを返す
    /// </summary>
    public static Color GetElementTypeTextColor( eCHARATYPE eElement )
    {
        if( eCHARATYPE.PHYSICAL == eElement )
        {
            // The colour is parsed from its HTML string each time. Element types not listed return
            // Color.clear.
            return CreateColorFromHtmlString( c_OUTLINE_COLOR_PHYSICAL );
        }
        if( eCHARATYPE.MENTAL == eElement )
        {
            return CreateColorFromHtmlString( c_OUTLINE_COLOR_MENTAL );
        }
        if( eCHARATYPE.INTELLI == eElement )
        {
            return CreateColorFromHtmlString( c_OUTLINE_COLOR_INTELLI );
        }
        return Color.clear;
    }

    /// <summary>
    /// 指定した rootObject 以下の指定したコンポーネントの enabled を操作します
    /// </summary>
    public static void SetComponentsEnabled<T>( GameObject pRootObject, bool bEnabled ) where T : MonoBehaviour
    {
		// GetComponentsInChildren includes the root object. By Unity's default it skips components
		// on inactive objects.
		var components	= pRootObject.GetComponentsInChildren<T>();
		for( int i=0; i<components.Length; ++i )
        {
			components[i].enabled 	= bEnabled;
		}
    }

    /// <summary>
    /// 現在表示されている、 HpScreen, HpDialog のすべての HpButton の有効/無効を操作します
    /// </summary>
    public static void SetEnabledAllHpButtons( bool bEnabled )
    {
        var currentScreen   = HpUIManager.GetCurrentScreen();
        if( currentScreen != null )
        {
            SetComponentsEnabled<HpButton>( currentScreen.gameObject, bEnabled );
        }

        var currentDialogs = HpUIManager.GetCurrentDialogs();
        if( currentDialogs != null )
        {
            foreach( var dialog in currentDialogs )
            {
                // Uses the dialog's parent, so buttons on sibling objects under that parent are
                // switched as well.
                SetComponentsEnabled<HpButton>( dialog.transform.parent.gameObject, bEnabled );
            }
        }
    }



    /// <summary>
    /// URLを開く
    /// </summary>

    public static void OpenUrl( string pUrl )
    {
        Application.OpenURL( pUrl );
    }
    /// <summary>
    /// カードのマスターを取得する
    /// </summary>

    public static HpMasterCard GetMasterCardByCardID( int sCardId )
    {
        // キャッシュを取っておく
        var masterCardDict = HpMasterManager.GetMasterDataCard();

        // Indexer lookup: an unknown card ID throws KeyNotFoundException.
        return masterCardDict[sCardId];
    }

    /// <summary>
    /// キャラクターのマスターを取得する
    /// </summary>
    public static HpMasterCharacter GetMasterCharacterByMasterCharacterId( int sMasterCharacterId )
    {
        // キャッシュを取っておく
        var masterCharacterDict = HpMasterManager.GetMasterDataCharacter();

        return masterCharacterDict[sMasterCharacterId];
    }


    /// <summary>
    /// 回復対象となる文字列を取得します
    /// </summary>
    public static string GetRecoveryTargetString( eRECOVERY_TYPE type )
    {
        // Recovery types not listed return null.
        string target = null;
        switch( type )
        {
            case eRECOVERY_TYPE.STAMINA:
                target = HpLocalizeManager.GetMessage( "common/stamina" ).message;
                break;

            case eRECOVERY_TYPE.LP:
                target = HpLocalizeManager.GetMessage( "common/lp" ).message;
                break;
        }

        return target;
    }

    /// <summary>
    /// SPレッスン指定のセル辞書を取得する
    /// </summary>
    public static Dictionary<int, HpMasterSpLessonCells> GetSpLessonCellDictBySpLessonId( int sSpLessonId )
    {
        var masterCellDict = HpMasterManager.GetMasterDataSpLessonCells();

        // Builds a new dictionary with the same keys, holding only the cells of the given lesson.
        var choiceCellDict = masterCellDict.Where( pPair => pPair.Value.spLessonId == sSpLessonId ).ToDictionary( pPair => pPair.Key, pPair => pPair.Value );

        return choiceCellDict;
    }

    /// <summary>
    /// セル使用条件リストを取得する
    /// </summary>
    public static List<HpMasterSpLessonCellCond> FindCellConditionsList( int sCellCondSetId )
    {
        var masterCondDict = HpMasterManager.GetMasterDataSpLessonCellCond();

        // Master内の条件セットIDと指定の条件セットIDの同じものをすべてとる
        var condRelations = HpMasterManager.GetMasterDataSpLessonCellCondSetRelations().Values.ToList();
        // Relations are filtered by set ID. Condition IDs absent from the condition master are
        // skipped, so the list can be shorter than the relation count.
        condRelations = condRelations.Where( pCondRelations => pCondRelations.conditionSetId == sCellCondSetId ).ToList();

        List<HpMasterSpLessonCellCond> choiceCondList = new List<HpMasterSpLessonCellCond>();
        foreach( var relation in condRelations )
        {
            // NULLチェック
            if( !masterCondDict.ContainsKey( relation.conditionId ) )
            {
                continue;
            }

            // 取得した条件IDから使用条件取得
            choiceCondList.Add( masterCondDict[relation.conditionId] );
        }

        return choiceCondList;
    }

    /// <summary>
    /// SP演出を探す
    /// </summary>
    public static HpMasterPerformance SearchPerformance( int sPerformanceId )
    {
        var masterPerformanceDict = HpMasterManager.GetMasterPerformance();

		// Stays null when the ID is unknown. Callers must handle null.
		HpMasterPerformance pMasterPerformance = null;

		// 演出情報取得
		if( masterPerformanceDict.ContainsKey( sPerformanceId ) )
        {
			pMasterPerformance = masterPerformanceDict[sPerformanceId];
		}

		return pMasterPerformance;
        
    }


    /// <summary>
    /// 指定したIDのPerformanceEffectを返す
    /// </summary>
    public static HpMasterPerformanceEffect FindPerformanceEffect( int sPerformanceEffectId )
    {
        var performanceEffectDict = HpMasterManager.GetMasterPerformanceEffect();
        // An ID of 0 is treated as no effect and returns null, just like a missing ID.
        if( sPerformanceEffectId == 0 || !performanceEffectDict.ContainsKey( sPerformanceEffectId ) )
        {
            return null;
        }
        return performanceEffectDict[sPerformanceEffectId];
    }

    /// <summary>
    /// SP演出効果を計算しスコアを算出する
    /// </summary>
    public static int CalculationPerformanceScore( int sPerformanceEffectId, HpUserCard pPerfUserCard, HpUserCard[] pUserCards,
                                                   float fMotivation = 0, eLIVE_TYPE eLive = eLIVE_TYPE.STANDARD, int sEventId = -1 )
    {
        var masterPerformanceEffect = HpDef.FindPerformanceEffect( sPerformanceEffectId );
        // No effect means no score.
        if( masterPerformanceEffect == null )
        {
            return 0;
        }
        // The effect's type string is mapped through performanceTypeDict. A string not in the
        // dictionary makes the indexer throw.
        ePERFORMANCE_TYPE eType = HpDef.performanceTypeDict[masterPerformanceEffect.type];
        int nScore = 0;
		// Motivation arrives as a percentage, so 50 becomes 0.5.
		float fCoefficient = fMotivation / 100;
        switch( eType )
        {
        case ePERFORMANCE_TYPE.SCORE_UP_BY_PARAM:
            {
                List<HpUserCard> pTargetCards = new List<HpUserCard>();
                // スコア計算対象キャラクター特定
                var performanceEffectTarget = masterPerformanceEffect.GetEffectTarget();
                // Cards are collected for each target code and appended, so a card matched by two
                // codes, such as DECK_ALL and PHYSICAL, is scored twice.
                for( int i = 0; i < performanceEffectTarget.characters.Count; ++ i )
                {
                    pTargetCards.AddRange( HpDef.FilterPerfEffectTargetCard( performanceEffectTarget.characters[i], pPerfUserCard, pUserCards ) );
                }
				int score = HpDef.CalcScoreByParam( pTargetCards, performanceEffectTarget.attributes, fCoefficient, eLive, sEventId );
				// The effect value is a percentage of the summed parameters. Example: 1650 with
				// value 20 gives ceil(330.0) = 330.
				nScore = Mathf.CeilToInt( score * ( masterPerformanceEffect.value / 100.0f ) );
                break;
            }
        case ePERFORMANCE_TYPE.SCORE_UP:
        case ePERFORMANCE_TYPE.VOLTAGE_UP:
            {
                // 単純加算.
                int baseScore = masterPerformanceEffect.value;
				// Flat effects scale only by motivation. Example: value 500 with motivation 50
				// gives ceil(500 + 250) = 750.
				nScore = Mathf.CeilToInt(baseScore + baseScore * fCoefficient);
                break;
            }
        default:
            break;
        }
        return nScore;
    }

    /// <summary>
    /// 文字列からePERFORMANCE_TYPEを取得する
    /// </summary>
    public static HpDef.ePERFORMANCE_TYPE GetPerformanceEffectTypeEnum( string pPerformanceEffectType )
    {
        return performanceTypeDict[pPerformanceEffectType];        
    }
    /// <summary>
    /// 演出スコア加算対象がマルチターゲットか判定する.
    /// </summary>
    public static bool IsPerformanceEffectMultipleTarget( HpMasterPerformanceEffect pPerformanceEffect )
    {
        var effectTarget = pPerformanceEffect.GetEffectTarget();
        // Only the first target code is inspected. Any first code other than MY_SELF counts as
        // multiple targets, and an empty list counts as single.
        return effectTarget.characters.Count > 0 && effectTarget.characters[0] != (int)ePERFORMANCE_TARGET.MY_SELF;
    }

	/// <summary>
	/// ユーザーレベルに対応する経験値を取得する
	/// </summary>
	public static int GetUserLevelExp(int sLevel)
	{
		int retExp = 0;

		// Returns the value that TryGetUserLevelExp writes to its out parameter. Its boolean
		// result is discarded.
		HpDef.TryGetUserLevelExp(sLevel, out retExp);

		return retExp;
	}
}
