/*
 * Holds log items in arrival order under a limit that Add does not enforce. FixOverflow trims the
 * oldest items from the front, and Combine and Filter each build a new container.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class HpConsoleLogContainer
{
	List<HpConsoleLogItem> mbrLogItems;
	int mbrLimitNum;

	public HpConsoleLogContainer( int sLimitNum ) {
		mbrLimitNum = sLimitNum;
		mbrLogItems = new List<HpConsoleLogItem>();
	}

	public void Add( HpConsoleLogItem pItem ) {
		mbrLogItems.Add( pItem );
	}

	public int Count() {
		return mbrLogItems.Count;
	}

	public void Clear() {
		mbrLogItems.Clear();
	}

	public HpConsoleLogItem Get( int sIndex ) {
		// Returns null for an index at or past the end; a negative index still reaches the list
		// and throws.
		if( mbrLogItems.Count > sIndex ) {
			return mbrLogItems[ sIndex ];
		}
		return null;
	}

	public int GetLimit() {
		return mbrLimitNum;
	}

	public HpConsoleLogContainer Combine( HpConsoleLogContainer pPartner, int sLimitNum ) {
		HpConsoleLogContainer rWork = new HpConsoleLogContainer( mbrLimitNum + pPartner.GetLimit() );

		for( int i = 0; i < pPartner.Count(); i++ ) {
			rWork.Add( pPartner.Get( i ) );
		}

		for( int i = 0; i < mbrLogItems.Count; i++ ) {
			rWork.Add( mbrLogItems[ i ] );
		}

		rWork.SetLimit( sLimitNum );

		// Partner items go in first, so after this stable time sort, equal timestamps keep
		// partner-first order. The trim then drops the earliest items; for example, 3 plus 4 items
		// at limit 5 loses 2.
		rWork.SortByTime();
		rWork.FixOverflow();

		return rWork;
	}

	public HpConsoleLogContainer Filter( string pFilter ) {

		HpConsoleLogContainer rWork = new HpConsoleLogContainer( mbrLimitNum );

		for( int i = 0; i < mbrLogItems.Count(); i++ ) {
			// Matches against the text without the stack trace, case-sensitively.
			if( mbrLogItems[ i ].CreateLogText( false ).Contains( pFilter ) ) {
				rWork.Add( mbrLogItems[ i ] );
			}
		}

		return rWork;
	}

	public void FixOverflow() {
		if( ! IsOverflow() ) {
			return ;
		}

		// For example, 105 items at limit 100 removes the first 5 items, one at index 0 at a time.
		int rCntOverflow = mbrLogItems.Count - mbrLimitNum;

		DequeueItems( rCntOverflow );
	}

	public bool HasError() {
		return mbrLogItems.Any( pLogItem => pLogItem.IsError() );
	}

	public bool HasWarning() {
		return mbrLogItems.Any( pLogItem => pLogItem.IsWarning() );
	}

	public void SetLimit( int sLimitNum ) {
		mbrLimitNum = sLimitNum;
	}

	public void SortByTime() {
		mbrLogItems = mbrLogItems.OrderBy( pLogItem => pLogItem.GetTime() ).ToList();
	}

	bool IsOverflow() {
		return ( mbrLogItems.Count > mbrLimitNum );
	}

	void DequeueItems( int sCount ) {
		for( int i = 0; i < sCount; i++ ) {
			if( mbrLogItems.Count > 0 ) {
				mbrLogItems.RemoveAt( 0 );
			}
			else {
				break;
			}
		}
	}
}
