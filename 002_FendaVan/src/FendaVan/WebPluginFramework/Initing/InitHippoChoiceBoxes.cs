/*
 * Exposes old-style choice box kinds as Hippo choice boxes. Execute reads the kinds from
 * "datakinds" and registers a path under "/SystemName/ChoiceBox/" for each kind whose path does
 * not yet exist. WebControlsToHippo is the callback for those paths: it strips the prefix back to
 * the kind and converts that kind's words into a two-column table.
 */
using Quasalia.Hippo;
using Forks.EnterpriseServices.DataForm;
using System.Linq;
using FendaVan.WebControls2;

namespace FendaVan.WebPluginFramework.Initing
{
    /// <summary>
    /// 将老类型的下拉框转换成Hippo的下拉框。
    /// 注意必须在初始化权限后执行，否则注册Hippo下拉框出错。
    /// 因为注册下拉框时先看该下拉框是否存在，如果不存在才注册。
    /// （但WebControls.ChoiceBox新类型下拉框有可能错误的创建已經存在的下来框）
    /// </summary>
    internal sealed class InitHippoChoiceBoxes : IInitStep
    {
        /// <summary>
        /// Set in Execute and read by WebControlsToHippo, so the callback depends on Execute having
        /// run first.
        /// </summary>
        static string mOldChoiceBoxPrefix;

        public void Execute(InitContext context)
        {
            var words = ChoiceBoxSettings.GetWords(new ChoiceBoxArgument("datakinds", "", "", 0, int.MaxValue), false);
            var model = new ChoiceBoxModel("valuePair", "str", "[DisValue]", 0, 1);
            mOldChoiceBoxPrefix = "/" + PluginManager.Current.SystemName + "/ChoiceBox/";
            foreach (var word in words)
            {
                var name = mOldChoiceBoxPrefix + word.PhyName;
                // Skipping paths that already exist keeps this step from registering a box a
                // second time.
                if (Forks.EnterpriseServices.Ert.Entry.CurrentRoot.PathExist(name))
                    continue;
                global::Quasalia.Hippo.ChoiceBox.Register(name, model, WebControlsToHippo);
            }
        }

        public string Name
        {
            get { return "Register WebControls ChoiceBox as Hippo ChoiceBox"; }
        }

        static ChoiceBoxResult WebControlsToHippo(string kind, ChoiceBoxArgs args)
        {
            // For example, with SystemName "Sys" the kind "/Sys/ChoiceBox/Unit" becomes "Unit".
            kind = kind.Substring(mOldChoiceBoxPrefix.Length);
            var words = ChoiceBoxSettings.GetWords(new ChoiceBoxArgument(kind, args.Input, args.CodeArgs["code"]), false);
            var lst = words.ToList();
            var table = new DFDataTable(lst.Count);
            // Column order matters: rows fill index 0 with PhyName as Value and index 1 with
            // DisplayName as DisValue, the column named in the model's "[DisValue]" template.
            table.Columns.Add(new DFCustomDataColumn("Value", typeof(string)));
            table.Columns.Add(new DFCustomDataColumn("DisValue", typeof(string)));
            foreach (var word in lst)
            {
                var row = table.Rows.NewRow();
                row[0] = word.PhyName;
                row[1] = word.DisplayName;
            }

            return new ChoiceBoxResult { Data = table };
        }
    }
}
