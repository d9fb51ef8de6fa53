using ArabicSupport;

/// <summary>
/// Prepares text for display in the current language: Arabic is reshaped with ArabicFixer and, where the
/// text is drawn left to right, reversed.
/// </summary>
public static class LocalizedText
{
	public static string Prepare(string s) {
		if(DataManager.lang == DataManager.LANGUAGE.AR) {
			return ArabicFixer.Fix(s, true, false);
		} else {
			return s;
		}
	}

	public static string PrepareReversed(string s) {
		if(DataManager.lang == DataManager.LANGUAGE.AR) {
			return ReverseString(Prepare(s));
		} else {
			return s;
		}
	}

	public static string ReverseString(string s) {
		char[] cs = s.ToCharArray();
		System.Array.Reverse(cs);
		return new string(cs);
	}
}
