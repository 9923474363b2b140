using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using AX.Simatic.Monitor;
using AX.Simatic.Monitor.TIS.Protocol;
using AX.Simatic.Monitor.WatchTable;
using AX.Simatic.OMS.Commons;
using AxUnit.Runner.Core.FileReader;
using AxUnit.Runner.Core.Runner;
using MC7Plus.Runner.Download;
using MC7Plus.Runner.ValueAccess;
using MC7plus.Runner.CliPlugin;
using Microsoft.Extensions.Logging;

namespace Tests
{
    static class Runner
    {
        /// <summary>
        /// A new folder holding loadable.json with the given text.
        /// </summary>
        public static string Folder(string loadableJson)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "loadable.json"), loadableJson);
            return folder;
        }

        /// <summary>
        /// The engine the plug-in creates for this address and folder, as the runner asks for it.
        /// </summary>
        public static IExecutingEngine Create(string ip, string folder)
        {
            var parameters = new List<(string, List<string>)> { ("-i|--input", new List<string> { folder }), ("-t|--targetIP", new List<string> { ip }) };
            return new Plugin().Create(parameters, new Files("loadable.json"));
        }

        public static string ArrayJson(string name, int length)
        {
            return "{" + string.Join(",", Enumerable.Range(0, length).Select(i => $"\"{name}[{i}]\": {i * 3 - 500}")) + "}";
        }
    }

    class Files : IResourceProvider
    {
        readonly string[] m_names;

        public Files(params string[] names)
        {
            m_names = names;
        }

        public IEnumerable<string> EnumerateResources() => m_names;
    }

    /// <summary>
    /// A downloadable whose session is in the given state, never answers a monitor job and records
    /// what is uninstalled and disconnected.
    /// </summary>
    class FakePlc : IDownloadable, IOnlineSession
    {
        public PlcState State { get; set; }
        public List<int> Uninstalled { get; } = new List<int>();
        public bool Disconnected { get; private set; }

        public IPAddress IpAddress => IPAddress.Loopback;
        public string LoadableDirectory => "fake";
        public bool Download(ILogger logger) => true;
        public IOnlineSession ConnectToSession() => this;

        public PlcState GetPlcState() => State;
        public event OnNewMonitorResultsHandler OnNewMonitorResults { add { } remove { } }
        public void Connect(string ip) { }
        public int InstallJobOnPlc((IEnumerable<UserInputAddress> symbolicAddresses, List<WatchTableError> errorList) userInput, TriggerEventType triggerEvent, ILogger logger) => 7;
        public void UninstallJobOnPlc(int currentJob) => Uninstalled.Add(currentJob);
        public void Disconnect() => Disconnected = true;
    }

    /// <summary>
    /// Counts the names of each monitor request before passing it on.
    /// </summary>
    class CountingMonitor : ISyncMonitor
    {
        readonly ISyncMonitor m_monitor;
        public List<int> RequestSizes { get; } = new List<int>();

        public CountingMonitor(ISyncMonitor monitor)
        {
            m_monitor = monitor;
        }

        public IMonitorResult ReadValuesFromMonitor(IEnumerable<SymbolAddress> symbolicAddresses, int timeoutMillis = 20000)
        {
            RequestSizes.Add(symbolicAddresses.Count());
            return m_monitor.ReadValuesFromMonitor(symbolicAddresses, timeoutMillis);
        }
    }
}
