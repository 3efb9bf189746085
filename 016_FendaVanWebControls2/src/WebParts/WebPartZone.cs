/*
 * Arranges captioned controls into a fixed number of columns and hands their layout to client
 * script that builds the zone. Add wraps each control in a WebPart and appends it to the chosen
 * column and to the child controls. OnPreRender loads the stored layout for this page and tag, or
 * builds a default from the columns. It then registers a startup script with that layout, the
 * toggle-button image URLs and the save URL. Render wraps the parts in a div carrying the zone's
 * ClientID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.Utils;
using System.Diagnostics.CodeAnalysis;

namespace FendaVan.WebControls2.WebParts
{
    public class WebPartZone : Control, INamingContainer //需要js支持
    {
        readonly int mCols;
        /// <summary>
        /// One list of parts per column, in the order they were added.
        /// </summary>
        readonly List<WebPart>[] mParts;
        /// <summary>
        /// Part of the stored layout key, so zones with different tags on one page keep separate
        /// layouts.
        /// </summary>
        readonly string mTag;

        /// <summary>
        /// One part's entry in the default layout: its caption and a visible flag that starts true.
        /// </summary>
        sealed class ConfigRec
        {
            public ConfigRec(string caption)
            {
                this.mcaption = caption;
                this.mvisible = true;
            }

            string mcaption;
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            public string caption
            {
                get
                {
                    return mcaption;
                }
                set
                {
                    mcaption = value;
                }
            }

            bool mvisible;
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            public bool visible
            {
                get
                {
                    return mvisible;
                }
                set
                {
                    mvisible = value;
                }
            }
        }

        public WebPartZone(int cols)
            : this(cols, "")
        {
        }


        private IDictionary<string, Control> mControls = new Dictionary<string, Control>();

        public WebPartZone(int cols, string tag)
        {
            // A null tag is rejected; an empty tag is allowed and is what the one-argument
            // constructor passes.
            Forks.Utils.PCheck.IsNotNull(tag);
            mCols = cols;
            // Add indexes this array directly, so col must be from 0 to cols - 1.
            mParts = new List<WebPart>[cols];
            for (int i = 0; i < mParts.Length; i++)
                mParts[i] = new List<WebPart>();
            mTag = tag;
        }

        public T Add<T>(string caption, int col, T con) where T : Control
        {
            // Dictionary.Add throws on a duplicate caption, so captions must be unique within a
            // zone.
            mControls.Add(caption, con);
            
            WebPart part = new WebPart(caption, con);
            mParts[col].Add(part);
            Controls.Add(part);
            return con;
        }

        internal string CreateDefaultConfig()
        {
            // One array per column. For example, two columns with parts A and B in the first give
            // [[{A, visible}, {B, visible}], []] before serialization.
            var c = new ConfigRec[mCols][];
            for (var i = 0; i < c.Length; i++)
            {

                c[i] = new ConfigRec[mParts[i].Count];
                for (var j = 0; j < c[i].Length; j++)
                    c[i][j] = new ConfigRec(mParts[i][j].Caption);
            }
            return Json.Serializer.Serialize(c);
        }



        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // A hidden zone registers no script.
            if (!Visible)
                return;

            // The layout key is the app-relative page path plus '#' and the tag, e.g.
            // "~/Home.aspx#left".
            var file = Page.Request.AppRelativeCurrentExecutionFilePath + '#' + mTag;
            // A null LoadConfig result falls back to the default layout, and the JSON is converted
            // to a JS string literal before insertion.
            var script1 = "WebPart.ToggleButton.Img_Min='"
                         + Util.GetImageUrl(Util.ImgPrefix + "min_blue.gif")
                         + "';WebPart.ToggleButton.Img_Max='"
                         + Util.GetImageUrl(Util.ImgPrefix + "max_blue.gif")
                         + "';WebPart.ToggleButton.Img_Min_Highlight='"
                         + Util.GetImageUrl(Util.ImgPrefix + "min_blue_highlight.gif")
                         + "';WebPart.ToggleButton.Img_Max_Highlight='"
                         + Util.GetImageUrl(Util.ImgPrefix + "max_blue_highlight.gif")
                         + "';new WebPartZone(document.getElementById('"
                         + ClientID + "')," + mCols + ", '" + AspUtil.ConvertToJSString(
                                WebPartService.LoadConfig(file) ?? CreateDefaultConfig())
                         + "', '" + WebPartConfigHandler.GetUrlForPage(file)
                         + "');";
            // Keyed by UniqueID, so each zone on a page registers its own startup script.
            Page.ClientScript.RegisterStartupScript(Type<WebPartZone>.V, UniqueID, script1, true);
        }
        
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id='");
            writer.Write(ClientID);
            writer.Write("'>");
            base.Render(writer);
            writer.Write("</div>");
        }
    }
}
