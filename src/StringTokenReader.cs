using System;
using System.Globalization;

/// <summary>Reads the whitespace-separated tokens of a text, such as the Patterns curve files.</summary>
public class StringTokenReader {

	string[] tokens;
	int index;

	public StringTokenReader (string source) {
		tokens = source.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
	}

	public string ReadNext () {
		return index < tokens.Length ? tokens[index++] : "";
	}

	public int ReadInt () {
		return int.Parse (ReadNext (), CultureInfo.InvariantCulture);
	}

	public float ReadFloat () {
		return float.Parse (ReadNext (), CultureInfo.InvariantCulture);
	}
}
