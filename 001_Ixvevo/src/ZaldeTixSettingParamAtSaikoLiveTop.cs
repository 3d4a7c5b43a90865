/// <summary>
/// Adapts the standard live-setting dialog so every return path leads to the SAIKO LIVE TOP screen.
/// Each override sets SaikoLiveGroup's input to 0 and registers a start callback on SaikoLiveTop
/// before going back there. For a rhythm trim request, it also sets that screen as the rhythm trim
/// screen's return target. A test live hands the trim-check screen a callback that restores this
/// setup and requests SAIKO LIVE TOP. The practice-live end override requests SAIKO LIVE TOP and
/// opens the live option dialog when it starts.
/// </summary>
public class ZaldeTixSettingParamAtSaikoLiveTop : HpDialogLiveSettingParamStandard
{
	//-----------------------------------------------------------
	// Constants
	//-----------------------------------------------------------
	/// <summary> 基本となる画面パス </summary>
	private const HpDef.eSCREENPATHTYPE c_BASE_SCREEN_PATH		= HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP;


	//-----------------------------------------------------------
	// Public Method
	//-----------------------------------------------------------
	public override void cbOnReqRhythmTrim()
	{
		base.cbOnReqRhythmTrim();

		HpScreenSaikoLiveGroup.SetInputParam( 0 );
		HpScreenSaikoLiveTop.SetCallbackOnStart( ReqSetTimingDialog );

		// リズムタッチ画面から帰った時のリターン先を、SAIKO LIVE TOP画面に指定
		HpScreenRhythmTrim.SetPrevScreen(HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP);
	}

	protected override void cbOnReqTestLive( HpLocalDataLiveSetting liveSetting )
	{
		base.cbOnReqTestLive( liveSetting );

		HpScreenTrimCheckLive.SetInputParam( liveSetting,
			()=>{
				HpScreenSaikoLiveGroup.SetInputParam( 0 );
				HpScreenSaikoLiveTop.SetCallbackOnStart( ReqSetTimingDialog );

				HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
			} );
	}

	protected override void cbOnPracticeLiveEnd()
	{
		HpScreenSaikoLiveGroup.SetInputParam( 0 );
		HpScreenSaikoLiveTop.SetCallbackOnStart(
			()=>{
				HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.LIVE_OPTION );
			} );

		// SAIKO LIVE TOPに戻る時のみ、任意ダイアログを表示させる
		HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
	}
}
