using System.IO;
using System.Linq;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.Ert;
using Quasalia.Tests.Orm;
using QUASALIA.B3Frameworks.CacheTables;
using Xunit;

namespace Quasalia.Tests.B3Frameworks {

    [Collection("Database")]
    public sealed class B3FrameworksPluginTests {

        private readonly WpfDb mDb;

        public B3FrameworksPluginTests(WpfDb db) {
            mDb = db;
        }

        /// <summary>The shipped descriptors of the MainSystem site.</summary>
        [Fact]
        public void ThePluginIsOneOfMainSystemsAndRegistersWhatItsCodeUses() {
            var root = Path.GetDirectoryName(typeof(B3FrameworksPluginTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "Quasalia.slnx"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            var folder = Path.Combine(mDb.Folder, "site-plugins");
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(Path.Combine(root, "web/MainSystem/config/plugins"))) {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            // The plugins' assemblies are those of the tests' bin folder, as the site's are in its bin.
#pragma warning disable CS0618
            if (System.AppDomain.CurrentDomain.RelativeSearchPath == null) System.AppDomain.CurrentDomain.AppendPrivatePath(Path.GetDirectoryName(typeof(WpfDb).Assembly.Location));
#pragma warning restore CS0618
            PluginManager.Init(folder);
            try {
                Assert.Equal(new[] { "System", "B3Frameworks", "MainSystem" }, PluginManager.Current.SortByDependency().Select(p => p.Name));
                Assert.Equal("MainSystem", PluginManager.Current.SystemName);
                Assert.Equal(new long[] { 1, 2, 1, 1 }, new[] { "系统维护.所有板块授权", "系统维护.系统参数", "权限树.所有权限", "员工.访问" }
                    .Select(role => PluginManager.Current.ResolveRole("B3Frameworks." + role).BitMask));

                PluginManager.Current.FindByName("B3Frameworks").PluginClass.OnInit();
                var cacheTables = ChoiceBoxSettings.GetWords(new ChoiceBoxArgument("缓存对象类型", "", ""), false).ToList();
                Assert.Equal(new[] { "用户月缓存表|" + DmoTypeIDAttribute.GetID(typeof(User_Month_CacheTable)) },
                    cacheTables.Select(w => w.DisplayName + "|" + w.PhyName));
                Assert.True(Entry.CurrentRoot.PathExist("/MainSystem/B3Frameworks/Hippo/MyNoticeListModel"));
            } finally {
                PluginManager.Init(Path.Combine(mDb.Folder, "config", "plugins"));
            }
        }
    }
}
