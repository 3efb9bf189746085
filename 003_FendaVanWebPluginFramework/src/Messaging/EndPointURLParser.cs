using System;
using Forks.EnterpriseServices.Messaging;

namespace FendaVan.WebPluginFramework.Messaging
{
    /// <summary>
    /// Endpoint URL解析.
    /// </summary>
    public static class EndPointUrlParser
    {
        /// <summary>
        /// Client创建工厂
        /// </summary>
        public static Func<IHttpClient> ClientCreator;

        /// <summary>
        /// 通过url创建EndPoint
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static IEndPoint Create(string url)
        {
            if (url == "(local)")
            {
                return EndPoint.Local(Wpf.MessageDispatch);
            }
            else if (url.StartsWith("http://"))
            {
                return EndPoint.Http(url, CreateClient());
            }
            else
            {
                throw new WpfException("无法识别的协议: " + url);
            }
        }

        /// <summary>
        /// The factory is checked on every call, so assigning ClientCreator changes only the
        /// endpoints created after that.
        /// </summary>
        static IHttpClient CreateClient()
        {
            if (ClientCreator != null)
            {
                return ClientCreator();
            }
            else
                return new HttpClient();
        }
    }
}
