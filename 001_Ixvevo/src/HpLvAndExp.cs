/*
 * Tracks a level and an experience total against a table of rows for one level type, where each
 * row gives a level and the experience needed to reach it. Each constructor loads that type's rows
 * sorted by level, fixes a cap level, and then calls Initialize, which clamps the starting
 * experience to the cap row's threshold and derives the level from it. AcquireExp adds experience
 * and recomputes the level. The other Calc methods measure progress against the current level's
 * row and the row above it.
 */
using System.Collections.Generic;
using System.Linq;

// 経験値とレベルのデータ管理用

public class HpLvAndExp<T> where T : HpMasterLevelBase {
	List<T> mbrLvAndExpList;
	int mbrMaxLevel;
	protected int mbrLevel;
	protected int mbrExp;

	public HpLvAndExp( int sExp ) {
		mbrLvAndExpList = CreateMasterLevelList();
		// Last() throws on an empty list, so at least one row of type 0 must exist.
		mbrMaxLevel = mbrLvAndExpList.Last().level;
		Initialize( sExp );
	}

	public HpLvAndExp( int sExp, int sType, int sMaxLv = 0 ) {
		mbrLvAndExpList = CreateMasterLevelList( sType );
		int tmpMstMaxLv = mbrLvAndExpList.Last().level;
		// A cap of 0, or one above the table's top, falls back to the top. For example, with a
		// table top of 50, sMaxLv 60 gives 50 and sMaxLv 30 gives 30.
		if ( sMaxLv != 0 && sMaxLv <= tmpMstMaxLv ) {
			mbrMaxLevel = sMaxLv;
		} else {
			mbrMaxLevel = tmpMstMaxLv;
		}
		Initialize( sExp );
	}

	/// <summary>
	/// Keyed by level type. A static field in a generic class belongs to each closed type, so every
	/// T has its own cache. The cached list is shared by all instances and must not be modified.
	/// </summary>
	static Dictionary<int, List<T>> s_LvAndExpListCache = new Dictionary<int, List<T>>();
	static List<T> CreateMasterLevelList( int sType = 0 ) {
		List<T> tmpLvAndExpList = null;
		if ( !s_LvAndExpListCache.ContainsKey( sType ) ) {
			tmpLvAndExpList = HpMasterManager.GetMasterData<T>().Values
				.Where( pMstLevel => pMstLevel.GetLevelType() == sType ).OrderBy( pMstLevel => pMstLevel.level ).ToList();
			s_LvAndExpListCache.Add( sType, tmpLvAndExpList );
		} else {
			tmpLvAndExpList = s_LvAndExpListCache[sType];
		}
		return tmpLvAndExpList;
	}

	/// <summary>現在のレベルを取得</summary>
	public int GetLevel() {
		return mbrLevel;
	}

	/// <summary>現在の経験値を取得</summary>
	public int GetExp() {
		return mbrExp;
	}

	/// <summary>計算式による最大レベルを取得</summary>
	public int CalcMaxLevel() {
		return mbrMaxLevel;
	}

	/// <summary>計算式による最大経験値を取得</summary>
	public int CalcMaxExp() {
		return CalcExpByLevel( CalcMaxLevel() );
	}

	/// <summary>指定した経験値から、現在のレベルを計算する</summary>
	public int CalcLevelByExp( int sExp ) {
		// Every row is scanned and the last match wins. Because the rows are sorted by level, that
		// is the highest level not above the cap whose exp is at most sExp. Rows (1,0), (2,100),
		// (3,250) with sExp 180 give 2; if even the first row needs more, the result is 0.
		int tmpLevel = 0;
		for ( int i = 0; i < mbrLvAndExpList.Count(); i++ ) {
			if ( mbrLvAndExpList[i].exp <= sExp && mbrLvAndExpList[i].level <= mbrMaxLevel ) {
				tmpLevel = mbrLvAndExpList[i].level;
			}
		}
		return tmpLevel;
	}

	/// <summary>経験値を取得する</summary>
	public bool AcquireExp( int sExp ) {
		// Once at the cap, no experience is added, and false is also returned when the experience
		// gained does not raise the level.
		if ( IsMaxLevel() ) {
			return false;
		}

		// 所持経験値を増やし、レベルアップしているかを判定する。
		mbrExp += sExp;
		int tmpLevel = CalcLevelByExp( mbrExp );
		if ( tmpLevel > mbrLevel ) {
			mbrLevel = tmpLevel;
			// Reaching the cap pins the experience to the cap row's threshold and drops the
			// surplus. With a cap of 3 at 250, an experience total of 400 becomes 250.
			if ( IsMaxLevel() ) {
				mbrExp = CalcMaxExp();
			}
			return true;
		}
		return false;
	}

	/// <summary>現在のレベルから必要な経験値</summary>
	public int CalcExpFromCurrentLevel() {
		// Experience earned past the current level's threshold. For example, 180 experience at
		// level 2 (threshold 100) gives 80.
		return mbrExp - CalcExpByLevel( mbrLevel );
	}

	/// <summary>現在のレベルから次のレベルまでに必要な経験値</summary>
	public int CalcExpFromCurrentLevelToNextLevel() {
		if ( IsMaxLevel( mbrLevel ) ) {
			return 0;
		}
		// Width of the current level band, for example 250 - 100 = 150 at level 2.
		return CalcExpByLevel( mbrLevel + 1 ) - CalcExpByLevel( mbrLevel );
	}

	/// <summary>現在のレベルから次のレベルまでの進行度合い</summary>
	public float CalcCurrentExpRate() {
		// At the cap the band width is 0, so 1 is returned before the division. Otherwise 80 of
		// 150 gives about 0.533.
		if ( IsMaxLevel( mbrLevel ) ) {
			return 1.0f;
		}
		int tmpExpFromCurrentLevel = CalcExpFromCurrentLevel();
		int tmpExpFromCurrentLevelToNextLevel = CalcExpFromCurrentLevelToNextLevel();
		return (float)tmpExpFromCurrentLevel / (float)tmpExpFromCurrentLevelToNextLevel;
	}

	/// <summary>現在のレベルが最大レベルであるか判定</summary>
	public bool IsMaxLevel() {
		return IsMaxLevel( mbrLevel );
	}

	/// <summary>指定したレベルが最大レベルであるかどうかを判定</summary>
	bool IsMaxLevel( int sLevel ) {
		// A sMaxLv below the table's top makes this true once the experience reaches that row's
		// exp.
		return CalcMaxLevel() == sLevel;
	}

	/// <summary>コンストラクタの実質処理</summary>
	void Initialize( int sExp ) {
		int tmpMaxExp = CalcMaxExp();
		// Clamping here keeps the starting experience within the cap row's threshold.
		if ( sExp > tmpMaxExp ) {
			// 所持経験値が最大経験値を超えている場合
			mbrExp = tmpMaxExp;
		} else {
			// 所持経験値が最大経験値を超えていない場合
			mbrExp = sExp;
		}

		// 現在レベルの算出
		mbrLevel = CalcLevelByExp( mbrExp );
	}

	/// <summary>指定したレベルに必要な経験値を取得</summary>
	int CalcExpByLevel( int sLevel ) {
		// Returns 0 when no row has sLevel, which includes level 0 as returned by CalcLevelByExp.
		int tmpExp = 0;
		for ( int i = 0; i < mbrLvAndExpList.Count(); i++ ) {
			if ( mbrLvAndExpList[i].level == sLevel ) {
				tmpExp = mbrLvAndExpList[i].exp;
				break;
			}
		}
		return tmpExp;
	}
}
