/*
 * Follows what the runner sees through the plug-in: its single option, which folders it claims, a
 * download followed by reads of each type, an array long enough to need several requests, and
 * disconnecting at the end.
 */
using System.Linq;
using AX.Simatic.OMS.Commons;
using AxUnit.Runner.Cli.Itf;
using MC7plus.Runner.CliPlugin;
using Runner_MC7plus;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the runner gets through the plug-in, from its options to the end of a run.
    /// </summary>
    public class PluginTests
    {
        [Fact]
        public void GetPossibleCliOptions_DeclaresTheRequiredTargetIp()
        {
            var option = Assert.Single(new Plugin().GetPossibleCliOptions());

            Assert.Equal(("-t", "--targetIP", true, 1, AcceptsType.ONE), (option.ShortName, option.LongName, option.Required, option.ValueCount, option.AcceptanceType));
        }

        [Fact]
        public void IsResponsible_ClaimsOnlyAFolderHoldingLoadableJson()
        {
            Assert.True(new Plugin().IsResponsible(new Files("main.st", "loadable.json")));
            // The name must match exactly, so a file that only begins with "loadable.json" does
            // not count.
            Assert.False(new Plugin().IsResponsible(new Files("loadable.json.bak", "other.json")));
        }

        [Fact]
        public void InitRunner_DownloadsAndReadsEachType()
        {
            // Each value fits its read type: 200 as a byte, 65000 as a ushort and -42 as a short.
            var engine = Runner.Create("127.0.0.11", Runner.Folder("{\"done\": true, \"count\": 200, \"speed\": 65000, \"offset\": -42}"));

            var reader = engine.InitRunner().Reader;

            Assert.True(reader.ReadBool("done"));
            Assert.Equal(200, reader.ReadUInt8("count"));
            Assert.Equal(65000, reader.ReadUInt16("speed"));
            Assert.Equal(-42, reader.ReadInt16("offset"));
        }

        [Fact]
        public void ReadArray_ReadsMoreThan200ElementsInOrder()
        {
            var reader = Runner.Create("127.0.0.12", Runner.Folder(Runner.ArrayJson("temps", 450))).InitRunner().Reader;

            // 450 elements need several monitor requests, yet they must come back in index order.
            Assert.Equal(Enumerable.Range(0, 450).Select(i => (short)(i * 3 - 500)), reader.ReadArray<short>("temps", 450));
        }

        [Fact]
        public void Dispose_DisconnectsTheSession()
        {
            // In RUN the state check in InitRunner passes, so the session stays open until
            // Dispose.
            var plc = new FakePlc { State = PlcState.RUN };
            var engine = new Mc7PlusEngine(plc);
            engine.InitRunner();

            engine.Dispose();

            Assert.True(plc.Disconnected);
        }
    }
}
