using UnityEngine;
using System.Collections.Generic;

public class csvRow
{
	/// <summary>
	/// ctor. There is no empty ctor since every row must contains at least one cell.
	/// <para>It also makes users have to insert all attributes of process using only one function.</para> 
	/// </summary>
	public csvRow (List<csvCell> l) {  
		// The constructor only logs here instead of throwing, so a bad list still yields a usable,
		// empty row.
		if (l == null) {
			Debug.LogError("[csvRow] null List passed to constructor!");
			return;
		}
		else if (l.Count < 1) {
			Debug.LogError("[csvRow] List without cell is passed to constructor");
			return;
		}
		csvCellList = l;
	}
	/// <summary>
	/// Rejected lists leave this empty list in place, so later calls see zero cells rather than
	/// null.
	/// </summary>
	List<csvCell> csvCellList = new List<csvCell>();
	/// <summary>
	/// Default ToString that shows the field names above the values (extended = true)
	/// <para> If you want to see the values only, set extended = false </para>
	/// </summary>
	/// <param name="isExtended"> return value with fieldName sticked in front of it? </param> 
	public string ToString (bool isExtended = true) 
	{
		string __str = string.Empty;
		int __count = csvCellList.Count;
		if(isExtended)
		{
			for (int i = 0; i < __count; i++) {
				__str += csvCellList[i].fieldName;
				// Separator goes between names only, so three cells give "a,\tb,\tc" with no
				// trailing comma.
				if(i < __count-1)
				{
					__str += ",\t"; // Horizontal Tab for readability
				}
			}
			__str += "\n---------------------------------\n";
		}
		for (int i = 0; i < __count; i++) {
			
			// Newlines inside a value become "<br>" so one row always prints as a single line; a
			// null value would throw here.
			string __v = csvCellList[i].value.Replace("\n","<br>");
			__str += __v;	
			if(i < __count-1)
			{
				__str += ", ";
			}
			
			
		}

		return __str;
	}
	/// <summary>
	/// Search and returns (first) cell named {fieldName}
	/// </summary>
	/// <param name="fieldName">Name of the field that should be inside csv file as one of the cell in very 1st row</param>
	public csvCell GetCell(string fieldName)
	{
		List<csvCell> __tempList = new List<csvCell>();
		foreach (csvCell c in csvCellList) {
			// Match is case-sensitive and exact; a cell with a null fieldName throws here.
			if(c.fieldName.Equals(fieldName))
			{
				__tempList.Add(c);
			}
		}
		// Every match is collected first so duplicates can be reported; the first one in list
		// order wins.
		if(__tempList.Count>1)
		{
			Debug.LogWarning("[csvRow] fields named "+fieldName+" duplicated in row.");
			Debug.LogWarning("[csvRow] 1st "+fieldName+" cell will be returned.");
			return __tempList[0];
		}
		else if(__tempList.Count<1)
		{
			// Callers must check for null when the column may be absent.
			Debug.LogError("[csvRow] no field named "+fieldName+". null will be returned.");
			return null;
		}
		return __tempList[0];
	}
}
