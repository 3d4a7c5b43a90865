/*
 * Base for one screen of the work group. Initialize finds an optional tutorial component on the
 * same object, and the tutorial check and the pre-change hook forward to it only while a tutorial
 * is running. SetUp, MainUpdate and OnBackKeyPressed do nothing here and are meant to be
 * overridden.
 */
using UnityEngine;

public class HpScreenWorkGroupBase : MonoBehaviour
{
	private HpScreenTutorialWorkGroupBase mbrTutorialManager;		// チュートリアル情報..
	public bool doUpdate = true;
	public virtual void Initialize()
	{
		//チュートリアルコンポーネントを取得
		mbrTutorialManager = GetComponent<HpScreenTutorialWorkGroupBase>();
		if( mbrTutorialManager != null )
		{
			mbrTutorialManager.Initialize();
		}
		
	}
	
	public virtual void SetUp()
	{
	}

	public virtual void MainUpdate()
	{
	}

	public virtual void OnBackKeyPressed()
	{
	}

	/// <summary>
	/// ハイスピードチュートリアルのチェック関数.
	/// <remarks>
	/// スピードチュートリアル中はハイスピードテキストを呼び出します.
	/// </remarks>
	/// <returns>void</returns>
	/// </summary>
	public void TutorialCheck()
	{
		// チュートリアルコンポーネントがnullじゃなく、チュートリアル中であれば呼び出す
		if( mbrTutorialManager != null && HpTutorialManager.IsInTutorial() )
		{
			mbrTutorialManager.TutorialCheck();
		}
	}

	public void ProcessBeforeChangeScreen( System.Action pCallback )
	{
		// チュートリアルコンポーネントがnullじゃなく、チュートリアル中であれば呼び出す
		if( mbrTutorialManager != null && HpTutorialManager.IsInTutorial() )
		{
			// Inside a tutorial the callback goes to ProcessEnd instead of being run here.
			mbrTutorialManager.ProcessEnd( pCallback );
		}
		else
		{
			if( pCallback != null )
			{
				pCallback();
			}
		}
	}
}
