/*
 * Runs scheduled timer tasks. One background timer reloads TimerConfig.xml on each tick and then
 * runs Execute with the current time. Execute goes through the registered timers first and then
 * the configured ones. For each timer whose Match accepts the time, each task is handled in one of
 * three ways: skipped when not allowed in this subsystem, handed to QueueTaskService, or run
 * inline with a TimerTaskLog row recorded through NewLog. Execute and NewLog both swap
 * BLContext.Current to an internal context and restore the previous one in finally. Nothing runs
 * until Start is called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.Utils;
using Forks.Utils.IO;
using Forks.Utils.Timers;
using FendaVan.WebPluginFramework.QueueTasks;

namespace FendaVan.WebPluginFramework.TimerTasks
{
    internal static class TimerTaskEngine
    {
        /// <summary>
        /// Replaced on each tick by SetTimerConfig. It keeps its last value while the config file
        /// is absent.
        /// </summary>
        private static TimerConfig mConfig = new TimerConfig();
        /// <summary>
        /// Each tick refreshes mConfig before executing, so edits to the file take effect on the
        /// next tick without a restart.
        /// </summary>
        private static readonly Forks.Utils.Timers.ITimer mTimer = TimerUtil.New("TimerTaskEngine", () =>
                                      {
                                          SetTimerConfig();
                                          Execute(DateTime.Now);
                                      }, 25 * 1000, 60 * 1000, false);

        public static void Start()
        {
            mTimer.Start();
        }

        public static void SetTimerConfig()
        {
            // When the file does not exist nothing changes, so a previously loaded config stays in
            // use.
            string configFile = Path.Combine(Wpf.Settings.ConfigFolder, "TimerConfig.xml");
            if (FS.FileExists(configFile))
            {
                try
                {
                    mConfig = Forks.EnterpriseServices.DFXaml2.DFXamlUtil.Load(FS.OpenRead(configFile)) as TimerConfig;
                }
                catch (Exception exp)
                {
                    NewLog("TimerConfig.xml解析失败:" + exp.Message, BLContext.Now, false, "Parse TimerConfig",
                           default(long));
                    // A parse failure falls back to an empty config. Until the file parses again,
                    // only the registered timers run.
                    mConfig = new TimerConfig();
                }
            }
        }

        private static IEnumerable<ITimer> GetTimers(TimerConfig config)
        {
            // A lazy iterator that yields the registered timers first, then config.Timers. Execute
            // passes mConfig as it stands when the pass starts.
            foreach (ITimer timer in TimerConfig.RegistedTimers)
            {
                yield return timer;
            }
            foreach (ITimer timer in config.Timers)
            {
                yield return timer;
            }
        }

        internal static void Execute(DateTime now)
        {
            var logger = new Logger("TimerTask");
            logger.Debug("Begin Of TimerTaskEngine Execute");
            IBLContext old = BLContext.Current;
            try
            {
                // Tasks and their log writes run under an internal business context. The finally
                // block restores the caller's context even if enumeration throws.
                BLContext.Current = new WpfInternalBLContext();
                // One stopwatch is reused. Reset before Start makes each elapsed value cover only
                // the current task.
                Stopwatch sw = new Stopwatch();
                foreach (ITimer timer in GetTimers(mConfig))
                {
                    if (timer.Match(now))
                    {
                        foreach (ITimerTask action in timer.TimerTasks)
                        {
                            // A task whose type fails the subsystem check is logged as a warning
                            // and skipped, and no TimerTaskLog row is written for it.
                            if (!SubSystemMatchAttribute.Match(action.GetType()))
                            {
                                logger.Warning(string.Format("定时任务{0}不应在系统{1}中执行",
                                                             action.GetType().FullName,
                                                             Wpf.SubSystem));
                                continue;
                            }
                            // Queue tasks are neither run nor timed here, and this method writes
                            // no log row for them.
                            if (action is IExecuteInQueueTask)
                            {
                                QueueTaskService.Add(action);
                                logger.Debug(action.Name + "定时任务被添加到后台任务执行");
                                continue;
                            }

                            logger.Debug(action.Name + " Executing");
                            sw.Reset();
                            sw.Start();
                            try
                            {
                                // CheckTimerTask is inside the try, so if it throws, the task is
                                // not executed and is recorded as a failure with the exception
                                // text.
                                TaskIntervalException.CheckTimerTask(action);
                                action.Execute();
                                sw.Stop();
                                NewLog(string.Empty, now, true, action.Name, sw.ElapsedMilliseconds);
                            }
                            catch (Exception exp)
                            {
                                sw.Stop();
                                // A failing task is logged with its message and stack trace, and
                                // the loop continues with the next task.
                                NewLog((exp.Message + "\r\n" + exp.StackTrace), now, false, action.Name,
                                       sw.ElapsedMilliseconds);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Only errors outside the per-task try reach here, for example from Match or from
                // enumerating timers, and they end the whole pass.
                logger.Error(exp.Message);
            }
            finally
            {
                BLContext.Current = old;
            }
            logger.Debug("End Of TimerTaskEngine Execute");
        }

        /// <summary>
        /// Writes one TimerTaskLog row. Any failure goes to the logger and is swallowed, so callers
        /// never see an exception. SetTimerConfig calls this outside Execute, which is why it sets
        /// up its own internal context.
        /// </summary>
        internal static void NewLog(string errorDescribe, DateTime executeTime, bool successful, string task,
                                    long elapsedMilliseconds)
        {
            var logger = new Logger("TimerTask");
            IBLContext old = BLContext.Current;
            try
            {
                logger.Debug("New TimerTaskLog");
                BLContext.Current = new WpfInternalBLContext();
                BIFactory.Create<ITimerTaskLogBL>().Insert(new TimerTaskLog()
                                                               {
                                                                   ErrorDescribe = errorDescribe,
                                                                   ExecuteTime = executeTime,
                                                                   Successful = successful,
                                                                   Task = task,
                                                                   ElapsedMilliseconds = elapsedMilliseconds
                                                               });
            }
            catch (Exception exp)
            {
                logger.Error(exp.Message);
            }
            finally
            {
                BLContext.Current = old;
            }
        }
    }
}
