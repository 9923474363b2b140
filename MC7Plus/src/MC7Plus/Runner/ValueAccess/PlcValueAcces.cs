/*
 * Bundles a monitor-backed reader and an MC7PlusWriter into the value access that Mc7PlusEngine
 * returns from InitRunner.
 */
using AxUnit.Runner.Core;
using AxUnit.Runner.Core.Runner;

namespace MC7Plus.Runner.ValueAccess
{
    public class PlcValueAcces : IValueAccess
    {
        public IValueReader Reader { get; }

        public IValueWriter Writer { get; }
             

        public PlcValueAcces(ISyncMonitor monitor)
        {
            this.Reader = new MonitorReader(monitor); 
            this.Writer = new MC7PlusWriter();
        }
    }
}
