/*
 * Base for the play type buttons: each subclass supplies its fixed play type in InitPlayType,
 * which Awake stores, and OnClickUp hands that play type to the caller's callback on release.
 */
using static OrDef;
using System;
using UnityEngine;

/// <summary>
/// [ Summary ]注目すべき難易度のボタンを，アクティブ状態にします
/// 
/// [ Usage ]楽曲決定時に選択された楽曲を与えてください
/// 
/// [ Explanation ]
/// overrideが必要になりそうなメソッドが無い場合は，
/// 巨大過ぎない程度なら「抽象クラス」で良さそうです．
/// </summary>
public abstract class HpMusicSelectPlayTypeButton : MonoBehaviour
{
	[SerializeField]
	protected HpButtonEX button;

	protected HpPlayType	mbrPlayType;

	public abstract void SwitchToggle( HpSongSet pSongSet,  HpPlayType pPlayType );
	protected abstract HpPlayType InitPlayType();

	/// <summary>
	/// Subclasses that override Awake must call base.Awake, or mbrPlayType stays null.
	/// </summary>
	protected virtual void Awake()
	{
		mbrPlayType	= InitPlayType();
	}

	public void OnClickUp( Action<HpPlayType>  pCallback )
	{
		button.OnClickUp( () => { pCallback( mbrPlayType ); } );
	}
	public HpPlayType  GetPlayType()
	{
		return mbrPlayType;
	}
}
