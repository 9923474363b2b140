/*
 * Exception naming the directory and PLC address of a failed download, keeping its own copy of the
 * log lines; a null log list makes AddRange throw.
 */
using System;
using System.Net;
using System.Collections.Generic;

namespace Runner_MC7plus
{
    public class PlcDownloadException : Exception
    {
        public List<string> LogEntries { get; private set; }

        public PlcDownloadException(string binaryDir, IPAddress ipAddress, List<string> downloadLog)
            : base($"Could not download binaries from {binaryDir} to PLC {ipAddress}")
        {
            LogEntries = new List<string>();
            LogEntries.AddRange(downloadLog);
        }
    }
}
