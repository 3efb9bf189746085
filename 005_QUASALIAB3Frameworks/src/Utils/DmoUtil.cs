/*
 * Helpers for domain objects: copying same-named fields between objects with validation,
 * refreshing dependency properties, opening a read-uncommitted session, and finding an object's
 * business time. The business-time lookup takes two steps. GetBillTimeField picks the property
 * name from a BillTimeFieldAttribute, or else from the first of Time, Date and CreateTime that
 * exists. TryGetBillTime then reads that property by reflection.
 */
using System;
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2;
using System.Data;
using Forks.EnterpriseServices.DataForm;
using System.Reflection;
using QUASALIA.B3Frameworks.Attributes;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using System.Web;
using Forks.Utils;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 与Dmo相关的实用功能集合
    /// </summary>
    public static class DmoUtil
    {
        /// <summary>
        /// 拷贝属性，并验证
        /// </summary>
        /// <param name="sourceObj">来源对象</param>
        /// <param name="destObj">目的对象</param>
        /// <param name="excludeFields">需要排除的字段列表</param>
        public static void CopyDmoFields(object sourceObj, object destObj, params string[] excludeFields)
        {
            DFInfo sourceofDFInfo = DFInfo.Get(sourceObj.GetType());
            DFInfo destDFInfo = DFInfo.Get(destObj.GetType());

            // A field is copied only if it is not excluded, exists on the destination under the
            // same name and has the same FieldType. Any other field is skipped without error.
            foreach (IDFField sourceField in sourceofDFInfo.Fields)
            {
                if (excludeFields.Contains(sourceField.Name))
                    continue;

                IDFField destField;
                if (!destDFInfo.Fields.TryGetValue(sourceField.Name, out destField))
                    continue;

                if (destField.FieldType != sourceField.FieldType)
                    continue;

                // The value is written through the destination field's ValidateAndSet, not by
                // plain assignment.
                destField.ValidateAndSet(destObj, sourceField.GetValue(sourceObj));
            }
        }

        /// <summary>
        /// 加载完整的依赖属性
        /// </summary>
        public static void RefreshDependency(object dmoObject, params string[] props)
        {
            foreach (string prop in props)
            {
                Dmo.RefreshDependency(dmoObject, prop);
            }
        }

        public static IDmoSession CreateReadUncommittedSession()
        {
            // Uses the same session settings as DFDataTableEditor.Load. The caller owns the
            // returned session and must dispose it.
            return Dmo.NewSession(0, default(SessionBehaviors), IsolationLevel.ReadUncommitted);
        }

        /// <summary>
        /// 尝试从Dmo捕获业务时间
        /// </summary>
        public static bool TryGetBillTime(object dmo, out DateTime billTime)
        {
            // billTime stays at the default DateTime whenever the method returns false.
            billTime = new DateTime();

            Type dmoType = dmo.GetType();

            string field = GetBillTimeField(dmoType);

            // If there is no attribute and none of the default properties exists, the field name
            // is empty and the method returns false.
            if (string.IsNullOrEmpty(field))
                return false;

            // The property value is cast to DateTime?, so a null value returns false.
            DateTime? value = (DateTime?)dmoType.GetProperty(field).GetGetMethod().Invoke(dmo, null);//反射
            if (value != null)
            {
                billTime = value.Value;
                return true;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// 得到业务日期的列名
        /// </summary>
        /// <param name="dmoType">Dmo类型</param>
        /// <returns>如果不能捕获就采用默认的时间[Time、Date、CreateTime]</returns>
        public static string GetBillTimeField(Type dmoType)
        {


            BillTimeFieldAttribute field = dmoType.EGetNullableAttribute<BillTimeFieldAttribute>();

            string fieldName = string.Empty;

            if (field == null)
            {
                // Order matters: Time is preferred over Date, and Date over CreateTime.
                foreach (string name in defaultTimeFields)
                {
                    PropertyInfo pinfo = dmoType.GetProperty(name);
                    if (pinfo != null)
                    {
                        fieldName = pinfo.Name;
                        break;
                    }
                }
            }
            else
            {
                // The attribute's Field is returned as-is, without checking that such a property
                // exists.
                fieldName = field.Field;
            }

            return fieldName;
        }

        private static string[] defaultTimeFields = new string[] { "Time", "Date", "CreateTime" };
    }
}
