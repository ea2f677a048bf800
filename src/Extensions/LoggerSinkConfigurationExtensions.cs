/*
 * Lets logger setup add the host-log sink fluently as WriteTo.IikoSink(), with an optional format
 * provider for rendering messages; null keeps default formatting.
 */
using Plugin.LogEventSinks;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using System;

namespace Plugin.Extensions
{
    public static class LoggerSinkConfigurationExtensions
    {
        public static LoggerConfiguration IikoSink(
           this LoggerSinkConfiguration loggerConfiguration,
           IFormatProvider formatProvider = null)
        {
            return loggerConfiguration.Sink(new IikoSink(formatProvider));
        }
    }
}
