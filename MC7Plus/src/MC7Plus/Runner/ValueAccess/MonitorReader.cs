/*
 * Reads typed PLC variable values by symbol name through a blocking monitor. Names are split into
 * batches of 200, and each batch costs one monitor call. Each value is then taken from its batch's
 * result by a getter chosen from the requested .NET type. Single, array and bulk reads all go
 * through ReadValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AxUnit.Runner.Core.Runner;
using AX.Simatic.Monitor;
using AX.Simatic.Monitor.WatchTable;

using System.Numerics;

namespace MC7Plus.Runner.ValueAccess
{
    public class MonitorReader : IValueReader
    {
        ISyncMonitor Monitor { get;  }
        public MonitorReader(ISyncMonitor monitor)
        {
            this.Monitor = monitor;
        }

        internal IReadOnlyCollection<(IEnumerable<string> symNames, IMonitorResult values)> ReadValues(IEnumerable<string> symNames)
        {
            if (symNames == null || !symNames.Any())
            {
                throw new InvalidOperationException("The list of symbols must not be null or empty");
            }

            // For example, 450 names make three monitor calls, for 200, 200 and 50 names.
            var reader = new ChunkReader(200);

            // ToArray forces every batch to be read now, because ReadChunks is lazy. Each tuple
            // keeps a batch's names together with the result they must be looked up in.
            return reader.ReadChunks(symNames, (chunk) =>
            {
                var currentChunk = chunk.ToArray();
                var symbolAddresses = currentChunk.Select(symName => new SymbolAddress(symName)).ToArray();
                var values = Monitor.ReadValuesFromMonitor(symbolAddresses);
                return (currentChunk.AsEnumerable(), values);
            })
            .ToArray();
        }

        /// <summary>
        /// Only bool, byte, ushort and short are supported. ushort maps to GetUIntValue and short
        /// maps to GetIntValue, and any other type throws ArgumentException.
        /// </summary>
        internal Func<IMonitorResult, string, Object> GetReadingFnFromType(Type t)
        {
            var typeCode = Type.GetTypeCode(t);
            switch (typeCode)
            {
                case TypeCode.Boolean: return (m, name) => m.GetBoolValue(name); 
                case TypeCode.Byte: return (m, name) => m.GetByteValue(name);
                case TypeCode.UInt16: return (m, name) => m.GetUIntValue(name);
                case TypeCode.Int16: return (m, name) => m.GetIntValue(name);
                default: throw new ArgumentException($"Unhandled type code {typeCode}");
            }
        }

        public T ReadSingleValue<T>(string name)
        {
            // Single holds because one name always forms exactly one batch.
            var monRes = ReadValues(new string[] { name }).Single().values;
            var readFn = GetReadingFnFromType(typeof(T));
            return (T)readFn(monRes, name);
        }

        public T[] ReadArray<T>(string name, int length)
        {
            Console.WriteLine($"reading {length} items from varialbe named '{name}'");
            // Indexes from zero, so name "a" with length 3 gives a[0], a[1] and a[2]. A length of
            // 0 leaves no names, and ReadValues then throws.
            var symNames = Enumerable.Range(0, length).Select(i => $"{name}[{i}]").ToArray();
            symNames.ToList().ForEach(Console.WriteLine);
            return ReadBunch<T>(symNames).Select(r => r.value).ToArray();
        }

        public (string name, T value)[] ReadBunch<T>(IEnumerable<string> names)
        {
            var res = ReadValues(names);
            var getFn = GetReadingFnFromType(typeof(T));

            // Flattens the batches back into one array in input order, reading each name from its
            // own batch's result.
            return res.SelectMany(values =>
            {
                return values.symNames.Select(name => (name, value: (T)getFn(values.values, name)));
            })
            .ToArray();
        }

        public bool ReadBool(string name)
        {
            return this.ReadSingleValue<bool>(name);
        }

        public byte ReadUInt8(string name)
        {
            return this.ReadSingleValue<byte>(name);
        }

        public ushort ReadUInt16(string name)
        {
            return this.ReadSingleValue<ushort>(name);
        }

        public short ReadInt16(string name)
        {
            return this.ReadSingleValue<short>(name);
        }
    }
}
