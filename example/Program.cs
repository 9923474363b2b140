/*
 * Parses a command line of plug-in options, an input folder and read requests, then drives one run
 * of the plug-in's engine and prints each requested value. Arguments are split into option values
 * and read texts, and the required keys are checked. The folder must be claimed by the plug-in
 * before the engine is created. The engine's calls then run in a fixed order: InitRunner,
 * BeforeTestExecution, the reads, AfterEachCycle, AfterTestExcecution and finally Dispose. Known
 * errors print with their code, and any failure exits with 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AxUnit.Runner.Cli.Itf;
using AxUnit.Runner.Core;
using AxUnit.Runner.Core.FileReader;
using AxUnit.Runner.Core.Runner;
using MC7plus.Runner.CliPlugin;
using Runner_MC7plus;

namespace Example
{
    /// <summary>
    /// Does the test runner's part, and no more: parses the command line, loads the plug-in on a
    /// folder and prints the values read through it.
    /// Usage: -t|--targetIP ip -i|--input folder type:name|type:name[length] ...
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Stored in the same "short|long" form as the plug-in's options, so the missing-option
        /// check and the folder lookup compare one text.
        /// </summary>
        const string InputKey = "-i|--input";

        class Folder : IResourceProvider
        {
            readonly string m_path;

            public Folder(string path)
            {
                m_path = path;
            }

            public IEnumerable<string> EnumerateResources()
            {
                // Yields bare file names, so the plug-in's claim test matches "loadable.json"
                // itself and not a path ending in it.
                return Directory.EnumerateFiles(m_path).Select(Path.GetFileName);
            }
        }

        public static int Main(string[] args)
        {
            var plugin = new Plugin();
            var options = plugin.GetPossibleCliOptions();
            var parameters = new List<(string, List<string>)>();
            var reads = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                var option = options.FirstOrDefault(o => o.ShortName == args[i] || o.LongName == args[i]);
                if (option != null || InputKey.Split('|').Contains(args[i]))
                {
                    int count = option?.ValueCount ?? 1;
                    parameters.Add((option == null ? InputKey : $"{option.ShortName}|{option.LongName}", args.Skip(i + 1).Take(count).ToList()));
                    i += count;
                }
                else
                {
                    reads.Add(args[i]);
                }
            }

            // The input key is appended to the plug-in's required options, so a run with no folder
            // stops here with exit code 1.
            var missing = options.Where(o => o.Required).Select(o => $"{o.ShortName}|{o.LongName}").Append(InputKey)
                .Where(key => !parameters.Any(p => p.Item1 == key)).ToList();
            if (missing.Any())
            {
                Console.WriteLine($"Missing required option: {string.Join(", ", missing)}");
                return 1;
            }

            try
            {
                // Single throws when "-i" was the last argument and got no value; the general
                // catch prints it.
                var folder = new Folder(parameters.First(p => p.Item1 == InputKey).Item2.Single());
                if (!plugin.IsResponsible(folder))
                {
                    Console.WriteLine("The plug-in does not claim this folder: it holds no loadable.json");
                    return 1;
                }

                var engine = plugin.Create(parameters, folder);
                // An engine that is not IDisposable gives null here, and the using then does
                // nothing.
                using (engine as IDisposable)
                {
                    var reader = engine.InitRunner().Reader;
                    engine.BeforeTestExecution();
                    foreach (var read in reads)
                    {
                        // Group 1 is the type, group 2 the name up to any '[', and optional group
                        // 3 the length. For example, "int16:temps[3]" reads three int16 values
                        // from "temps". A length too large for int makes int.Parse throw, which
                        // ends in the general catch.
                        var match = Regex.Match(read, @"^(\w+):([^\[]+)(?:\[(\d+)\])?$");
                        if (!match.Success)
                        {
                            throw new ArgumentException($"A read must be type:name or type:name[length], not '{read}'");
                        }
                        int? length = match.Groups[3].Success ? int.Parse(match.Groups[3].Value) : null;
                        Console.WriteLine($"{match.Groups[2].Value} = {Read(reader, match.Groups[1].Value, match.Groups[2].Value, length)}");
                    }
                    engine.AfterEachCycle();
                    engine.AfterTestExcecution();
                }
                return 0;
            }
            catch (ExpectedException e)
            {
                Console.WriteLine($"{e.Message} ({e.ErrorCode})");
                (e.InnerException as PlcDownloadException)?.LogEntries.ForEach(Console.WriteLine);
                return 1;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }
        }

        static string Read(IValueReader reader, string type, string name, int? length)
        {
            // Each case passes the reader's method for one value, so Read<T> can fall back to it
            // when no length is given.
            switch (type)
            {
                case "bool": return Read(reader, name, length, reader.ReadBool);
                case "uint8": return Read(reader, name, length, reader.ReadUInt8);
                case "uint16": return Read(reader, name, length, reader.ReadUInt16);
                case "int16": return Read(reader, name, length, reader.ReadInt16);
                default: throw new ArgumentException($"Unknown type '{type}': use bool, uint8, uint16 or int16");
            }
        }

        static string Read<T>(IValueReader reader, string name, int? length, Func<string, T> readOne)
        {
            // With a length, the array elements are joined with ", "; otherwise the single value's
            // ToString is used, giving "True" or "False" for bool.
            return length.HasValue ? string.Join(", ", reader.ReadArray<T>(name, length.Value)) : readOne(name).ToString();
        }
    }
}
