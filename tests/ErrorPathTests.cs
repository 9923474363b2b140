/*
 * Checks the plug-in's and engine's failure rules: rejecting a bad address, a failed download with
 * its log, a controller not in RUN, a monitor timeout, how the reader splits requests into
 * batches, and which levels the logger keeps. Each real-controller test uses its own address,
 * since controller state is kept per address text.
 */
using System;
using System.Collections.Generic;
using System.Net;
using AX.Simatic.Monitor.WatchTable;
using AX.Simatic.OMS.Commons;
using AxUnit.Runner.Core;
using MC7Plus.Runner.Download;
using MC7Plus.Runner.ValueAccess;
using Microsoft.Extensions.Logging;
using Runner_MC7plus;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules and error paths that the plug-in and the engine rest on.
    /// </summary>
    public class ErrorPathTests
    {
        [Fact]
        public void Create_RejectsAnAddressThatDoesNotParse()
        {
            // The address is checked when the engine is created, before any download.
            var e = Assert.Throws<InvalidOperationException>(() => Runner.Create("not-an-ip", Runner.Folder("{}")));

            Assert.Equal("The IP 'not-an-ip' is not valid IP-Address", e.Message);
        }

        [Fact]
        public void InitRunner_FailedDownloadCarriesTheLogAndLeavesNothingToDisconnect()
        {
            // A JSON array is not a name-to-value object, so the download fails and logs an Error
            // that names the file.
            var engine = Runner.Create("127.0.0.21", Runner.Folder("[1, 2]"));

            var e = Assert.Throws<ExpectedException>(() => engine.InitRunner());

            Assert.Equal(ErrorCodes.EXPECTED_ERROR_PLC_DOWNLOAD_FAILED, e.ErrorCode);
            var download = Assert.IsType<PlcDownloadException>(e.InnerException);
            Assert.Contains(download.LogEntries, l => l.StartsWith("Error: ") && l.Contains("loadable.json"));
            ((IDisposable)engine).Dispose();
        }

        [Fact]
        public void InitRunner_RejectsAControllerNotInRun()
        {
            // The fake reports STOP, so the state check fails even though its download succeeds.
            var e = Assert.Throws<ExpectedException>(() => new Mc7PlusEngine(new FakePlc { State = PlcState.STOP }).InitRunner());

            Assert.Equal(ErrorCodes.EXPECTED_ERROR_PLC_RUN_STATE, e.ErrorCode);
        }

        [Fact]
        public void SyncMonitor_RejectsNoAddresses_AndUninstallsTheJobOnTimeout()
        {
            var plc = new FakePlc();
            var monitor = new SyncMonitor(plc, null);

            Assert.Throws<InvalidOperationException>(() => monitor.ReadValuesFromMonitor(new SymbolAddress[0]));
            // The fake never raises results, so a 50 ms timeout expires and the job number 7 it
            // handed out must be uninstalled.
            var e = Assert.Throws<ExpectedException>(() => monitor.ReadValuesFromMonitor(new[] { new SymbolAddress("x") }, 50));

            Assert.Equal("Timeout of operation", e.Message);
            Assert.Equal(new[] { 7 }, plc.Uninstalled);
        }

        [Fact]
        public void MonitorReader_AsksAtMost200NamesARequest_AndRejectsNoNamesOrAnUnhandledType()
        {
            // The values run from -500 for index 0 to 847 for index 449, all within short.
            var plc = new Mc7pDownloadable(IPAddress.Parse("127.0.0.22"), Runner.Folder(Runner.ArrayJson("temps", 450)));
            Assert.True(plc.Download(new ListLogger()));
            var counting = new CountingMonitor(new SyncMonitor(plc.ConnectToSession(), null));
            var reader = new MonitorReader(counting);

            reader.ReadArray<short>("temps", 450);
            // 450 names are split into batches of 200, 200 and 50.
            Assert.Equal(new[] { 200, 200, 50 }, counting.RequestSizes);

            var e = Assert.Throws<InvalidOperationException>(() => reader.ReadArray<short>("temps", 0));
            Assert.Equal("The list of symbols must not be null or empty", e.Message);
            // Reading int is not supported, so it is rejected.
            Assert.Throws<ArgumentException>(() => reader.ReadArray<int>("temps", 1));
        }

        [Fact]
        public void ListLogger_KeepsOnlyEnabledLevels()
        {
            // A new logger keeps Error but not Information; Enable and Disable switch one level at
            // a time.
            var logger = new ListLogger();

            logger.LogInformation("hidden");
            logger.LogError("kept");
            logger.Enable(LogLevel.Information);
            logger.LogInformation("shown");
            logger.Disable(LogLevel.Error);
            logger.LogError("dropped");

            Assert.Equal(new List<(LogLevel, string)> { (LogLevel.Error, "kept"), (LogLevel.Information, "shown") }, logger.Entries);
        }
    }
}
