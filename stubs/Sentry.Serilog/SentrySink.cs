// Replacement for Sentry's Serilog sink, which no registry serves: it hands each log event on to
// the Sentry SDK, as an event at or above MinimumEventLevel and as a breadcrumb at or above
// MinimumBreadcrumbLevel.
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using System;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }

        public LogEventLevel MinimumEventLevel { get; set; }
    }

    internal sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions _options;
        private readonly IDisposable _sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            _options = options;
            _sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            string message = logEvent.RenderMessage();
            // Serilog counts Verbose = 0 to Fatal = 5; Sentry counts from Debug = 0, its
            // breadcrumbs from Debug = -1. Verbose is taken as Debug.
            int level = Math.Max((int)logEvent.Level, 1);
            if (logEvent.Level >= _options.MinimumEventLevel)
            {
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) { Message = message, Level = (SentryLevel)(level - 1) });
            }
            if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message, level: (BreadcrumbLevel)(level - 2));
            }
        }

        /// <summary>
        /// Called by Log.CloseAndFlush; disposing the SDK flushes the queued events.
        /// </summary>
        public void Dispose()
        {
            _sdk.Dispose();
        }
    }
}

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(
            this LoggerSinkConfiguration loggerConfiguration,
            Action<Sentry.Serilog.SentrySerilogOptions> configure)
        {
            var options = new Sentry.Serilog.SentrySerilogOptions();
            configure(options);
            return loggerConfiguration.Sink(new Sentry.Serilog.SentrySink(options));
        }
    }
}
