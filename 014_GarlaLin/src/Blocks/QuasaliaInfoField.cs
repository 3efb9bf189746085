/*
 * One labelled model field inside a QuasaliaInfo: its property name, column width, optional
 * caption and value format.
 */
using System.Windows;
using System.Windows.Documents;

namespace GarlaLin.Blocks
{
    public class QuasaliaInfoField : Block
    {
        public string QuasaliaFieldName { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public GridLength QuasaliaWidth { get; set; }

        public string QuasaliaPrintName { get; set; }

        public string Format { get; set; }
    }
}
