/*
 * Builds an MC7plus execution engine from parsed command-line options. Create reads the input
 * block path and the target IP, checks the IP, and wraps both in a downloadable object that is
 * handed to the engine. GetPossibleCliOptions advertises the target IP option, and IsResponsible
 * claims any resource set that contains "loadable.json".
 */
using AxUnit.Runner.Cli.Itf;
using AxUnit.Runner.Core;
using AxUnit.Runner.Core.FileReader;
using AxUnit.Runner.Core.Runner;
using MC7Plus.Runner.Download;
using Runner_MC7plus;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace MC7plus.Runner.CliPlugin
{
    /// <summary>
    /// Arguments:
    /// -t|--targetIP requiered argument expected IP of PLC
    /// -i|--input the path/name of the flashable block.
    /// </summary>
    public class Plugin : IPlugin
    {
        public IExecutingEngine Create(IEnumerable<(string, List<string>)> parameter, IResourceProvider resourceProvider)
        {
            // Option keys are matched against the full "-i|--input" string, and Single throws
            // unless that key occurs exactly once with exactly one value.
            string blockPath = parameter.Single(p => p.Item1.Equals("-i|--input")).Item2.Single();
            var ipParameter = parameter.Single(p => p.Item1.Equals("-t|--targetIP"));
            if (!IPAddress.TryParse(ipParameter.Item2.Single(), out var ipAddress))
            {
                throw new InvalidOperationException($"The IP '{ipParameter.Item2.Single()}' is not valid IP-Address");
            }

            return new Mc7PlusEngine(new Mc7pDownloadable(ipAddress, blockPath));
        }

        public List<CliOption> GetPossibleCliOptions()
        {
            List<CliOption> options = new List<CliOption>();

            CliOption optIp = new CliOption("MC7plus runner", "-t", "--targetIP", true, "The IP-Address of the PLC where the tests will be executed.", typeof(IPAddress), 1);
            optIp.AcceptanceType = AcceptsType.ONE;

            options.Add(optIp);

            return options;
        }

        internal static bool VerifyIp(string ip)
        {
            return IPAddress.TryParse(ip, out var _);
        }

        public bool IsResponsible(IResourceProvider directory)
        {
            // The match is exact and case-sensitive, so "Loadable.json" does not count.
            return directory.EnumerateResources().Any(r => r == "loadable.json");
        }
    }
}
