/// <summary>
/// チュートリアル状態としてサーバーへ送る値. The value is the step of
/// HpTutorialManager.eTUTORIAL being completed, as the other tutorial requests send it.
/// </summary>
public enum eTutorialStatus
{
	/// <summary>
	/// 自己紹介(プロデューサー登録). Sent with the user registration at the end of the tutorial.
	/// </summary>
	TUTORIAL_ONESELF_INTRO_07 = (int)HpTutorialManager.eTUTORIAL.MYPAGE_REGISTER_USER,
}
