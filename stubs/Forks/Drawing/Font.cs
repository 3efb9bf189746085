// Stand-in for Forks.Drawing.Font: a font of report text whose unset parts come from another font.
using System;

namespace Forks.Drawing {

    [Flags]
    public enum FontStyles {
        None = 0, Bold = 1, Italic = 2, Underline = 4, StrikeOut = 8
    }

    /// <summary>A font; a null name and a size of -1 mean "not set".</summary>
    [Serializable]
    public sealed class Font : IEquatable<Font> {

        public static readonly Font Empty = new Font(null, FontStyles.None, -1);

        public Font(FontStyles styles)
            : this(null, styles, -1) {
        }

        public Font(string name, FontStyles styles, int size) {
            Name = name;
            Styles = styles;
            Size = size;
        }

        public string Name { get; }

        public FontStyles Styles { get; }

        /// <summary>Points, or -1.</summary>
        public int Size { get; }

        /// <summary><paramref name="font"/> with its unset name and size taken from <paramref name="parent"/>, and the styles of both.</summary>
        public static Font Merge(Font parent, Font font) {
            return new Font(font.Name ?? parent.Name, parent.Styles | font.Styles, font.Size != -1 ? font.Size : parent.Size);
        }

        public bool Equals(Font other) {
            return !ReferenceEquals(other, null) && Name == other.Name && Styles == other.Styles && Size == other.Size;
        }

        public override bool Equals(object obj) {
            return Equals(obj as Font);
        }

        public override int GetHashCode() {
            return (Name ?? "").GetHashCode() ^ (int)Styles ^ Size;
        }

        public static bool operator ==(Font a, Font b) {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(Font a, Font b) {
            return !(a == b);
        }
    }
}
