using UnityEngine;

public class csvCell
{
	public string fieldName;
	public string value;
	/// <summary>
	/// Desired constructor to initialize both fields:
	/// <para>1. fieldName</para>
	/// <para>2. value</para>
	/// </summary>
	public csvCell(string f, string v)
	{
		this.fieldName = f;
		this.value = v;
	}
	public override string ToString ()
	{
		// Produces one "name,value" line ending in the platform newline, so several cells
		// concatenate into a two-column listing.
		return this.fieldName + ","+this.value+System.Environment.NewLine;
	}
}
