/*
 * Checks two scale-indicator frame parsers and the launcher's choice of station form by role, with
 * no server or screen. Parse wraps each IDataFormat's ParseAscii so that one frame's success flag,
 * weight text and stability flag compare as a single tuple. Stations.Find is given the test
 * assembly's folder as the place to search.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BO.Utils;
using ButcherClient;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.WinFormControl.WeightDataFormat;
using SegmentationWeight;
using Xunit;

namespace Quasalia.Tests.Clients {

    public class ClientTests {

        /// <summary>
        /// Gathers ParseAscii's out values together with its return value. When ok is false, weight
        /// and stable hold whatever the parser left in them, so the failure cases check only ok.
        /// </summary>
        private static (bool ok, string weight, bool stable) Parse(IDataFormat format, string frame) {
            var ok = format.ParseAscii(frame, out var weight, out var stable);
            return (ok, weight, stable);
        }

        [Fact]
        public void ToledoFramesGiveSignDecimalsAndMotion() {
            var f = new IND560DataFormat();
            // status A 0x24: two decimals; status B 0x20: gross, at rest
            Assert.Equal((true, "12.34", true), Parse(f, "\x02$  001234000000\r"));
            // status B 0x2A: minus sign and in motion
            Assert.Equal((true, "-12.34", false), Parse(f, "\x02$* 001234000000\r"));
            // status A 0x21: the display counts in tens
            Assert.Equal((true, "12340", true), Parse(f, "\x02!  001234000000\r"));
            Assert.Equal((true, "0", true), Parse(f, "\x02$  000000000000\r"));
            Assert.False(Parse(f, "\x02$  00A234000000\r").ok);
            // This frame has the same digits as the first one but no closing carriage return, and
            // the parser must reject it.
            Assert.False(Parse(f, "\x02$  001234000000").ok);
        }

        [Fact]
        public void YaohuaFramesGiveSignDecimalsAndAreCheckedByTheirXor() {
            var f = new Xk3190D10DataFormat();
            Assert.Equal((true, "85.4", true), Parse(f, "\x02+000854113\x03"));
            Assert.Equal((true, "-5.5", true), Parse(f, "\x02-00005511C\x03"));
            Assert.Equal((true, "120", true), Parse(f, "\x02+000120018\x03"));
            // This frame differs from the first one only in the character before the end byte, so
            // its check no longer matches.
            Assert.False(Parse(f, "\x02+000854114\x03").ok);
            // A sign character other than plus or minus is refused.
            Assert.False(Parse(f, "\x02*000854113\x03").ok);
            Assert.Equal('\x03', f.Endchar);
            Assert.Equal(12, f.DataLength);
        }

        [Fact]
        public void TheLauncherFindsTheStationOfTheUsersRole() {
            var folder = Path.GetDirectoryName(typeof(ClientTests).Assembly.Location);
            Assert.Equal(typeof(ButcherWeight.WeightForm), Stations.Find("过磅员", folder));
            // A role string that lists several roles, separated by commas, still finds a station.
            Assert.Equal(typeof(WeighAndGrading.GradeFrom), Stations.Find("管理员, 定级员", folder));
            Assert.Equal("OrderConfirmForm", Stations.Find("窒晕员", folder).Name);
            // A role with no station and a null role both give null, not an exception.
            Assert.Null(Stations.Find("会计", folder));
            Assert.Null(Stations.Find(null, folder));
        }
    }
}
