/*
 * Shared base for band parsers. It holds the XML reader and the report's parameter lookup, and
 * gives subclasses helpers that read attributes as typed values. Parse reads the band element's
 * own position and then calls the subclass's doParse. Parameters are resolved by name, and a value
 * stored as Func<object> is invoked on each lookup. Nested bands go back through
 * BillReportParser.ParseBand with the same parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Forks.Utils.Collections;
using Forks.Utils;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.BillReports
{
    internal abstract class BandParserBase:ParserBase
    {
        protected readonly ResolveBackLookup<string, object> mParameters;

        protected BandParserBase(XmlReader reader,ResolveBackLookup<string,object> parameters):base(reader)
        {
            this.mParameters = parameters;
        }

        /// <summary>
        /// Reads left and top first, while the reader is still on the band element. doParse usually
        /// moves the reader into child nodes, after which these attributes could not be read.
        /// </summary>
        public Band Parse()
        {
            Unit left = ParseUnit("left");
            Unit top = ParseUnit("top");
            Band band = doParse();
            band.Left = left;
            band.Top = top;
            return band;
        }
        protected abstract Band doParse();

        /// <summary>
        /// Strict parse of the wrap attribute: a missing attribute means No, and any value other
        /// than Wrap or No throws.
        /// </summary>
        protected WrapMode WrapMode
        {
            get
            {
                string val = mReader["wrap"];
                if (val == null)
                    return WrapMode.No;
                else if (val == "Wrap")
                    return WrapMode.Wrap;
                else if (val == "No")
                    return WrapMode.No;
                else
                    throw new ApplicationException("WrapMode只能是Wrap或者No");
            }
        }

        /// <summary>
        /// Same as WrapMode, but keeps a missing attribute distinct by returning WrapMode.Null
        /// instead of No.
        /// </summary>
        protected WrapMode NullableWrapMode
        {
            get
            {
                if (mReader["wrap"] == null)
                    return WrapMode.Null;
                else
                    return WrapMode;
            }
        }

        protected int GetIntAttr(string attrName)
        {
            return XmlConvert.ToInt32(mReader[attrName]);
        }

        protected bool ParseBool(string attrName, bool @default)
        {
            string val = mReader[attrName];
            if (val == null) return @default;

            return XmlConvert.ToBoolean(val);
        }

        /// <summary>
        /// A Func&lt;object&gt; value is called each time it is looked up, so callers get the
        /// current value rather than a stored one. A missing name becomes an ApplicationException
        /// that names the parameter.
        /// </summary>
        public static object GetParam(ResolveBackLookup<string, object> parameters, string paramName)
        {
            try
            {
                object p = parameters[paramName];
                Func<object> func = p as Func<object>;
                if(func != null)
                    return func();

                return p;
            }
            catch (KeyNotFoundException)
            {
                throw new ApplicationException("没有提供BillReport文件中定义的参数: " + paramName);
            }
        }

        protected string ReplaceParameter(string s)
        {
            // Each template key is looked up with a "$" prefix, so a key Name resolves the
            // parameter "$Name".
            return AspUtil.ReplaceTemplateParameters(s, key => GetParam("$" + key));
        }

        protected object GetParam(string paramName)
        {
            // 返回string.Empty 是因为有些地方调用Match时如果返回null会报错
            return GetParam(mParameters, paramName) ?? string.Empty;
        }

        protected T GetParamByAttr<T>(string paramName, T @default)
        {
            object val = default(object);

            if (paramName == null) return @default;
            
            if(mParameters.TryGetValue(paramName, out val))
                return (T)val;
            else
                return @default;
        }

        /// <summary>
        /// The attribute holds a parameter name, not a value. A missing attribute gives null, while
        /// a named but absent parameter throws through GetParam.
        /// </summary>
        protected object GetParamByAttr(string attrName)
        {
            string paramName = mReader[attrName];

            return paramName == null ? null : GetParam(paramName);
        }

        protected object ParseDFObject()
        {
            return GetParamByAttr("object");
        }

        /// <summary>
        /// Returns an empty string for both &lt;x/&gt; and &lt;x&gt;&lt;/x&gt;; otherwise it moves
        /// onto the content and reads it as text.
        /// </summary>
        public static string ReadElementContentAsString(XmlReader reader)
        {
            PCheck.Assert(reader.NodeType == XmlNodeType.Element);

            if (reader.IsEmptyElement) return string.Empty;

            reader.Read();
            if (reader.NodeType == XmlNodeType.EndElement)
                return string.Empty;

            return reader.ReadContentAsString();
        }
        protected string ReadElementContentAsString()
        {
            return ReadElementContentAsString(this.mReader);
        }

        /// <summary>
        /// Maps each TextAlignMode member name to its value, so the align attribute must match a
        /// member name exactly or the dictionary lookup throws.
        /// </summary>
        readonly static IDictionary<string, TextAlignMode> AlignHash = Converter.FillEnumNameHash<TextAlignMode>();
        protected TextAlignMode ParseAlign(TextAlignMode @default)
        {
            string align = mReader["align"];

            return align == null ? @default : AlignHash[align];
        }

        protected Band ParseSubBand(out bool isPaging)
        {
            return BillReportParser.ParseBand(mReader, mParameters, out isPaging);
        }
    }
}
