/*
 * Pins AspUtil's URL, escaping and template helpers with literal inputs and expected outputs.
 */
using System;
using FendaVan.WebControls2;
using Xunit;

namespace Quasalia.Tests.WebControls2 {

    public class AspUtilTests {

        [Fact]
        public void UrlParametersAreAddedReplacedAndRemoved() {
            Assert.Equal("a.aspx?ID=5", AspUtil.UpdateUrlParam("a.aspx", "ID", "5"));
            Assert.Equal("a.aspx?x=1&ID=5", AspUtil.UpdateUrlParam("a.aspx?x=1", "ID", "5"));
            // The parameter name matches without regard to case, and the existing key keeps its
            // spelling and place: id=3 becomes id=7, still ahead of x=1.
            Assert.Equal("a.aspx?id=7&x=1", AspUtil.UpdateUrlParam("a.aspx?id=3&x=1", "ID", "7"));

            Assert.Equal("a.aspx?y=2", AspUtil.RemoveUrlParam("a.aspx?x=1&y=2", "x"));
            Assert.Equal("a.aspx?x=1", AspUtil.RemoveUrlParam("a.aspx?x=1&y=2", "y"));
            Assert.Equal("a.aspx?x=1&z=3", AspUtil.RemoveUrlParam("a.aspx?x=1&y=2&z=3", "y"));
            // Removal matches whole names only, so removing x leaves xy=1 untouched.
            Assert.Equal("a.aspx?xy=1", AspUtil.RemoveUrlParam("a.aspx?xy=1", "x"));

            Assert.Equal("a.aspx?x=1&y=2", AspUtil.AddParamToUrl("a.aspx?x=1", "y", "2"));
            // The timestamp replaces the existing uid value, here 1, with a number that may be
            // negative.
            Assert.Matches(@"^a\.aspx\?uid=-?\d+$", AspUtil.AddTimeStampToUrl("a.aspx?uid=1"));
        }

        [Fact]
        public void UrlsAreNormalizedToTheApplicationRoot() {
            Assert.Equal("~/Tools/UserManage.aspx", AspUtil.UrlNormalize("Tools/UserManage.aspx"));
            Assert.Equal("~/a.aspx", AspUtil.UrlNormalize("~/a.aspx"));
            // An absolute URL is returned unchanged, scheme case included, while a relative path
            // gets ~/ in front.
            Assert.Equal("HTTPS://host/a.aspx", AspUtil.UrlNormalize("HTTPS://host/a.aspx"));
            Assert.True(AspUtil.IsExternalUrl("http://127.0.0.1/B2/"));
            // Only a scheme at the start of the text makes a URL external.
            Assert.False(AspUtil.IsExternalUrl("/B2/http://"));
        }

        [Fact]
        public void TextIsEscapedForScriptsAndPages() {
            Assert.Equal(@"c:\\d \'a\' \""b\""\r\n", AspUtil.ConvertToJSAlertString("c:\\d 'a' \"b\"\r\n", true));
            Assert.Equal("plain", AspUtil.ConvertToJSString("plain"));
            Assert.Equal("<pre style='word-wrap:break-word;'>1 &lt; 2</pre>", AspUtil.FormatPlainTextAsHtml("1 < 2"));
            Assert.Null(AspUtil.FormatPlainTextAsHtml(null));
            // $name takes the callback's value for name. ${bill.Weight} asks the callback for an
            // object and reads its Weight, here 12.
            Assert.Equal("猪肉 x 12 kg", AspUtil.ReplaceTemplateParameters("$name x ${bill.Weight} kg",
                name => name == "name" ? (object)"猪肉" : new { Weight = 12 }));
            Assert.Equal("\"a\\\"b\"", "a\"b".EToJson());
        }
    }
}
