// A by-hand try of the floor programs (README): serves the plant server's site behind the licence on 127.0.0.1 as the
// station tests have it (master data; user tester, password secret, in the role $ROLE, default 排宰员) with one lot of
// today started (order 1) and one waiting, and prints its URL for ButcherClient.xml and its database file. Run from the work tree after bash test.sh:
//   csharp tests/Quasalia.Tests/Clients/serve-floor.csx
// With CENTRAL=<the central B3 stand-in's Rest.aspx URL> its address is set and tester's upload ticket fetched: the site's
// timer tasks sync with it (README).
LoadAssembly("tests/Quasalia.Tests/bin/Release/Quasalia.Tests.dll");
LoadAssembly("tests/Quasalia.Tests/bin/Release/BO.dll");
LoadAssembly("tests/Quasalia.Tests/bin/Release/Forks.dll");
LoadAssembly("tests/Quasalia.Tests/bin/Release/QUASALIA.B3ClientService.dll");
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Quasalia.Tests.Clients;
var floor = new Floor();
using (var session = floor.Server.Session()) {
    var role = new DQUpdateDom(typeof(QUASALIA.B3ClientService.BO.EmpInfoTable));
    role.Columns.Add(new DQUpdateColumn("Role", Environment.GetEnvironmentVariable("ROLE") ?? "排宰员"));
    session.ExecuteNonQuery(role);
    session.Commit();
}
var central = Environment.GetEnvironmentVariable("CENTRAL");
if (central != null) Console.WriteLine("joined " + central + ", tester's ticket " + Quasalia.Tests.ClientService.CentralAndPlant.Join(floor.Server, central));
var waiting = StationTests.NewLot(DateTime.Today, 0);
var started = StationTests.NewLot(DateTime.Today, 10);
// The host's own session signs out: the test's licence has two seats, the launcher takes the other.
var signedOut = floor.Server.App.Get("Mobile/Login.aspx").Status;
Console.WriteLine("serving " + BO.Utils.ButcherAppContext.Context.UrlConfig.ServerUrl);
Console.WriteLine("database " + System.IO.Path.Combine(floor.Server.App.Root, "App_Data/B3ClientService.db"));
System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
