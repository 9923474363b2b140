// Stand-in for the interfaces of the unit-test runner that loads the plug-in; no registry serves
// that runner. Only the members the plug-in and the engine use, written from their callers.
using System;
using System.Collections.Generic;
using AxUnit.Runner.Core.FileReader;
using AxUnit.Runner.Core.Runner;

namespace AxUnit.Runner.Cli.Itf
{
    public interface IPlugin
    {
        IExecutingEngine Create(IEnumerable<(string, List<string>)> parameter, IResourceProvider resourceProvider);

        List<CliOption> GetPossibleCliOptions();

        bool IsResponsible(IResourceProvider directory);
    }

    public enum AcceptsType
    {
        ONE
    }

    public class CliOption
    {
        public string Group { get; }
        public string ShortName { get; }
        public string LongName { get; }
        public bool Required { get; }
        public string Description { get; }
        public Type ValueType { get; }
        public int ValueCount { get; }
        public AcceptsType AcceptanceType { get; set; }

        public CliOption(string group, string shortName, string longName, bool required, string description, Type valueType, int valueCount)
        {
            Group = group;
            ShortName = shortName;
            LongName = longName;
            Required = required;
            Description = description;
            ValueType = valueType;
            ValueCount = valueCount;
        }
    }
}

namespace AxUnit.Runner.Core.FileReader
{
    public interface IResourceProvider
    {
        /// <summary>
        /// The file names in the folder, without their path.
        /// </summary>
        IEnumerable<string> EnumerateResources();
    }
}

namespace AxUnit.Runner.Core.Runner
{
    public interface IExecutingEngine
    {
        IValueAccess InitRunner();
        void BeforeTestExecution();
        void AfterEachCycle();
        void AfterTestExcecution();
    }

    public interface IValueAccess
    {
        IValueReader Reader { get; }
        IValueWriter Writer { get; }
    }

    public interface IValueReader
    {
        bool ReadBool(string name);
        byte ReadUInt8(string name);
        ushort ReadUInt16(string name);
        short ReadInt16(string name);
        T[] ReadArray<T>(string name, int length);
    }

    public interface IValueWriter
    {
        void WriteUInt8(string name, byte value);
    }
}

namespace AxUnit.Runner.Core
{
    public enum ErrorCodes
    {
        EXPECTED_ERROR_PLC_DOWNLOAD_FAILED,
        EXPECTED_ERROR_PLC_RUN_STATE,
        EXPECTED_ERROR_TEST_EXCECTION_NOT_OCCURED
    }

    /// <summary>
    /// An error the runner reports to the user with its code, rather than as a crash.
    /// </summary>
    public class ExpectedException : Exception
    {
        public ErrorCodes ErrorCode { get; }

        public ExpectedException(Exception inner, ErrorCodes errorCode)
            : base(inner.Message, inner)
        {
            ErrorCode = errorCode;
        }

        public ExpectedException(string message, ErrorCodes errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }
    }
}
