/*
 * Stores a named set of features for one bill type and uses it to unlock fields on a data form.
 * FeaturesNames is parsed once into a cached set. MarkEditable looks up the bill type's
 * partial-edit features and keeps those named in the set that bind to a property. It then clears
 * read-only on each of those fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUASALIA.B3Frameworks.Attributes;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils.Collections;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 部分编辑方案。常用于根据不同的业务场景对单据采用不同编辑策略
    /// </summary>
    [Serializable]
    [LogicName("部分编辑方案")]
    public class DmoPartialEditSolution : DomainBaseInfo
    {
        /// <summary>
        /// Required; resolved through DmoTypeIDAttribute to the type whose features are listed, so
        /// it must be set before MarkEditable runs with any feature selected.
        /// </summary>
        [LogicName("单据类型")]
        [DFDataKind("部门工作流单据类型")]
        [B3DmoTypeIDFormater]
        [DbColumn(AllowNull = false)]
        public Int16? DmoTypeID { get; set; }

        /// <summary>
        /// Feature names separated by commas or spaces.
        /// </summary>
        [LogicName("已选特性")]
        [DbColumn(DbType = System.Data.SqlDbType.NText, AllowNull = false)]
        public string FeaturesNames { get; set; }

        private HashSet<string> mFeatureSet;

        /// <summary>
        /// Built on first use and cached, so later changes to FeaturesNames on the same instance
        /// are not seen.
        /// </summary>
        private HashSet<string> FeatureSet
        {
            get
            {
                if (mFeatureSet == null)
                {
                    // Empty entries are dropped, so "a, b" yields the set {a, b}.
                    mFeatureSet = FeaturesNames.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).EToHashSet();
                }
                return mFeatureSet;
            }
        }

        /// <summary>
        /// 标记DFContainer中可以编辑的字段
        /// </summary>
        public void MarkEditable(DFContainer dFContainer)
        {
            var properties = GetEditableDmoPropertyNames();
            foreach (var column in properties)
            {
                // Only lifts read-only; fields not listed keep whatever state the container
                // already had.
                dFContainer.MakeReadonly(column, false);
            }
        }

        private IEnumerable<string> GetEditableDmoPropertyNames()
        {
            // With no features selected there is nothing to unlock, and the bill type is not
            // resolved.
            if (FeatureSet.Count == 0)
            {
                return EnumerableUtil.Null<string>();
            }
            // Names that match no feature, and features not bound to a property, are skipped.
            return PartialEditFeatureAttribute.GetAllFeatures(DmoTypeIDAttribute.ResolveID(DmoTypeID.Value)).Where(item => FeatureSet.Contains(item.Name)).Where(item => item.IsBindToDmoProperty).Select(item => item.DmoPropertyName);
        }
    }
}
