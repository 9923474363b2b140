/*
 * Writer half of the PLC value access, with one method taking a variable name and a byte.
 */
using AxUnit.Runner.Core;
using AxUnit.Runner.Core.Runner;

namespace MC7Plus.Runner.ValueAccess
{
    public class MC7PlusWriter : IValueWriter
    {
        public void WriteUInt8(string name, byte value)
        {
        }
    }
}
