/*
 * Base type for one event: it stores the event type given at construction and declares what each
 * event kind must supply, namely its detail request, time-window checks, id match, deck totals,
 * special bonus and raw response record.
 */
using System;

/// <summary>
/// 汎用イベント情報管理
/// </summary>
public abstract class HpEventData
{
	/// <summary>
	/// イベントタイプ
	/// </summary>
	private eEVENT_TYPE mbrEventType;

	public HpEventData( eEVENT_TYPE eType )
	{
		mbrEventType = eType;
	}

	public eEVENT_TYPE GetEventType()
	{
		return mbrEventType;
	}

	public abstract void RequestDetail( Action cbCallback );

	public abstract bool CheckInSessionEvent();

	public abstract bool CheckAccessibleEvent();

	public abstract bool IsEqualId( int sId );

	public abstract HpDeckParam GetDeckTotalParam( HpUserDeck pDeck );

	/// <summary>
	/// 指定したカードの特効数値を取得
	/// </summary>
	/// <returns>倍率</returns>
	/// <param name="pUserCard">ユーザカード情報</param>
	public abstract int GetEventSpecial( HpUserCard pUserCard );

	public abstract HpResponseEvent GetData();
}
