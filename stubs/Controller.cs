// Stand-in for the loader, OMS session and monitor libraries that no registry serves, and for the
// controller (a device) they talk to: a plain in-process controller, one per IP address text, that
// holds a run state and the named variables of the last download. Only the members the engine
// calls, written from its callers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using AX.Simatic.Monitor.PlcCommands;
using AX.Simatic.Monitor.TIS.Protocol;
using AX.Simatic.Monitor.WatchTable;
using AX.Simatic.OMS.Commons;

namespace AX.Simatic.OMS.Commons
{
    public enum PlcState
    {
        STOP,
        RUN
    }

    /// <summary>
    /// The controller at one address: STOP with no variables until a download gives it both.
    /// </summary>
    internal class Controller
    {
        static readonly ConcurrentDictionary<string, Controller> s_byAddress = new ConcurrentDictionary<string, Controller>();

        internal static Controller At(string ip) => s_byAddress.GetOrAdd(ip, _ => new Controller());

        internal volatile IReadOnlyDictionary<string, JsonElement> Variables = new Dictionary<string, JsonElement>();
        internal volatile PlcState State = PlcState.STOP;
    }
}

namespace AX.Simatic.Loader.Download
{
    public class DownloadOptions
    {
        public string LoadableDirectory { get; }

        /// <summary>
        /// The flags and the last text change nothing on the stand-in.
        /// </summary>
        public DownloadOptions(string loadableDirectory, bool option1, bool option2, bool option3, string option4)
        {
            LoadableDirectory = loadableDirectory;
        }
    }

    public class SimaticLoaderFactory
    {
        public SimaticLoader CreatePlc1500(ILogger logger, string ip, string password, object certificate)
        {
            return new SimaticLoader(logger, ip);
        }
    }

    public class SimaticLoader
    {
        readonly ILogger m_logger;
        readonly string m_ip;

        internal SimaticLoader(ILogger logger, string ip)
        {
            m_logger = logger;
            m_ip = ip;
        }

        /// <summary>
        /// Loads the JSON object in loadable.json (variable name to start value) into the controller
        /// and sets it to RUN; false, with an Error logged, where the file cannot be loaded.
        /// </summary>
        public Task<bool> DownloadAsync(DownloadOptions options)
        {
            return Task.Run(() =>
            {
                var file = Path.Combine(options.LoadableDirectory, "loadable.json");
                Dictionary<string, JsonElement> variables;
                try
                {
                    variables = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
                        ?? throw new JsonException("null is not a JSON object");
                }
                catch (Exception e) when (e is IOException || e is JsonException)
                {
                    m_logger.LogError("Cannot download {File}: {Reason}", file, e.Message);
                    return false;
                }

                var controller = Controller.At(m_ip);
                controller.Variables = variables;
                controller.State = PlcState.RUN;
                m_logger.LogInformation("Downloaded {Count} variables from {File} to PLC {Ip}", variables.Count, file, m_ip);
                return true;
            });
        }
    }
}

namespace AX.Simatic.Monitor.PlcCommands
{
    public interface IOmsSession
    {
        void Connect(string ip, string password, int option, object certificate, object settings);
        PlcState GetPlcState();
        void Disconnect();
    }

    public class OmsSession : IOmsSession
    {
        internal Controller Controller { get; private set; }

        /// <summary>
        /// Attaches to the controller at that address; the other arguments change nothing here.
        /// </summary>
        public void Connect(string ip, string password, int option, object certificate, object settings)
        {
            Controller = Controller.At(ip);
        }

        public PlcState GetPlcState()
        {
            return Controller.State;
        }

        public void Disconnect()
        {
            Controller = null;
        }
    }
}

namespace AX.Simatic.Monitor.WatchTable
{
    public abstract class UserInputAddress
    {
        public string Symbol { get; }

        protected UserInputAddress(string symbol)
        {
            Symbol = symbol;
        }
    }

    public class SymbolAddress : UserInputAddress
    {
        public SymbolAddress(string symbol) : base(symbol) { }
    }

    public class WatchTableError { }
}

namespace AX.Simatic.Monitor.TIS.Protocol
{
    public enum TriggerEventType
    {
        Immediatly
    }
}

namespace AX.Simatic.Monitor
{
    /// <summary>
    /// Only the type argument of the engine's logger.
    /// </summary>
    public class CommandLineLogic { }

    public interface IMonitorResult
    {
        bool GetBoolValue(string name);
        byte GetByteValue(string name);
        ushort GetUIntValue(string name);
        short GetIntValue(string name);
    }

    public interface IMonitor
    {
        event EventHandler<IMonitorResult> NewMonitorResults;

        int InstallJobOnPlc((IEnumerable<UserInputAddress> symbolicAddresses, List<WatchTableError> errorList) userInput, TriggerEventType triggerEvent);

        void UninstallJobOnPlc(int job);
    }

    public class Monitor : IMonitor
    {
        readonly OmsSession m_session;
        readonly ConcurrentDictionary<int, bool> m_jobs = new ConcurrentDictionary<int, bool>();
        int m_lastJob;

        public event EventHandler<IMonitorResult> NewMonitorResults;

        public Monitor(IOmsSession session)
        {
            m_session = (OmsSession)session;
        }

        /// <summary>
        /// Reads the addressed variables the controller holds and raises them once, from a
        /// background task, while the job is installed.
        /// </summary>
        public int InstallJobOnPlc((IEnumerable<UserInputAddress> symbolicAddresses, List<WatchTableError> errorList) userInput, TriggerEventType triggerEvent)
        {
            var variables = (m_session.Controller ?? throw new InvalidOperationException("The session is not connected")).Variables;
            var values = userInput.symbolicAddresses.Select(a => a.Symbol).Distinct()
                .Where(variables.ContainsKey).ToDictionary(n => n, n => variables[n]);
            var job = Interlocked.Increment(ref m_lastJob);
            m_jobs[job] = true;
            Task.Run(() =>
            {
                if (m_jobs.ContainsKey(job))
                {
                    NewMonitorResults?.Invoke(this, new MonitorResult(values));
                }
            });
            return job;
        }

        public void UninstallJobOnPlc(int job)
        {
            m_jobs.TryRemove(job, out _);
        }
    }

    internal class MonitorResult : IMonitorResult
    {
        readonly Dictionary<string, JsonElement> m_values;

        internal MonitorResult(Dictionary<string, JsonElement> values)
        {
            m_values = values;
        }

        JsonElement Value(string name)
        {
            return m_values.TryGetValue(name, out var value) ? value : throw new KeyNotFoundException($"The PLC holds no variable '{name}'");
        }

        public bool GetBoolValue(string name) => Value(name).GetBoolean();
        public byte GetByteValue(string name) => Value(name).GetByte();
        public ushort GetUIntValue(string name) => Value(name).GetUInt16();
        public short GetIntValue(string name) => Value(name).GetInt16();
    }
}
