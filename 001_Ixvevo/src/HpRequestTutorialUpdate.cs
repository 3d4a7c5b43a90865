/// <summary>
/// チュートリアルを進める「PATCH /v4/tutorial/update」リクエスト.
/// </summary>
public class HpRequestTutorialUpdate
{
	/// <summary>
	/// 「GET api/v4/tutorial/index」でrequestで呼び出されたレスポンスのstatus.
	/// </summary>
	public int status;
}
