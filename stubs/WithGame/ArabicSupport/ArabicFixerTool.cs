// Stands in for ArabicSupport's ArabicFixerTool (the shaping core called by src/ArabicSupport/ArabicFixer.cs).
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
    internal static class ArabicFixerTool
    {
        internal static bool showTashkeel = true;
        internal static bool useHinduNumbers = false;
        internal static bool combineTashkeel = true;

        // Presentation forms: isolated, final, initial, medial (0 where the letter has no such form).
        static readonly Dictionary<char, char[]> Forms = new Dictionary<char, char[]>
        {
            ['\u0621'] = new[] { '\uFE80', '\0', '\0', '\0' },
            ['\u0622'] = new[] { '\uFE81', '\uFE82', '\0', '\0' },
            ['\u0623'] = new[] { '\uFE83', '\uFE84', '\0', '\0' },
            ['\u0624'] = new[] { '\uFE85', '\uFE86', '\0', '\0' },
            ['\u0625'] = new[] { '\uFE87', '\uFE88', '\0', '\0' },
            ['\u0626'] = new[] { '\uFE89', '\uFE8A', '\uFE8B', '\uFE8C' },
            ['\u0627'] = new[] { '\uFE8D', '\uFE8E', '\0', '\0' },
            ['\u0628'] = new[] { '\uFE8F', '\uFE90', '\uFE91', '\uFE92' },
            ['\u0629'] = new[] { '\uFE93', '\uFE94', '\0', '\0' },
            ['\u062A'] = new[] { '\uFE95', '\uFE96', '\uFE97', '\uFE98' },
            ['\u062B'] = new[] { '\uFE99', '\uFE9A', '\uFE9B', '\uFE9C' },
            ['\u062C'] = new[] { '\uFE9D', '\uFE9E', '\uFE9F', '\uFEA0' },
            ['\u062D'] = new[] { '\uFEA1', '\uFEA2', '\uFEA3', '\uFEA4' },
            ['\u062E'] = new[] { '\uFEA5', '\uFEA6', '\uFEA7', '\uFEA8' },
            ['\u062F'] = new[] { '\uFEA9', '\uFEAA', '\0', '\0' },
            ['\u0630'] = new[] { '\uFEAB', '\uFEAC', '\0', '\0' },
            ['\u0631'] = new[] { '\uFEAD', '\uFEAE', '\0', '\0' },
            ['\u0632'] = new[] { '\uFEAF', '\uFEB0', '\0', '\0' },
            ['\u0633'] = new[] { '\uFEB1', '\uFEB2', '\uFEB3', '\uFEB4' },
            ['\u0634'] = new[] { '\uFEB5', '\uFEB6', '\uFEB7', '\uFEB8' },
            ['\u0635'] = new[] { '\uFEB9', '\uFEBA', '\uFEBB', '\uFEBC' },
            ['\u0636'] = new[] { '\uFEBD', '\uFEBE', '\uFEBF', '\uFEC0' },
            ['\u0637'] = new[] { '\uFEC1', '\uFEC2', '\uFEC3', '\uFEC4' },
            ['\u0638'] = new[] { '\uFEC5', '\uFEC6', '\uFEC7', '\uFEC8' },
            ['\u0639'] = new[] { '\uFEC9', '\uFECA', '\uFECB', '\uFECC' },
            ['\u063A'] = new[] { '\uFECD', '\uFECE', '\uFECF', '\uFED0' },
            ['\u0641'] = new[] { '\uFED1', '\uFED2', '\uFED3', '\uFED4' },
            ['\u0642'] = new[] { '\uFED5', '\uFED6', '\uFED7', '\uFED8' },
            ['\u0643'] = new[] { '\uFED9', '\uFEDA', '\uFEDB', '\uFEDC' },
            ['\u0644'] = new[] { '\uFEDD', '\uFEDE', '\uFEDF', '\uFEE0' },
            ['\u0645'] = new[] { '\uFEE1', '\uFEE2', '\uFEE3', '\uFEE4' },
            ['\u0646'] = new[] { '\uFEE5', '\uFEE6', '\uFEE7', '\uFEE8' },
            ['\u0647'] = new[] { '\uFEE9', '\uFEEA', '\uFEEB', '\uFEEC' },
            ['\u0648'] = new[] { '\uFEED', '\uFEEE', '\0', '\0' },
            ['\u0649'] = new[] { '\uFEEF', '\uFEF0', '\0', '\0' },
            ['\u064A'] = new[] { '\uFEF1', '\uFEF2', '\uFEF3', '\uFEF4' },
        };

        // Lam followed by an alef: ligature isolated and final forms.
        static readonly Dictionary<char, char[]> LamAlef = new Dictionary<char, char[]>
        {
            ['\u0622'] = new[] { '\uFEF5', '\uFEF6' },
            ['\u0623'] = new[] { '\uFEF7', '\uFEF8' },
            ['\u0625'] = new[] { '\uFEF9', '\uFEFA' },
            ['\u0627'] = new[] { '\uFEFB', '\uFEFC' },
        };

        // Shadda followed by another mark, combined into one sign.
        static readonly Dictionary<char, char> ShaddaWith = new Dictionary<char, char>
        {
            ['\u064C'] = '\uFC5E', ['\u064D'] = '\uFC5F', ['\u064E'] = '\uFC60',
            ['\u064F'] = '\uFC61', ['\u0650'] = '\uFC62', ['\u0670'] = '\uFC63',
        };

        const char Lam = '\u0644';
        const char Tatweel = '\u0640';
        const char Shadda = '\u0651';

        static bool IsTashkeel(char c) => (c >= '\u064B' && c <= '\u0652') || c == '\u0670';
        static bool IsMark(char c) => IsTashkeel(c) || (c >= '\uFC5E' && c <= '\uFC63');
        static bool JoinsNext(char c) => c == Tatweel || (Forms.TryGetValue(c, out var f) && f[2] != '\0');
        static bool JoinsPrevious(char c) => c == Tatweel || (Forms.TryGetValue(c, out var f) && f[1] != '\0');
        static bool IsArabic(char c) => (c >= '\u0600' && c <= '\u06FF') || (c >= '\uFB50' && c <= '\uFEFC');
        static bool IsLeftToRight(char c) => char.IsLetterOrDigit(c) && !IsArabic(c);

        internal static string FixLine(string str)
        {
            var letters = new List<char>();
            foreach (char c in str)
            {
                if (IsTashkeel(c) && !showTashkeel) continue;
                if (useHinduNumbers && c >= '0' && c <= '9') letters.Add((char)('\u0660' + (c - '0')));
                else letters.Add(c);
            }
            if (combineTashkeel) CombineShadda(letters);
            return Reverse(Shape(letters));
        }

        static void CombineShadda(List<char> s)
        {
            for (int i = 0; i + 1 < s.Count; i++)
            {
                if (s[i] == Shadda && ShaddaWith.TryGetValue(s[i + 1], out var combined)) { s[i] = combined; s.RemoveAt(i + 1); }
                else if (s[i + 1] == Shadda && ShaddaWith.TryGetValue(s[i], out combined)) { s[i] = combined; s.RemoveAt(i + 1); }
            }
        }

        // Neighbouring letter in the given direction, skipping tashkeel; '\0' if none.
        static char Neighbour(List<char> s, int i, int step)
        {
            for (int j = i + step; j >= 0 && j < s.Count; j += step)
                if (!IsMark(s[j])) return s[j];
            return '\0';
        }

        static List<char> Shape(List<char> s)
        {
            var result = new List<char>();
            for (int i = 0; i < s.Count; i++)
            {
                char c = s[i];
                if (!Forms.TryGetValue(c, out var forms)) { result.Add(c); continue; }
                bool afterJoin = JoinsNext(Neighbour(s, i, -1)) && forms[1] != '\0';
                char next = Neighbour(s, i, 1);
                if (c == Lam && LamAlef.TryGetValue(next, out var ligature))
                {
                    result.Add(ligature[afterJoin ? 1 : 0]);
                    int j = i + 1;
                    for (; s[j] != next; j++) result.Add(s[j]);
                    i = j;
                    continue;
                }
                bool beforeJoin = forms[2] != '\0' && JoinsPrevious(next);
                int form = afterJoin ? (beforeJoin ? 3 : 1) : (beforeJoin ? 2 : 0);
                result.Add(forms[form]);
            }
            return result;
        }

        // Reverses the line for display, keeping runs of left-to-right text (Latin words, numbers) in reading order.
        static string Reverse(List<char> s)
        {
            var runs = new List<string>();
            int i = 0;
            while (i < s.Count)
            {
                int end = i;
                if (IsLeftToRight(s[i]) && !IsDigit(s[i]))
                {
                    for (int j = i; j < s.Count && !(IsArabic(s[j]) && !IsDigit(s[j])); j++)
                        if (IsLeftToRight(s[j]) || IsDigit(s[j])) end = j;
                }
                else if (IsDigit(s[i]))
                {
                    while (end + 1 < s.Count && (IsDigit(s[end + 1])
                        || (end + 2 < s.Count && ".,:/".IndexOf(s[end + 1]) >= 0 && IsDigit(s[end + 2]))))
                        end++;
                }
                // Marks stay after the letter they sit on.
                while (end + 1 < s.Count && IsMark(s[end + 1])) end++;
                var run = new StringBuilder();
                for (int j = i; j <= end; j++) run.Append(s[j]);
                runs.Add(run.ToString());
                i = end + 1;
            }
            runs.Reverse();
            return string.Concat(runs);
        }

        static bool IsDigit(char c) => (c >= '0' && c <= '9') || (c >= '\u0660' && c <= '\u0669');
    }
}
