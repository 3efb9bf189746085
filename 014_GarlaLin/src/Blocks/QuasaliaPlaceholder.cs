using System.Windows.Documents;

namespace GarlaLin.Blocks
{
    /// <summary>
    /// 传递占位符
    /// </summary>
    public class QuasaliaPlaceholder : Block
    {
    }
}
