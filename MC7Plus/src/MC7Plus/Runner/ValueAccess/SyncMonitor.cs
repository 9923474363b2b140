/*
 * Turns event-driven monitoring into a blocking read. Each read installs a
 * TriggerEventType.Immediatly job and waits on an AutoResetEvent. The results handler sets that
 * event after storing the newest result, shared with the reader through Interlocked. The job is
 * uninstalled afterwards whether or not results arrived.
 */
using AX.Simatic.Monitor;
using System.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using AxUnit.Runner.Core;
using AX.Simatic.Monitor.WatchTable;
using Microsoft.Extensions.Logging;
using AX.Simatic.Monitor.TIS.Protocol;
using MC7Plus.Runner.Download;

namespace MC7Plus.Runner.ValueAccess
{
    public class SyncMonitor : ISyncMonitor
    {
        IOnlineSession OnlineSession { get; }
        ILogger Logger { get; }

        AutoResetEvent OnNewValues { get; } = new AutoResetEvent(false);
        volatile IMonitorResult m_currentResults;

        public SyncMonitor(IOnlineSession onlineSession, ILogger logger)
        {
            this.Logger = logger;
            this.OnlineSession = onlineSession;
            OnlineSession.OnNewMonitorResults += Monitor_NewMonitorResults;
        }

        void Monitor_NewMonitorResults(IMonitorResult e)
        {
            Interlocked.Exchange(ref m_currentResults, e); 
            OnNewValues.Set();
        }

        public IMonitorResult ReadValuesFromMonitor(IEnumerable<SymbolAddress> symbolicAddresses, int timeoutMillis = 20000)
        {
            // If installing throws before a job number comes back, -1 is what the finally block
            // uninstalls.
            int currentJob = -1;
            if (symbolicAddresses == null || !symbolicAddresses.Any())
            {
                throw new InvalidOperationException("symbolicAddresses must not be null or empty");
            }

            try
            {
                // Resetting first drops any signal left over from earlier results, so the wait
                // ends only on a result raised after this reset.
                OnNewValues.Reset();
                currentJob = OnlineSession.InstallJobOnPlc((symbolicAddresses, new List<WatchTableError>()), TriggerEventType.Immediatly, Logger);
                return WaitForNewResults(timeoutMillis);
            }
            finally
            {
                OnlineSession.UninstallJobOnPlc(currentJob);
            }
        }


        private IMonitorResult WaitForNewResults(int timeoutMillis)
        {
            // If nothing arrives within timeoutMillis, an ExpectedException is thrown, and the
            // caller's finally block still uninstalls the job.
            if (OnNewValues.WaitOne(timeoutMillis))
            {
                var ret = m_currentResults;
                // Empties the shared slot after taking the result, so a stale result is not held
                // between reads.
                Interlocked.Exchange(ref m_currentResults, default(IMonitorResult));
                return ret;
            }
            else
                throw new ExpectedException("Timeout of operation", ErrorCodes.EXPECTED_ERROR_TEST_EXCECTION_NOT_OCCURED);
        }
    }
}
