// Replacement for ArabicSupport.ArabicFixer, the Arabic reshaper that JsonParserScript calls; no
// registry serves it. Own code: each Arabic letter takes its contextual presentation form
// (isolated, final, initial or medial, by whether its neighbours join; lam followed by alef becomes
// the ligature), and the line is put in visual order for a left-to-right renderer, with runs of
// Latin letters and digits kept in their own order.
using System;
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        const char Lam = '\u0644', Tatweel = '\u0640';

        // Forms of each letter from U+0621 to U+064A: 1 isolated only, 2 isolated and final, 4 all;
        // 0 is no letter. Their presentation forms follow one another from U+FE80 in this order.
        const string FormCounts = "122224242444442222444444440000004444444224";
        static readonly int[] firstForm = new int[FormCounts.Length];

        static ArabicFixer()
        {
            int next = 0xFE80;
            for (int i = 0; i < FormCounts.Length; i++)
            {
                firstForm[i] = next;
                next += FormCounts[i] - '0';
            }
        }

        public static string Fix(string str) { return Fix(str, true); }

        /// <summary>Reshapes str; showTashkeel false drops the diacritics. Text with no Arabic comes back as it is.</summary>
        public static string Fix(string str, bool showTashkeel)
        {
            if (string.IsNullOrEmpty(str) || !HasArabicLetters(str)) return str;
            var chars = new List<char>();
            foreach (char c in str)
            {
                if (showTashkeel || !IsTashkeel(c)) chars.Add(c);
            }
            var shaped = new StringBuilder();
            for (int i = 0; i < chars.Count; i++)
            {
                char c = chars[i];
                int forms = Forms(c);
                if (forms == 0) { shaped.Append(c); continue; }
                bool joinedBefore = forms > 1 && JoinsForward(Neighbour(chars, i, -1));
                int next = NeighbourIndex(chars, i, 1);
                int ligature = c == Lam && next >= 0 ? LamAlef(chars[next]) : 0;
                if (ligature != 0)
                {
                    shaped.Append((char)(ligature + (joinedBefore ? 1 : 0)));
                    chars.RemoveAt(next);
                    continue;
                }
                bool joinsAfter = forms == 4 && next >= 0 && (Forms(chars[next]) > 1 || chars[next] == Tatweel);
                int form = joinedBefore ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0);
                shaped.Append((char)(firstForm[c - 0x0621] + form));
            }
            return VisualOrder(shaped.ToString());
        }

        static bool HasArabicLetters(string s)
        {
            foreach (char c in s)
            {
                if (c >= '\u0600' && c <= '\u06FF') return true;
            }
            return false;
        }

        static bool IsTashkeel(char c) { return (c >= '\u064B' && c <= '\u065F') || c == '\u0670'; }

        static bool IsArabic(char c) { return (c >= '\u0600' && c <= '\u06FF') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF'); }

        static int Forms(char c) { return c >= '\u0621' && c <= '\u064A' ? FormCounts[c - 0x0621] - '0' : 0; }

        /// <summary>A letter with all four forms (or tatweel) joins the letter after it.</summary>
        static bool JoinsForward(char c) { return Forms(c) == 4 || c == Tatweel; }

        static int NeighbourIndex(List<char> chars, int i, int step)
        {
            for (int j = i + step; j >= 0 && j < chars.Count; j += step)
            {
                if (!IsTashkeel(chars[j])) return j;
            }
            return -1;
        }

        static char Neighbour(List<char> chars, int i, int step)
        {
            int j = NeighbourIndex(chars, i, step);
            return j < 0 ? ' ' : chars[j];
        }

        /// <summary>The isolated form of the lam-alef ligature for this alef, or 0.</summary>
        static int LamAlef(char alef)
        {
            switch (alef)
            {
                case '\u0622': return 0xFEF5;
                case '\u0623': return 0xFEF7;
                case '\u0625': return 0xFEF9;
                case '\u0627': return 0xFEFB;
                default: return 0;
            }
        }

        /// <summary>Reverses the line, then turns each run of Latin letters and digits (with what
        /// stands between them) back into reading order.</summary>
        static string VisualOrder(string s)
        {
            var r = s.ToCharArray();
            Array.Reverse(r);
            for (int i = 0; i < r.Length; i++)
            {
                if (!IsLeftToRight(r[i])) continue;
                int end = i;
                for (int j = i; j < r.Length && !IsArabic(r[j]); j++)
                {
                    if (IsLeftToRight(r[j])) end = j;
                }
                Array.Reverse(r, i, end - i + 1);
                i = end;
            }
            return new string(r);
        }

        static bool IsLeftToRight(char c) { return char.IsLetterOrDigit(c) && !IsArabic(c); }
    }
}
