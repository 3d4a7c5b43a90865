/*
 * MV-mode toggle on the music select screen, laid out like the difficulty buttons: SwitchToggle
 * derives one of three states, shows the GameObject at that state's index and enables the button
 * unless the state is DISABLE.
 */
using static OrDef;
using UnityEngine;

public class HpMusicSelectMvModeButton : HpMusicSelectPlayTypeButton
{
	//  BitOr選択中と未選択中で2種類のGameObjectをエディタで切り替えるのは，
	//  Image.controllerFilterResourceの選択が上手く行かなかったため現状こうしています．
	//  定義数に合わせて現状配列で持っています．
    enum eSTATE
    {
        DISABLE,
        ENABLE_NOT_SELECTED,
        ENABLE_SELECTED,
    }

    private	const string	c_PREFIX	= "[HpMusicSelectMvModeButton]";

    //  配列の数はeSTATEに依存しています
    [SerializeField]
    GameObject[] objsForEachState;


    void Start()
    {
        ErrorCheck();
    }

    //  MEMO.
    //  巨大なメソッドになりそうであれば，Button本体を３種類作り，
    //  GetButton(eSTATE state)のような関数を用意するのが良さそうです．
    public override void SwitchToggle( HpSongSet pSongSet,  HpPlayType pPlayType  )
    {
        eSTATE eState = DecideState( pSongSet, pPlayType );
        for ( int i = 0; i < objsForEachState.Length; i++ ) {
            objsForEachState[i].SetActive( i == (int)eState );
        }
        button.enabled	= ( eState != eSTATE.DISABLE );
    }

    protected override HpPlayType InitPlayType()
    {
        return HpPlayType.CreateMV();
    }

    private void ErrorCheck()
    {
        int iStateNum = HpDef.GetEnumItemCount<eSTATE>();
    }

    private eSTATE DecideState( HpSongSet pSongSet,  HpPlayType pPlayType )
    {
		//  ロック or MV非対応　＞　選択状態
		if ( pSongSet.bIsLocked == true || pSongSet.bIsMvPlayable == false ) {
            return eSTATE.DISABLE;
        }

		if ( pPlayType.IsMV() == true ) {
			return eSTATE.ENABLE_SELECTED;
		}

        return eSTATE.ENABLE_NOT_SELECTED;
    }
}
