using System.Collections.Generic;
using System.Text;

/// <summary>
/// One CSV file read into rows. The first line names the fields; every later non-empty line is a
/// row whose cells carry those names. Quoted values may hold commas, newlines and doubled quotes.
/// </summary>
public class csvPack
{
	public List<string> fields = new List<string>();
	public List<csvRow> rows = new List<csvRow>();

	public static csvPack Load(byte[] bytes)
	{
		csvPack pack = new csvPack();
		List<List<string>> lines = Split(Encoding.UTF8.GetString(bytes ?? new byte[0]).TrimStart('\uFEFF'));
		if (lines.Count == 0)
		{
			return pack;
		}
		pack.fields = lines[0];
		List<string> fields = pack.fields;
		for (int i = 1; i < lines.Count; i++)
		{
			List<csvCell> cells = new List<csvCell>();
			for (int c = 0; c < fields.Count; c++)
			{
				// A short line gives empty values for its missing fields; extra values are dropped.
				cells.Add(new csvCell(fields[c], c < lines[i].Count ? lines[i][c] : string.Empty));
			}
			pack.rows.Add(new csvRow(cells));
		}
		return pack;
	}

	public static void Unload(csvPack pack)
	{
		if (pack != null)
		{
			pack.rows.Clear();
		}
	}

	private static List<List<string>> Split(string text)
	{
		List<List<string>> lines = new List<List<string>>();
		List<string> line = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		bool lineHasData = false;
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (quoted)
			{
				if (ch != '"')
				{
					cell.Append(ch);
				}
				else if (i + 1 < text.Length && text[i + 1] == '"')
				{
					cell.Append('"');
					i++;
				}
				else
				{
					quoted = false;
				}
				continue;
			}
			switch (ch)
			{
				case '"':
					quoted = true;
					lineHasData = true;
					break;
				case ',':
					line.Add(cell.ToString());
					cell.Clear();
					lineHasData = true;
					break;
				case '\r':
					break;
				case '\n':
					EndLine(lines, ref line, cell, ref lineHasData);
					break;
				default:
					cell.Append(ch);
					lineHasData = true;
					break;
			}
		}
		EndLine(lines, ref line, cell, ref lineHasData);
		return lines;
	}

	private static void EndLine(List<List<string>> lines, ref List<string> line, StringBuilder cell, ref bool lineHasData)
	{
		if (lineHasData)
		{
			line.Add(cell.ToString());
			lines.Add(line);
		}
		line = new List<string>();
		cell.Clear();
		lineHasData = false;
	}
}
