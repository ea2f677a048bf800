/*
 * These xUnit tests install the test class as the host's log and operations API, then create and
 * dispose EntryPoint. They check the host log lines, the Sentry event, the menu button and popup,
 * the Sentry tags, and how stop handles a failing button removal. They also check how IikoSink
 * maps Serilog levels onto host log calls.
 */
using Plugin.Extensions;
using Resto.Front.Api;
using Sentry;
using Serilog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// The test plays the host: it is the host log, the operations API and the view manager.
    /// One class, since the host context and Log.Logger are static.
    /// </summary>
    public class EntryPointTests : ILog, IOperationService, ITerminal, IRestaurant, IViewManager
    {
        /// <summary>
        /// Each entry is "Level: message". The two-argument Error appends " | " and the exception
        /// message, and the assertions compare against these strings.
        /// </summary>
        private readonly List<string> log = new List<string>();
        private readonly Dictionary<string, Action<IViewManager>> menu = new Dictionary<string, Action<IViewManager>>();
        /// <summary>
        /// When this is set, each later button removal throws it after removing the button.
        /// </summary>
        private Exception removeFailure;
        private string popup;

        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts with an empty log and
        /// menu and sets itself as the static host context.
        /// </summary>
        public EntryPointTests()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        [Fact]
        public void StartLogsToHostAndSentryAndAddsTheMenuButton()
        {
            IReadOnlyDictionary<string, string> tags = null;
            using (new EntryPoint())
            {
                // SentryId.Empty would mean that starting captured no Sentry event.
                Assert.NotEqual(SentryId.Empty, SentrySdk.LastEventId);
                Assert.StartsWith("Warn: Start project:", log[log.Count - 1]);
                // Invokes the button with this as the view manager, which fills popup.
                menu["SailPlay"](this);
                // The popup is title + ": " + message, with projectName as the title. This gives
                // ProjectName + ": version:10.11.12, env:dev".
                Assert.Equal(Consts.ProjectName + ": version:10.11.12, env:dev", popup);
                // The processor records the tags and returns null, so Sentry drops the event. Tags
                // stays null if nothing reaches Sentry.
                SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e => { tags = e.Tags; return null; }));
                Log.Error("tagged");
            }
            // "Till 1" and "Center" come from ITerminal.Name and IRestaurant.Name below.
            Assert.Equal("Till 1", tags["TerminalName"]);
            Assert.Equal("Center", tags["RestaurantName"]);
        }

        [Fact]
        public void FailingStartIsLoggedAndThePluginStillLoads()
        {
            // A null Operations makes starting fail. The constructor must not throw, and exactly
            // one Error line must be logged.
            PluginContext.Operations = null;
            using (new EntryPoint())
            {
                Assert.StartsWith("Error: ", Assert.Single(log));
            }
        }

        [Fact]
        public void StopRemovesTheButtonAndLogsEachFailure()
        {
            new EntryPoint().Dispose();
            Assert.Empty(menu);
            Assert.Equal("Info: Plugin stopped.", log[log.Count - 1]);

            // The message and the exception text are both "remove failed", so the line reads
            // "Error: remove failed | remove failed".
            removeFailure = new InvalidOperationException("remove failed");
            new EntryPoint().Dispose();
            Assert.Contains("Error: remove failed | remove failed", log);
            Assert.Equal("Info: Plugin stopped.", log[log.Count - 1]);

            // The log is cleared so the earlier Error lines don't count. An
            // InvalidComObjectException must produce no Error line.
            log.Clear();
            removeFailure = new InvalidComObjectException("gone");
            new EntryPoint().Dispose();
            Assert.DoesNotContain(log, line => line.StartsWith("Error"));
            Assert.Equal("Info: Plugin stopped.", log[log.Count - 1]);
        }

        [Fact]
        public void IikoSinkRoutesEventsByLevel()
        {
            using (new EntryPoint())
            {
                // Clearing drops the startup lines, so GetRange(0, 4) sees only these four events.
                log.Clear();
                Log.Error(new InvalidOperationException("boom"), "error {Number}", 1);
                Log.Error("error");
                Log.Information("info");
                Log.Fatal(new InvalidOperationException("down"), "fatal");
            }
            // "error {Number}" with 1 renders as "error 1" plus " | boom". Fatal maps to the
            // host's Error and Information maps to Info.
            Assert.Equal(new[] { "Error: error 1 | boom", "Error: error", "Info: info", "Error: fatal | down" }, log.GetRange(0, 4));

            log.Clear();
            // With a comma as the decimal separator, 1.5 renders as "1,5".
            new LoggerConfiguration().WriteTo.IikoSink(new NumberFormatInfo { NumberDecimalSeparator = "," })
                .CreateLogger().Information("{Value}", 1.5);
            Assert.Equal("Info: 1,5", Assert.Single(log));
        }

        void ILog.Error(string message) => log.Add("Error: " + message);

        void ILog.Error(string message, Exception exception) => log.Add("Error: " + message + " | " + exception.Message);

        void ILog.Info(string message) => log.Add("Info: " + message);

        void ILog.Warn(string message) => log.Add("Warn: " + message);

        ITerminal IOperationService.GetHostTerminal() => this;

        IRestaurant IOperationService.GetHostRestaurant() => this;

        IDisposable IOperationService.AddButtonToPluginsMenu(string caption, Action<IViewManager> callback)
        {
            // Dictionary.Add throws on a duplicate caption, so each EntryPoint must remove its
            // button before the next one starts.
            menu.Add(caption, callback);
            return new Subscription(() =>
            {
                // The button is removed before the failure is thrown, so the menu ends up empty
                // even when Dispose throws.
                menu.Remove(caption);
                if (removeFailure != null)
                {
                    throw removeFailure;
                }
            });
        }

        void IViewManager.ShowOkPopup(string title, string message) => popup = title + ": " + message;

        Guid ITerminal.Id => Guid.Empty;

        string ITerminal.Name => "Till 1";

        string IRestaurant.Name => "Center";

        string IRestaurant.DepartmentCode => "42";

        /// <summary>
        /// Wraps an action as the IDisposable returned to the plugin. Dispose just runs it.
        /// </summary>
        private sealed class Subscription : IDisposable
        {
            private readonly Action dispose;

            public Subscription(Action dispose) => this.dispose = dispose;

            public void Dispose() => dispose();
        }
    }
}
