/*
 * Holds license terms, reads and writes them in a fixed binary field order, and counts concurrent
 * non-admin logins per role schema against the licensed limits. LicenseInfo.Load restores an
 * instance from a stream, and Save writes fields in the order Restore reads them; fields after the
 * folder list are read in separate try blocks, so a shorter stream still loads with defaults.
 * LicenseMan lazily gets the LicenseInfo from Wpf.Platform and passes its folder names through
 * DataFormUtil.ProcessResString. From that info it builds a FolderControl, which also sets
 * UrlMapper.DesignMenu, FeatureUtil's customer service id and each plugin's licensed security.
 * Reset, registered with ResetUtil, clears the cached info, the cached control and
 * PluginMenu.GetLicenseEnabled.
 */
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework.License {
    /// <summary>
    /// 授权信息
    /// </summary>
    public class LicenseInfo {
        /// <summary>
        /// Backs NoSiteNumberLimit; neither Save nor Restore touches it, so an instance from Load
        /// keeps false until code in this assembly sets it.
        /// </summary>
        bool ml;
        /// <summary>
        /// 不限制人数
        /// </summary>
        public bool NoSiteNumberLimit {
            get { return ml; }
            internal set { ml = value; }
        }

        /// <summary>
        /// Users whose RoleSchema equals this name are counted in mCurrentUsers against MaxUsers;
        /// every other schema is counted in AdditionalCurrentUsers.
        /// </summary>
        private const string DefaultRoleSchemaName = "default";

        long mCustomerServiceID;
        /// <summary>
        /// 客服群分区编号
        /// </summary>
        public long CustomerServiceID {
            get {
                return this.mCustomerServiceID;
            }
            set {
                this.mCustomerServiceID = value;
            }
        }

        string mMenu = string.Empty;
        /// <summary>
        /// 目录树菜单
        /// </summary>
        public string Menu {
            get {
                return this.mMenu;
            }
            set {
                // Null is stored as an empty string, so Menu never returns null.
                this.mMenu = value ?? string.Empty;
            }
        }

        string[] mm;
        [SuppressMessage("Microsoft.Performance", "CA1819")]
        public string[] EnabledFolders {
            get { return mm; }
            set { mm = value; }
        }

        bool mn;
        public bool NoFolderControl {
            get { return mn; }
            set { mn = value; }
        }

        string[] mo;
        public string[] EnabledDevices {
            get { return mo; }
            set { mo = value; }
        }

        bool mp;
        public bool NoDeviceControl {
            get { return mp; }
            set { mp = value; }
        }

        DateTime mq;
        public DateTime Expire {
            get { return mq; }
            set { mq = value; }
        }

        /// <summary>
        /// Restore uses the same 1999-01-01 default when the stream ends before the create date.
        /// </summary>
        DateTime mCreateDate = new DateTime(1999, 1, 1);
        public DateTime CreateDate {
            get {
                return this.mCreateDate;
            }
            set {
                this.mCreateDate = value;
            }
        }

        int mr;
        public int MaxUsers {
            get { return mr; }
            set { mr = value; }
        }

        /// <summary>
        /// Maps a role schema name to its login limit; it is filled by Restore and by RequestLogin,
        /// which adds a limit of 50 for a schema it has not seen.
        /// </summary>
        readonly Dictionary<string, int> mAdditionalMaxUsers = new Dictionary<string, int>();
        public Dictionary<string, int> AdditionalMaxUsers {
            get {
                return this.mAdditionalMaxUsers;
            }
        }

        /// <summary>
        /// Per-schema count of current logins; RequestLogin and OnLogout change it only inside
        /// lock(this).
        /// </summary>
        readonly Dictionary<string, int> mAdditionalCurrentUsers = new Dictionary<string, int>();
        public Dictionary<string, int> AdditionalCurrentUsers {
            get {
                return this.mAdditionalCurrentUsers;
            }
        }


        /// <summary>
        /// 从流中载入信息
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static LicenseInfo Load(Stream stream) {
            var result = new LicenseInfo();
            // Restore disposes the stream, so the caller must not use it after Load.
            result.Restore(stream);
            return result;
        }

        /// <summary>
        /// 将信息保存到流中
        /// </summary>
        /// <param name="stream"></param>
        public void Save(Stream stream) {
            // The stream is disposed when Save finishes, including when it throws partway, for
            // example on duplicate folders.
            using (stream) {
                var writer = new ForksBinaryWriter(stream);
#pragma warning disable CA1806
                // Writes format byte 1, which Restore checks, then an entry count of 1 and one
                // entry made of a string, Expire and MaxUsers. Restore reads that count and, for
                // each entry, discards the string and reads Expire then MaxUsers, so these three
                // writes must stay in this order.
                writer.Write((byte)1);
                writer.Write(1);
                writer.Write("useless");
                writer.Write(this.Expire);
                writer.Write(this.MaxUsers);
                writer.Write(this.NoFolderControl);
                // The folder count and names are written only when folder control is on; Restore
                // reads the boolean first to learn whether they follow.
                if (!this.NoFolderControl) {
                    // Throws before the folder count is written, but the header and the earlier
                    // fields are already in the stream.
                    CheckRepeatFeatures(this.EnabledFolders);
                    writer.Write(this.EnabledFolders.Length);
                    foreach (var item in this.EnabledFolders) {
                        writer.Write(item);
                    }
                }
                // Each pair is written as name then limit, matching Restore's Add(ReadString(),
                // ReadInt32()).
                writer.Write(this.AdditionalMaxUsers.Count);
                foreach (var item in this.AdditionalMaxUsers.Keys) {
                    writer.Write(item);
                    writer.Write(this.AdditionalMaxUsers[item]);
                }
                // Restore reads each field from here on in its own try block and falls back to a
                // default if that read fails.
                writer.Write(this.Menu);
                writer.Write(this.CreateDate);
                writer.Write(this.CustomerServiceID);
                writer.Write(this.NoDeviceControl);
                if (!this.NoDeviceControl) {
                    // A null device list is replaced on this instance with an empty array, so a
                    // count of 0 is written.
                    if (this.EnabledDevices == null) {
                        this.EnabledDevices = new string[0];
                    }
                    writer.Write(this.EnabledDevices.Length);
                    foreach (var item in this.EnabledDevices) {
                        writer.Write(item);
                    }
                }
#pragma warning restore CA1806
            }
        }

        /// <summary>
        /// 将可空日期转换为日期
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        private static DateTime ToNullableDate(DateTime? date) {
            // Null maps to DateTime.MinValue; ParseNullableDate maps MinValue back to null, so the
            // two helpers reverse each other.
            return date.HasValue ? date.Value : DateTime.MinValue;
        }

        /// <summary>
        /// 将日期转换为可空日期
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        private static DateTime? ParseNullableDate(DateTime date) {
            if (date == DateTime.MinValue) return null;
            else return date;
        }

        /// <summary>
        /// Uses List.Contains, so the cost grows with the square of the count; for
        /// {"/a","/b","/a"}, the third item throws with "/a" in the message.
        /// </summary>
        private static void CheckRepeatFeatures(string[] features) {
            var sets = new List<string>();
            for (var i = 0; i < features.Length; i++) {
                var feature = features[i];
                if (sets.Contains(feature)) {
                    throw new System.Exception("重复的功能授权" + feature);
                }
                sets.Add(feature);
            }
        }

        private void Restore(Stream stream) {
            try {
                using (stream) {
                    var reader = new ForksBinaryReader(stream);
#pragma warning disable CA1806
                    // Any first byte other than 1 rejects the stream; this WpfException is not
                    // among the types the outer catch blocks handle, so it reaches the caller
                    // unchanged.
                    if (reader.ReadByte() != 1) {
                        throw new WpfException("授权文件格式不正确(1)");
                    }

                    int i, j, count, sites;
                    // Each of the j entries overwrites Expire and MaxUsers, so the last entry
                    // wins; with j = 0 both keep their defaults.
                    j = reader.ReadInt32();
                    for (i = 0; i < j; i++) {
                        reader.ReadString();
                        this.Expire = reader.ReadDateTime();
                        this.MaxUsers = reader.ReadInt32();
                    }

                    this.NoFolderControl = reader.ReadBoolean();
                    if (!this.NoFolderControl) {
                        count = reader.ReadInt32();
                        this.EnabledFolders = new string[count];
                        for (i = 0; i < count; i++) {
                            this.EnabledFolders[i] = reader.ReadString();
                        }
                    } else {
                        this.EnabledFolders = new string[0];
                    }
                    // Only a ForksLibException is absorbed here, and it also clears any pairs
                    // added before the failure. A repeated schema name makes Dictionary.Add throw
                    // ArgumentException, which none of the catch blocks in Restore handle.
                    try {
                        sites = reader.ReadInt32();
                        for (i = 0; i < sites; i++) {
                            this.AdditionalMaxUsers.Add(reader.ReadString(), reader.ReadInt32());
                        }
                    } catch (ForksLibException) {
                        this.AdditionalMaxUsers.Clear();
                    }
                    try {
                        // Menu, CreateDate and CustomerServiceID fall back independently, to the
                        // same values their fields start with.
                        this.Menu = reader.ReadString();
                    } catch {
                        this.Menu = string.Empty;
                    }
                    try {
                        this.CreateDate = reader.ReadDateTime();
                    } catch {
                        this.CreateDate = new DateTime(1999, 1, 1);
                    }
                    try {
                        this.CustomerServiceID = reader.ReadInt64();
                    } catch {
                        this.CustomerServiceID = 0;
                    }
                    try {
                        // If the device section cannot be read, device control is left on
                        // (NoDeviceControl false) with an empty device list.
                        this.NoDeviceControl = reader.ReadBoolean();
                        if (!this.NoDeviceControl) {
                            count = reader.ReadInt32();
                            this.EnabledDevices = new string[count];
                            for (i = 0; i < count; i++) {
                                this.EnabledDevices[i] = reader.ReadString();
                            }
                        } else {
                            this.EnabledDevices = new string[0];
                        }
                    } catch {
                        this.NoDeviceControl = false;
                        this.EnabledDevices = new string[0];
                    }
#pragma warning restore CA1806
                }
            } catch (ForksLibException) {
                // ForksLibException, FormatException and IOException that are not handled inside
                // are all reported as one WpfException about a damaged license file.
                throw new WpfException("授权文件被破坏");
            } catch (FormatException) {
                throw new WpfException("授权文件被破坏");
            } catch (IOException) {
                throw new WpfException("授权文件被破坏");
            }
        }

        public void ProcessDFResString() {
            // Replaces each enabled folder name with its DataFormUtil.ProcessResString result;
            // LicenseMan calls this before it caches the info.
            this.EnabledFolders = this.EnabledFolders.ESelect(DataFormUtil.ProcessResString);
        }

        /// <summary>
        /// Changed only through Interlocked in RequestLogin and OnLogout; there is no setter.
        /// </summary>
        int mCurrentUsers;
        /// <summary>
        /// 当前已登陆数量
        /// </summary>
        public int CurrentUsers {
            get {
                return this.mCurrentUsers;
            }
        }

        private static bool IsDefaultRoleSchemaUser(WpfUser user) {
            return user.RoleSchema == DefaultRoleSchemaName;
        }

        /// <summary>
        /// 请求登陆
        /// </summary>
        /// <returns></returns>
        public bool RequestLogin(WpfUser user) {
            // Admins are never counted, and OnLogout returns early for them as well, so the
            // counters stay in step.
            if (user.IsUserAdmin) {
                return true;
            }

            if (IsDefaultRoleSchemaUser(user)) {
                // Increments first and rolls back when over the limit. With MaxUsers 10 and 10
                // users counted, the count goes to 11, which is more than 10, and back to 10. The
                // login is then refused unless NoSiteNumberLimit is set, in which case it is
                // accepted without being counted.
                var newCount = Interlocked.Increment(ref this.mCurrentUsers);
                if (newCount > this.MaxUsers) {
                    Interlocked.Decrement(ref this.mCurrentUsers);
                    if (!NoSiteNumberLimit) {
                        return false;
                    }
                }
                return true;
            }

            // Lookup, insertion and increment for non-default schemas run under one lock on this
            // instance, so concurrent logins of the same schema cannot exceed the check.
            lock (this) {
                if (!this.AdditionalMaxUsers.ContainsKey(user.RoleSchema)) {
                    // A schema with no licensed limit gets a limit of 50.
                    this.AdditionalMaxUsers.Add(user.RoleSchema, 50);
                }
                if (!this.AdditionalMaxUsers.ContainsKey(user.RoleSchema)) {
                    if (!NoSiteNumberLimit) {
                        return false;
                    }
                }
                if (!this.AdditionalCurrentUsers.ContainsKey(user.RoleSchema)) {
                    this.AdditionalCurrentUsers.Add(user.RoleSchema, 0);
                }
                if (this.AdditionalMaxUsers.ContainsKey(user.RoleSchema)) {
                    // The limit is treated as reached when the count equals it. With
                    // NoSiteNumberLimit set, the login passes and the count can rise above the
                    // limit.
                    if (this.AdditionalCurrentUsers[user.RoleSchema] == this.AdditionalMaxUsers[user.RoleSchema]) {
                        if (!NoSiteNumberLimit) {
                            return false;
                        }
                    }
                }
                this.AdditionalCurrentUsers[user.RoleSchema]++;
                return true;
            }
        }

        /// <summary>
        /// 其他人登出
        /// </summary>
        public void OnLogout(WpfUser user) {
            if (user.IsUserAdmin) {
                return;
            }

            if (IsDefaultRoleSchemaUser(user)) {
                // Default-schema logouts mirror the Interlocked increment in RequestLogin.
                var newCount = Interlocked.Decrement(ref this.mCurrentUsers);
                PCheck.Assert(newCount >= 0);
            } else {
                lock (this) {
                    // The Dictionary indexer throws KeyNotFoundException if this schema never went
                    // through RequestLogin.
                    this.AdditionalCurrentUsers[user.RoleSchema]--;
                }
            }
        }
    }
    /// <summary>
    /// Static holder for the cached LicenseInfo and FolderControl, both created on first access.
    /// </summary>
    static class LicenseMan {
        /// <summary>
        /// Returns true for every url.
        /// </summary>
        public static bool RequestUrl(string url) {
            return true;
        }
        static LicenseInfo mInfo;
        static FolderControl mFolderControl;
        static bool mFolderControlInitialized;

        static object mFolderControlLock;
        static bool mInfoInitialized;

        static object mInfoLock;
        /// <summary>
        /// LazyInitializer runs InitFeatureControl once under mFolderControlLock. It is the
        /// initialized flag, not a null check, that decides whether the factory runs.
        /// </summary>
        internal static FolderControl FolderControl { get { return LazyInitializer.EnsureInitialized(ref mFolderControl, ref mFolderControlInitialized, ref mFolderControlLock, () => InitFeatureControl(Info)); } }

        public static LicenseInfo Info {
            get {
                // The factory loads the info through Init, which asks Wpf.Platform, and applies
                // ProcessDFResString before the value is cached.
                return LazyInitializer.EnsureInitialized(ref mInfo, ref mInfoInitialized, ref mInfoLock, () => Init().Tee(x => x.ProcessDFResString()));
            }
        }

        internal static void Init(LicenseInfo info) {
            // Sets the cached info directly, bypassing the lazy getter, and runs
            // InitFeatureControl for its side effects on FeatureUtil, UrlMapper and the plugins.
            mInfo = info.Tee(x => x.ProcessDFResString());
            InitFeatureControl(mInfo);
            //Reset must be in the license file! because the program might be running on different domains, the reset of ResetUtil is per-domain
            ResetUtil.Add(Reset);
        }

        /// <summary>
        /// Nulls the cached values and detaches PluginMenu.GetLicenseEnabled.
        /// </summary>
        private static void Reset() {
            mInfo = null;
            mFolderControl = null;
            PluginMenu.GetLicenseEnabled = null;
        }

        public static void InitExpriedInfo(LicenseInfo info, FolderControl folderControl) {
            // Copies only the expiry date onto the control.
            folderControl.ExpireDate = info.Expire;
        }

        /// <summary>
        /// 初始化功能授权信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        static FolderControl InitFeatureControl(LicenseInfo info) {
            //企业项目服务设置
            FeatureUtil.mCustomerServiceID = info.CustomerServiceID;

            // Builds the control in layers. License values are applied first, then both controls
            // are switched off, then optional files in the config folder turn a control back on
            // with extra names, or replace the menu text or the customer service id.
            var result = new FolderControl();
            // Other subsystems leave SiteNumberInfo null.
            if (Wpf.SubSystem == "MainSystem") {
                // 只有MainSystem处理人数限制
                result.SiteNumberInfo = GetSiteNumberInfo(info);
            }
            InitExpriedInfo(info, result);
            result.NoFolderControl = info.NoFolderControl;
            // License folder names are copied only when the license itself has folder control on.
            if (!result.NoFolderControl && info.EnabledFolders != null) {
                foreach (var item in info.EnabledFolders) {
                    result.EnableFeatureNames.Add(item);
                }
            }
            result.NoDeviceControl = info.NoDeviceControl;
            // A null device list is treated as empty.
            foreach (var item in info.EnabledDevices ?? Array<string>.Empty) {
                result.EnableDevices.Add(item);
            }

            // 最新的WPF去掉菜单权限控制
            result.NoDeviceControl = true;
            // From here, license folder and device lists take effect only if a matching Debug file
            // re-enables control. The file's names are then added to the names the lists already
            // hold.
            result.NoFolderControl = true;

            //开启调试时使用的开发功能控制
            string fea = Path.Combine(Wpf.Settings.ConfigFolder, "DebugFeature.txt");
            if (FS.FileExists(fea)) {
                result.NoFolderControl = false;
                // Splits on CR, LF and space and drops empty entries, so "/a\r\n/b c" yields "/a",
                // "/b" and "c".
                string[] fNames = FS.ReadAllText(fea, System.Text.Encoding.UTF8, false).Split(new char[] { '\r', '\n', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var fName in fNames) {
                    result.EnableFeatureNames.Add(fName);
                }
            }

            //开启调试时使用的开发功能控制
            string dev = Path.Combine(Wpf.Settings.ConfigFolder, "DebugDevice.txt");
            if (FS.FileExists(dev)) {
                result.NoDeviceControl = false;
                string[] deviceNames = FS.ReadAllText(dev, System.Text.Encoding.UTF8, false).Split(new char[] { '\r', '\n', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var fName in deviceNames) {
                    result.EnableDevices.Add(fName);
                }
            }

            //开启调试时替换菜单配置
            string menuFileName = Path.Combine(Wpf.Settings.ConfigFolder, "DebugMenu.xml");
            if (FS.FileExists(menuFileName)) {
                // Overwrites Menu on the shared LicenseInfo, so later readers of Info see the
                // file's text.
                info.Menu = FS.ReadAllText(menuFileName, System.Text.Encoding.UTF8, false);
            }
            string debugCustomerServiceIDFile = Path.Combine(Wpf.Settings.ConfigFolder, "DebugCustomerServiceID.txt");
            if (FS.FileExists(debugCustomerServiceIDFile)) {
                // Int64.Parse throws FormatException on text that is not a number, and it is not
                // caught here.
                FeatureUtil.mCustomerServiceID = Int64.Parse(FS.ReadAllText(debugCustomerServiceIDFile, System.Text.Encoding.UTF8, false));
            }

            // 确保勾选的权限都有被依赖的权限
            FeatureUtil.CheckRequires(result.EnableFeatureNames);

            // 触发Wpf.GlobalFetureResources的初始化
            InitGlobalFetureResources();

            if (!string.IsNullOrEmpty(info.Menu)) {
                // The as-cast yields null when the parsed root is not a DesignMenuRoot.
                result.Menu = Forks.EnterpriseServices.DFXaml2.DFXamlUtil.Load(info.Menu) as DesignMenuRoot;
                // Outside Test start-up, any PC menu resource missing from the licensed tree is
                // added under a "/未定义的" prefix. For example, a folder named "Sales" becomes
                // "/Sales" and then "/未定义的/Sales".
                if ((Wpf.StartUpType & StartUpType.Test) != StartUpType.Test) {
                    // 在被替换后升级文件夹，不能删除老的文件夹树中的节点，部分客户没有把所有的文件夹 加到授权中
                    foreach (var folder in PluginManager.Current.GlobalMenuResources.Values) {
                        if (!folder.IsPCMenu) continue;
                        if (result.Menu.Find(folder.Identity) == null) {
                            if (!folder.Name.StartsWith("/")) folder.Name = "/" + folder.Name;
                            folder.Name = "/未定义的" + folder.Name;
                            result.Menu.AddFromMenuResource(folder);
                        }
                    }
                }
                // Setting DesignMenu also clears UrlMapper's cached root menu.
                UrlMapper.DesignMenu = result.Menu;
            } else {
                // Without menu text, the tree is built from every PC menu resource.
                var menu = new DesignMenuRoot();
                foreach (var folder in PluginManager.Current.GlobalMenuResources.Values) {
                    if (!folder.IsPCMenu) continue;
                    menu.AddFromMenuResource(folder);
                }
                UrlMapper.DesignMenu = result.Menu = menu;
            }

            foreach (var plugin in PluginManager.Current.Plugins) {
                var extraInfo = plugin.GetExtraInfo();
                // Each plugin's LicensedSecurity is derived from its Security, filtered by this
                // control.
                extraInfo.LicensedSecurity = FeatureUtil.GetEnabledFunctionGroups(extraInfo.Security, result);
            }
            //Reset must be in the license file! because the program might be running on different domains, the reset of ResetUtil is per-domain
            ResetUtil.Add(Reset);
            return result;
        }

        /// <summary>
        /// 需要获取一下，为下面的文件夹和接口添加肌肤模块权限做准备
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals")]
        private static void InitGlobalFetureResources() {
            Dictionary<string, PluginFeatureResource> globalFeatures = PluginManager.Current.GlobalFetureResources;
        }

        private static string GetSiteNumberInfo(LicenseInfo info) {
            if (info.NoSiteNumberLimit) {
                return "无限制人数";
            } else {
                // For example, a default display name "Staff" with MaxUsers 20 and a schema
                // "Guest" limited to 5 gives "Staff:20 Guest:5". Schemas not in the settings, or
                // with a limit of 0, are skipped.
                var result = new System.Text.StringBuilder(string.Format("{0}:{1}", Wpf.Settings.RoleSchemas["default"].DisplayName, info.MaxUsers));
                if (Wpf.RoleSchemaEnabled) {//上面已经获取了默认用户数
                    foreach (var item in info.AdditionalMaxUsers) {
                        if (!Wpf.Settings.RoleSchemas.Contains(item.Key)) {
                            continue;
                        }
                        if (item.Value == 0) {
                            continue;
                        }
                        result.Append(string.Format(" {0}:{1}", Wpf.Settings.RoleSchemas[item.Key].DisplayName, item.Value));
                    }
                }
                return result.ToString();
            }
        }

        /// <summary>
        /// 获取授权文件
        /// </summary>
        /// <returns></returns>
        private static LicenseInfo Init() {
            // Delegates to the platform; LicenseMan.Info caches the result.
            return Wpf.Platform.GetLicenseInfo();
        }
    }
}
