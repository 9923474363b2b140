/*
 * Exception whose message names the address of an unreachable PLC.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;

namespace Runner_MC7plus
{
    public class PlcNotReachableException : Exception
    {
        public PlcNotReachableException(IPAddress ip)
            : base($"The PLC {ip} is not reachable")
        {

        }
    }
}
