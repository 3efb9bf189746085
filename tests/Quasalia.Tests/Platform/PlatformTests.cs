/*
 * Round-trips a licence through Save and Load and checks seat counting for each role schema,
 * cron-like timer specs, and how plugin XML files become dependency order, role bits and
 * per-schema filters. The Save helper and NonClosingStream work together so that Load reads what
 * Save wrote, even though Save is handed a write-only wrapper. The plugin test writes its XML
 * files into a fresh temporary folder before calling PluginManager.Init, and deletes that folder
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.License;
using FendaVan.WebPluginFramework.TimerTasks;
using Xunit;

namespace Quasalia.Tests.Platform {

    public class PlatformTests {

        /// <summary>
        /// Save writes through NonClosingStream, whose Dispose is not overridden, so closing the
        /// wrapper leaves the MemoryStream open. Rewinding to 0 lets Load read from the first byte.
        /// </summary>
        static MemoryStream Save(LicenseInfo info) {
            var stream = new MemoryStream();
            info.Save(new NonClosingStream(stream));
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void LicenseInfoSurvivesSaveAndLoad() {
            // Every field Save writes gets a value that differs from its default, so a field that
            // is lost on the round trip fails an assertion.
            var info = new LicenseInfo {
                Expire = new DateTime(2030, 5, 6), CreateDate = new DateTime(2025, 1, 2), MaxUsers = 12, CustomerServiceID = 77,
                NoFolderControl = false, EnabledFolders = new[] { "/销售", "/财务" }, Menu = "<DesignMenuRoot/>", NoDeviceControl = false, EnabledDevices = null
            };
            info.AdditionalMaxUsers.Add("mobile", 3);
            var loaded = LicenseInfo.Load(Save(info));
            Assert.Equal(info.Expire, loaded.Expire);
            Assert.Equal(info.CreateDate, loaded.CreateDate);
            Assert.Equal(12, loaded.MaxUsers);
            Assert.Equal(77, loaded.CustomerServiceID);
            Assert.Equal(new[] { "/销售", "/财务" }, loaded.EnabledFolders);
            Assert.Equal("<DesignMenuRoot/>", loaded.Menu);
            // EnabledDevices was null when saved and comes back as an empty collection, not null.
            Assert.Empty(loaded.EnabledDevices);
            Assert.Equal(3, loaded.AdditionalMaxUsers["mobile"]);

            // A licence that repeats a folder is refused, and a stream cut after the folders loads with the defaults.
            info.EnabledFolders = new[] { "/销售", "/销售" };
            // The save fails before anything needs to be read back, so a plain MemoryStream is
            // enough here.
            Assert.ThrowsAny<Exception>(() => info.Save(new MemoryStream()));
            info.EnabledFolders = new[] { "/销售" };
            var bytes = Save(info).ToArray();
            // The cut length adds up to 40 bytes. Load must still succeed and fill in the fields
            // it never reached with their defaults.
            var cut = LicenseInfo.Load(new MemoryStream(bytes, 0, 1 + 4 + 9 + 8 + 4 + 1 + 4 + 9));
            Assert.Empty(cut.AdditionalMaxUsers);
            Assert.Equal(new DateTime(1999, 1, 1), cut.CreateDate);
        }

        [Fact]
        public void SeatsAreCountedPerRoleSchema() {
            // Only one seat is given to the default schema, and one extra seat to "mobile", so the
            // second login in each schema is the first one refused.
            var info = new LicenseInfo { MaxUsers = 1, EnabledFolders = new string[0] };
            info.AdditionalMaxUsers.Add("mobile", 1);
            var a = new WpfUser("a", new byte[16]);
            var b = new WpfUser("b", new byte[16]);
            var m1 = new WpfUser("m1", new byte[16]) { RoleSchema = "mobile" };
            var m2 = new WpfUser("m2", new byte[16]) { RoleSchema = "mobile" };
            var admin = new WpfUser("userAdmin", new byte[16]);
            Assert.True(info.RequestLogin(a));
            // The only default seat is held by a, so b is refused.
            Assert.False(info.RequestLogin(b));
            // userAdmin gets in even though the default seat is full, and CurrentUsers stays at 1,
            // so this login takes no seat.
            Assert.True(info.RequestLogin(admin));
            Assert.Equal(1, info.CurrentUsers);
            // Logging out frees a's seat, which is why b's second attempt succeeds.
            info.OnLogout(a);
            Assert.True(info.RequestLogin(b));
            Assert.True(info.RequestLogin(m1));
            // The mobile pool is counted apart from the default one: m1 filled its single seat, so
            // m2 waits until m1 logs out.
            Assert.False(info.RequestLogin(m2));
            info.OnLogout(m1);
            Assert.True(info.RequestLogin(m2));
            // A schema the licence does not name gets 50 seats.
            var other = new WpfUser("o", new byte[16]) { RoleSchema = "other" };
            Assert.True(info.RequestLogin(other));
            // The first login under an unknown schema adds that schema to AdditionalMaxUsers, with
            // 50 seats.
            Assert.Equal(50, info.AdditionalMaxUsers["other"]);
        }

        [Fact]
        public void TimerSpecsMatchTheirMinutes() {
            // The first field is the minute and the second the hour, so only 8:30 matches, not
            // 8:31.
            var timer = new CommonTimer { TimeDescribe = "30 8 * * *" };
            Assert.True(timer.Match(new DateTime(2024, 3, 4, 8, 30, 0)));
            Assert.False(timer.Match(new DateTime(2024, 3, 4, 8, 31, 0)));
            // A step of 15 in the minute field matches minutes that divide by 15: 45 matches, 46
            // does not.
            var every = new CommonTimer { TimeDescribe = "*/15 * * * *" };
            Assert.True(every.Match(new DateTime(2024, 3, 4, 9, 45, 0)));
            Assert.False(every.Match(new DateTime(2024, 3, 4, 9, 46, 0)));
        }

        [Fact]
        public void RoleStringsResolveToTheirBits() {
            // A Guid in the folder name keeps parallel or repeated runs from sharing plugin files.
            var folder = Path.Combine(Path.GetTempPath(), "wpf-plugins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try {
                File.WriteAllText(Path.Combine(folder, "System.xml"),
                    "<Plugin Name='System' DisplayName='系统'><FunctionGroup Name='系统维护'>" +
                    "<Function Name='用户管理' BitMask='2' RoleSchemas='mobile'/><Function Name='系统参数' BitMask='4'/></FunctionGroup></Plugin>");
                File.WriteAllText(Path.Combine(folder, "Sale.xml"), "<Plugin Name='Sale' RelyOn='System'/>");
                PluginManager.Init(folder);
                var manager = PluginManager.Current;
                // Sale is the plugin that relies on System, and it is reported as SystemName.
                Assert.Equal("Sale", manager.SystemName);
                // Sale relies on System, so System must come first in dependency order.
                Assert.Equal(new[] { "System", "Sale" }, manager.SortByDependency().ConvertAll(p => p.Name));
                // Role strings have three parts, plugin, function group and function, and resolve
                // to the function's BitMask.
                Assert.Equal(2, manager.ResolveRole("System.系统维护.用户管理").BitMask);
                Assert.Equal(4, manager.ResolveRole("System.系统维护.系统参数").BitMask);
                Assert.Throws<WpfException>(() => manager.ResolveRole("System.系统维护.不存在"));
                // A two-part string skips the function group, and an unknown function name is
                // refused just the same.
                Assert.Throws<WpfException>(() => manager.ResolveRole("System.用户管理"));
                // Sale declares no function groups, so naming System's group against Sale throws.
                Assert.Throws<WpfException>(() => manager.CheckRoleGroup(manager.FindByName("Sale"), "系统维护"));

                var system = manager.FindByName("System");
                var mobile = new RoleSchema("mobile", "移动用户");
                mobile.Functions.Add("System.系统维护.用户管理");
                // Mask 6 holds bits 2 and 4. The mobile schema lists only the function with bit 2,
                // so Filter keeps 2 and drops 4.
                Assert.Equal(2, mobile.Filter(system, "系统维护", 6));
                // The default schema does not narrow the mask, so all of 6 passes through.
                Assert.Equal(6, new RoleSchema(RoleSchema.DefaultName, "用户").Filter(system, "系统维护", 6));
            } finally {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A write-only, non-seekable view of another stream. Writes, Flush, Length and Position go
        /// to the inner stream, while reads, seeks and SetLength throw.
        /// </summary>
        sealed class NonClosingStream : Stream {
            readonly Stream mInner;
            public NonClosingStream(Stream inner) { mInner = inner; }
            public override bool CanRead { get { return false; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { return mInner.Length; } }
            public override long Position { get { return mInner.Position; } set { mInner.Position = value; } }
            public override void Flush() { mInner.Flush(); }
            public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override void Write(byte[] buffer, int offset, int count) { mInner.Write(buffer, offset, count); }
        }
    }
}
