/*
 * Adds a SailPlay button to the host's plugins menu that shows an OK popup with the project name,
 * version and environment. It logs start and stop through Serilog's static logger.
 */
using Serilog;
using System;
using System.Collections.Generic;

namespace Plugin.SailPlay
{
    public static class Main
    {
        /// <summary>
        /// Each host subscription is pushed onto subscriptions, so EntryPoint.Dispose releases it.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            // Operations is set only by PluginContext.Initialize. Run must come after it, or this
            // line throws a NullReferenceException.
            subscriptions.Push(PluginContext.Operations.AddButtonToPluginsMenu("SailPlay",
                viewManager => viewManager.ShowOkPopup(projectName, $"version:{releaseVersion}, env:{releaseType}")));
            Log.Information("SailPlay integration is running.");
        }

        public static void Stop()
        {
            Log.Information("SailPlay integration stopped.");
        }
    }
}
