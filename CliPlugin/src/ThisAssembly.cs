using System;
using System.Reflection;

[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.4.255.64262")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// The version of the assembly being built, without any git-related metadata.
    /// </summary>
    internal const string AssemblyVersion = "1.5.0.0";
    /// <summary>
    /// The full version of the assembly being built, including git commit height and optionally the git commit ID.
    /// </summary>
    internal const string AssemblyInformationalVersion = "1.5.4647+ac8c06c92a";
    /// <summary>
    /// The version of the file system for this assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "1.5.4647.36012";

    /// <summary>
    /// The configuration the assembly is being built in (e.g. Debug or Release).
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The most recent git commit ID.
    /// </summary>
    internal const string GitCommitId = "ac8c06c92a2754350ba350107823b60d28d6390e";
    /// <summary>
    /// The most recent git commit date (UTC).
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(637837313780000000L, DateTimeKind.Utc);

    /// <summary>
    /// Whether this build is from some definable publicly visible source.
    /// </summary>
    internal const bool IsPublicRelease = true;
    /// <summary>
    /// Whether this build is a prerelease.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// The assembly name.
    /// </summary>
    internal const string AssemblyName = "MC7plus.Runner.CliPlugin";
    /// <summary>
    /// The assembly title.
    /// </summary>
    internal const string AssemblyTitle = "MC7plus.Runner.CliPlugin";
    /// <summary>
    /// The root namespace of the project.
    /// </summary>
    internal const string RootNamespace = "MC7plus.Runner.CliPlugin";
}
