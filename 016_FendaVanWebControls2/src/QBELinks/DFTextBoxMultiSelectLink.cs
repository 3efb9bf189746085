/*
 * Lets one DFTextBox supply several query values. The text is split on commas, semicolons and
 * spaces, and each piece is translated into a value of the returned list.
 */
using System;
using System.Collections;

namespace FendaVan.WebControls2.QBELinks {
    /// <summary>
    /// 多选文本框链接
    /// </summary>
    /// <remarks>支持逗号、分号和空格分隔。</remarks>
    public class DFTextBoxMultiSelectLink : IQBELink {
        readonly Func<string,object> mTranslateFunc;
        readonly DFTextBox mInput;

        /// <summary>
        /// 创建链接.
        /// </summary>
        /// <param name="textBox">文本输入框</param>
        /// <param name="translateFunc">转换方法。</param>
        public DFTextBoxMultiSelectLink( DFTextBox textBox,Func<string,object> translateFunc ) {
            mInput = textBox;
            mTranslateFunc = translateFunc;
        }

        #region IQBELink 成员

        public System.Web.UI.Control Control {
            get { return mInput; }
        }

        public bool IsEmpty {
            get { return mInput.IsEmpty; }
        }

        public object Value {
            get {
                ArrayList list = new ArrayList();
                // RemoveEmptyEntries drops the gaps left by adjacent separators: "a, b;;c" splits
                // to "a", "b", "c". Duplicates are kept, and each piece is translated on its own.
                var vals = mInput.Text.Split(new char[]{ ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach( string sz in vals ) {
                    list.Add( mTranslateFunc( sz ) );
                }
                return list;
            }
        }

        #endregion
    }
}
