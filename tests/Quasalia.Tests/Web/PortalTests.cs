using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.Schema;
using FendaVan.WebControls2;
using Quasalia.TestHost;
using Xunit;

namespace Quasalia.Tests.Web {

    /// <summary>MainSystem's site behind the licence, logged in as the install's user system (empty password), as a browser uses it.</summary>
    public sealed class PortalSite : IDisposable {

        public readonly WebApp App = Tests.MainSystem.MainSystemHostTests.Start(true);

        public PortalSite() {
            Assert.Equal(302, App.Post("Mobile/Login.aspx", new Dictionary<string, string> { { "Name", "system" }, { "Password", "" } }).Status);
        }

        public void Dispose() {
            App.Dispose();
        }
    }

    public class PortalTests : IClassFixture<PortalSite> {

        readonly WebApp mApp;

        public PortalTests(PortalSite site) {
            mApp = site.App;
        }

        [Fact]
        public void APageComesWithItsScriptsAndStylesServedByTSWebResource() {
            var center = mApp.Get("Center.aspx");
            Assert.Equal("text/html; charset=utf-8", center.Headers["Content-Type"]);
            Assert.Contains("服务热线", center.Text);
            var links = Regex.Matches(center.Text, "(?:src|href)=[\"'](/B2/TSWebResource\\.aspx[^\"']+)").Cast<Match>().Select(m => m.Groups[1].Value.Replace("&amp;", "&")).ToList();
            Assert.Contains(links, l => l.EndsWith("scripts.jquery.js"));
            foreach (var link in links) {
                var resource = mApp.Get(link);
                Assert.Equal(200, resource.Status);
                Assert.True(resource.Body.Length > 0, link);
            }
            var hal = mApp.Get(links.Single(l => l.EndsWith("scripts.hal_mozilla.js")));
            Assert.StartsWith("text/javascript", hal.Headers["Content-Type"]);
            Assert.Contains("attachEvent", hal.Text);

            // A schema, by the URL that TSWebResource gives it in the application.
            var schemaUrl = (string)mApp.BehindLicence(new Func<string, string>(ResourceUrl), "FendaVan.WebControls2.DataGrids.DFGridSettings.xsd");
            var schema = mApp.Get(schemaUrl);
            Assert.Equal(200, schema.Status);
            Assert.Equal("DFGridSettings", XmlSchema.Read(new System.IO.MemoryStream(schema.Body), null).Items.OfType<XmlSchemaElement>().Single().Name);
        }

        static string ResourceUrl(string name) {
            return TSWebResource.GetUrl(name, typeof(TSWebResource).Assembly);
        }

        [Fact]
        public void AnUnknownPageIsNotFound() {
            Assert.Equal(404, mApp.Get("Tools/NoSuchPage.aspx").Status);
            Assert.Equal(404, mApp.Get("Tools/NoSuchPage.aspx").Status);
        }
    }
}
