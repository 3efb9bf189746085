// A by-hand try of MainSystem's site behind the licence (README): serves it on 127.0.0.1 with a new database, as the
// portal tests start it, and prints its URL; log in at Mobile/Login.aspx as the install's user system (empty password),
// then open Center.aspx (a warning waits for system in DisplayWarning.aspx; Tools/ClientUpload.aspx has a client). Run from the work tree after bash test.sh (PORT, default 8090):
//   csharp tests/Quasalia.Tests/Web/serve-main.csx
LoadAssembly("tests/Quasalia.Tests/bin/Release/Quasalia.Tests.dll");
LoadAssembly("tests/Quasalia.Tests/bin/Release/Quasalia.TestHost.exe");
// Beside it the B3 site, its subsystem, with users that MainSystem lacks (Tools/CreateLackUsers), as that page's test serves them.
var port = int.Parse(Environment.GetEnvironmentVariable("PORT") ?? "8090");
var sites = Quasalia.Tests.Web.PortalAndB3Site.On(port);
var site = sites.Portal;
site.App.BehindLicence(new Action<long, string, string>(Quasalia.Tests.Web.PortalTests.SendWarning), site.UserID("system"), "库存", "冻品库存低于下限");
// A client for Tools/ClientUpload (no plugin of the project registers one), as the administration pages' tests have it.
site.App.BehindLicence(new Action(Quasalia.Tests.Web.AdminPagesTests.RegisterTheFloorClient));
// Plates beside the install's plate 0, for Tools/PlateChange, as its test has them.
site.App.BehindLicence(new Action(Quasalia.Tests.Web.RoleSchemaPlateAndSyncPagesTests.AddPlates));
Console.WriteLine("site folder " + site.App.Root + " (print templates: config/billreports/<plugin>/*.xml); the B3 site's " + sites.B3.Root);
// The host's own session signs out: the test's licence has two seats, the browser takes one.
var signedOut = site.App.Get("Mobile/Login.aspx").Status;
Console.WriteLine("serving http://127.0.0.1:" + port + "/B2/Mobile/Login.aspx");
System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
