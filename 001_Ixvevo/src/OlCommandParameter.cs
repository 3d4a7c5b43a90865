/*
 * Holds one field name and value pair, both defaulting to empty strings.
 */
using UnityEngine;

public class OlCommandParameter 
{
    public string pField = string.Empty;
    public string pValue = string.Empty;

	public OlCommandParameter ()
    {
	}
}
