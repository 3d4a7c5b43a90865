/*
 * Groups the play type buttons of one prefab and fans calls out to them: one click callback for
 * all, one SwitchToggle per song or play type change, and a lookup by play type. Load picks the
 * prefab by the music info UI type.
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
public class HpMusicSelectPlayTypeButtons : MonoBehaviour
{
	private	const string	c_pPrefabPath_DEFAULT       = "Prefab/PlayTypeButtonsOnlyDifficulties";
	private	const string	c_pPrefabPath_SAIKO_LIVE	= "Prefab/PlayTypeButtonsWithMV";


	[SerializeField]
	private	HpMusicSelectPlayTypeButton[]		buttons;

	public static HpMusicSelectPlayTypeButtons	Load( HpMusicSelect.eMUSICINFO_UI_TYPE eUiType,  Transform  pParent )
	{
		// Only SAIKO_LIVE uses the other prefab; every other UI type gets the default set.
		if ( eUiType == HpMusicSelect.eMUSICINFO_UI_TYPE.SAIKO_LIVE ) {
			return HpDef.LoadPrefab<HpMusicSelectPlayTypeButtons>( c_pPrefabPath_SAIKO_LIVE, pParent );
		}
		return HpDef.LoadPrefab<HpMusicSelectPlayTypeButtons>( c_pPrefabPath_DEFAULT, pParent );
	}

	public	void	OnClickUp( Action< HpPlayType >  pCallback )
	{
		for ( int i=0 ; i<buttons.Length  ;++i ) {
			buttons[i].OnClickUp( pCallback );
		}
	}
	public	void	SwitchToggle( HpSongSet pSongSet,  HpPlayType pPlayType )
	{
		for ( int i=0 ; i<buttons.Length  ;++i ) {
			buttons[i].SwitchToggle( pSongSet, pPlayType );
		}
	}

	public	HpMusicSelectPlayTypeButton		FindButton( HpPlayType pPlayType )
	{
		for ( int i=0 ; i<buttons.Length  ;++i ) {
			// Uses HpPlayType's value equality, so a newly created play type finds the button
			// holding an equal one; returns null if none matches.
			if ( pPlayType == buttons[i].GetPlayType() ) {
				return buttons[i];
			}
		}

		return null;
	}
}
