/*
 * Code check that walks every type registered in ExtDmoCenter.mDic and appends an error line for
 * each type that derives from neither Bill nor BaseInfo. Name supplies the label for the check,
 * and the warning builder is left untouched.
 */
using System;
using System.Text;
using System.Reflection;
using System.Resources;

namespace QUASALIA.B3Frameworks.CodeCheckers
{
    public class OnlyBaseInfoAndBillCanExtend : FendaVan.WebPluginFramework.ICodeChecker
    {
        public void Check(System.Text.StringBuilder error, System.Text.StringBuilder warning)
        {
            foreach (Type type in ExtDmoCenter.mDic.Keys)
            {
                if (typeof(QUASALIA.B3Frameworks.BO.Bill).IsAssignableFrom(type) || typeof(QUASALIA.B3Frameworks.BO.BaseInfo).IsAssignableFrom(type))
                {  
                }
                else
                {
                    error.AppendFormat("对象{0}既不是基本信息也不是单据不能进行扩展\r\n", type.FullName);
                }
            }
        }

        public string Name
        {
            get { return "基本信息或单据才可以扩展"; }
        }
    }
}
