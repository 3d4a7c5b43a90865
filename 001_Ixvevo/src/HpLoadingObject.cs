using UnityEngine;
using UnityEngine.UI;

public class HpLoadingObject : MonoBehaviour 
{
	public Text V_PROGRESS;									// 進捗率テキスト

	public GameObject progressRoot;							// 進捗率を格納しているオブジェクト

	// 進捗率.
	public float loadingProgress;							// 100.0f = 100%.

	// Use this for initialization
	public void Start () 
	{
		InitProgress();
	}
	
	// Update is called once per frame
	public void Update () 
	{
		UpdateProgress();
	}

	/// <summary>
	/// 進行率を初期化する.
	/// </summary>
	protected void InitProgress()
	{
		if ( V_PROGRESS != null )
		{
			V_PROGRESS.text = "-/-";
		}
	}


	/// <summary>
	/// 進捗状況をテキストに反映.
	/// </summary>
	protected void UpdateProgress()
	{
		float progressNow = 0.0f, progressMax = 0.0f;
		HpLoadingManager.GetProgress( out progressNow, out progressMax );
		
		// For example, 3 of 4 gives 75.0, shown as "(75.0%)".
		loadingProgress = ( progressNow / progressMax ) * 100.0f;

		if ( V_PROGRESS != null )
		{
			V_PROGRESS.text = "(" + loadingProgress.ToString("f1") + "%)";
		}
	}

	/// <summary>
	/// 進捗率を表示するかを設定.
	/// </summary>
	/// <param name="bON"></param>
	public void ShowProgress( bool bON )
	{
		if ( progressRoot != null )
		{
			progressRoot.SetActive( bON );
		}
	}

	/// <summary>
	/// 自身の表示を切り替える.
	/// </summary>
	/// <param name="bON"></param>
	public void SetActiveSelf( bool bON )
	{
		this.transform.gameObject.SetActive( bON );
	}
}
