/*
 * Schedules local notifications when the app is paused and cancels them when it resumes. On pause,
 * Register stops if there is no user data or a tutorial is running. Otherwise it schedules stamina
 * and LP full-recovery notices, each only when below its max and enabled in local settings, and
 * always adds comeback notices at 3, 7 and 14 days. Each notice's title and text are looked up by
 * key in the CONST master table, and the title key is the message key with "_title" appended. A
 * notice missing either text is skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

//-----------------------------------------------------------------------
// AndroidプッシュをStart/Pauseで制御するクラス
//-----------------------------------------------------------------------
public class HpLocalNotificationManager : MonoBehaviour {
	/// <summary>
	/// Message keys for the CONST master; each also needs a matching entry with "_title" appended,
	/// or RegisterToDevice drops that notice.
	/// </summary>
	private const string c_STAMINA_RECOVERY_MESSAGE_KEY = "local_push_stamina_recovery";
	private const string c_LP_RECOVERY_MESSAGE_KEY = "local_push_lp_recovery";
	private const string c_3DAYS_CALLBACK_MESSAGE_KEY	= "local_push_3days_callback";
	private const string c_7DAYS_CALLBACK_MESSAGE_KEY = "local_push_7days_callback";
	private const string c_14DAYS_CALLBACK_MESSAGE_KEY = "local_push_14days_callback";

	/// <summary> マスター定数のキャッシュ </summary>
	private Dictionary<int, HpMasterConst> mbrMasterConst = null;

	void Awake () {
		LocalNotificationManager.Initialize();
	}

	/// <summary>
	/// Unity passes true when the app goes to the background and false when it returns; resuming
	/// cancels all registered notices and cleans up delivered ones.
	/// </summary>
	void OnApplicationPause (bool isPause) {
		if (isPause == true){
			Register();
		}else{
			CancelAll();
		}
	}

	/// <summary>
	/// Does nothing when HpUserData.I is null, the same guard Register uses.
	/// </summary>
	public static void CancelAll() {
		if(HpUserData.I != null){
			LocalNotificationManager.CancelAll();
			LocalNotificationManager.CleanNotifiedNotification();
		}
	}

	private void Register() {
		// ユーザーデータがなければとばす
		if(HpUserData.I == null || HpTutorialManager.IsInTutorial()){
			return;
		}
		HpUserDataCommon user = HpUserData.GetUserDataCommon();
		bool ap_notification = HpLocalDataManager.Get<bool> ("STAMINA_NOTIFICATION", true);
		bool lp_notification = HpLocalDataManager.Get<bool> ("LP_NOTIFICATION", true);

		// スタミナ回復通知
		if (ap_notification && user.ap < user.apMax) {
			RegisterStaminaNotification(user);
		}


		// ライプ回復通知
		if (lp_notification && user.lp < user.lpMax) {
			RegisterLpNotification(user);
		}

		// カムバック使者通知（3,7,14日）
		RegisterComeBackNotification ();
	}

	/// <summary>
	/// スタミナ回復通知登録
	/// </summary>
	private void RegisterStaminaNotification(HpUserDataCommon userData){
		// The cast to int truncates fractional seconds of the remaining full-recovery time.
		int delaySec = (int)userData.GetApFullRecoveryRemainingTime();
		RegisterToDevice (c_STAMINA_RECOVERY_MESSAGE_KEY, delaySec);
	}
	
	/// <summary>
	/// lp回復通知登録
	/// </summary>
	private void RegisterLpNotification(HpUserDataCommon userData){
		int delaySec = (int)userData.GetLpFullRecoveryRemainingTime();
		RegisterToDevice (c_LP_RECOVERY_MESSAGE_KEY, delaySec);
	}

	/// <summary>
	///　カムバック通知
	/// </summary>
	private void RegisterComeBackNotification() {
		// One day is 86400 seconds, so the three comeback delays are 259200, 604800 and 1209600
		// seconds.
		var one_day = (int)System.TimeSpan.FromDays(1).TotalSeconds;

		RegisterToDevice (c_3DAYS_CALLBACK_MESSAGE_KEY, one_day * 3);
		RegisterToDevice (c_7DAYS_CALLBACK_MESSAGE_KEY, one_day * 7);
		RegisterToDevice (c_14DAYS_CALLBACK_MESSAGE_KEY, one_day * 14);
	}

	/// <summary>
	/// プッシュ登録
	/// </summary>
	/// <param name="messageKey">メッセージキー</param>
	/// <param name="delaySec">待ち時間</param>
	private void RegisterToDevice(string messageKey, int delaySec){
		string title = GetText(GetTitleKey(messageKey));
		string message = GetText(messageKey);

		if (string.IsNullOrEmpty (title) || string.IsNullOrEmpty (message)) {
			return;
		}

		LocalNotificationManager.Register(delaySec, message, title);
	}

	/// <summary>
	/// タイトルキー取得
	/// </summary>
	/// <param name="messageKey">メッセージキー</param>
	/// <returns>タイトルテキスト</returns>
	private string GetTitleKey(string messageKey){
		return messageKey + "_title";
	}

	/// <summary>
	/// テキスト取得
	/// </summary>
	/// <param name="messagekey">メッセージキー</param>
	/// <returns>指定メッセージキーのテキスト</returns>
	private string GetText(string messagekey){
		if(mbrMasterConst == null){
			if(HpMasterManager.IsMasterDataExists(HpDef.eMASTERTABLE.CONST) && HpMasterManager.CanDecryption()){
				mbrMasterConst = HpMasterManager.GetMasterData<HpMasterConst>();
			}

			if( mbrMasterConst == null ) {
				return string.Empty;
			}
		}

		// Scans every cached entry linearly; the first entry whose key matches wins, and a missing
		// key yields an empty string.
		var ret = mbrMasterConst.Values.FirstOrDefault( constVal => constVal.key == messagekey);
		return ret == null ? string.Empty : ret.value;
	}
}
