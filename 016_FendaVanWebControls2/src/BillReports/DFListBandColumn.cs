/*
 * Defines the column kinds a DFListBand renders. Each kind turns a list item into cell text, gives
 * header text and an HTML alignment, and may produce text for the sum row. Field columns format
 * one data-form field's value and cache their sum, and blank columns render nothing. Line-number
 * columns count the rows they render and can restart on each page through OnNewPage, which the
 * band calls before every table section.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2.BillReports {
    /// <summary>
    /// The defaults describe a column that is centred, never summed and keeps no per-page state.
    /// </summary>
    internal abstract class DFListBandColumnBase {

        private readonly string mHeader;

        public abstract string ToDisplayString(object dfObject);

        protected DFListBandColumnBase(string header) {
            mHeader = header;
        }

        public virtual bool SumEnabled {
            get { return false; }
        }

        public string Header {
            get { return mHeader; }
        }

        /// <summary>
        /// 标题和详细项此属性一样
        /// </summary>
        public virtual string Align {
            get { return "center"; }
        }

        public virtual string ComputeSumText(IList list,ListBand listBand) {
            return string.Empty;
        }

        public virtual void OnNewPage() { }
    }

    internal sealed class DFListBandBlankColumn : DFListBandColumnBase {
        public DFListBandBlankColumn(string header)
            : base(header) {
        }

        public override string ToDisplayString(object dfObject) {
            return string.Empty;
        }
    }

    /// <summary>
    /// Column bound to one IDFField from the item metadata.
    /// </summary>
    internal sealed class DFListBandColumn : DFListBandColumnBase {
        private readonly IDFField mDFField;
        private string mFormat = string.Empty;
        private readonly bool mSumEnabled;
        private readonly string mAlign;
        /// <summary>
        /// Cached sum text; null means it is not yet computed.
        /// </summary>
        private string mSumText;

        public DFListBandColumn(IDFField field, string header, bool sum, TextAlignMode align)
            : base(header ?? field.Prompt) {
            this.mDFField = field;
            this.mSumEnabled = sum;

            // Auto gets the alignment from the field through Util.GetAlignByType; any other mode
            // is converted to its HTML value.
            mAlign = align == TextAlignMode.Auto ? Util.GetAlignByType(field) : FendaVan.WebControls2.BillReports.Band.AlignToHtml(align);
        }

        public IDFField DFField {
            get { return mDFField; }
        }

        /// <summary>
        /// 本列是否要求合计。
        /// </summary>
        public override bool SumEnabled {
            get { return mSumEnabled; }
        }

        public override string Align {
            get { return mAlign; }
        }

        private WrapMode _WrapMode;

        public WrapMode WrapMode {
            get { return _WrapMode; }
            set { _WrapMode = value; }
        }

        public string Format {
            get {
                return mFormat;
            }
            set {
                mFormat = value;
            }
        }

        /// <summary>
        /// Without a format the field's own display text is used. With one, the raw value goes
        /// through String.Format, so Format must contain a placeholder such as "{0:yyyy-MM-dd}".
        /// </summary>
        public override string ToDisplayString(object dfObject) {
            if (this.DFField == null) return string.Empty;
            if (this.Format.Length==0) return this.DFField.ToDisplayString(dfObject);
            return String.Format(Format, this.DFField.GetValue(dfObject));
        }

        /// <summary>
        /// For whole-list sums the text is computed on the first call and reused for every later
        /// page. With OnlySumCurrentPage the cache is cleared on each call, so every page gets its
        /// own total.
        /// </summary>
        public override string ComputeSumText(IList list,ListBand listBand) {
            if (listBand.OnlySumCurrentPage) {
                mSumText = null;
            }
            if (mSumText == null) {
                object val;
                // A value stored in the band's CustomSumValues under this field's Name replaces
                // the computed sum.
                if (!listBand.TryGetCustomSum(this.DFField.Name, out val)) {
                    val = Util.ComputeSum(list, mDFField);
                }
                mSumText = DFField.ValueToDisplayString(val);
                // A non-empty Format also replaces the field's display text for the sum.
                if (this.Format.Length != 0) mSumText = String.Format(this.Format, val);
            }
            return mSumText;
        }
    }


    internal sealed class DFListBandLineNoColumn : DFListBandColumnBase {
        private readonly LineNo mMode;
        /// <summary>
        /// Running count of rendered rows; the first row shows 1.
        /// </summary>
        private int mCounter;
        private readonly string _align;
        public DFListBandLineNoColumn(string header, LineNo mode, TextAlignMode align)
            : base(header) {
            this.mMode = mode;
            _align = FendaVan.WebControls2.BillReports.Band.AlignToHtml(align);
        }

        public override string Align {
            get {
                return _align;
            }
        }

        public LineNo Mode {
            get { return mMode; }
        }

        /// <summary>
        /// Increments on every call, so the number shown depends on how many calls came before, not
        /// on the item passed.
        /// </summary>
        public override string ToDisplayString(object dfObject) {
            return (++mCounter).ToString();
        }

        /// <summary>
        /// With any other mode the count carries on across pages and band columns.
        /// </summary>
        public override void OnNewPage() {
            if (Mode == LineNo.ResetEveryPage)
                mCounter = 0;
        }

    }


}
