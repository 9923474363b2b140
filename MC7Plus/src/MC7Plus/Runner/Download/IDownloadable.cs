using Microsoft.Extensions.Logging;

using System.Net;

namespace MC7Plus.Runner.Download
{
    /// <summary>
    /// Something that can be downloaded to a controller and then connected to.
    /// </summary>
    public interface IDownloadable
    {
        /// <summary>
        /// The IP Address of the PLC that will be donwloaded to.
        /// </summary>
        IPAddress IpAddress { get; }

        /// <summary>
        /// The loadable directory. It is expected that his will be ...download/AP*
        /// </summary>
        string LoadableDirectory { get; }

        /// <summary>
        /// Downloads the data to the PLC. Blocks until it was downloaded or an exception is thrown or download  
        /// has crashed in some other way.
        /// </summary>
        bool Download(ILogger logger);

        /// <summary>
        /// Connects to the session prepared by the downloadable implementation.
        /// </summary>
        IOnlineSession ConnectToSession();
    }

}
