/*
 * Runs every concrete ICodeChecker found in the plugin DLL assemblies against two shared buffers,
 * one for errors and one for warnings, and puts a header with the checker's name above each
 * checker's block. Any warnings become an internal message that is sent through RemoteBL to the
 * "system" user, and any errors are stored in Wpf.LockDown.
 */
using System;
using System.Text;
using System.Reflection;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.Utils.TypeDescs;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.CommonStructs;
using FendaVan.WebPluginFramework.Plugins;
using FendaVan.WebPluginFramework.QueueTasks;
using FendaVan.WebPluginFramework.TimerTasks;

namespace FendaVan.WebPluginFramework.CodeChecker
{
    public class CodeCheckTask : ITimerTask, ITask
    {
        public string Name
        {
            get
            {
                return "代码检测";
            }
        }

        public void Execute()
        {
            var errorOutput = new StringBuilder();
            var warningOutput = new StringBuilder();

            foreach (var assembly in PluginManager.Current.GetAssembliesByType(AssemblyFileTypes.DLL)) {
                foreach (var type in assembly.GetTypes()) {
                    // Interfaces count as abstract too, so ICodeChecker itself is skipped here.
                    if(type.IsAbstract) {
                        continue;
                    }
                    if(!Type<ICodeChecker>.V.IsAssignableFrom(type)) {
                        continue;
                    }

                    // The checker needs a public parameterless constructor; otherwise
                    // CreateInstance throws and the whole run stops.
                    var checker = (ICodeChecker)Activator.CreateInstance(type);

                    // Lengths are taken before the call so that growth shows whether this checker
                    // wrote anything. The header is then inserted at the old length, just before
                    // the checker's own lines: with 40 characters already present and 25 added,
                    // the header goes in at 40.
                    var errorLength = errorOutput.Length;
                    var warningLength = warningOutput.Length;

                    checker.Check(errorOutput, warningOutput);

                    if (errorOutput.Length > errorLength) {
                        errorOutput.Insert(errorLength, string.Format("======{0}======\r\n", checker.Name));
                    }

                    if (warningOutput.Length > warningLength) {
                        warningOutput.Insert(warningLength, string.Format("======{0}======\r\n", checker.Name));
                    }
                }
            }

            if (warningOutput.Length>0) {
                warningOutput.Insert(0, string.Format("{0}系统代码报警\r\n", Wpf.SubSystem));
                // Every \r\n, including those in the checker headers, becomes <br> in the message
                // body.
                warningOutput = warningOutput.Replace("\r\n", "<br>");
                var message = MessageStruct.New("internal", "报警", warningOutput.ToString());

                var spc = new DomainSpace();
                spc["message"] = message;
                spc["userNames"] = new[] { "system" };

                RemoteBL.Call("/MainSystem/Main/Messages/SendMessageMethod", spc);
            }

            if(errorOutput.Length>0) {
                // The error text is stored as plain text without the <br> conversion, and this
                // method leaves LockDown unchanged when there are no errors.
                Wpf.LockDown = errorOutput.ToString();
            }
        }
    }
}
