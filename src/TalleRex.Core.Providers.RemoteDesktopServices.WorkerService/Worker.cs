/*
 * Keeps two pairs of Remote Desktop collection settings in step, first in the local registry and
 * then on each configured server through PowerShell commands, repeating after a configured delay
 * until the service stops. For each collection under PublishedFarms, a 1 in either ShowInPortal or
 * TalleRexShowInPortal is copied to the other. TalleRexUseMultimoninor is matched the same way
 * against a "use multimon:i:1" line in RDPFileContents. The remote pass reads through
 * GetItemProperty, writes through SetItemProperty and edits RDP text with WithMultimon, as the
 * local pass does. Neither pass ever writes a 0.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;
using TalleRex.Core.Providers.RemoteDesktopServices.Windows;
using TalleRex.Core.Providers.RemoteDesktopServices.Windows.Internal;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Runtime.Versioning;

namespace TalleRex.Core.Providers.RemoteDesktopServices.WorkerService;

/// <summary>
/// Registered with AddHostedService, so the host builds it with the logger and configuration from
/// its container and runs ExecuteAsync once for the service's lifetime.
/// </summary>
public class Worker(ILogger<Worker> logger, IConfiguration config) : BackgroundService
{
    private readonly ILogger<Worker> _logger = logger;
    private readonly IConfiguration _config = config;

    /// <summary>
    /// Builds a Set-ItemProperty command for one value and hands it, with the server name, to
    /// ExecuteRemoteShellCommand. The value goes in as given, so callers pass an int for the flags
    /// and a string for RDPFileContents.
    /// </summary>
    void SetItemProperty(Runspace runSpace, string server, string path, string name, object value)
    {
        System.Management.Automation.Runspaces.Command setCommand = new("Set-ItemProperty");
        setCommand.Parameters.Add("Path", path);
        setCommand.Parameters.Add("Name", name);
        setCommand.Parameters.Add("Value", value);

        runSpace.ExecuteRemoteShellCommand(server, setCommand);
    }

    object? GetItemProperty(Runspace runSpace, string server, string path, string name, object? @default = null)
    {
        System.Management.Automation.Runspaces.Command getValueCommand = new System.Management.Automation.Runspaces.Command("Get-ItemProperty");
        getValueCommand.Parameters.Add("Path", path);
        getValueCommand.Parameters.Add("Name", name);

        try
        {
            return runSpace.ExecuteRemoteShellCommand(server, getValueCommand).FirstOrDefault()?.Properties[name].Value ?? @default;
        }
        catch
        {
            if (@default != null)
            {
                return @default;
            }
            throw;
        }
    }

    /// <summary>
    /// Switches an existing "use multimon:i:0" line to 1, or adds a "use multimon:i:1" line when the
    /// RDP text has no multimon line.
    /// </summary>
    static string WithMultimon(string rdpFileContents) =>
        rdpFileContents.Contains("use multimon:i:0", StringComparison.InvariantCultureIgnoreCase)
            ? rdpFileContents.Replace("use multimon:i:0", "use multimon:i:1", StringComparison.InvariantCultureIgnoreCase)
            : rdpFileContents + (rdpFileContents.Length == 0 || rdpFileContents.EndsWith('\n') ? string.Empty : "\r\n") + "use multimon:i:1\r\n";

    [SupportedOSPlatform("windows")]
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // A missing Interval binds to TimeSpan.Zero, so passes then run back to back with no
        // pause.
        TimeSpan interval = _config.GetValue<TimeSpan>("Interval");

        while (!stoppingToken.IsCancellationRequested)
        {
            if (_logger.IsEnabled(LogLevel.Information))
            {
                _logger.LogInformation("Worker running at: {time}", DateTimeOffset.Now);
            }
            // Logs anything that escapes the narrower handlers, so one bad pass never ends the
            // loop.
            try
            {
                // Handles the local pass on its own, so a failure there is logged and the remote
                // servers are still processed.
                try
                {
                    using RegistryKey registryHKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

                    using RegistryKey? farms = registryHKLM.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Terminal Server\CentralPublishedResources\PublishedFarms", false);

                    // A missing PublishedFarms key skips the local pass without a log entry.
                    if (farms != null)
                    {
                        // Each subkey name is treated as a collection whose settings sit at
                        // <name>\RemoteDesktops\<name>. That key is opened writable so the values
                        // below can be set.
                        foreach (string collection in farms.GetSubKeyNames())
                        {
                            try
                            {
                                using RegistryKey? collectionKey = farms.OpenSubKey($"{collection}\\RemoteDesktops\\{collection}", true);

                                // A collection without that nested key is logged and skipped, and
                                // the rest are still handled.
                                if (collectionKey == null)
                                {
                                    _logger.LogWarning("Unable to open registry key {0}", collection);
                                    continue;
                                }

                                // Absent values read as 0. A value stored as anything other than a
                                // 32-bit integer makes the cast throw, and this collection's catch
                                // logs it and moves on.
                                int showInPortal = (int?)collectionKey.GetValue("ShowInPortal", 0) ?? 0;
                                int brilalinShowInPortal = (int?)collectionKey.GetValue("TalleRexShowInPortal", 0) ?? 0;
                                int brilalinUseMultimoninor = (int?)collectionKey.GetValue("TalleRexUseMultimoninor", 0) ?? 0;
                                string rdpFileContents = collectionKey.GetValue("RDPFileContents")?.ToString() ?? string.Empty;

                                // Only a case-insensitive "use multimon:i:1" counts as on. A 0
                                // line, or no line at all, counts as off.
                                bool usesMultiMon = rdpFileContents?.ToString()?.Contains("use multimon:i:1", StringComparison.InvariantCultureIgnoreCase) == true;

                                // For example, ShowInPortal=0 with TalleRexShowInPortal=1 sets
                                // ShowInPortal to 1, and ShowInPortal=1 with
                                // TalleRexShowInPortal=0 sets TalleRexShowInPortal to 1. When both
                                // already match, nothing is written.
                                if (showInPortal != 1 && brilalinShowInPortal == 1)
                                {
                                    _logger.LogInformation("Updating ShowInPortal=1 for collection {0}", collection);
                                    collectionKey.SetValue("ShowInPortal", 1);
                                }
                                else if (showInPortal == 1 && brilalinShowInPortal != 1)
                                {
                                    _logger.LogInformation("Updating TalleRexShowInPortal=1 for collection {0}", collection);
                                    collectionKey.SetValue("TalleRexShowInPortal", 1);
                                }

                                // An existing "use multimon:i:0" line is switched to 1. If the
                                // RDP text has no multimon line, a "use multimon:i:1" line is
                                // added.
                                if (!usesMultiMon && brilalinUseMultimoninor == 1)
                                {
                                    // Example: with TalleRexUseMultimoninor=1, the text "screen
                                    // mode id:i:2" with no trailing newline becomes "screen mode
                                    // id:i:2\r\nuse multimon:i:1\r\n".
                                    _logger.LogInformation("Updating UseMultimoninor=1 for collection {0}", collection);
                                    // The registry value is stored back as a plain string, so the
                                    // RDP text keeps its form. Only the multimon line changes, or
                                    // is added when absent.
                                    collectionKey.SetValue("RDPFileContents", WithMultimon(rdpFileContents ?? string.Empty), RegistryValueKind.String);
                                }
                                else if (usesMultiMon && brilalinUseMultimoninor != 1)
                                {
                                    // The reverse case: the RDP text already turns multimon on, so
                                    // the TalleRex flag is raised to match it.
                                    _logger.LogInformation("Updating TalleRexUseMultimoninor=1 for collection {0}", collection);
                                    collectionKey.SetValue("TalleRexUseMultimoninor", 1);
                                }

                                // Releases the handle before the using declaration disposes it
                                // again at scope exit.
                                collectionKey.Close();
                            }
                            catch (Exception ex)
                            {
                                // Catching per collection means one failing collection does not
                                // stop the others.
                                _logger.LogError("Error updating local collection {0}: {1}", collection, ex);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError("Error updating local settings: {0}", ex);
                }

                // A missing Servers section gives null, which is treated as an empty list, so only
                // the local pass runs.
                string[]? servers = _config.GetSection("Servers").Get<string[]>();

                foreach (string server in servers ?? [])
                {
                    try
                    {
                        // The provider-qualified Registry:: path lets the registry cmdlets reach
                        // HKLM without relying on a mapped drive.
                        string collectionDir = "Registry::HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\CentralPublishedResources\\PublishedFarms";

                        using Runspace runSpace = RunspaceFactory.CreateRunspace(InitialSessionState.CreateDefault());
                        // One runspace is opened per server and closed in the finally below, even
                        // when listing or updating fails.
                        runSpace.Open();
                        // Sets ConfirmPreference to none in the runspace's session state, so
                        // commands there do not stop to ask for confirmation.
                        runSpace.SessionStateProxy.SetVariable("ConfirmPreference", "none");
                        try
                        {
                            System.Management.Automation.Runspaces.Command collections = new System.Management.Automation.Runspaces.Command("Get-ChildItem");
                            collections.Parameters.Add("Path", collectionDir);

                            // Reads each child key's Name as text and drops entries that have
                            // none.
                            foreach (string collectionName in runSpace.ExecuteRemoteShellCommand(server, collections).Select(x => x?.Properties["Name"]?.Value?.ToString()).Where(x => x != null)!)
                            {
                                try
                                {
                                    // When Name is a full key path, only its last segment is kept.
                                    // For example, "...\PublishedFarms\Sales" gives "Sales" and
                                    // the settings key "...\Sales\RemoteDesktops\Sales".
                                    string[] split = collectionName.Split('\\');
                                    string name = split.Length > 0 ? split.Last() : string.Empty;

                                    string collectionKey = $"{collectionDir}\\{name}\\RemoteDesktops\\{name}";
                                    int showInPortal = 0;

                                    try
                                    {
                                        // Read without a default, so any exception from the
                                        // command surfaces here and the collection is skipped with
                                        // an information log. An empty result gives 0.
                                        showInPortal = (int?)GetItemProperty(runSpace, server, collectionKey, "ShowInPortal") ?? 0;
                                    }
                                    catch (Exception ex)
                                    {
                                        _logger.LogInformation("Unable to open registry key {0}: {1}", collectionKey, ex.Message);
                                        continue;
                                    }

                                    // These reads pass non-null defaults, so a failed read yields
                                    // 0 or empty text instead of skipping the collection.
                                    int brilalinShowInPortal = (int?)GetItemProperty(runSpace, server, collectionKey, "TalleRexShowInPortal", 0) ?? 0;
                                    int brilalinUseMultimoninor = (int?)GetItemProperty(runSpace, server, collectionKey, "TalleRexUseMultimoninor", 0) ?? 0;
                                    string rdpFileContents = GetItemProperty(runSpace, server, collectionKey, "RDPFileContents", "")?.ToString() ?? string.Empty;

                                    bool usesMultiMon = rdpFileContents.Contains("use multimon:i:1", StringComparison.InvariantCultureIgnoreCase);

                                    // Applies the same one-way reconciliation as the local pass,
                                    // written on the server through SetItemProperty.
                                    if (showInPortal != 1 && brilalinShowInPortal == 1)
                                    {
                                        _logger.LogInformation("Updating ShowInPortal=1 for collection {0} on {1}", name, server);
                                        SetItemProperty(runSpace, server, collectionKey, "ShowInPortal", 1);
                                    }
                                    else if (showInPortal == 1 && brilalinShowInPortal != 1)
                                    {
                                        _logger.LogInformation("Updating TalleRexShowInPortal=1 for collection {0} on {1}", name, server);
                                        SetItemProperty(runSpace, server, collectionKey, "TalleRexShowInPortal", 1);
                                    }

                                    if (!usesMultiMon && brilalinUseMultimoninor == 1)
                                    {
                                        _logger.LogInformation("Updating UseMultimoninor=1 for collection {0} on {1}", name, server);
                                        // The edited RDP text is sent back as a string value.
                                        SetItemProperty(runSpace, server, collectionKey, "RDPFileContents", WithMultimon(rdpFileContents));
                                    }
                                    else if (usesMultiMon && brilalinUseMultimoninor != 1)
                                    {
                                        _logger.LogInformation("Updating TalleRexUseMultimoninor=1 for collection {0} on {1}", name, server);
                                        SetItemProperty(runSpace, server, collectionKey, "TalleRexUseMultimoninor", 1);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failing collection is logged and the next collection on
                                    // the same server is still tried.
                                    _logger.LogError("Error updating {0} collection {1}: {2}", server, collectionName, ex);
                                }
                            }
                        }
                        finally { runSpace.Close(); }
                    }
                    catch (Exception ex)
                    {
                        // Failures in opening the runspace or listing collections land here, and
                        // the loop moves on to the next server.
                        _logger.LogError("Error updating {0} settings: {1}", server, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Unhandled error: {0}", ex);
            }

            // Each pass ends with a forced collection and a wait for pending finalizers before the
            // delay.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // A cancellation during the delay throws out of ExecuteAsync, which ends the loop when
            // the host stops.
            await Task.Delay(interval, stoppingToken);
        }
    }
}
