using System.Text;
using UnityEngine;

/// <summary>
///     Reads CSV rows from a text buffer, one row per call.
///     A field in double quotes may hold commas, line breaks and "" for one quote.
/// </summary>
public class ByteReader {
	private readonly string text;
	private int offset = 0;

	public ByteReader(byte[] bytes) {
		text = bytes != null ? new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF') : string.Empty;
	}

	public ByteReader(TextAsset asset) : this(asset.bytes) { }

	/// <summary>
	///     Returns the fields of the next row, or null once the data is read. Rows end at \n or \r\n.
	/// </summary>
	public BetterList<string> ReadCSV() {
		if (offset >= text.Length) return null;

		var fields = new BetterList<string>();
		var field = new StringBuilder();
		var inQuotes = false;

		while (offset < text.Length) {
			var ch = text[offset++];

			if (inQuotes) {
				if (ch != '"') {
					field.Append(ch);
				}
				else if (offset < text.Length && text[offset] == '"') {
					// "" inside quotes stands for one quote.
					field.Append('"');
					++offset;
				}
				else {
					inQuotes = false;
				}
			}
			else if (ch == '"') {
				inQuotes = true;
			}
			else if (ch == ',') {
				fields.Add(field.ToString());
				field.Length = 0;
			}
			else if (ch == '\n') {
				break;
			}
			else if (ch != '\r' || offset >= text.Length || text[offset] != '\n') {
				field.Append(ch);
			}
		}

		fields.Add(field.ToString());
		return fields;
	}
}
