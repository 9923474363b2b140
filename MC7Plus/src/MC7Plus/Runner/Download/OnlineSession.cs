/*
 * Joins an OMS session and a monitor built from it into one online connection. State queries,
 * connect and disconnect go to the session, and monitoring jobs go to the monitor. Each monitor
 * result is relayed to subscribers of OnNewMonitorResults, which lets callers wait for values.
 */
using System;
using Microsoft.Extensions.Logging;
using AX.Simatic.Monitor;
using System.Net;
using System.Collections.Generic;
using AX.Simatic.Monitor.WatchTable;
using AX.Simatic.Monitor.TIS.Protocol;

using AX.Simatic.OMS.Commons;
using AxUnit.Runner.Core;
using AX.Simatic.Monitor.PlcCommands;

namespace MC7Plus.Runner.Download
{
    public delegate void OnNewMonitorResultsHandler(IMonitorResult result);

    public class OnlineSession : IOnlineSession
    {
        public IMonitor Monitor { get; }

        public IOmsSession Session { get; }

        public OnlineSession(IPAddress ipAddress,
            Func<IPAddress, IOmsSession> omsSessionProvider,
            Func<IOmsSession, IMonitor> monProvider)
        {
            this.Session = omsSessionProvider(ipAddress);
            // The monitor provider receives the session created on the line above, so these two
            // assignments must stay in this order.
            this.Monitor = monProvider(Session);

            // Subscribing here, in the constructor, means results are relayed from the moment the
            // session exists, before any job is installed.
            this.Monitor.NewMonitorResults += Monitor_NewMonitorResults;
        }

        void Monitor_NewMonitorResults(object sender, IMonitorResult e)
        {
            // Forwards only the result to subscribers; the sender is dropped.
            OnNewMonitorResults(e);
        }

        public event OnNewMonitorResultsHandler OnNewMonitorResults;


        public PlcState GetPlcState()
        {
            return Session.GetPlcState();
        }

        public void Connect(string ip)
        {
            this.Session.Connect(ip, "", 3, null, null);
        }

        public int InstallJobOnPlc(
            (IEnumerable<UserInputAddress> symbolicAddresses, List<WatchTableError> errorList) userInput,
            TriggerEventType triggerEvent, ILogger logger)
        {
            // The logger argument is not passed on to the monitor.
            return Monitor.InstallJobOnPlc(userInput, triggerEvent);
        }

        public void UninstallJobOnPlc(int currentJob)
        {
            Monitor.UninstallJobOnPlc(currentJob);
        }

        public void Disconnect()
        {
            // The null-conditional call is needed because no connection has been made when the
            // constructor fails partway.
            Session?.Disconnect();
        }
    }
}
