/*
 * Prepares Arabic text for display by handing each line to ArabicFixerTool.FixLine after storing
 * the display options in that tool's static fields, so options set by one call stay in force for
 * later calls. The rtl=false overload keeps runs of Latin words as they are and fixes only the
 * runs between them, each word followed by a space.
 */
using System;

namespace ArabicSupport {
	public class ArabicFixer {

		public static string Fix(string str) {
			return Fix(str, false, true);
		}

		public static string Fix(string str, bool rtl) {
			if (rtl) return Fix(str);

			string[] words = str.Split(' ');
			string result = "";
			string buffer = "";
			for (int i = 0; i < words.Length; i++) {
				var w = words[i];

				// A word is treated as Latin when its middle character, once lowercased, is a
				// lowercase letter: "hello" checks index 2, 'l', and passes through unchanged.
				// Arabic letters have no case, so those words collect in buffer and are fixed
				// together as one run.
				if (w.Length > 0 && char.IsLower(w.ToLower()[w.Length / 2])) {
					result += (Fix(buffer) + w + " ");
					buffer = "";
				} else {
					buffer += w + " ";
				}
			}
			if (buffer != "") {
				result += Fix(buffer);
			}
			return result;
		}

		public static string Fix(string str, bool showTashkeel, bool useHinduNumbers) {

			ArabicFixerTool.showTashkeel = showTashkeel;
			ArabicFixerTool.useHinduNumbers = useHinduNumbers;

			if (str.Contains("\n")) str = str.Replace("\n", Environment.NewLine);
			if (str.Contains(Environment.NewLine)) {
				string[] s = str.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

				if (s.Length == 0) {
					return ArabicFixerTool.FixLine(str);

				} else if (s.Length == 1) {
					return ArabicFixerTool.FixLine(str);

				} else {
					string result = ArabicFixerTool.FixLine(s[0]);
					int i = 1;

					if (s.Length > 1)

						for (; i < s.Length; i++) {

							result += Environment.NewLine + ArabicFixerTool.FixLine(s[i]);

						}

					return result;

				}

			} else return ArabicFixerTool.FixLine(str);

		}

		public static string Fix(string str, bool showTashkeel, bool combineTashkeel, bool useHinduNumbers) {
			ArabicFixerTool.combineTashkeel = combineTashkeel;
			return Fix(str, showTashkeel, useHinduNumbers);
		}

	}
}
