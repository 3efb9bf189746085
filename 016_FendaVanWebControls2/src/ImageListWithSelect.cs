/*
 * List control that shows each item as an image with a check box beneath it, using the item's
 * Value as the image URL and its Text as alternate text. A single ImageWithSelect child is reused
 * for every item. RenderItem reloads it from each item and renames its check box to the item
 * index, while RepeatInfo lays the items out in a table. OnPreRender registers one post-data key
 * per index, and FindControl routes those keys back to the list. LoadPostData then sets each
 * item's Selected from whether its box came back checked.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Forks.Utils;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// Pairs an image with a check box below it; the list renders one instance per item.
    /// </summary>
    internal sealed class ImageWithSelect : VLayoutPanel
    {
        private readonly Image _image;
        private readonly CheckBox _checkBox;

        public ImageWithSelect()
        {
            _image = this.Add(new Image());
            _checkBox = this.Add(new CheckBox());
        }

        /// <summary>
        /// Hides the panel's own Attributes, so attributes set here land on the image.
        /// </summary>
        public AttributeCollection Attributes
        {
            get
            {
                return this._image.Attributes;
            }
        }

        public string AlternateText
        {
            get
            {
                return _image.AlternateText;
            }
            set
            {
                _image.AlternateText = value;
            }
        }
        public string ImageUrl
        {
            get
            {
                return _image.ImageUrl;
            }
            set
            {
                _image.ImageUrl = value;
            }
        }
        public CheckBox CheckBox
        {
            get
            {
                return _checkBox;
            }
        }

        public Unit ImageWidth
        {
            get
            {
                return _image.Width;
            }
            set
            {
                _image.Width = value;
            }
        }

        public Unit ImageHeight
        {
            get
            {
                return _image.Height;
            }
            set
            {
                _image.Height = value;
            }
        }
    }



    /// <summary>
    /// 带图片的List列表选择控件。
    /// </summary>
    public sealed class ImageListWithSelect : ListControl, INamingContainer, IPostBackDataHandler, IRepeatInfoUser
    {
        private readonly ImageWithSelect _controlToRepeat;
        private Boolean _cachedIsEnabled;


        public ImageListWithSelect()
        {
            _controlToRepeat = new ImageWithSelect();
            _controlToRepeat.EnableViewState = false; // 这是一个Checkbox,Web控件不会主动保持这个值,交给 ListControl 处理即可
            _controlToRepeat.ID = "0";
            this.EAdd(_controlToRepeat);
        }

        /// <summary>
        /// The size goes to the shared image, whose view state is off, so it must be set again on
        /// each request.
        /// </summary>
        public Unit ImageWidth
        {
            get
            {
                return _controlToRepeat.ImageWidth;
            }
            set
            {
                _controlToRepeat.ImageWidth = value;
            }
        }

        public Unit ImageHeight
        {
            get
            {
                return _controlToRepeat.ImageHeight;
            }
            set
            {
                _controlToRepeat.ImageHeight = value;
            }
        }

        /// <summary>
        /// Plain field, not kept in ViewState, so it resets on every request unless set again.
        /// </summary>
        Unit itemWidth;

        public Unit ItemWidth
        {
            get
            {
                return itemWidth;
            }
            set
            {
                this.itemWidth = value;
            }
        }

        Unit itemHeight;

        public Unit ItemHeight
        {
            get
            {
                return itemHeight;
            }
            set
            {
                this.itemHeight = value;
            }
        }


        /// <summary>
        /// Every lookup below this control resolves to the list itself, so the check-box keys
        /// registered in OnPreRender reach this control's LoadPostData.
        /// </summary>
        protected override Control FindControl(String id, Int32 pathOffset)
        {
            return this;
        }

        public Boolean LoadPostData(String postDataKey, NameValueCollection postCollection)
        {
            if (IsEnabled && Items.Count != 0)
            {
                // The item index is the text after the UniqueID and three more characters. With
                // UniqueID list and key list$0$4, the index is 4.
                Int32 radix = Int32.Parse(postDataKey.Substring(UniqueID.Length + 3), NumberFormatInfo.InvariantInfo);
                // Items must be bound before they are indexed.
                EnsureDataBound();

                // Indexes outside the list and disabled items are ignored.
                if (radix >= 0 && radix < Items.Count)
                {
                    ListItem sel = Items[radix];

                    if (!sel.Enabled)
                    {
                        return false;
                    }
                    // Unchecked boxes are absent from the post, so the presence of the key means
                    // checked.
                    Boolean newSelValue = postCollection[postDataKey] != null;

                    if (sel.Selected != newSelValue)
                    {
                        sel.Selected = newSelValue;
                    }
                }
            }
            return false;
        }


        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Copies AutoPostBack onto the shared check box so the rendered boxes post back on
            // click.
            _controlToRepeat.CheckBox.AutoPostBack = AutoPostBack;
            if (Page != null)
            {
                // 为每个选项的Checkbox加入AutoPostback
                for (var i = 0; i < Items.Count; i++)
                {
                    _controlToRepeat.CheckBox.ID = i.ToString(NumberFormatInfo.InvariantInfo);
                    Page.RegisterRequiresPostBack(_controlToRepeat.CheckBox);
                }
            }
        }

        public void RaisePostDataChangedEvent()
        {
            // Makes this list the auto-postback control unless another control already holds the
            // post event, then raises SelectedIndexChanged.
            if (AutoPostBack && !Page.IsPostBackEventControlRegistered)
            {
                Page.AutoPostBackControl = this;
            }
            OnSelectedIndexChanged(EventArgs.Empty);
        }

        public Style GetItemStyle(ListItemType itemType, Int32 repeatIndex)
        {
            // Each item cell is bottom-aligned and sized by ItemWidth and ItemHeight.
            return new TableItemStyle(ViewState)
            {
                VerticalAlign = VerticalAlign.Bottom,
                Width = this.ItemWidth,
                Height = this.ItemHeight
            };
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // An empty list renders nothing, not even an empty table.
            if (Items.Count == 0)
            {
                return;
            }
            var info = new RepeatInfo();
            info.RepeatColumns = RepeatColumns;
            info.RepeatDirection = RepeatDirection;
            info.RepeatLayout = RepeatLayout.Table;
            AccessKey = string.Empty;
            // RepeatInfo calls back RenderItem once per item, with no outer control style.
            info.RenderRepeater(writer, this, null, this);
        }

        public RepeatDirection RepeatDirection
        {
            get
            {
                var obj2 = ViewState["RepeatDirection"];
                if (obj2 != null)
                {
                    return (RepeatDirection)obj2;
                }
                return RepeatDirection.Vertical;
            }
            set
            {
                // Only Horizontal and Vertical, the enum values 0 and 1, are accepted; an unset
                // value reads as Vertical.
                if (((int)value < 0) || ((int)value > 1))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                ViewState["RepeatDirection"] = value;
            }
        }

        public Int32 RepeatColumns
        {
            get
            {
                var obj2 = ViewState["RepeatColumns"];
                if (obj2 != null)
                {
                    return (Int32)obj2;
                }
                return 0;
            }
            set
            {
                // Negative counts throw; an unset value reads as 0.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                ViewState["RepeatColumns"] = value;
            }
        }

        public void RenderItem(ListItemType itemType, Int32 repeatIndex, RepeatInfo repeatInfo, HtmlTextWriter writer)
        {
            // IsEnabled is read once, on the first item, and reused for the rest of the rendering
            // pass.
            if (repeatIndex == 0)
            {
                _cachedIsEnabled = IsEnabled;
            }
            ListItem item = Items[repeatIndex];
            // Clears the attributes left from the previous item before copying this item's
            // attributes onto the image.
            _controlToRepeat.Attributes.Clear();
            if (item.Attributes.Count > 0)
            {
                foreach (String attribKey in item.Attributes.Keys)
                {
                    _controlToRepeat.Attributes[attribKey] = item.Attributes[attribKey];
                }
            }
            // The index-based ID makes the check box's UniqueID match the key registered in
            // OnPreRender and parsed in LoadPostData.
            _controlToRepeat.CheckBox.ID = repeatIndex.ToString(NumberFormatInfo.InvariantInfo);
            _controlToRepeat.AlternateText = item.Text;
            _controlToRepeat.ImageUrl = item.Value;
            // A box is enabled only when both the list and its item are enabled.
            _controlToRepeat.CheckBox.Enabled = _cachedIsEnabled && item.Enabled;
            _controlToRepeat.CheckBox.Checked = item.Selected;
            _controlToRepeat.RenderControl(writer);
        }

        public bool HasHeader => false;

        public bool HasFooter => false;

        public bool HasSeparators => false;

        /// <summary>
        /// Counts the items that RepeatInfo will ask RenderItem to draw.
        /// </summary>
        public int RepeatedItemCount => Items == null ? 0 : Items.Count;
    }

}
