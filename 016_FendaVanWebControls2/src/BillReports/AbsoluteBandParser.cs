/*
 * Builds an absolutely positioned band from a band element whose child elements are either Field
 * or Text items. The base class reads the band's own left and top before doParse runs. doParse
 * then reads the object parameter, steps into the children and turns each one into an item. While
 * an item is parsed the reader sits on that child element, so the property getters read that
 * child's attributes. Field items format one field of the bound object through its data-form
 * metadata, which is fetched once and cached. Text items need no object.
 */
using System.Linq;
using System.Xml;
using Forks.Utils;
using Forks.Utils.Collections;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2.BillReports
{
    internal sealed class AbsoluteBandParser : BandParserBase
    {
        public AbsoluteBandParser(XmlReader reader, ResolveBackLookup<string, object> parameters)
            : base(reader, parameters)
        {

        }

        /// <summary>
        /// Cached metadata for the runtime type of mDFObject, filled on first use by the DFInfo
        /// getter; each parser instance serves one band, so the cache never outlives it.
        /// </summary>
        IDFInfo mDFInfo;
        object mDFObject;
        /// <summary>
        /// Reads the object attribute while the reader is still on the band element, because the
        /// Read below leaves it. Each loop pass parses the current child and then Skip moves past
        /// it, so the loop ends at the band's end tag or at the first non-element node.
        /// </summary>
        protected override Band doParse()
        {
            AbsoluteBand band = new AbsoluteBand();

            band.Font = Font;

            mDFObject = ParseDFObject();
            mReader.Read();
            while (mReader.NodeType == XmlNodeType.Element)
            {
                band.Items.Add(ParseItem());
                mReader.Skip();
            }

            return band;
        }

        AbsoluteBandItem ParseItem()
        {
            switch (mReader.LocalName)
            {
                case "Field":
                    return ParseField();
                case "Text":
                    return ParseText();
            }
            // Only Field and Text are accepted; any other child tag is reported here.
            PCheck.Fail("无法识别的tag: " + mReader.LocalName);

            // Ends this path with a throw so every path of the method either returns or throws.
            throw new ForksLibException("Internal error: 884cc3ba-dab8-4f07-bef0-9ab5d1647a9b");
        }
        AbsoluteBandItem ParseField()
        {
            // The field attribute names a field in the bound object's metadata, and that field's
            // display string for the object becomes the item text. Touching DFInfo requires the
            // object, so a Field under a band without an object attribute throws.
            string val = DFInfo.Fields[mReader["field"]].ToDisplayString(DFObject);

            return new AbsoluteBandItem(val, Font, Left, Top, Width, Height);
        }
        AbsoluteBandItem ParseText()
        {
            return new AbsoluteBandItem(Text, Font, Left, Top, Width, Height);
        }
        IDFInfo DFInfo
        {
            get
            {
                // Looks the metadata up by runtime type only once per parser, even when the band
                // has several Field items.
                if (mDFInfo != null) return mDFInfo;

                mDFInfo = Forks.EnterpriseServices.DataForm.DFInfo.Get(DFObject.GetType());

                return mDFInfo;
            }
        }
        object DFObject
        {
            get
            {
                if (mDFObject == null)
                    throw new ForksLibException("AbsoluteBand缺少object attribute");

                return mDFObject;
            }
        }

        /// <summary>
        /// If the item's paramName attribute names an existing parameter, that value is cast to
        /// string and used. Otherwise the literal text attribute is used, which is null when it is
        /// absent.
        /// </summary>
        string Text
        {
            get
            {
                return GetParamByAttr<string>(mReader["paramName"], mReader["text"]);
            }
        }

        Unit Left
        {
            get
            {
                return ParseUnit("left");
            }
        }

        Unit Top
        {
            get
            {
                return ParseUnit("top");
            }
        }
        /// <summary>
        /// Unlike Left and Top, width and height are optional, so a missing attribute gives
        /// Unit.Empty rather than a parsed value.
        /// </summary>
        Unit ParseOptUnit(string attrName)
        {
            string val = mReader[attrName];
            if (val == null)
                return Unit.Empty;

            return Unit.Parse(val);
        }
        Unit Width
        {
            get
            {
                return ParseOptUnit("width");
            }
        }
        Unit Height
        {
            get
            {
                return ParseOptUnit("height");
            }
        }
    }
}
