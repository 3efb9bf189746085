/*
 * Renders a light label: a span with an optional title, a red asterisk or a non-breaking space,
 * the text, and a trailing colon. It keeps no view state and allows no child controls.
 */
using System.Web.UI;
using Forks.Utils;

namespace FendaVan.WebControls2 {
	/// <summary>
	/// 标签控件
	/// </summary>
	public class SimpleLabel:Control,ILabelControl {
		public SimpleLabel() : this( "" ) { }
		public SimpleLabel(string text):this(text,-1) { }
		public SimpleLabel(string text,int width) {
			// View state is off, so Text must be set again on every request.
			EnableViewState = false;
			mText = text;
			// -1 means the text is written as is, without width alignment.
			ExpectedWidth = width;
		}

		#region Methods

		protected override ControlCollection CreateControlCollection() {
			// An EmptyControlCollection throws when a child control is added.
			return new EmptyControlCollection( this );
		}

		#endregion

		#region Properties

		/// <summary>
		/// 标签文本
		/// </summary>
		public string Text {
			get { return mText; }
			set { mText = value; }
		}
		string mText;

		/// <summary>
		/// 预期的显示宽度
		/// </summary>
		public int ExpectedWidth
		{
			get { return mExpectedWidth; }
			set { mExpectedWidth = value; }
		}int mExpectedWidth = -1;

		public bool NotEmptyPrompt {
			get { return notEmptyPrompt; }
			set { notEmptyPrompt = value; }
		}
		bool notEmptyPrompt;
		
		public string ToolTip {
			get { return toolTip; }
			set { toolTip = value; }
		}
		string toolTip;

		#endregion

		protected override void Render( HtmlTextWriter writer ) {
			// A null Text is rejected before any markup is written.
			PCheck.IsNotNull( Text );
			
			writer.Write("<span" );
			if(!string.IsNullOrEmpty(ToolTip))
				writer.WriteAttribute( "title", ToolTip );
			writer.Write(">");
			
			// When NotEmptyPrompt is false, a non-breaking space is written instead, keeping the
			// text after a leading mark in both cases.
			if(NotEmptyPrompt) {
				writer.Write("<span style=\"color:red\">*</span>");
			} else {
				writer.Write("&nbsp;");
			}

			if( ExpectedWidth == -1 ) {
				writer.Write( Text );
			} else {
				writer.Write( Text.JustifyAlign( ExpectedWidth ) );
			}
			// The colon is always added: Text "Name" with no prompt renders
			// <span>&nbsp;Name:</span>.
			writer.Write( ":" );
			writer.Write("</span>");
		}
	}
}
