// Small working replacement for NGUI's Localization as the game calls it; not NGUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// The game's table is a CSV file: a header row "KEY,English[,Language...]", then one row per key.
/// Fields holding commas are double-quoted, with "" for a quote inside. The file,
/// Resources/Localization.txt beside the build, is read on first use unless Load was called; a
/// missing file gives an empty table.
/// </summary>
public static class Localization {
	private static string[] m_Languages;
	private static Dictionary<string, string[]> m_Table;
	private static int m_iColumn;	// index into m_Languages; the row's field is one further

	/// <summary>The language columns of the header row, in order.</summary>
	public static string[] knownLanguages{get{Ensure_Loaded(); return m_Languages;}}

	/// <summary>The current language, the first column until set. An unknown language is ignored.</summary>
	public static string language{
		get{Ensure_Loaded(); return m_iColumn < m_Languages.Length ? m_Languages[m_iColumn] : null;}
		set{
			Ensure_Loaded();
			int index = Array.IndexOf(m_Languages, value);
			if(index >= 0) m_iColumn = index;
		}
	}

	/// <summary>The key's text in the current language; an unknown key (or missing field) returns the key.</summary>
	public static string Get(string key){
		Ensure_Loaded();
		string[] row;
		if(key != null && m_Table.TryGetValue(key, out row) && m_iColumn + 1 < row.Length) return row[m_iColumn + 1];
		return key;
	}

	/// <summary>Replaces the table with csv. The current language is kept if the new table has it.</summary>
	public static void Load(string csv){
		string current = m_Languages != null && m_iColumn < m_Languages.Length ? m_Languages[m_iColumn] : null;
		List<string[]> rows = Parse(csv ?? "");
		m_Languages = new string[rows.Count > 0 ? rows[0].Length - 1 : 0];
		if(m_Languages.Length > 0) Array.Copy(rows[0], 1, m_Languages, 0, m_Languages.Length);
		m_Table = new Dictionary<string, string[]>();
		for(int i = 1; i < rows.Count; i++){
			if(rows[i][0].Length > 0) m_Table[rows[i][0]] = rows[i];
		}
		m_iColumn = Math.Max(0, Array.IndexOf(m_Languages, current));
	}

	private static void Ensure_Loaded(){
		if(m_Table != null) return;
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt");
		Load(File.Exists(path) ? File.ReadAllText(path) : "");
	}

	/// <summary>Rows of fields; blank lines are skipped, and a quoted field may span lines.</summary>
	private static List<string[]> Parse(string text){
		List<string[]> rows = new List<string[]>();
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false, blank = true;
		int start = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0;
		for(int i = start; i <= text.Length; i++){
			bool end = i == text.Length;
			char c = end ? '\n' : text[i];
			if(quoted && !end){
				if(c != '"') field.Append(c);
				else if(i + 1 < text.Length && text[i + 1] == '"'){ field.Append('"'); i++; }
				else quoted = false;
			}
			else if(c == '"'){ quoted = true; blank = false; }
			else if(c == ','){ fields.Add(field.ToString()); field.Length = 0; blank = false; }
			else if(c == '\n' || c == '\r'){
				if(!blank){ fields.Add(field.ToString()); rows.Add(fields.ToArray()); }
				fields.Clear(); field.Length = 0; quoted = false; blank = true;
			}
			else{ field.Append(c); blank = false; }
		}
		return rows;
	}
}
