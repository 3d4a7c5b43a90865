/*
 * Lists the points a user can earn and builds a debug string from them, with each point adding its
 * own two lines after a header.
 */
using System;
using System.Collections.Generic;

// 獲得できるポイント一覧。

[Serializable]
public class HpResponsePoints
{
	public List<HpResponsePoint> points = new List<HpResponsePoint>();

	public override string ToString()
	{
		string _tRet = String.Empty;

		_tRet += "[HpResponsePoints]\n";
		foreach (HpResponsePoint _tPoint in this.points)
		{
			_tRet += _tPoint.ToString();
		}

		return _tRet;
	}
}

[Serializable]
public class HpResponsePoint
{
	public int	pointId;
	public int	quantity;	//  ※  獲得予定のポイント

	/// <summary>
	/// This two-argument constructor is the only one, so the class has no parameterless
	/// constructor.
	/// </summary>
	public HpResponsePoint(
		int sPointId,
		int sQuantity
	)
	{
		this.pointId = sPointId;
		this.quantity = sQuantity;
	}

	public override string ToString()
	{
		string _tRet = String.Empty;

		// For example, point 3 with quantity 10 gives "pointId = 3" and "quantity = 10" lines.
		_tRet += "pointId = "  + this.pointId.ToString() + "\n";
		_tRet += "quantity = " + this.quantity.ToString() + "\n";

		return _tRet;
	}
}
