/*
 * Reads symbol addresses from the monitor as one blocking call, waiting 20 seconds by default.
 */
using System.Collections.Generic;
using AX.Simatic.Monitor;
using AX.Simatic.Monitor.WatchTable;

namespace MC7Plus.Runner.ValueAccess
{
    public interface ISyncMonitor
    {
        IMonitorResult ReadValuesFromMonitor(IEnumerable<SymbolAddress> symbolicAddresses, int timeoutMillis = 20000);
    }
}
