namespace Ixvevo
{
	/// <summary>
	/// One script variable: its name, its type, its value and whether the script may assign it.
	/// </summary>
	public class VarClass
	{
		public enum eVARTYPE
		{
			INT,
			FLOAT,
			STRING,
			BOOL,
		}

		public string varName;
		public eVARTYPE varType;
		public object varValue;
		public bool isReserved;

		public VarClass(string pName, eVARTYPE eType, object pValue, bool bIsReserved)
		{
			varName = pName;
			varType = eType;
			varValue = pValue;
			isReserved = bIsReserved;
		}
	}
}
