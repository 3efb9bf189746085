// Stand-in for Forks.Utils.UrlPath, joining of URL paths.
namespace Forks.Utils {

    public static class UrlPath {

        /// <summary>Joins two parts of a URL with exactly one '/' between them.</summary>
        public static string Combine(string left, string right) {
            return left.TrimEnd('/') + "/" + right.TrimStart('/');
        }
    }
}
