using System;
using System.Runtime.Serialization;
using Forks.EnterpriseServices.DomainObjects2;

namespace FendaVan.WebPluginFramework.Profiles
{
    ///<summary>
    /// 插件级个性化信息的非持久层业务实体类的定义。
    ///</summary>
    [Serializable]
    [NonDmoType]
    public abstract class UnitProfileBase
    {
        ///<summary>
        /// 创建<see cref="UnitProfileBase"/>的新实例。
        ///</summary>
        protected UnitProfileBase()
        {
        }

        ///<summary>
        /// 用序列化信息初始化<see cref="UnitProfileBase"/>类的新实例。
        ///</summary>
        protected UnitProfileBase(SerializationInfo info, StreamingContext context)
        {
        }

        ///<summary>
        /// 获取有关引发此异常的对象的序列化数据。
        ///</summary>
        ///<param name="info">要填充数据的<see cref="SerializationInfo"/>对象。</param>
        ///<param name="context">此序列化的目标。</param>
        ///<exception cref="T:System.ArgumentNullException">
        /// <paramref name="info"/>为空 (Visual Basic 中为 Nothing)。
        ///</exception>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        ///<summary>
        /// 返回在序列化时自动创建的属性值。
        ///</summary>
        protected static T GetValue<T>(SerializationInfo info, String name, T defaultValue)
        {
            // A field missing from older serialized data throws SerializationException, which is
            // turned into the default value so older profiles still load.
            try { return (T)info.GetValue(name, typeof(T)); }
            catch (SerializationException) { return defaultValue; }
        }
    }
}
