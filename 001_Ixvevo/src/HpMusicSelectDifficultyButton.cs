/*
 * Difficulty toggle on the music select screen, tied to the single difficulty set in the
 * inspector. SwitchToggle derives one of three states from the song's lock flag and the chosen
 * play type, shows only the GameObject for that state and enables the button unless the state is
 * DISABLE.
 */
using static OrDef;
using UnityEngine;


public class HpMusicSelectDifficultyButton : HpMusicSelectPlayTypeButton
{
	private const string	c_PREFIX	= "[HpMusicSelectDifficultyButton]";

	//  BitOr選択中と未選択中で2種類のGameObjectをエディタで切り替えるのは，
	//  Image.controllerFilterResourceの選択が上手く行かなかったため現状こうしています．
	//  定義数に合わせて現状配列で持っています．
	enum eSTATE {
		DISABLE,
		ENABLE_NOT_SELECTED,
		ENABLE_SELECTED,
	}

	//  配列の数はeSTATEに依存しています
	[SerializeField]
	private GameObject[]	objsForEachState;

	//  子クラスのインスペクタから設定
	[SerializeField]
	private OrDef.eDIFFICULTY	difficulty;

	void Start()
	{
		ErrorCheck();
	}

	//  MEMO.
	//  巨大なメソッドになりそうであれば，Button本体を３種類作り，
	//  GetButton(eSTATE state)のような関数を用意するのが良さそうです．
	public override void SwitchToggle( HpSongSet pSongSet,  HpPlayType pPlayType )
	{
		// In MV mode no difficulty counts as chosen, so the button shows its not-selected look, or
		// the disabled one for a locked song.
		if ( pPlayType.IsMV() == true ) {
			SwitchToggle( pSongSet, false );
		} else {
			SwitchToggle( pSongSet, pPlayType.IsTheDifficulty(difficulty) );
		}
	}

	protected override HpPlayType InitPlayType()
	{
		return HpPlayType.CreateDifficulty( difficulty );
	}

	private void SwitchToggle( HpSongSet pSongSet,  bool bIsSelected )
	{
		eSTATE eState = DecideState( pSongSet, bIsSelected );
		// Index i matches the eSTATE value, e.g. ENABLE_SELECTED is 2, so only the third object
		// stays active.
		for ( int i = 0; i < objsForEachState.Length; i++ ) {
			objsForEachState[i].SetActive( i == (int)eState );
		}
		button.enabled	= ( eState != eSTATE.DISABLE );
	}

	private void ErrorCheck()
	{
		int iStateNum = HpDef.GetEnumItemCount<eSTATE>();
	}

	private eSTATE DecideState( HpSongSet pSongSet,  bool bIsSelected )
	{
		//  ロック状態　＞　選択状態
		if ( pSongSet.bIsLocked == true ) {
			return eSTATE.DISABLE;
		}

		if ( bIsSelected == true ) {
			return eSTATE.ENABLE_SELECTED;
		}

		return eSTATE.ENABLE_NOT_SELECTED;
	}
}
