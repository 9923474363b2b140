/*
 * In-memory logger that keeps each enabled log call as a (level, message) pair in Entries. A level
 * counts as enabled by being in a list that starts with Error and Critical. Enable appends levels
 * even if they are already present, and Disable removes only one occurrence.
 */
using Microsoft.Extensions.Logging;
using AX.Simatic.Monitor;

using System;
using System.Collections.Generic;

namespace Runner_MC7plus
{
    public class ListLogger : ILogger<CommandLineLogic>, IDisposable
    {
        public List<LogLevel> EnabledLogLevel { get;  }
        public List<(LogLevel, String)> Entries { get; }

        public ListLogger()
        {
            Entries = new List<(LogLevel, string)>();
            EnabledLogLevel = new List<LogLevel>();
            EnabledLogLevel.AddRange(new LogLevel[] { LogLevel.Error, LogLevel.Critical });
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            // The logger itself serves as the scope, and its Dispose does nothing.
            return this;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return EnabledLogLevel.Contains(logLevel);
        }

        public void Enable(params LogLevel[] logLevel)
        {
            EnabledLogLevel.AddRange(logLevel);
        }

        public void Disable(LogLevel logLevel)
        {
            if (EnabledLogLevel.Contains(logLevel))
            {
                EnabledLogLevel.Remove(logLevel);
            }
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (IsEnabled(logLevel))
            {
                // Stores state.ToString() and ignores the formatter and exception, so exception
                // details are not kept.
                Entries.Add((logLevel, state.ToString()));
            }
        }

        public void Dispose()
        {

        }
    }
}
