// Stand-in for Forks.Utils.StringUtil.
using System;

namespace Forks.Utils {

    public static class StringUtil {

        private static readonly Random mRandom = new Random();

        /// <summary>A string of <paramref name="length"/> random letters and digits.</summary>
        public static string CreateAsciiRandomString(int length) {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var result = new char[length];
            lock (mRandom) {
                for (int i = 0; i < length; i++) {
                    result[i] = chars[mRandom.Next(chars.Length)];
                }
            }
            return new string(result);
        }

        /// <summary>Checks that the text is a C# identifier (dots allowed between parts).</summary>
        public static void ValidIdentifier(string text) {
            if (!System.Text.RegularExpressions.Regex.IsMatch(text ?? "", @"^[A-Za-z_]\w*(\.[A-Za-z_]\w*)*$")) throw new ForksLibException("'{0}' is not an identifier", text);
        }

        public static int CountChar(string text, char c) {
            int count = 0;
            foreach (var ch in text) {
                if (ch == c) count++;
            }
            return count;
        }

        /// <summary>The index of the <paramref name="n"/>th <paramref name="c"/> in the text, or -1.</summary>
        public static int NIndexOf(string text, char c, int n) {
            int index = -1;
            while (n-- > 0 && (index = text.IndexOf(c, index + 1)) >= 0) { }
            return index;
        }

        /// <summary>
        /// The text spread over <paramref name="width"/> characters, as Chinese labels are aligned: ideographic spaces
        /// evenly between its characters (after a single one); a longer text stays as it is.
        /// </summary>
        public static string JustifyAlign(this string text, int width) {
            int spaces = width - text.Length;
            if (spaces <= 0 || text.Length == 0) {
                return text;
            }
            if (text.Length == 1) {
                return text + new string('\u3000', spaces);
            }
            int gaps = text.Length - 1;
            var result = new System.Text.StringBuilder(width);
            for (int i = 0; i < text.Length; i++) {
                result.Append(text[i]);
                if (i < gaps) {
                    result.Append('\u3000', spaces * (i + 1) / gaps - spaces * i / gaps);
                }
            }
            return result.ToString();
        }
    }
}
