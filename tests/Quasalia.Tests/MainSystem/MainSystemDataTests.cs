/*
 * Tests MainSystem's short URLs and cycled integer aliases against the shared SQLite database of
 * the "Database" collection. Short URL ids come from the url's string hash code and step past an
 * id that is already taken. Alias numbers count up separately for each group name, and a number
 * freed by Clear is not handed out again by the next registration.
 */
using System;
using System.IO;
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2;
using Quasalia.MainSystem;
using Quasalia.MainSystem.BO;
using Quasalia.MainSystem.Rpcs;
using Xunit;

namespace Quasalia.Tests.MainSystem {

    /// <summary>MainSystem's rules on the process's default database, a temporary SQLite file.</summary>
    [Collection("Database")]
    public class MainSystemDataTests {

        [Fact]
        public void ShortUrlsKeepTheirIdsAndStepPastTakenOnes() {
            // Picks the first of 1000 candidate urls whose hash code is negative, so that its
            // unsigned 32 bits differ from the signed value used as a plain id.
            var url = Enumerable.Range(0, 1000).Select(i => "~/Sale/Order.aspx?ID=" + i).First(u => u.GetHashCode() < 0);
            using (var session = Dmo.NewSession()) {
                // Occupies the id equal to the url's hash with another url, so GetShortUrl cannot
                // use the plain hash for this url.
                session.Insert(new ShortUrl { ID = url.GetHashCode(), Url = "~/taken.aspx" });
                session.Commit();
            }
            // The stepped id keeps the hash's unsigned 32 bits and sets bit 32. For a hash of -5
            // that is 4294967296 + 4294967291 = 8589934587.
            var next = "~MainSystem/S.aspx?ID=" + (1L << 32 | (uint)url.GetHashCode());
            Assert.Equal(next, ShortUrlRpc.GetShortUrl(url));
            // A second call returns the same stepped id, so the stored mapping is found rather
            // than stepped again.
            Assert.Equal(next, ShortUrlRpc.GetShortUrl(url));
            // A url whose hash is free gets that hash as its id.
            Assert.Equal("~MainSystem/S.aspx?ID=" + "~/a.aspx".GetHashCode(), ShortUrlRpc.GetShortUrl("~/a.aspx"));
        }

        [Fact]
        public void CycledAliasesSkipThoseUsedToday() {
            Assert.Equal(1, CycledIntAlias.RegisteAlias("Line", "order-1", "first"));
            Assert.Equal(2, CycledIntAlias.RegisteAlias("Line", "order-2", "second"));
            Assert.Equal(3, CycledIntAlias.RegisteAlias("Line", "order-3", "third"));
            // Numbering is per group name: "Other" starts again at 1.
            Assert.Equal(1, CycledIntAlias.RegisteAlias("Other", "order-1", "other"));
            CycledIntAlias.Clear("order-2");
            Assert.Null(CycledIntAlias.GetInfo("Line", 2));
            // The 2 freed by Clear is skipped, so the next number is 4.
            Assert.Equal(4, CycledIntAlias.RegisteAlias("Line", "order-4", "fourth"));
            Assert.Equal("third", CycledIntAlias.GetInfo("Line", 3));
        }
    }
}
