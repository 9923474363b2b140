#pragma warning disable
#pragma warning disable 1591 // Compensate for https://github.com/Microsoft/visualfsharp/issues/5531

using System;

/// <summary>
/// Provides programmatic access to assembly metadata that was recorded at compile time.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.4.255.64262")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
internal static class ThisAssembly
{
    /// <summary>
    /// Gets the UTC date and time this assembly was compiled.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(637837313780000000L, global::System.DateTimeKind.Utc);

    /// <summary>
    /// The commit ID of the Git repo HEAD is pointing to.
    /// </summary>
    internal const string GitCommitId = "ac8c06c92a2754350ba350107823b60d28d6390e";

    /// <summary>
    /// The version string that identifies this build, including SemVer 2.0 prerelease and build metadata.
    /// </summary>
    internal const string AssemblyInformationalVersion = "1.5.4647+ac8c06c92a";

    /// <summary>
    /// The root namespace of the project.
    /// </summary>
    internal const string RootNamespace = "Runner_MC7plus";

    /// <summary>
    /// The wildcard version string with the Git height as the revision number.
    /// </summary>
    internal const string AssemblyVersion = "1.5.0.0";

    /// <summary>
    /// The fully expanded version string.
    /// </summary>
    internal const string AssemblyFileVersion = "1.5.4647.36012";

    /// <summary>
    /// The build configuration (i.e. Debug or Release).
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The simple name of the assembly.
    /// </summary>
    internal const string AssemblyName = "MC7Plus.Runner";

    /// <summary>
    /// The product name.
    /// </summary>
    internal const string AssemblyTitle = "MC7Plus.Runner";

    /// <summary>
    /// Whether the project's Git repository is publicly visible.
    /// </summary>
    internal const bool IsPublicRelease = true;

    /// <summary>
    /// Whether this is a prerelease build.
    /// </summary>
    internal const bool IsPrerelease = false;
}
