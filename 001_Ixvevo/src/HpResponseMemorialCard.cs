/*
 * Holds a memorial card's id, comments and released flag, and looks up its master record by id on
 * first use, caching it in a private field for later calls.
 */
using System.Collections.Generic;

[System.Serializable]
public class HpResponseMemorialCard
{
	public int		id;
	public string[]	comments;
	public bool		released;

	private HpMasterMemorialCard mbrCachedMasterData;

	public HpMasterMemorialCard GetMasterMemorialCard()
	{
		if (this.mbrCachedMasterData == null)
		{
			Dictionary<int, HpMasterMemorialCard> _masters = HpMasterManager.GetMasterData<HpMasterMemorialCard>();
			// The Dictionary indexer throws KeyNotFoundException if the id has no master entry.
			this.mbrCachedMasterData = _masters[this.id];
		}
		return this.mbrCachedMasterData;
	}
}
