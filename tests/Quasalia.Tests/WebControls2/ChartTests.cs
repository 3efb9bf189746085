/*
 * Checks that OpenFlashCharts objects serialize with the chart format's own key names, such as
 * gradient-fill and spoke-labels. Unset properties are left out, while defaults the constructors
 * set, like the pie's border 2 and alpha 0.6, are written.
 */
using FendaVan.WebControls2.OpenFlashCharts;
using Newtonsoft.Json.Linq;
using Xunit;
using Json = FendaVan.WebControls2.Json.Serializer;

namespace Quasalia.Tests.WebControls2 {

    public class ChartTests {

        [Fact]
        public void ChartJsonUsesTheChartKeysAndLeavesUnsetValuesOut() {
            Assert.Equal("{\"title\":{\"text\":\"日产量\"}}", Json.Serialize(new Chart { Title = new Title("日产量") }));

            var pie = JObject.Parse(Json.Serialize(new Pie()));
            Assert.Equal("pie", (string)pie["type"]);
            Assert.Equal(2, (int)pie["border"]);
            Assert.Equal(0.6m, (decimal)pie["alpha"]);
            Assert.True((bool)pie["gradient-fill"]);
            Assert.Null(pie["colours"]);
            Assert.Equal("{\"value\":1.5,\"label\":\"猪\"}", Json.Serialize(new PieValue(1.5m, "猪")));
            Assert.Equal("{\"type\":\"hollow-dot\",\"hollow\":true}", Json.Serialize(new LineHollow().DotStyle));
            Assert.Equal("{}", Json.Serialize(new LineDotValue(null)));
            // RadarAxis writes spoke-labels even when it is null, unlike the other unset values.
            Assert.Equal("{\"spoke-labels\":null,\"offset\":true}", Json.Serialize(new RadarAxis()));
        }
    }
}
