/*
 * Shows how many weeks remain, then moves on. SetUp starts a timer of waitTime seconds whose
 * callback switches to the idol selection screen, and it prepares the shared logic for that
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenWorkGroupRemainingWeeks : HpScreenWorkGroupBase
{
	[SerializeField]
	private Text			textRemainingWeeks;
	[SerializeField]
	private float			waitTime;
	private HpWorkPartLogic	mbrLogic		= null;

	public override void Initialize()
	{
		base.Initialize();
		
		mbrLogic			= HpScreenWorkGroup.I.GetLogic();
		//-------------------------------------------
		HpWorkPartQuestModel pQuestModel	= HpScreenWorkGroup.I.GetQuestModel();
		string pMessage = HpLocalizeManager.GetMessage( "work/remaining_weeks" ).message;
		// The localized message is the format string, and the week count is its only argument.
		textRemainingWeeks.text		= string.Format( pMessage, pQuestModel.GetRemainigWeeks().ToString() );
		//-------------------------------------------
	}
	
	public override void SetUp()
	{
		HpWait.WaitSeconds( waitTime, RequestNextScreen );
		
		mbrLogic.Reset();
		mbrLogic.DecideIdolsFeeling();	// テスト..
	}
		
	/// <summary>
	/// 次の画面に遷移
	/// </summary>
	private void RequestNextScreen()
	{
		HpScreenWorkGroup.I.ChangeScreen( HpScreenWorkGroup.eSCREEN.SELECT_IDOL );
	}
}
