/*
 * Mission row for song-clear conditions. After the base fills the shared parts, it reads the
 * mission's song-difficulty requirement. It then shows the song title from master data, a
 * localized difficulty label with its color, and the required total score.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// 楽曲報酬用のミッションクラス
public class HpMissionContentSong : HpMissionContentBase
{
	public Text textSongName;
	public Text textDifficulty;
	public Text textScore;
	public HpTicker tickerSongName;
	//-------------------------------
	protected override void Awake( )
	{
		base.Awake( );
	}

	public override void SetParameter( HpMasterMainQuestConditionMission pMstMission, bool bIsCleared )
	{
		base.SetParameter( pMstMission, bIsCleared );

		HpRequiringLiveSongDifficulty pRequiringLiveSongDifficulty = pMstMission.GetCondition( );
		// First() throws if no song master matches the condition's songId.
		HpMasterSong pMasterSong = HpMasterManager.GetMasterData<HpMasterSong>( ).Where( song => song.Value.keyId == pRequiringLiveSongDifficulty.songId ).First( ).Value;

		textSongName.text = pMasterSong.title;
		//MEMO:ミッションで開く画面は曲選択や発表会と異なりティッカーの曲切り替えは無いため更新しない
		tickerSongName.SetTickerMode(HpTicker.eTickerMode.Auto, false);

		// A negative difficulty shows the free label. A non-negative value other than DEBUT,
		// REGULAR or PRO reaches default and leaves the prefab's text and color as they are.
		if ( 0 <= pRequiringLiveSongDifficulty.difficulty )
		{
			switch( (OrDef.eDIFFICULTY)pRequiringLiveSongDifficulty.difficulty )
			{
				case OrDef.eDIFFICULTY.DEBUT:
					textDifficulty.text = HpLocalizeManager.GetMessage("common/song_difficulty_debut").message;
					textDifficulty.color = HpDef.CreateColorFromHtmlString( "#0066ff" );
					break;
				case OrDef.eDIFFICULTY.REGULAR:
					textDifficulty.text = HpLocalizeManager.GetMessage("common/song_difficulty_regular").message;
					textDifficulty.color = HpDef.CreateColorFromHtmlString( "#fd8a03" );
					break;
				case OrDef.eDIFFICULTY.PRO:
					textDifficulty.text = HpLocalizeManager.GetMessage("common/song_difficulty_pro").message;
					textDifficulty.color = HpDef.CreateColorFromHtmlString( "#ed1b23" );
					break;
				default:
					break;
			}
		}
		else
		{
			//フリー難易度
			textDifficulty.text = HpLocalizeManager.GetMessage("common/song_difficulty_free").message;
		}
		// Plain integer text, e.g. 120000 shows as "120000".
		textScore.text = pRequiringLiveSongDifficulty.totalScore.ToString( );
	}
}
