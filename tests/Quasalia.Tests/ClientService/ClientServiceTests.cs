using System;
using System.Web.Script.Serialization;
using QUASALIA.B3ClientService.BO;
using QUASALIA.B3Frameworks.Utils;
using Xunit;

namespace Quasalia.Tests.ClientService {

    /// <summary>Rules of the plant server 015 that need no database.</summary>
    public class ClientServiceTests {

        [Fact]
        public void ClientDatesAreReadAtTheSendersClock() {
            var serializer = new JavaScriptSerializer();
            var utcMidnight = new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc);
            var ms = (long)(utcMidnight - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            // The JSON-RPC form carries the sender's offset, the serializer's own form is UTC; ISO text passes as it is.
            var json = "{\"Date\":\"/Date(" + ms + "+0800)/\",\"ModifyTime\":\"\\/Date(" + ms + ")\\/\",\"Order\":3}";
            var lot = serializer.Deserialize<OrderDetail>(ConvertUtil.ESerializeDateTime(json));
            Assert.Equal(new DateTime(2024, 5, 1, 8, 0, 0), lot.Date);
            Assert.Equal(utcMidnight.ToLocalTime(), lot.ModifyTime);
            Assert.Equal(3, lot.Order);
            Assert.Equal(new DateTime(2024, 4, 30, 22, 30, 0), serializer.Deserialize<OrderDetail>(
                ConvertUtil.ESerializeDateTime("{\"Date\":\"/Date(" + ms + "-0130)/\"}")).Date);
            Assert.Equal("{\"Date\":\"2024-05-01T08:00:00\"}", ConvertUtil.ESerializeDateTime("{\"Date\":\"2024-05-01T08:00:00\"}"));
        }
    }
}
