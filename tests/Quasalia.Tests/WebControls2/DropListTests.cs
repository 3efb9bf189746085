/*
 * Tests the ChoiceBox data sources in-process, building each HttpContext by hand. The static
 * constructor installs an in-memory SmartOrder store and memo service once for the class, so
 * registrations and memo items persist across tests. The registered kind gets a GUID suffix
 * because registering the same name a second time throws. A select recorded through
 * DropListOnSelectHandler changes the order served afterwards when smart ordering is enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using FendaVan.WebControls2;
using FendaVan.WebControls2.ChoiceBoxes;
using Forks.Utils;
using Forks.Utils.Collections;
using Xunit;

namespace Quasalia.Tests.WebControls2 {

    public class DropListTests {

        /// <summary>
        /// Keeps one SmartOrder per data kind, created on first request, so a select recorded for a
        /// kind is seen by every later lookup.
        /// </summary>
        private sealed class Orders : IChoiceBoxService {
            private readonly Dictionary<string, SmartOrder> mOrders = new Dictionary<string, SmartOrder>();

            public SmartOrder GetSmartOrder(string datakind) {
                SmartOrder order;
                if (!mOrders.TryGetValue(datakind, out order)) {
                    mOrders.Add(datakind, order = new SmartOrder());
                }
                return order;
            }
        }

        private sealed class Memos : IMemoInputService {
            public readonly List<string> Items = new List<string>();

            /// <summary>
            /// Load prefixes each item with the kind, which lets the tests see that the kind
            /// reached the service. Save and Delete work on the bare item.
            /// </summary>
            public IList<string> Load(string dataKind) {
                return Items.Select(i => dataKind + ":" + i).ToList();
            }

            public void Save(string dataKind, string item) {
                Items.Add(item);
            }

            public void Delete(string dataKind, string item) {
                Items.Remove(item);
            }
        }

        private static readonly Memos mMemos = new Memos();

        static DropListTests() {
            ChoiceBoxSettings.Init(new Orders());
            MemoInputDataSource.Init(mMemos);
        }

        /// <summary>Parameters as ChoiceBox writes them: "0x" and the hex of the UTF-16LE bytes.</summary>
        private static string Hex(string s) {
            // For the text a, the UTF-16LE bytes 61 00 give 0x6100.
            return "0x" + string.Concat(Encoding.Unicode.GetBytes(s).Select(b => b.ToString("x2")));
        }

        private static HttpContext Request(string page, string query) {
            // The URL only fills the request, and query is the raw query string the handlers
            // parse.
            return new HttpContext(new HttpRequest(page, "http://127.0.0.1/B2/" + page, query), new HttpResponse(new StringWriter()));
        }

        private static string[] Words(ChoiceBoxDataSource source, string query) {
            bool supportRange;
            // Joins each word as display name=physical name so that whole orders can be compared
            // as strings.
            return source.GetWords(Request("ChoiceBoxDataSource.aspx", query), out supportRange).Select(w => w.DisplayName + "=" + w.PhyName).ToArray();
        }

        [Fact]
        public void RegisteredKindIsServedInSmartOrderAfterASelection() {
            var kind = "肉类" + Guid.NewGuid().ToString("N");
            ChoiceBoxSettings.Register(kind, arg => new[] { "猪肉", "牛肉", "羊肉" }
                .Where(w => w.Contains(arg.InputArgument)).Select((w, i) => new WordPair(w, (i + 1).ToString())));
            var query = "dataKind=" + Hex(kind) + "&userArgument=" + Hex("肉") + "&smartOrderEnabled=true";

            Assert.Equal(new[] { "猪肉=1", "牛肉=2", "羊肉=3" }, Words(new ChoiceBoxDataSource(), query));
            // Records a select of physical name 3, which is 羊肉, for this kind.
            new DropListOnSelectHandler().ProcessRequest(Request("DropListOnSelect.aspx", "k=" + HttpUtility.UrlEncode(kind) + "&i=3|"));
            // With smart ordering on, the selected 羊肉 moves to the front. Turned off, the
            // registered order returns.
            Assert.Equal(new[] { "羊肉=3", "猪肉=1", "牛肉=2" }, Words(new ChoiceBoxDataSource(), query));
            Assert.Equal(new[] { "猪肉=1", "牛肉=2", "羊肉=3" }, Words(new ChoiceBoxDataSource(), query.Replace("true", "false")));
            // A plain-text argument without the 0x prefix also works: 牛 narrows the list to 牛肉,
            // numbered 1 as the only match.
            Assert.Equal(new[] { "牛肉=1" }, Words(new ChoiceBoxDataSource(), "dataKind=" + Hex(kind) + "&userArgument=牛&smartOrderEnabled=false"));

            Assert.ThrowsAny<Exception>(() => ChoiceBoxSettings.Register(kind, arg => new WordPair[0]));
            // A request with no dataKind fails the parameter check.
            Assert.Throws<ParameterCheckException>(() => Words(new ChoiceBoxDataSource(), "userArgument=x&smartOrderEnabled=true"));
            // A select request without the i parameter throws.
            Assert.ThrowsAny<Exception>(() => new DropListOnSelectHandler().ProcessRequest(Request("DropListOnSelect.aspx", "k=" + kind)));
        }

        [Fact]
        public void MemoInputSavesListsAndDeletesThroughItsService() {
            var source = new MemoInputDataSource();
            // save answers with a single pair of empty names, and item is read both as hex and as
            // plain text.
            Assert.Equal(new[] { "=" }, Words(source, "act=save&dataKind=Memo&item=" + Hex("冻品入库")));
            Words(source, "act=save&dataKind=Memo&item=鲜品");
            // Without act the source lists the items, as the service's kind-prefixed texts.
            Assert.Equal(new[] { "Memo:冻品入库=Memo:冻品入库", "Memo:鲜品=Memo:鲜品" }, Words(source, "dataKind=Memo"));
            Assert.Equal(2, Words(source, "act=load&dataKind=Memo&userArgument=Memo:").Length);
            Words(source, "act=delete&dataKind=Memo&item=鲜品");
            Assert.Equal(new[] { "冻品入库" }, mMemos.Items);
            // An act the source does not know is refused.
            Assert.Throws<ApplicationException>(() => Words(source, "act=rename&dataKind=Memo"));
        }
    }
}
