/*
 * Reads font and size attributes from the current element of an XmlReader. Instance members use
 * the reader given to the constructor, and the static overloads take one directly. Missing
 * attributes fall back to None, -1 or Unit.Empty.
 */
using System;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Xml;
using Forks.Drawing;

namespace FendaVan.WebControls2.BillReports {
	internal class ParserBase {
		/// <summary>
		/// Keys are compared ordinally, so style names are case-sensitive.
		/// </summary>
		private static IDictionary<string, FontStyles> CreateFontStyleHash() {
			IDictionary<string, FontStyles> dict = new Dictionary<string, FontStyles>(5, StringComparer.Ordinal);

			dict.Add("None", FontStyles.None);
			dict.Add("Bold", FontStyles.Bold);
			dict.Add("Italic", FontStyles.Italic);
			dict.Add("Strikeout", FontStyles.StrikeOut);
			dict.Add("Underline", FontStyles.Underline);

			return dict;
		}

		private static readonly IDictionary<string, FontStyles> FontStyleHash=CreateFontStyleHash();
		
		protected readonly XmlReader mReader;

		public ParserBase(XmlReader reader) {
			mReader = reader;
		}

		/// <summary>
		/// Splits on spaces and tabs and ORs the flags, so "Bold Italic" gives Bold|Italic. A null
		/// value gives None, and an unknown name throws KeyNotFoundException from the dictionary
		/// indexer.
		/// </summary>
		private static FontStyles ParseFontStyles(string s) {
			if(s == null)
				return FontStyles.None;

			FontStyles styles = FontStyles.None;
			foreach(string str in s.Split(new char[]{' ', '\t'}, StringSplitOptions.RemoveEmptyEntries)) {
				styles |= FontStyleHash[str];
			}

			return styles;
		}
		
		private FontStyles ParseFontStyles() {
			return ParseFontStyles(mReader["fontStyles"]);
		}
		
		public Font Font {
			get {
				// Builds a new Font on every read; a missing fontSize becomes -1.
				return new Font(mReader["fontName"], ParseFontStyles(), GetIntAttr("fontSize", -1));
			}
		}

		public static Font ParseFont(XmlReader reader) {
			return new Font(reader["fontName"], ParseFontStyles(reader["fontStyles"]), GetIntAttr(reader, "fontSize", -1));
		}
		
		protected int GetIntAttr(string attrName, int @default) {
			return GetIntAttr(mReader, attrName, @default);
		}

		/// <summary>
		/// A missing attribute returns the default, and a present one is parsed by
		/// XmlConvert.ToInt32, which throws on malformed text.
		/// </summary>
		private static int GetIntAttr(XmlReader reader, string attrName, int @default) {
			string s = reader[attrName];
			if(s == null) return @default;

			return XmlConvert.ToInt32(s);
		}

		public Unit ParseUnit(string attrName) {
			return ParseUnit(mReader, attrName);
		}

		/// <summary>
		/// A missing attribute gives Unit.Empty; otherwise Unit.Parse reads values such as "10px".
		/// </summary>
		public static Unit ParseUnit(XmlReader reader, string attrName) {
			string s = reader[attrName];
			if(s == null) return Unit.Empty;

			return Unit.Parse(s);
		}
	}
}
