using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune;

namespace TalleRex.Core.Providers.MicrosoftOnline.Intune.Helpers;

/// <summary>
/// Loads embedded app resources and builds detection rules / install scripts for Intune Win32 apps.
/// </summary>
public class IntuneApiHelper
{
    /// <summary>
    /// File name for the default TalleRex Intune package.
    /// </summary>
    public const string DefaultIntuneFileName = "DefaultInstaller.intunewin";

    /// <summary>
    /// File name for the Huntress Intune package.
    /// </summary>
    public const string HuntressIntuneFileName = "Huntress.intunewin";

    /// <summary>
    /// Gets an embedded resource stream by its name
    /// </summary>
    /// <param name="name">
    /// Name
    /// </param>
    /// <returns>
    /// Stream
    /// </returns>
    /// <exception cref="Exception">Exception</exception>
    public static Stream GetResource(string name)
    {
        var assembly = Assembly.GetExecutingAssembly();
        // Embedded resource names are the default namespace plus the folder path joined with dots,
        // so "Apps.X" means the file X under Resources/Apps.
        var resourceFileName = $"TalleRex.Core.Providers.MicrosoftOnline.Intune.Resources.{name}";
        var stream = assembly.GetManifestResourceStream(resourceFileName);
        // A missing resource throws here, so callers never receive null.
        return stream ?? throw new Exception($"Can't find resource by name {resourceFileName}");
    }

    /// <summary>
    /// Gets a file from Intune folder
    /// </summary>
    /// <param name="fileName">
    /// File name
    /// </param>
    /// <returns>
    /// Stream
    /// </returns>
    public static Stream GetIntuneFile(string fileName) => GetResource($"Apps.{fileName}");

    /// <summary>
    /// Gets the install script for the default tallerex app
    /// </summary>
    /// <param name="name">
    /// Name
    /// </param>
    /// <param name="version">
    /// Version
    /// </param>
    /// <returns>
    /// Base64 encoded string
    /// </returns>
    public static string GetDefaultInstallScript(string name, string version, bool strictEquals)
    {
        using var readerStream = GetResource("Apps.Default.IsInstalled.ps1");
        if (readerStream == null)
        {
            throw new InvalidOperationException("Could not find embedded resource IsInstalled.ps1");
        }
        using var reader = new StreamReader(readerStream, System.Text.Encoding.UTF8);
        // "#StrictEquals#" becomes a PowerShell boolean literal, e.g. true gives "$True" and false
        // gives "$False".
        var content = reader.ReadToEnd().Replace("#AppName#", name).Replace("#AppVersion#", version).Replace("#StrictEquals#", "$" + strictEquals);
        // The script is returned as Base64 of its UTF-8 bytes, e.g. "ab" becomes "YWI=".
        return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(content));
    }

    /// <summary>
    /// Gets the huntress detection rules for Intune Win32 apps
    /// </summary>
    /// <returns>
    /// Rules
    /// </returns>
    public static List<IRuleNew> GetHuntressDetectionRules() =>
    [
        new FileSystemRuleNew
        {
            // Backslashes are escaped C# literals; the environment variable is left unexpanded in
            // the rule sent to the service.
            Path = "%PROGRAMFILES%\\Huntress",
            FileOrFolderName = "HuntressAgent.exe"
        },
        new FileSystemRuleNew
        {
            Path = "%PROGRAMFILES%\\Huntress",
            FileOrFolderName = "HuntressUpdater.exe"
        },
        new RegistryRuleNew
        {
            KeyPath = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Huntress Labs"
        },
        new RegistryRuleNew
        {
            KeyPath = "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\HuntressAgent"
        },
        new RegistryRuleNew
        {
            KeyPath = "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\HuntressUpdater"
        }
    ];

    /// <summary>
    /// Gets the install rule for Intune Win32 apps
    /// </summary>
    /// <param name="name"></param>
    /// <param name="version"></param>
    /// <returns> rule</returns>
    public static List<RuleNew> GetIsInstallRule(string name, string version, bool isStrictEquals) =>
    [
        new()
        {
            // The detection script is read from resources and encoded each time this list is
            // built.
            OdataType = RuleNewOdataType.PowerShellScriptRule,
            RuleType = RuleNewRuleType.Detection,
            ScriptContent = GetDefaultInstallScript(name, version, isStrictEquals)
        }
    ];
}
