/*
 * Brings up the framework. Wpf.Init returns a context, the host start-up step is added and run,
 * three further steps run one after another, and only then is Inited set. In design mode a failure
 * is rethrown. Otherwise the failure is stored as a lock-down message, which makes the HTTP module
 * divert requests. It is also logged, and a platform restart is attempted.
 */
using System;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework.Initing;
using Forks.Utils;
using Forks.Utils.Logging;

namespace FendaVan.WebPluginFramework
{
    public static class WpfWebHost
    {
        public static void Init(string webFolder, StartUpType startUpType = StartUpType.Normal)
        {
            if ((startUpType & StartUpType.DesignMode) == StartUpType.DesignMode)
            {
                // Design mode uses a fixed application path instead of one taken from a request.
                AspUtil.InitApplicationPath("http://localhost/test");
            }
            try
            {
                InitContext context = Wpf.Init(webFolder, startUpType);

                context.AddStep(new WpfWebHostInitStartUpStep());
                context.Start();
                DelayInit(new InitHippoChoiceBoxes(), context);
                DelayInit(new Wpf.LoadParameters(), context);
                DelayInit(new InitRemoteBL(), context);
                // Reached only when every step above succeeded; the HTTP module waits for this
                // flag before attaching users.
                Wpf.Inited = true;
            }
            catch (Exception ex)
            {
                if ((startUpType & StartUpType.DesignMode) == StartUpType.DesignMode)
                {
                    throw new Exception("系统初始化失败:" + ex.Message,ex);
                }
                Wpf.LockDown = "系统初始化失败，" + ex;
                Log.New("WpfWebHost", LogLevel.Error, "Failed start up \n" + ex);
                try
                {
                    // A failing restart is logged only as a warning, so Init never throws outside
                    // design mode.
                    Wpf.Platform.Restart(webFolder);
                }
                catch (Exception ex2)
                {
                    Log.New("WpfWebHost", LogLevel.Warning, ex2.Message);
                }
            }
        }

        private static void DelayInit(IInitStep step, InitContext context)
        {
            var logger = new Logger("WpfInitiallizer - delay");
            logger.Info("Begin init " + step.Name);
            step.Execute(context);
            logger.Info("End init " + step.Name);
        }

    }
}
