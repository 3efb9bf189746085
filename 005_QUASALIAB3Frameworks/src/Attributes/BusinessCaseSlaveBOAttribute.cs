/*
 * Empty marker that flags a class as a collaborating document of a business case; subclasses do
 * not inherit it.
 */
using System;


namespace QUASALIA.B3Frameworks.Attributes
{
    /// <summary>
    /// 标识该BO为业务方案中的协作单据BO
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class BusinessCaseSlaveBOAttribute : Attribute
    {
        public BusinessCaseSlaveBOAttribute()
        {

        }
    }
}
