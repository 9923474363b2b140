/*
 * Abstracts a live connection to a PLC. It reads the PLC's operating state, installs and removes
 * monitoring jobs whose results arrive through OnNewMonitorResults, and connects or disconnects.
 */
using System.Collections.Generic;
using AX.Simatic.Monitor;
using AX.Simatic.Monitor.TIS.Protocol;
using AX.Simatic.Monitor.WatchTable;
using Microsoft.Extensions.Logging;
using AX.Simatic.OMS.Commons;

namespace MC7Plus.Runner.Download
{
    public interface IOnlineSession
    {
        PlcState GetPlcState();

        event OnNewMonitorResultsHandler OnNewMonitorResults;

        void Connect(string ip);

        /// <summary>
        /// The tuple pairs the addresses to watch with a list to collect watch-table errors, and
        /// the returned number identifies the job for uninstalling.
        /// </summary>
        int InstallJobOnPlc((IEnumerable<UserInputAddress> symbolicAddresses, List<WatchTableError> errorList) userInput, TriggerEventType triggerEvent, ILogger logger);

        void UninstallJobOnPlc(int currentJob);

        void Disconnect();
    }
}
