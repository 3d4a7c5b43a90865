/*
 * Keeps the state of an ongoing work run as one serializable object saved under a fixed local-data
 * namespace. That state is the input parameters, current screen, log, logic, and the idol, work,
 * quest and kizuna models. Load reads the object back and, only when Validate passes, rebuilds the
 * links between the restored parts through their Reload methods in dependency order. Save prepares
 * the logic before writing, and Delete removes the stored copy and clears the in-memory
 * references.
 */
using System;
using UnityEngine;

[Serializable]
public class HpWorkPartDataStore {
	// ユーザークラスの保存先となるnamespace
	//===========================================================================
	private const string c_NAMESPACE = "TMP_MAIN_WORK_PART";

	// 保存対象のインスタンス
	//===========================================================================
	[SerializeField]
	private HpWorkPartInputParam mbrWorkParam;
	[SerializeField]
	private HpScreenWorkGroup.eSCREEN mbrScreen;
	[SerializeField]
	private HpWorkPartLog mbrLog;
	[SerializeField]
	private HpWorkPartLogic mbrLogic;
	[SerializeField]
	private HpWorkPartIdolModel[] mbrIdolModels;
	[SerializeField]
	private HpWorkPartWorkModel[] mbrWorkModels;
	[SerializeField]
	private HpWorkPartQuestModel mbrQuestModel;
	[SerializeField]
	private HpWorkPartKizunaModels mbrKizunaModels;
	
	// コンストラクタ
	//===========================================================================
	public HpWorkPartDataStore() {
	}
	
	// ロード処理
	//===========================================================================
	public static HpWorkPartDataStore Load() {
		HpWorkPartDataStore fDataStore = HpLocalDataManager.LoadUserClass<HpWorkPartDataStore>( c_NAMESPACE );
		// With nothing stored, an empty instance is used. Its null members fail Validate, so it
		// comes back without reloading.
		if ( fDataStore == null ) {
			fDataStore = new HpWorkPartDataStore();
		}
		// An invalid store is returned as is, so callers check Validate before using its members.
		if ( !fDataStore.Validate() ) {
			return ( fDataStore );
		}
		HpWorkPartInputParam fWorkParam = fDataStore.GetWorkParam();
		HpWorkPartLog fLog = fDataStore.GetLog();
		HpWorkPartLogic fLogic = fDataStore.GetLogic();
		HpWorkPartQuestModel fQuestModel = fDataStore.GetQuestModel();
		HpWorkPartIdolModel[] fIdolModels = fDataStore.GetIdolModels();
		HpWorkPartWorkModel[] fWorkModels = fDataStore.GetWorkModels();
		HpWorkPartKizunaModels fKizunaModels = fDataStore.GetKizunaModels();
		// Both the kizuna sets and the idol models are rebuilt from the deck found through the
		// input parameters.
		HpKizunaSets fUserKizunaSets = new HpKizunaSets( fWorkParam.FindUserDeck() );
		HpMasterQuestWork[] fMasterQuestWorks = fWorkParam.MakeMasterQuestWorks();
		HpMasterQuestMotivaion fMotivation = fWorkParam.FindMasterQuestMotivation();
		// Work models pair with master quest works by index, so the master array needs at least as
		// many entries as there are work models. Model 2 reloads from master entry 2.
		for ( int i = 0 ; i < fWorkModels.Length ; i++ ) {
			fWorkModels[i].Reload( fMasterQuestWorks[i] );
		}
		// Order matters here. Idol models take the reloaded work models, kizuna models take the
		// idol models, the log takes the quest model, and the logic takes all of them.
		for ( int i = 0 ; i < fIdolModels.Length ; i++ ) {
			fIdolModels[i].Reload( fWorkParam.FindUserDeck() , fWorkModels );
		}
		fKizunaModels.Reload( fUserKizunaSets , fIdolModels );
		fQuestModel.Reload( fWorkParam );
		fLog.Reload( fQuestModel );
		fLogic.Reload( fMotivation , fQuestModel , fIdolModels , fWorkModels , fKizunaModels , fWorkParam );
		return fDataStore;
	}
	
	// ゲッター
	//===========================================================================
	public HpWorkPartInputParam GetWorkParam() {
		return ( mbrWorkParam );
	}
	
	public HpScreenWorkGroup.eSCREEN GetScreen() {
		return ( mbrScreen );
	}
	
	public HpWorkPartLog GetLog() {
		return ( mbrLog );
	}

	public HpWorkPartLogic GetLogic() {
		return ( mbrLogic );
	}
	
	public HpWorkPartQuestModel GetQuestModel() {
		return ( mbrQuestModel );
	}

	public HpWorkPartIdolModel[] GetIdolModels() {
		return ( mbrIdolModels );
	}

	public HpWorkPartWorkModel[] GetWorkModels() {
		return ( mbrWorkModels );
	}
	
	public HpWorkPartKizunaModels GetKizunaModels() {
		return ( mbrKizunaModels );
	}

	// セッター
	//===========================================================================
	public void SetWorkParam( HpWorkPartInputParam pWorkParam ) {
		mbrWorkParam = pWorkParam;
	}
	
	public void SetScreen( HpScreenWorkGroup.eSCREEN eScreen ) {
		mbrScreen = eScreen;
	}
	
	public void SetLog( HpWorkPartLog pLog ) {
		mbrLog = pLog;
	}
	
	public void SetLogic( HpWorkPartLogic pLogic ) {
		mbrLogic = pLogic;
	}
	
	public void SetQuestModel( HpWorkPartQuestModel pQuestModel ) {
		mbrQuestModel = pQuestModel;
	}

	public void SetIdolModels( HpWorkPartIdolModel[] pIdolModels ) {
		mbrIdolModels = pIdolModels;
	}

	public void SetWorkModels( HpWorkPartWorkModel[] pWorkModels ) {
		mbrWorkModels = pWorkModels;
	}
	
	public void SetKizunaModels( HpWorkPartKizunaModels pKizunaModels ) {
		mbrKizunaModels = pKizunaModels;
	}
	
	// 正しさをチェック
	//===========================================================================
	public bool Validate() {
		// Stops at the first failing part. The quest model and the screen are not checked.
		return ( ValidateWorkParam() && ValidateLog() && ValidateLogic() && ValidateIdolModels() && ValidateWorkModels() && ValidateKizunaModels() );
	}
	
	private bool ValidateWorkParam() {
		return ( mbrWorkParam != null && mbrWorkParam.Validate() );
	}
	
	private bool ValidateLog() {
		return ( mbrLog != null && mbrLog.Validate() );
	}
	
	private bool ValidateLogic() {
		return ( mbrLogic != null && mbrLogic.Validate() );
	}
	
	private bool ValidateIdolModels() {
		// A null array fails, an empty array passes, and any element failing its own Validate
		// fails the whole check; work models follow the same rule.
		if ( mbrIdolModels == null ) {
			return ( false );
		}
		for ( int i = 0 ; i < mbrIdolModels.Length ; i++ ) {
			if ( !mbrIdolModels[i].Validate() ) {
				return ( false );
			}
		}
		return ( true );
	}
	
	private bool ValidateWorkModels() {
		if ( mbrWorkModels == null ) {
			return ( false );
		}
		for ( int i = 0 ; i < mbrWorkModels.Length ; i++ ) {
			if ( !mbrWorkModels[i].Validate() ) {
				return ( false );
			}
		}
		return ( true );
	}

	private bool ValidateKizunaModels() {
		return ( mbrKizunaModels != null && mbrKizunaModels.Validate() );
	}
	
	// セーブ処理
	//===========================================================================
	public void Save() {
		// The logic gets its PreSerialize call before the whole object is serialized; with no
		// logic, the save still happens.
		if ( mbrLogic != null ) {
			mbrLogic.PreSerialize();
		}
		HpLocalDataManager.SaveUserClass( this , c_NAMESPACE );
	}
	
	// 削除処理
	//===========================================================================
	public void Delete() {
		HpLocalDataManager.DeleteUserClass( c_NAMESPACE );
		// Reset follows the delete, so the in-memory copy no longer holds the deleted state.
		Reset();
	}
	
	// リセット処理
	//===========================================================================
	public void Reset() {
		mbrWorkParam = null;
		// The screen is an enum, so it goes back to REMAINING_WEEKS instead of null.
		mbrScreen = HpScreenWorkGroup.eSCREEN.REMAINING_WEEKS;
		mbrLogic = null;
		mbrIdolModels = null;
		mbrWorkModels = null;
		mbrQuestModel = null;
		mbrKizunaModels = null;
	}
}
