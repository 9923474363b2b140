/*
 * Prepares a PLC for test execution. InitRunner downloads the program, connects a session, checks
 * that the PLC is in RUN and returns monitor-backed value access. A failed download or RUN check
 * becomes an ExpectedException carrying the collected log lines. Dispose disconnects only if
 * InitRunner got far enough to open a session.
 */
using System;
using Microsoft.Extensions.Logging;

using AxUnit.Runner.Core;
using AxUnit.Runner.Core.Runner;
using MC7Plus.Runner.Download;
using MC7Plus.Runner.ValueAccess;

using System.Collections.Generic;
using System.Linq;
using AX.Simatic.OMS.Commons;

namespace Runner_MC7plus
{
    public class Mc7PlusEngine : IExecutingEngine, IDisposable
    {
        IOnlineSession m_OnlineSession;
        IDownloadable m_Downloadable;

        ListLogger m_Logger;

        public Mc7PlusEngine(IDownloadable downloadable)
        {
            m_Downloadable = downloadable;
            m_Logger = new ListLogger();
        }

        public IValueAccess InitRunner()
        {
            // Adds the lower levels to the default Error and Critical, so download output is
            // collected for the failure report.
            m_Logger.Enable(new LogLevel[] { LogLevel.Information, LogLevel.Warning, LogLevel.Debug, LogLevel.Trace, LogLevel.None });

            if (!m_Downloadable.Download(m_Logger))
            {
                    throw new ExpectedException(new PlcDownloadException(m_Downloadable.LoadableDirectory, m_Downloadable.IpAddress, GetLogEntries()), ErrorCodes.EXPECTED_ERROR_PLC_DOWNLOAD_FAILED);
            }

            m_OnlineSession = m_Downloadable.ConnectToSession();

            // The state is checked right after connecting. A PLC that is not in RUN fails here
            // with the same log-bearing exception type but a different error code.
            if (m_OnlineSession.GetPlcState() != PlcState.RUN)
            {
                throw new ExpectedException(new PlcDownloadException(m_Downloadable.LoadableDirectory, m_Downloadable.IpAddress, GetLogEntries()), ErrorCodes.EXPECTED_ERROR_PLC_RUN_STATE);
            }

            return new PlcValueAcces(new SyncMonitor(m_OnlineSession, m_Logger));
        }

        public void AfterEachCycle() { }
        public void AfterTestExcecution() { }

        public void Dispose()
        {
            // Null-safe, because the session is null when InitRunner was never called or failed
            // before connecting.
            m_OnlineSession?.Disconnect();
        }

        List<string> GetLogEntries()
        {
            // Formats each entry as "Level: message", for example "Error: text".
            return  m_Logger.Entries.Select(e => $"{e.Item1}: {e.Item2}").ToList();
        }

        public void BeforeTestExecution()
        {
        }
    }
}
