/*
 * Immutable value for what the player chose to play: MV mode or one difficulty. The private
 * constructor normalizes the difficulty so equal choices compare equal, and Equals, GetHashCode
 * and the operators give it value semantics for lookups such as FindButton.
 */
using static OrDef;
using System;


public class HpPlayType
{
	private readonly bool						mbrIsMV;
	private readonly OrDef.eDIFFICULTY			mbrDifficulty;

	private HpPlayType( bool bIsMV,  OrDef.eDIFFICULTY eDifficulty )
	{
		mbrIsMV			= bIsMV;

		// MV always stores MAX as its difficulty, and a non-MV request for MAX falls back to
		// DEBUT, so MAX marks MV alone.
		if ( bIsMV == true ) {
			mbrDifficulty	= OrDef.eDIFFICULTY.MAX;
		} else {
			if ( eDifficulty == eDIFFICULTY.MAX ) {
				mbrDifficulty	= OrDef.eDIFFICULTY.DEBUT;
			} else {
				mbrDifficulty	= eDifficulty;
			}
		}
	}

	public static HpPlayType	CreateMV()
	{
		return new HpPlayType( true, OrDef.eDIFFICULTY.MAX );
	}

	public static HpPlayType	CreateDifficulty( eDIFFICULTY eDifficulty )
	{
		return new HpPlayType( false, eDifficulty );
	}

	public	bool						IsMV()
	{
		return mbrIsMV;
	}

	public	bool						IsTheDifficulty( OrDef.eDIFFICULTY eDifficulty )
	{
		if ( mbrIsMV == true ) {
			return false;
		}

		return eDifficulty == mbrDifficulty;
	}

	public	OrDef.eDIFFICULTY			GetDifficulty()
	{
		return mbrDifficulty;
	}

	public override bool Equals( object pObj )
	{
		if ( pObj == null ) {
			return false;
		}

		var	o = pObj as HpPlayType;
		// Cast to object so the null test compares references instead of calling the overloaded ==
		// below.
		if ( (object)o == null ) {
			return false;
		}

		return mbrIsMV == o.mbrIsMV  &&  mbrDifficulty == o.mbrDifficulty;
	}

	public override int GetHashCode()
	{
		// MV hashes to (int)MAX and each difficulty to its value plus 4; since both fields are
		// normalized, equal play types get equal hashes.
		if ( mbrIsMV == true ) {
			return (int)mbrDifficulty;
		}

		int		iOffsetForMVMask		= 3;
		return ( iOffsetForMVMask + 1 ) + (int)mbrDifficulty;
	}

	public static bool operator ==( HpPlayType pLeft,  HpPlayType pRight )
	{
		object left	= pLeft;
		object	right	= pRight;

		if ( left == null  &&  right == null ) {
			//  お互いnullを格納している場合は等価
			return true;
		}

		if ( left == null  ||  right == null ) {
			//  片方がnullであれば等価ではない
			return false;
		}

		return pLeft.Equals( pRight );
	}
	public static bool operator != ( HpPlayType pLeft,  HpPlayType pRight )
	{
		return !( pLeft == pRight );
	}
}
