using System.Collections.Generic;

namespace Ixvevo
{
	/// <summary>
	/// Reads CSV data registered as external data through a code "&lt;csv path&gt;#&lt;row id&gt;@&lt;field&gt;":
	/// the row id is matched against the first cell of each row, and the field names the column a
	/// text is taken from ("words", "conversant", ...).
	/// </summary>
	public static class csvFunc
	{
		public const char c_ROW_SEPARATOR = '#';
		public const char c_FIELD_SEPARATOR = '@';

		/// <summary>
		/// Every row of the named CSV whose first cell equals the row id (all rows when the code has
		/// no row id); an empty list when the CSV is not registered.
		/// </summary>
		public static List<csvRow> GetRowFromCode(string code)
		{
			List<csvRow> result = new List<csvRow>();
			string csvPath;
			string rowId;
			string field;
			SplitCode(code, out csvPath, out rowId, out field);

			ExternalData data = CharagekiManager.GetExternalData(csvPath);
			if (data == null && csvPath.EndsWith(".csv"))
			{
				data = CharagekiManager.GetExternalData(csvPath.Substring(0, csvPath.Length - 4));
			}
			if (data == null || data.csv == null || data.csv.fields.Count == 0)
			{
				return result;
			}
			string idField = data.csv.fields[0];
			foreach (csvRow row in data.csv.rows)
			{
				if (rowId == null || row.GetCell(idField).value == rowId)
				{
					result.Add(row);
				}
			}
			return result;
		}

		/// <summary>
		/// The value of the code's field in its first row, or null when there is none.
		/// </summary>
		public static string GetValueFromCode(string code)
		{
			string csvPath;
			string rowId;
			string field;
			SplitCode(code, out csvPath, out rowId, out field);
			List<csvRow> rows = GetRowFromCode(code);
			if (rows.Count == 0 || field == null)
			{
				return null;
			}
			csvCell cell = rows[0].GetCell(field);
			return cell != null ? cell.value : null;
		}

		private static void SplitCode(string code, out string csvPath, out string rowId, out string field)
		{
			code = TextFormater.FormatPath(code ?? string.Empty).Trim();
			field = null;
			rowId = null;
			int at = code.LastIndexOf(c_FIELD_SEPARATOR);
			if (at >= 0)
			{
				field = code.Substring(at + 1);
				code = code.Substring(0, at);
			}
			int sharp = code.LastIndexOf(c_ROW_SEPARATOR);
			if (sharp >= 0)
			{
				rowId = code.Substring(sharp + 1);
				code = code.Substring(0, sharp);
			}
			csvPath = code;
		}
	}
}
