// Stand-in for the ArabicSupport plug-in: ArabicFixer.Fix shapes Arabic text for a renderer that draws
// left to right. Here it joins each letter to its neighbours with Unicode presentation forms (lam + alef as
// the one lam-alef ligature) and reverses the order of the characters, as the plug-in does, keeping runs of
// Latin letters and digits in their own left-to-right order and mirroring the brackets of the right-to-left
// line so that they face the words they enclose.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // isolated, final, initial, medial presentation forms of each letter (medial/initial 0 when the letter doesn't join forward)
        static readonly Dictionary<char, int[]> forms = new Dictionary<char, int[]>
        {
            ['\u0627'] = new[] { 0xFE8D, 0xFE8E, 0, 0 }, ['\u0623'] = new[] { 0xFE83, 0xFE84, 0, 0 }, ['\u0625'] = new[] { 0xFE87, 0xFE88, 0, 0 },
            ['\u0622'] = new[] { 0xFE81, 0xFE82, 0, 0 }, ['\u0628'] = new[] { 0xFE8F, 0xFE90, 0xFE91, 0xFE92 }, ['\u062A'] = new[] { 0xFE95, 0xFE96, 0xFE97, 0xFE98 },
            ['\u062B'] = new[] { 0xFE99, 0xFE9A, 0xFE9B, 0xFE9C }, ['\u062C'] = new[] { 0xFE9D, 0xFE9E, 0xFE9F, 0xFEA0 }, ['\u062D'] = new[] { 0xFEA1, 0xFEA2, 0xFEA3, 0xFEA4 },
            ['\u062E'] = new[] { 0xFEA5, 0xFEA6, 0xFEA7, 0xFEA8 }, ['\u062F'] = new[] { 0xFEA9, 0xFEAA, 0, 0 }, ['\u0630'] = new[] { 0xFEAB, 0xFEAC, 0, 0 },
            ['\u0631'] = new[] { 0xFEAD, 0xFEAE, 0, 0 }, ['\u0632'] = new[] { 0xFEAF, 0xFEB0, 0, 0 }, ['\u0633'] = new[] { 0xFEB1, 0xFEB2, 0xFEB3, 0xFEB4 },
            ['\u0634'] = new[] { 0xFEB5, 0xFEB6, 0xFEB7, 0xFEB8 }, ['\u0635'] = new[] { 0xFEB9, 0xFEBA, 0xFEBB, 0xFEBC }, ['\u0636'] = new[] { 0xFEBD, 0xFEBE, 0xFEBF, 0xFEC0 },
            ['\u0637'] = new[] { 0xFEC1, 0xFEC2, 0xFEC3, 0xFEC4 }, ['\u0638'] = new[] { 0xFEC5, 0xFEC6, 0xFEC7, 0xFEC8 }, ['\u0639'] = new[] { 0xFEC9, 0xFECA, 0xFECB, 0xFECC },
            ['\u063A'] = new[] { 0xFECD, 0xFECE, 0xFECF, 0xFED0 }, ['\u0641'] = new[] { 0xFED1, 0xFED2, 0xFED3, 0xFED4 }, ['\u0642'] = new[] { 0xFED5, 0xFED6, 0xFED7, 0xFED8 },
            ['\u0643'] = new[] { 0xFED9, 0xFEDA, 0xFEDB, 0xFEDC }, ['\u0644'] = new[] { 0xFEDD, 0xFEDE, 0xFEDF, 0xFEE0 }, ['\u0645'] = new[] { 0xFEE1, 0xFEE2, 0xFEE3, 0xFEE4 },
            ['\u0646'] = new[] { 0xFEE5, 0xFEE6, 0xFEE7, 0xFEE8 }, ['\u0647'] = new[] { 0xFEE9, 0xFEEA, 0xFEEB, 0xFEEC }, ['\u0648'] = new[] { 0xFEED, 0xFEEE, 0, 0 },
            ['\u064A'] = new[] { 0xFEF1, 0xFEF2, 0xFEF3, 0xFEF4 }, ['\u0649'] = new[] { 0xFEEF, 0xFEF0, 0, 0 }, ['\u0629'] = new[] { 0xFE93, 0xFE94, 0, 0 },
            ['\u0626'] = new[] { 0xFE89, 0xFE8A, 0xFE8B, 0xFE8C }, ['\u0624'] = new[] { 0xFE85, 0xFE86, 0, 0 }, ['\u0621'] = new[] { 0xFE80, 0, 0, 0 },
        };

        static bool JoinsForward(char c) => forms.TryGetValue(c, out var f) && f[2] != 0;
        static bool Joins(char c) => forms.TryGetValue(c, out var f) && f[1] != 0;
        static char Mirror(char c) => c == '(' ? ')' : c == ')' ? '(' : c;

        public static string Fix(string text)
        {
            return string.Join("\n", text.Split('\n').Select(line =>
            {
                var shaped = new StringBuilder();
                for (int i = 0; i < line.Length; i++)
                {
                    char c = line[i];
                    int alef = c == '\u0644' && i + 1 < line.Length ? "\u0622\u0623\u0625\u0627".IndexOf(line[i + 1]) : -1;
                    if (alef >= 0) { shaped.Append((char)(0xFEF5 + 2 * alef + (i > 0 && JoinsForward(line[i - 1]) ? 1 : 0))); i++; continue; }
                    if (!forms.TryGetValue(c, out var f)) { shaped.Append(Mirror(c)); continue; }
                    bool before = i > 0 && JoinsForward(line[i - 1]), after = i + 1 < line.Length && Joins(line[i + 1]) && f[2] != 0;
                    int form = before && after ? f[3] : before ? f[1] : after ? f[2] : f[0];
                    shaped.Append((char)(form != 0 ? form : f[0]));
                }
                var chars = shaped.ToString().ToCharArray();
                System.Array.Reverse(chars);
                return Regex.Replace(new string(chars), @"[A-Za-z0-9](?:[^\u0600-\u06FF\uFB50-\uFEFF]*[A-Za-z0-9])?", m => new string(m.Value.Reverse().Select(Mirror).ToArray()));
            }));
        }
    }
}
