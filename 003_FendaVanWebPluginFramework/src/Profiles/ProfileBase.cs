using System;
using System.Runtime.Serialization;

namespace FendaVan.WebPluginFramework.Profiles
{
    ///<summary>
    /// 插件某一级个性化信息基类（插件个性化、私有模块级个性化、公共模块级个性化等）。
    ///</summary>
    [Serializable]
    public abstract class ProfileBase : ISerializable
    {
        ///<summary>
        ///  创建<see cref="ProfileBase"/>的新实例。
        ///</summary>
        protected ProfileBase()
        {
        }

        ///<summary>
        /// 用序列化信息初始化<see cref="ProfileBase"/>类的新实例。
        ///</summary>
        protected ProfileBase(SerializationInfo info, StreamingContext context)
        {
        }

        ///<summary>
        ///  获取有关引发此异常的对象的序列化数据。
        ///</summary>
        ///<param name="info">序列化信息。</param>
        ///<param name="context">序列化上下文。</param>
        ///<exception cref="T:System.ArgumentNullException">
        ///<paramref name="info"/> 是 null。</exception>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
