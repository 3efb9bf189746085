/*
 * Serves one level of the menu tree as XML for a client-side tree. The ID query parameter selects
 * the menu node, or the root when it is absent, and each visible child becomes a TreeNode element.
 * A child with no URL gets a NodeXmlSrc pointing back at this handler with its own HyperID, so
 * deeper levels load on demand. Leaf children carry Href, an optional IconSrc, and Target _blank
 * for external URLs.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using Forks.EnterpriseServices;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Plugins;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework.License;

namespace FendaVan.Web.Pages
{
    public class DeepTreeMenuSrc : IHttpHandler
    {
        public bool IsReusable { get { return true; } }
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/xml";
            HttpResponse response;

            response = context.Response;

            // This handler's own path, used to build lazy-load URLs. For example, a child with
            // HyperID "A1" gets ToGlobal("~/DeepTreeMenuSrc.aspx?ID=A1").
            const string XmlSrc = "~/DeepTreeMenuSrc.aspx";

            using (XmlTextWriter w = new XmlTextWriter(response.OutputStream, response.ContentEncoding))
            {
                w.WriteStartDocument();
                w.WriteStartElement("Tree");

                foreach (PluginMenu pm in GetMenu(context))
                {
                    // Hidden children are skipped entirely, so none of their subtrees are offered
                    // to the client.
                    if (!pm.IsVisible(context.User)) continue;
                    w.WriteStartElement("TreeNode");
                    w.WriteAttributeString("Title", pm.Title);
                    w.WriteAttributeString("HyperID", pm.HyperID);

                    // An empty Url marks a branch node. It gets no link, only the source from
                    // which its children will be requested.
                    if (string.IsNullOrEmpty(pm.Url))
                    {
                        w.WriteAttributeString("NodeXmlSrc",
                            WpfPageUrl.ToGlobal(XmlSrc + "?ID=" + pm.HyperID));
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(pm.IconUrl))
                            w.WriteAttributeString("IconSrc", WpfPageUrl.ToGlobal(pm.IconUrl));
                        w.WriteAttributeString("Href", WpfPageUrl.ToGlobal(pm.Url));
                        if (AspUtil.IsExternalUrl(pm.Url))
                            w.WriteAttributeString("Target", "_blank");
                    }
                    w.WriteEndElement();
                }
                w.WriteEndDocument();
            }
        }

        /// <summary>
        /// Returns the root's children when no ID is given, and otherwise the children of the node
        /// found by GetByHyperID.
        /// </summary>
        static IEnumerable<PluginMenu> GetMenu(HttpContext context)
        {
            try
            {
                string hyperID = context.Request.QueryString["ID"];
                if (hyperID == null)
                {
                    return UrlMapper.RootMenu.Children;
                }
                return UrlMapper.RootMenu.GetByHyperID(hyperID).Children;
            }
            catch (Exception ex)
            {
                // If anything throws, returns a single PluginMenu built from the exception's
                // message and full text. The XML response is then still produced instead of
                // failing.
                return new[] { new PluginMenu(ex.Message, ex.ToString(), new string[0], false) };
            }
        }
    }
}
