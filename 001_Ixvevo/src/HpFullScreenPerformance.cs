/*
 * Plays a full-screen animation once and reports its end through GetIsFinished, which the clip's
 * end callback sets. Wait freezes the clip at most once per SetUp. While it is frozen, a screen
 * touch in MainUpdate jumps near the end and resumes play. The setters store pop-up callbacks, and
 * the Invoke methods fire them.
 */
using UnityEngine;

/// <summary>
/// 全画面表示用クラスです
/// </summary>
public class HpFullScreenPerformance : MonoBehaviour
{
	[SerializeField] private HpUnityAnimation unityAnim;

	/// <summary>
	/// Seconds left when a skip jumps ahead; a 3.0 s clip with 0.5 resumes from 2.5 s.
	/// </summary>
	[SerializeField] private float timeReamaining = 0.5f;

	private bool mbrIsFinished = false;
	private bool mbrIsWaiting = false;
	private bool mbrHasWaited = false;
	private System.Action mbrOnPopUpEnd = null;
	private System.Action mbrOnPopDownEnter = null;

	public virtual void SetUp()
	{
		mbrIsFinished = false;
		mbrIsWaiting = false;
		mbrHasWaited = false;
	}

	public virtual void MainUpdate()
	{
		// Skip runs before Resume, so play continues from the jump point and not from the frozen
		// frame.
		if (!mbrIsFinished && mbrIsWaiting && HpDef.CheckIsScreenTouched())
		{
			Skip();
			Resume();
		}
	}

	public bool GetIsFinished()
	{
		return mbrIsFinished;
	}

	public void Play()
	{
		unityAnim.Reset();
		unityAnim.Play(Finish, null);
	}

	/// <summary>
	/// ポップアップが出現した時に、
	/// アニメーションを一時停止させる
	/// </summary>
	public void Wait()
	{
		if (mbrHasWaited)
		{
			return;
		}

		unityAnim.objAnim[unityAnim.objAnim.clip.name].speed = 0.0f;
		mbrIsWaiting = true;

		mbrHasWaited = true;
	}

	public void InvokeOnPopUpEnd()
	{
		if (mbrOnPopUpEnd != null)
		{
			mbrOnPopUpEnd();
		}
	}

	public void InvokeOnPopDownEnter()
	{
		if (mbrOnPopDownEnter != null)
		{
			mbrOnPopDownEnter();
		}
	}

	public void SetOnPopUpEnd(System.Action pOnPopUpEnd)
	{
		mbrOnPopUpEnd = pOnPopUpEnd;
	}

	public void SetOnPopDownEnter(System.Action pOnPopDownEnter)
	{
		mbrOnPopDownEnter = pOnPopDownEnter;
	}

	/// <summary>
	/// アニメーションを再開する
	/// </summary>
	private void Resume()
	{
		unityAnim.objAnim[unityAnim.objAnim.clip.name].speed = 1.0f;
		mbrIsWaiting = false;
	}

	/// <summary>
	/// アニメーションをスキップする
	/// </summary>
	private void Skip()
	{
		unityAnim.objAnim[unityAnim.objAnim.clip.name].time = unityAnim.objAnim.clip.length - timeReamaining;
	}

	/// <summary>
	/// アニメーションの終了時に呼ばれます
	/// </summary>
	private void Finish()
	{
		mbrIsFinished = true;
	}
}
