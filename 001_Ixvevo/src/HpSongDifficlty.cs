/*
 * Pairs one song difficulty's master record with the player's server data for it and a new flag.
 */
using static OrDef;

public class HpSongDifficlty
{
    public HpMasterSongDifficulty	pMaster;
    public HpResponseSongDifficulty	pData;
    public OrDef.eDIFFICULTY		eDifficulty;

    public bool bIsNew = true;


    public HpSongDifficlty( HpMasterSongDifficulty pMasterSongDifficulty )
    {
        // Master-only entry: empty server data, and bIsNew keeps its default of true.
        this.pData				= new HpResponseSongDifficulty();
        this.pMaster			= pMasterSongDifficulty;
        this.eDifficulty		= (OrDef.eDIFFICULTY)pMasterSongDifficulty.difficulty;
    }

    public HpSongDifficlty( int sSongID, HpResponseSongDifficulty pResponseDifficulty, OrDef.eDIFFICULTY eInDifficulty )
    {

        pData = pResponseDifficulty;
        eDifficulty = eInDifficulty;

		// Linear scan of the master table for the matching song and difficulty; pMaster stays null
		// if none matches.
		foreach ( var pair in HpMasterManager.GetMasterDataSongDifficulty() ) {
			HpMasterSongDifficulty pMasterTmp	= pair.Value;
			if ( pMasterTmp.songId == sSongID  &&  pMasterTmp.difficulty == (int)eDifficulty ) {
				this.pMaster	= pMasterTmp;
				break;
			}
		}
        this.bIsNew		= ( pData.bestScore <= 0 );
    }
}
