/*
 * On Awake, initializes the GrowthPush singleton with the fixed application and credential IDs in
 * the Production environment, then requests a device token with the production sender ID.
 */
using UnityEngine;
using Log = HpDebug;

public class HpGrowthBeatInitializer : MonoBehaviour {

	/// <summary> プロダクト側で設定するグロースビートのアプリケーションID </summary>
	private const string c_APPLICATION_ID = "YOUR_APPLICATION_ID";
	/// <summary> プロダクト側で設定するグロースビートのアプリケーションキー </summary>
	private const string c_CREDENTIAL_ID = "YOUR_CREDENTIAL_ID";
	/// <summary> プロダクト用のプロジェクトナンバー </summary>
	private const string c_SENDER_ID_PROD = "YOUR_SENDER_ID_PROD";
	/// <summary> 開発用のプロジェクトナンバー </summary>
	private const string c_SENDER_ID_DEV = "YOUR_SENDER_ID_DEV";

	void Awake () {
		GrowthPush.Environment environment = GrowthPush.Environment.Production;
		string senderId = c_SENDER_ID_PROD;
		GrowthPush.GetInstance().Initialize(c_APPLICATION_ID, c_CREDENTIAL_ID, environment);
		// The token request follows Initialize on the same GrowthPush instance and uses the
		// production sender ID chosen above.
		GrowthPush.GetInstance().RequestDeviceToken(senderId);
	}

	void Update () {
	}
}
