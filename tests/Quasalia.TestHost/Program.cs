using System;
using System.Threading;

namespace Quasalia.TestHost
{
    /// <summary>mono Quasalia.TestHost.exe WEBFOLDER [PORT [VIRTUALPATH]]: serves a copy of the web folder for tries.</summary>
    static class Program
    {
        static void Main(string[] args)
        {
            var app = WebApp.Start(args[0], args.Length > 2 ? args[2] : "/B2");
            Console.CancelKeyPress += (s, e) => app.Dispose();
            Console.WriteLine(app.Serve(args.Length > 1 ? int.Parse(args[1]) : 8090));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
