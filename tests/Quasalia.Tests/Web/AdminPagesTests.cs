/*
 * Drives the system administration pages end to end, on one PortalSite shared by the whole class
 * through IClassFixture, so state that one test leaves on the site is seen by the others. PageForm
 * loads a page, keeps its form fields, and posts back by button caption or postback target. Alerts
 * pulls out the messages the response shows. Each test then checks what the page did by reading
 * files under the site root or config, the database through the fixture, or a fresh GET. Several
 * tests undo their own changes before they end, by restoring defaults, clearing or deleting, so
 * later tests start from the same state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using FendaVan.WebPluginFramework.Rpcs;
using Newtonsoft.Json.Linq;
using Quasalia.TestHost;
using Xunit;

namespace Quasalia.Tests.Web {

    /// <summary>The system administration pages (job W6), each used as the user system uses it in the browser.</summary>
    public class AdminPagesTests : IClassFixture<PortalSite> {

        readonly PortalSite mSite;
        readonly WebApp mApp;

        /// <summary>
        /// mApp is the site's web application. mSite is kept for database queries and logging in.
        /// </summary>
        public AdminPagesTests(PortalSite site) {
            mSite = site;
            mApp = site.App;
        }

        /// <summary>
        /// Paths of files kept in the site's config folder, such as Parameters.txt and wpf.log.
        /// </summary>
        string ConfigFile(string name) {
            return Path.Combine(mApp.Root, "config", name);
        }

        [Fact]
        public void ASystemParameterIsSavedToTheParametersFileAndShownAgain() {
            var form = new PageForm(mApp, "Tools/SystemParameterEditor.aspx?p=System");
            Assert.Contains("系统参数设置", form.Html);
            // The value is typed with spaces around it. Both the parameters file and the reloaded
            // page must hold it without them, which shows that saving trims it.
            form.Fields[form.TextFields.Single()] = " http://127.0.0.1:8089/B7/ ";
            Assert.Equal(new[] { "保存成功" }, PageForm.Alerts(form.Click("保存").Text));
            Assert.Contains(">http://127.0.0.1:8089/B7/<", File.ReadAllText(ConfigFile("Parameters.txt")));
            Assert.Contains("value=\"http://127.0.0.1:8089/B7/\"", mApp.Get("Tools/SystemParameterEditor.aspx?p=System").Text);
        }

        [Fact]
        public void TheSqlListShowsTheSlowestStatementsAndLogsThemToAFileInTheSite() {
            // The log=1 request turns on logging to the site's sql.log, and log=0 below turns it
            // off again.
            var list = mApp.Get("Tools/SqlList.aspx?log=1").Text;
            Assert.Contains("最高并发：", list);
            // Figures are read only after the slowest-queries heading. An empty figure counts as
            // 0, and thousands separators are removed, so "1,234" becomes 1234.
            var slowest = Regex.Matches(list.Substring(list.IndexOf("最慢的查询", StringComparison.Ordinal)), @"<li>.+?&nbsp;([\d,]*) ms</li>", RegexOptions.Singleline).Cast<Match>()
                .Select(m => m.Groups[1].Value.Length == 0 ? 0 : int.Parse(m.Groups[1].Value.Replace(",", ""))).ToList();
            Assert.Equal(20, slowest.Count);
            // The list must already come sorted from slowest to fastest.
            Assert.Equal(slowest.OrderByDescending(ms => ms), slowest);
            // While logging is on, this page runs the SQLite version query, and that query must
            // then appear in sql.log.
            mApp.Get("Tools/VersionInfo.aspx");
            mApp.Get("Tools/SqlList.aspx?log=0");
            Assert.Contains("SELECT ('SQLite ' || sqlite_version())", File.ReadAllText(Path.Combine(mApp.Root, "sql.log")));
            // A log path that climbs out of the application directory is refused with a message.
            Assert.Contains("日志路径必须位于应用程序目录内", mApp.Get("Tools/SqlList.aspx?log=1&path=../sql.log").Text);
        }

        [Fact]
        public void VersionInfoListsThePluginsAndTheDatabasesHealth() {
            var page = mApp.Get("Tools/VersionInfo.aspx").Text;
            foreach (var plugin in new[] { "B3业务框架", "主系统", "系统" }) Assert.Contains(">" + plugin + "<", page);
            Assert.Contains("SQLite 3.", page);
            Assert.Contains("健康状况: <span class=score-green></span>", page);
            Assert.Contains("硬盘: <span class=score-green>", page);
        }

        /// <summary>Opened from the portal (which reads the menus), the menu's XAML is saved when it is well formed, and deleted again.</summary>
        [Fact]
        public void TheDebugMenuIsSavedAsWellFormedXamlAndRestored() {
            // Center.aspx is loaded first, before the menu setting page is opened.
            mApp.Get("Center.aspx");
            var form = new PageForm(mApp, "DebugMenuSetting.aspx");
            var xaml = form.Fields[form.TextFields.Single()];
            // A cut-off XAML string is refused with the XML parser's message, and no DebugMenu.xml
            // is written.
            form.Fields[form.TextFields.Single()] = "<DesignMenu";
            Assert.StartsWith("Unexpected end of file", PageForm.Alerts(form.Click("保存").Text).Single());
            Assert.False(File.Exists(ConfigFile("DebugMenu.xml")));
            form.Fields[form.TextFields.Single()] = xaml;
            // The untouched XAML is well formed, so it is saved as DebugMenu.xml.
            Assert.Equal(new[] { "保存成功,请重新启动刷新菜单" }, PageForm.Alerts(form.Click("保存").Text));
            Assert.Equal(xaml.Trim(), File.ReadAllText(ConfigFile("DebugMenu.xml")).Trim());
            // Restoring the default deletes the saved menu. A second restore finds nothing to
            // delete and says the menu is already in its initial state.
            Assert.Equal(new[] { "恢复成功,请重新启动刷新菜单" }, PageForm.Alerts(form.Click("恢复缺省").Text));
            Assert.Equal(new[] { "菜单已是初始状态" }, PageForm.Alerts(form.Click("恢复缺省").Text));
        }

        [Fact]
        public void AHelpPageIsShownUnderItsTopBar() {
            Directory.CreateDirectory(Path.Combine(mApp.Root, "Help"));
            File.WriteAllText(Path.Combine(mApp.Root, "Help", "Weigh.html"), "<html><body>过磅说明</body></html>");
            // An ID that has a file under Help is framed directly. An ID with no file frames the
            // NoHelp page.
            Assert.Contains("<frame src='../Help/Weigh.html'/>", mApp.Get("Tools/ViewHelp.aspx?ID=Weigh").Text);
            Assert.Contains("过磅说明", mApp.Get("Help/Weigh.html").Text);
            Assert.Contains("<frame src='ViewHelp.aspx?NoHelp=1'/>", mApp.Get("Tools/ViewHelp.aspx?ID=Cut").Text);
        }

        /// <summary>The target that the element holding the text posts back to (a row's double click, a link).</summary>
        internal static string PostBackOf(string html, string text) {
            // Uses the first occurrence of the text and takes the last postback target found
            // before it, whether the quotes are written as ' or &#39;. Text that is not found
            // gives -1, and Substring then throws.
            var at = html.IndexOf(">" + text + "<", StringComparison.Ordinal);
            return WebUtility.HtmlDecode(Regex.Matches(html.Substring(0, at), @"__doPostBack\((?:&#39;|')([^&']+)").Cast<Match>().Last().Groups[1].Value);
        }

        /// <summary>Chooses in the page's choice box of that data kind as the browser's drop list does: code, text, post back.</summary>
        internal static void Choose(PageForm form, string dataKind, string code, string text) {
            // The element id comes from the control that carries the data kind. The posted field
            // name uses '$' where the id uses '_', so "a$b$CodeInput" matches the id "a_b". Single
            // throws unless exactly one field matches.
            var id = Regex.Match(form.Html, @"id=""(\w+)""[^>]* dataKind=""" + dataKind + @"""").Groups[1].Value;
            var name = form.Fields.Keys.Single(k => k.Replace('$', '_') == id + "_CodeInput");
            form.Fields[name] = code;
            form.Fields[name.Replace("$CodeInput", "$ArgInput")] = text;
            // Posting back to the control's own name makes the page react to the chosen code, as
            // the drop list does in the browser.
            form.PostBack(name.Replace("$CodeInput", ""));
        }

        [Fact]
        public void AConfigurationItemIsEditedInItsDialogAndSavedToTheParametersFile() {
            var list = mApp.Get("OnlineConfiguration/MainPage.aspx").Text;
            Assert.Contains(">密码最小长度<", list);
            Assert.Contains("<option value=\"密码策略\">密码策略</option>", list);
            var form = new PageForm(mApp, "OnlineConfiguration/EditDialog.aspx?Name=Quasalia.MainSystem.MainSystemConfig.PasswordMinLength");
            Assert.Contains("密码最小长度", form.Html);
            // A non-numeric value fails to parse, and the framework's FormatException message is
            // shown as the alert.
            form.Fields[form.TextFields.Single()] = "八";
            Assert.Equal(new[] { "Input string was not in a correct format." }, PageForm.Alerts(form.Click("确定").Text));
            form.Fields[form.TextFields.Single()] = "6";
            // A value that is accepted closes the dialog by posting a message to the parent
            // window.
            Assert.Contains("parent.postMessage('returnValue1','*')", form.Click("确定").Text);
            Assert.Contains(">6</Int32>", File.ReadAllLines(ConfigFile("Parameters.txt")).Single(l => l.Contains("PasswordMinLength")));
            Assert.Contains(">6<", Regex.Match(mApp.Get("OnlineConfiguration/MainPage.aspx").Text, "密码最小长度.*?</tr>", RegexOptions.Singleline).Value);
            // Setting the item back to its default removes its line from Parameters.txt.
            form.Click("设为默认");
            Assert.DoesNotContain("PasswordMinLength", File.ReadAllText(ConfigFile("Parameters.txt")));
        }

        [Fact]
        public void PrintTemplatesAreListedPickedChangedCheckedAndRestored() {
            // Two bill report templates are written under config/billreports/B3Frameworks, so the
            // list shows exactly two records.
            var folder = Directory.CreateDirectory(Path.Combine(mApp.Root, "config", "billreports", "B3Frameworks")).FullName;
            foreach (var bill in new[] { "Notice|通知单", "Employee|员工卡" })
                File.WriteAllText(Path.Combine(folder, bill.Split('|')[0] + ".xml"),
                    "<BillReport xmlns=\"urn:BillReport\" version=\"1\" displayName=\"" + bill.Split('|')[1] + "\"><Bands /></BillReport>");
            var form = new PageForm(mApp, "Tools/ReportManage.aspx");
            Assert.Contains("共2条记录", form.Html);
            form.PostBack(PostBackOf(form.Html, "员工卡"));
            // The editor is the text field whose value is the template XML. It is found by that
            // content because other text fields come before it.
            var editor = form.TextFields.Single(f => form.Fields[f].StartsWith("<BillReport"));
            var xml = form.Fields[editor];
            form.Fields[editor] = xml.Replace(" version=\"1\"", "");
            // Removing the version attribute fails validation against the BillReport schema.
            Assert.Equal(new[] { "The required attribute 'version' is missing." }, PageForm.Alerts(form.Click("保存").Text));
            form.Fields[editor] = xml.Replace("<Bands />", "<Bands></Bands>");
            Assert.Equal(new[] { "员工卡保存成功！" }, PageForm.Alerts(form.Click("保存").Text));
            // A changed template is saved as a .chg file beside its .xml, and the .xml is left
            // untouched.
            Assert.Contains("<Bands></Bands>", File.ReadAllText(Path.Combine(folder, "Employee.chg")));
            Assert.Equal(new[] { "员工卡恢复至默认" }, PageForm.Alerts(form.Click("恢复至默认").Text));
            Assert.False(File.Exists(Path.Combine(folder, "Employee.chg")));
            // With no .chg file left, restoring reports that nothing has changed.
            Assert.Equal(new[] { "当前打印设置没有改变" }, PageForm.Alerts(form.Click("恢复至默认").Text));
            form.Fields[form.TextFields.First()] = "tzd";
            // The first text field is the search box, and "tzd" narrows the list to one record.
            Assert.Contains("共1条记录", form.Click("查询").Text);
        }

        /// <summary>Test tasks wait and run in the queue, not selectable meanwhile; those that failed stay, can be chosen and deleted.</summary>
        [Fact]
        public void QueuedTasksAreListedWithTheirStateAndTheFailedOnesDeleted() {
            var form = new PageForm(mApp, "Tools/PersistTaskList.aspx");
            form.Click("添加测试任务");
            // One click adds five test tasks.
            Assert.Equal(5, Regex.Matches(form.Html, "后台任务测试").Count);
            var busy = Regex.Matches(form.Html, ">(等待执行|正执行中)<").Count;
            Assert.True(busy > 0);
            // Each task that is waiting or running has its checkbox disabled, so it cannot be
            // chosen.
            Assert.Equal(busy, Regex.Matches(form.Html, @"<input[^>]*type=""checkbox""[^>]*disabled").Count);
            // Polls once a second, for at most 30 refreshes, until no task is waiting or running.
            for (int i = 0; i < 30 && Regex.IsMatch(form.Html, ">(等待执行|正执行中)<"); i++) {
                Thread.Sleep(1000);
                form.Click("刷新");
            }
            var failed = Regex.Matches(form.Html, ">执行失败<").Count;
            // Each failed task shows the random-number error as its reason.
            Assert.Equal(failed, Regex.Matches(form.Html, "随机数错误").Count);
            // The pattern matches only checkboxes with no disabled attribute, so only tasks that
            // are no longer busy are ticked.
            foreach (Match box in Regex.Matches(form.Html, @"<input name=""([^""]+)"" type=""checkbox"" onclick=""event.cancelBubble=true"" />"))
                form.Fields[box.Groups[1].Value] = "on";
            form.Click("删除");
            Assert.Contains("共0条记录", form.Html);
        }

        /// <summary>
        /// Registers a client named ButcherClient at version 1. The method is public and static so
        /// that it can be handed to BehindLicence as an Action.
        /// </summary>
        public static void RegisterTheFloorClient() {
            ClientCenter.Register("ButcherClient", null, "Clients/ButcherClient.zip", 1);
        }

        /// <summary>A plugin's client (registered by the test, as no plugin of the project does) gets a newer version uploaded.</summary>
        [Fact]
        public void AClientFileIsUploadedAsItsNewerVersion() {
            mApp.BehindLicence((Action)RegisterTheFloorClient);
            var form = new PageForm(mApp, "Tools/ClientUpload.aspx");
            // The upload field is the first name attribute found after the file input.
            var file = form.Html.Substring(form.Html.IndexOf("type=\"file\"", StringComparison.Ordinal));
            var fileField = Regex.Match(file, @"name=""([^""]+)""").Groups[1].Value;
            form.Fields[form.TextFields.Single()] = "二";
            // A version that is not a number is refused before the file is stored.
            Assert.Equal(new[] { "请填写正确的版本号" }, PageForm.Alerts(form.Upload("上 传", fileField, "ButcherClient.zip", new byte[] { 1, 2, 3 }).Text));
            form.Fields[form.TextFields.Single()] = "2";
            Assert.Equal(new[] { "上传成功" }, PageForm.Alerts(form.Upload("上 传", fileField, "ButcherClient.zip", new byte[] { 1, 2, 3 }).Text));
            var folder = Path.Combine(mApp.Root, "config", "ExternalClientDownloads", "ButcherClient");
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(folder, "ButcherClient.zip")));
            // Calls the ClientCenter RPC through Rest.aspx with JSON in the body, asking on behalf
            // of a client at version 1.
            Func<string, string> rpc = method => mApp.Send(new HostRequest("POST", "/B2/Rest.aspx") {
                Body = Encoding.UTF8.GetBytes("{\"id\":1,\"method\":\"/MainSystem/System/ClientCenter/" + method + "\",\"params\":[\"ButcherClient\",1]}") }).Text;
            // The uploaded version 2 is newer than 1, so the RPC returns the path of the stored
            // zip.
            Assert.Equal("{\"id\":1,\"result\":\"Config/ExternalClientDownloads/ButcherClient/ButcherClient.zip\"}", rpc("GetClientUpdateUrl"));
            Assert.Equal(new[] { "清除成功" }, PageForm.Alerts(form.Click("清 除").Text));
            // After the upload is cleared there is nothing newer, and the result is an empty
            // string.
            Assert.Equal("{\"id\":1,\"result\":\"\"}", rpc("GetClientUpdateUrl"));
        }

        /// <summary>
        /// 申请 sends the request to the central B3's stand-in; 查询 answers why not until its admin approves it, then fetches
        /// the ticket; 测试 calls the central with it.
        /// </summary>
        [Fact]
        public void AServiceTicketIsRequestedFetchedOnceApprovedAndTested() {
            var store = Path.Combine(mApp.Root, "central.json");
            string url;
            using (var central = Tests.ClientService.CentralAndPlant.StartCentral(store, out url)) {
                try {
                    var form = new PageForm(mApp, "Tools/QUASALIAServiceTicketManage.aspx");
                    // The four fields the test fills are the last four text fields on the page:
                    // device, service address, user and reason.
                    var inputs = form.TextFields.Skip(form.TextFields.Count - 4).ToList();
                    foreach (var value in new[] { "中心B3", url, "tester", "过磅上传" }.Zip(inputs, (v, f) => new { v, f })) form.Fields[value.f] = value.v;
                    Assert.Contains(">未得到授权<", form.Click("申请").Text);
                    var request = JObject.Parse(File.ReadAllText(store))["requests"].Single(r => (string)r["DeviceNumber"] == "中心B3");
                    // The request is stored with the given user and reason, and Checked starts as
                    // false.
                    Assert.Equal(new object[] { "tester", "过磅上传", false }, new object[] { (string)request["Username"], (string)request["Reason"], (bool)request["Checked"] });
                    // Until the request is approved, the query fails with RPC error -32000 and the
                    // reason why.
                    Assert.Equal(new[] { "-32000:你的申请还没有被批准" }, PageForm.Alerts(form.Click("查询").Text));
                    var approved = JObject.Parse(File.ReadAllText(store));
                    // Setting Checked in the store file approves the request, so the next query
                    // fetches the ticket.
                    approved["requests"].Single(r => (string)r["DeviceNumber"] == "中心B3")["Checked"] = true;
                    File.WriteAllText(store, approved.ToString());
                    Assert.Contains(">已得到授权<", form.Click("查询").Text);
                    Assert.Equal(new[] { "测试连接成功" }, PageForm.Alerts(form.Click("测试").Text));
                } finally {
                    // Kill runs even when an assertion fails, so the process does not outlive the
                    // test. The using block then disposes the handle.
                    central.Kill();
                }
            }
        }

        [Fact]
        public void TheFormulaFunctionsAreFoundAndExplained() {
            var form = new PageForm(mApp, "Tools/CalcFuncHelp.aspx");
            form.Fields[form.TextFields.Single()] = "m";
            // The names found for "m" come back in the order MAX, MIN, SUM.
            Assert.Equal(new[] { "MAX", "MIN", "SUM" }, Regex.Matches(form.Click("查询").Text, @"__doPostBack\([^)]*\)"">(\w+)</a>").Cast<Match>().Select(m => m.Groups[1].Value));
            // Clicking a function's link shows its signature followed by its description.
            Assert.Contains("<b>MAX(x1, x2, ...)</b><br><br>各数中最大的", form.PostBack(PostBackOf(form.Html, "MAX")).Text);
        }

        /// <summary>
        /// The grid's column settings, as its 列设置 link opens the dialog with the grid's columns: unnamed columns keep
        /// their order; an alias given there is saved for the page's grid and heads its column.
        /// </summary>
        [Fact]
        public void AGridsColumnsAreSetInTheirDialogAndKept() {
            // Opens the dialog with the given comma-separated column prompts by posting them back
            // to the page itself.
            Func<string, PageForm> open = prompts => {
                var dialog = new PageForm(mApp, "DFGridSettingDialog.aspx");
                dialog.Fields["DFGridSettingDialog_ColumnPrompts"] = prompts;
                dialog.PostBack("__Page");
                return dialog;
            };
            var unnamed = open("名称,未命名,服务地址");
            // The first postback link after the unnamed column's cell is the one that moves it,
            // and it is called with its target and argument.
            var up = Regex.Matches(unnamed.Html.Substring(unnamed.Html.IndexOf(">未命名<", StringComparison.Ordinal)), @"__doPostBack\((?:&#39;|')([^&']+)(?:&#39;|'),(?:&#39;|')([^&']*)(?:&#39;|')\)").Cast<Match>().First();
            unnamed.PostBack(WebUtility.HtmlDecode(up.Groups[1].Value), up.Groups[2].Value);
            // Moving an unnamed column is refused when the dialog is confirmed.
            Assert.Equal(new[] { "未命名列的顺序不能改变！" }, PageForm.Alerts(unnamed.Click("确定").Text));

            var grid = new PageForm(mApp, "Tools/QUASALIAServiceTicketManage.aspx");
            // The grid's own prompts are read from the script argument that its column settings
            // link passes to the dialog.
            var prompts = WebUtility.HtmlDecode(Regex.Match(grid.Html, @"args\[0\] = &#39;([^&]*)&#39;").Groups[1].Value);
            var dialog = open(prompts);
            var row = dialog.Html.Substring(dialog.Html.IndexOf(">服务地址<", StringComparison.Ordinal));
            // The alias is the last named input in the row of the service address column.
            var alias = Regex.Matches(row.Substring(0, row.IndexOf("</tr>", StringComparison.Ordinal)), @"name=""([^""]+)""").Cast<Match>().Last().Groups[1].Value;
            dialog.Fields[alias] = "地址";
            // On confirm, the dialog returns the setting through window.returnValue as an escaped
            // string, and Regex.Unescape undoes that escaping.
            var setting = Regex.Unescape(Regex.Match(dialog.Click("确定").Text, @"window.returnValue='(.*?)';window.close\(\)").Groups[1].Value);
            Assert.Contains("Alias=\"地址\"", setting);
            grid.Fields["DFGridSetting"] = setting;
            // Posting the setting back through the grid's column settings link makes the alias
            // head the column.
            Assert.Contains(">地址</a>", grid.PostBack(PostBackOf(grid.Html, " 列设置 ")).Text);
            // A fresh GET still shows the alias, so the setting was saved for the page's grid and
            // not just kept in the form.
            Assert.Contains(">地址</a>", mApp.Get("Tools/QUASALIAServiceTicketManage.aspx").Text);
        }

        /// <summary>
        /// A script for an operation of a BL (module, category and operation chosen in turn) is checked, stored and listed,
        /// and cleared again; 005's test AStoredScriptRunsBeforeAndAfterItsBLMethodAndMayRefuseTheCall runs such a script.
        /// </summary>
        [Fact]
        public void ABLMethodsScriptIsChosenCheckedStoredAndCleared() {
            var form = new PageForm(mApp, "Tools/BLMethodEventsEditPage.aspx");
            // Saving before an operation has been chosen is refused.
            Assert.Equal(new[] { "请先选择'操作'" }, PageForm.Alerts(form.Click("保存").Text));
            // Module, interface and method are chosen in that order, and each postback loads the
            // choices for the next.
            Choose(form, "Wpf_Modules", "B3Frameworks", "B3业务框架");
            Choose(form, "Wpf_BlInterfaces", "QUASALIA.B3Frameworks.BL.IEmployeeBL, QUASALIA.B3Frameworks", "员工");
            Choose(form, "Wpf_BLMethods", "QUASALIA.B3Frameworks.BL.IEmployeeBL.Insert#1", "新建");
            var script = form.TextFields.Single(f => form.Fields[f].StartsWith("class BLMethodEvents"));
            Assert.Equal("class BLMethodEvents(BLMethodEventsBase):\r\n\tdef before(self):\r\n\t\tpass\r\n\r\n\tdef after(self):\r\n\t\tpass\r\n\r\n", form.Fields[script]);
            form.Fields[script] = "import os\nclass BLMethodEvents(BLMethodEventsBase):\n\tpass\n";
            // A plain import statement in a script is refused.
            Assert.Equal(new[] { "不能直接导入,请指定导入的模块" }, PageForm.Alerts(form.Click("保存").Text));
            form.Fields[script] = "class BLMethodEvents(BLMethodEventsBase):\n\tdef before(self):\n\t\tdmo.Name = dmo.Name + '(审)'\n";
            Assert.Equal(new[] { "保存成功" }, PageForm.Alerts(form.Click("保存").Text));
            Assert.Contains(">员工<", form.Html);
            // Reads the stored script from BLMethodEventsRec, keyed by the method code. The result
            // is null when there is no row.
            Func<string> stored = () => (string)mSite.Scalar("select Script from BLMethodEventsRec where Method = @m", "@m", "QUASALIA.B3Frameworks.BL.IEmployeeBL.Insert#1");
            // Line endings may differ between the posted and the stored script, so both are
            // compared with \n.
            Assert.Equal(form.Fields[script].Replace("\r\n", "\n"), stored().Replace("\r\n", "\n"));
            form.Click("清除");
            // Clearing deletes the stored row.
            Assert.Null(stored());
        }

        /// <summary>The page asks first; confirmed, it answers and the application starts again (its start logged anew in config/wpf.log).</summary>
        [Fact]
        public void RestartAsksThenStartsTheApplicationAgain() {
            // Without Confirm=OK the page only asks, with a link that confirms.
            Assert.Contains("location.href='/B2/Tools/Restart.aspx?Confirm=OK'", mApp.Get("Tools/Restart.aspx").Text);
            // Counts how many times the application has started, from the init line written to
            // wpf.log at each start.
            Func<int> starts = () => File.ReadAllLines(ConfigFile("wpf.log")).Count(l => l.Contains("WpfInitializer: Begin init..."));
            var before = starts();
            Assert.Contains("请求已提交,MainSystem系统将重新启动", mApp.Get("Tools/Restart.aspx?Confirm=OK").Text);
            Thread.Sleep(3000);
            // After a pause, any request reaches the restarted application, and its start must be
            // logged exactly once more.
            Assert.Contains("系统没有安装您请求的帮助", mApp.Get("Tools/ViewHelp.aspx?NoHelp=1").Text);
            Assert.Equal(before + 1, starts());
            // Logs the shared site in again after the restart.
            mSite.LogIn();
        }
    }
}
