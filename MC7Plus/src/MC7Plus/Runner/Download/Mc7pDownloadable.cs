/*
 * Downloads a loadable directory to a 1500-series PLC and then opens an online session to the same
 * IP address. Mc7PlusEngine calls Download before ConnectToSession.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using AX.Simatic.Loader.Download;
using AX.Simatic.Monitor;
using AX.Simatic.Monitor.PlcCommands;

using AxUnit.Runner.Core;

namespace MC7Plus.Runner.Download
{
    public class Mc7pDownloadable : IDownloadable
    {
        public IPAddress IpAddress { get; }

        public string LoadableDirectory { get; }

        public Mc7pDownloadable(IPAddress ipAddress, string loadableDirectory)
        {
            this.IpAddress = ipAddress;
            this.LoadableDirectory = loadableDirectory;
        }

        public bool Download(ILogger logger)
        {
            var factory = new SimaticLoaderFactory();
            var loader = factory.CreatePlc1500(logger, IpAddress.ToString(), string.Empty, null);
            var options = new DownloadOptions(LoadableDirectory, true, false, false, string.Empty);
            // Blocks on the asynchronous download through Result, so an exception inside the task
            // surfaces as an AggregateException, not as a false return.
            return loader.DownloadAsync(options).Result;
        }

        public IOnlineSession ConnectToSession()
        {
            // The session factory ignores its IP argument and always builds a fresh OmsSession.
            // The monitor is bound to that session, and Connect below supplies the address.
            var session = new OnlineSession(IpAddress, (ip) => new OmsSession(), (sess) => new Monitor(sess));

            session.Connect(IpAddress.ToString());
            return session;
        }
    }
}
