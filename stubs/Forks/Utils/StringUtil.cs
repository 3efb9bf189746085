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

        public static string JustifyAlign(this string text, int width) {
            throw new NotImplementedException("StringUtil.JustifyAlign comes with the issue that runs the bill reports");
        }
    }
}
