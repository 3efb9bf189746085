/*
 * Template block for one detail-table column: the element property it shows, its width, optional
 * header text and a value format.
 */
using System.Windows;
using System.Windows.Documents;

namespace GarlaLin.Blocks
{
    public class QuasaliaColumn : Block
    {
        public string QuasaliaFieldName { get; set; }

        public GridLength QuasaliaWidth { get; set; }

        /// <summary>
        /// 表头所要显示的内容（如果不设置，则获取Model的相关属性进行显示）
        /// </summary>
        public string QuasaliaHeaderText { get; set; }

        public string Format { get; set; }

        public bool QuasaliaIsSum { get; set; }
    }
}
