/*
 * Registry that maps a message content type string to a function that builds a control showing
 * that message. The static constructor registers "text/plain" and "df/table". Get looks a type up
 * and reports an unknown one through PCheck.Fail before rethrowing. Register uses Dictionary.Add,
 * so registering the same type twice throws ArgumentException. Reset empties the registry,
 * built-in entries included, and since the static constructor runs only once they come back only
 * if Register is called again.
 */
using System.Collections.Generic;
using System.Web.UI;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using FendaVan.WebControls2;

namespace FendaVan.WebPluginFramework.Messages
{
    public static class MessageRenderFuncs
    {
        public static readonly MessageRenderFunc ToString = delegate(Message msg) { return new LiteralControl(msg.Content.ToString()); };

        public static readonly MessageRenderFunc DFDataTable = delegate(Message msg)
                                                                   {
                                                                       // Content must be a DFDataTable, or the cast throws
                                                                       // InvalidCastException; the grid shows the whole
                                                                       // table at once with columns generated
                                                                       // automatically.
                                                                       var g = new DFBrowseGrid(new MessageDFDataTableEditor((DFDataTable) msg.Content));
                                                                       g.AllowPaging = false;
                                                                       g.Columns.Add(new DFBrowseGridDFTableAutoColumn());
                                                                       g.LoadArguments = new LoadArguments(new DQueryDom(new JoinAlias(typeof(WpfUser))));
                                                                       return g;
                                                                   };

        static readonly IDictionary<string, MessageRenderFunc> mDict = new Dictionary<string, MessageRenderFunc>();

        static MessageRenderFuncs()
        {
            Register("text/plain", ToString);
            Register("df/table", DFDataTable);
        }

        public static void Register(string contentType, MessageRenderFunc func)
        {
            mDict.Add(contentType, func);
        }

        internal static MessageRenderFunc Get(string contentType)
        {
            try
            {
                return mDict[contentType];
            }
            catch (KeyNotFoundException)
            {
                PCheck.Fail("ContentType '{0}' 没有对应的MessageRenderFunc. 没有调用 MessageRenderFuncs.Register()?", contentType);
                // If PCheck.Fail returns, the original KeyNotFoundException is rethrown to the
                // caller.
                throw;
            }
        }

        public static void Reset()
        {
            mDict.Clear();
        }
    }
}
