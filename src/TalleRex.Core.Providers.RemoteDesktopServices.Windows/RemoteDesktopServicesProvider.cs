using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Providers.RemoteDesktopServices.Windows;

/// <summary>
/// The Remote Desktop Services provider ("RDS"): runs the RemoteDesktop module's cmdlets in a local PowerShell runspace
/// against the deployment's connection broker (the ConnectionBroker setting; the local one when empty), the
/// ActiveDirectory and GroupPolicy cmdlets for the hosts' places under RootOu/ComputersRootOu, and Invoke-Command on
/// a session host for what only the host knows (local administrators, packages, certificates).
/// An organization's OU is "OU=&lt;organization id&gt;,&lt;RootOu&gt;", a collection's the OU of that name below it.
/// </summary>
public partial class RemoteDesktopServicesProvider : HostingServiceProviderBase, IRemoteDesktopServices
{
    private const string SessionHostFeature = "RDS-RD-Server";

    /// <summary>The first broker of the ConnectionBroker setting (a list parted by ';' or ','); null for this host.</summary>
    protected string? ConnectionBroker =>
        (ProviderSettings["ConnectionBroker"] ?? "").Split(';', ',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).FirstOrDefault();

    protected string? RootOu => ProviderSettings["RootOu"];

    protected string? ComputersRootOu => ProviderSettings["ComputersRootOu"];

    /// <summary>Installed where the RemoteDesktop module can be loaded.</summary>
    public override bool IsInstalled()
        => Run("Get-Module", ("ListAvailable", true), ("Name", "RemoteDesktop")).Count > 0;

    // ---------------------------------------------------------------
    // PowerShell
    // ---------------------------------------------------------------

    /// <summary>Runs the command in a new local runspace and returns its output; an error it writes throws.</summary>
    protected virtual Collection<PSObject> Execute(Command command)
    {
        using var runspace = RunspaceFactory.CreateRunspace();
        runspace.Open();
        using var powerShell = PowerShell.Create();
        powerShell.Runspace = runspace;
        powerShell.Commands.AddCommand(command);
        var results = powerShell.Invoke();
        if (powerShell.HadErrors && powerShell.Streams.Error.Count > 0)
        {
            var error = powerShell.Streams.Error[0];
            throw new InvalidOperationException($"{command.CommandText} failed: {error.Exception?.Message ?? error.ToString()}", error.Exception);
        }
        return results;
    }

    /// <summary>A cmdlet with the parameters whose value is not null (true for a switch).</summary>
    private static Command Cmd(string name, (string Name, object? Value)[] parameters, bool isScript = false)
    {
        var command = new Command(name, isScript);
        foreach (var (parameter, value) in parameters)
            if (value != null)
                command.Parameters.Add(parameter, value);
        return command;
    }

    protected Collection<PSObject> Run(string cmdlet, params (string Name, object? Value)[] parameters)
        => Execute(Cmd(cmdlet, parameters));

    /// <summary>A RemoteDesktop cmdlet, sent to the connection broker.</summary>
    protected Collection<PSObject> RunRd(string cmdlet, params (string Name, object? Value)[] parameters)
        => Execute(Cmd(cmdlet, [.. parameters, ("ConnectionBroker", string.IsNullOrEmpty(ConnectionBroker) ? null : ConnectionBroker)]));

    /// <summary>A script (its param block takes the parameters), for pipelines.</summary>
    protected Collection<PSObject> RunScript(string script, params (string Name, object? Value)[] parameters)
        => Execute(Cmd(script, parameters, true));

    /// <summary>A script run on the host by Invoke-Command, with its arguments.</summary>
    protected Collection<PSObject> RunOn(string host, string script, params object[] arguments)
        => Run("Invoke-Command", ("ComputerName", host), ("ScriptBlock", ScriptBlock.Create(script)), ("ArgumentList", arguments));

    private static object? Value(PSObject o, string name)
        => o.Properties[name]?.Value is { } value ? (value is PSObject ps ? ps.BaseObject : value) : null;

    private static string? Str(PSObject o, string name) => Value(o, name)?.ToString();

    private static bool Bool(PSObject o, string name) => Value(o, name) is { } v && LanguagePrimitives.ConvertTo<bool>(v);

    private static string[] Strings(PSObject o, string name) => Value(o, name) is { } v ? LanguagePrimitives.ConvertTo<string[]>(v) : [];

    private static ResultObject Ok() => new() { IsSuccess = true };

    // ---------------------------------------------------------------
    // Collections
    // ---------------------------------------------------------------

    public ExternalLogResult<string> CreateCollection(string organizationId, RdsCollection collection, OrganizationO365Settings o365Settings)
    {
        var result = new ExternalLogResult<string>();
        RunRd("New-RDSessionCollection", ("CollectionName", collection.Name), ("CollectionDescription", collection.Description ?? ""),
            ("SessionHost", collection.Servers.Select(s => s.FqdName).ToArray()));
        result.Log.Info($"Collection {collection.Name} created for {organizationId}.");
        MoveSessionHostsToCollectionOu(collection.Servers, collection.Name, organizationId, o365Settings);
        result.Result = GetRdsCollectionAlias(collection.Name);
        return result;
    }

    public ExternalLog EditRdsCollectionSettings(string organizationId, RdsCollection collection, OrganizationO365Settings o365Settings)
    {
        var s = collection.Settings ?? new RdsCollectionSettings();
        RunRd("Set-RDSessionCollectionConfiguration", ("CollectionName", collection.Name),
            ("DisconnectedSessionLimitMin", s.DisconnectedSessionLimitMin), ("ActiveSessionLimitMin", s.ActiveSessionLimitMin),
            ("IdleSessionLimitMin", s.IdleSessionLimitMin), ("BrokenConnectionAction", s.BrokenConnectionAction),
            ("AutomaticReconnectionEnabled", s.AutomaticReconnectionEnabled), ("TemporaryFoldersDeletedOnExit", s.TemporaryFoldersDeletedOnExit),
            ("TemporaryFoldersPerSession", s.TemporaryFoldersPerSession));
        RunRd("Set-RDSessionCollectionConfiguration", ("CollectionName", collection.Name),
            ("ClientDeviceRedirectionOptions", s.ClientDeviceRedirectionOptions), ("ClientPrinterRedirected", s.ClientPrinterRedirected),
            ("ClientPrinterAsDefault", s.ClientPrinterAsDefault), ("RDEasyPrintDriverEnabled", s.RDEasyPrintDriverEnabled),
            ("MaxRedirectedMonitors", s.MaxRedirectedMonitors));
        RunRd("Set-RDSessionCollectionConfiguration", ("CollectionName", collection.Name),
            ("SecurityLayer", s.SecurityLayer), ("EncryptionLevel", s.EncryptionLevel), ("AuthenticateUsingNLA", s.AuthenticateUsingNLA));
        return new ExternalLog().Info($"Settings of collection {collection.Name} saved.");
    }

    /// <summary>The custom settings as the collection's custom RDP properties ("name:type:value" lines).</summary>
    public void UpdateRdsCollectionCustomSettings(RdsCollection collection)
        => RunRd("Set-RDSessionCollectionConfiguration", ("CollectionName", collection.Name), ("CustomRdpProperty",
            string.Join("\n", collection.CustomSettings.Where(c => c.RdpSetting != null).Select(c => $"{c.RdpSetting.Name}:{c.RdpSetting.Type}:{c.Value}"))));

    public void SetRdsCollectionUserProfileDisk(RdsCollectionProfileDisk profileDisk, string collectionName, bool enable)
    {
        if (!enable)
        {
            RunRd("Set-RDSessionCollectionConfiguration", ("CollectionName", collectionName), ("DisableUserProfileDisk", true));
            return;
        }
        string[]? Paths(List<ProfileDiskItem>? items, ProfileDiskType type) => items?.Where(i => i.Type == type).Select(i => i.Path).ToArray() is { Length: > 0 } p ? p : null;
        RunRd("Set-RDSessionCollectionConfiguration", ("CollectionName", collectionName), ("EnableUserProfileDisk", true),
            ("DiskPath", profileDisk.DiskPath), ("MaxUserProfileDiskSizeGB", profileDisk.MaxUserProfileDiskSizeGB),
            ("ExcludeFilePath", Paths(profileDisk.ExcludedItems, ProfileDiskType.File)), ("ExcludeFolderPath", Paths(profileDisk.ExcludedItems, ProfileDiskType.Folder)),
            ("IncludeFilePath", Paths(profileDisk.IncludedItems, ProfileDiskType.File)), ("IncludeFolderPath", Paths(profileDisk.IncludedItems, ProfileDiskType.Folder)));
    }

    public RdsCollection GetCollection(string collectionName)
    {
        var found = RunRd("Get-RDSessionCollection", ("CollectionName", collectionName)).FirstOrDefault();
        if (found == null)
            return null!;
        return new RdsCollection
        {
            Name = Str(found, "CollectionName"), DisplayName = Str(found, "CollectionName"), Description = Str(found, "CollectionDescription"),
            Servers = GetRdsCollectionSessionHosts(collectionName).Select(h => new RdsServer { FqdName = h, Name = h.Split('.')[0] }).ToList(),
        };
    }

    public bool RemoveCollection(string organizationId, string collectionName, IList<RdsServer> servers, OrganizationO365Settings o365Settings)
    {
        RunRd("Remove-RDSessionCollection", ("CollectionName", collectionName), ("Force", true));
        foreach (var server in servers ?? [])
            MoveRdsServerToTenantOu(server, organizationId, o365Settings);
        return true;
    }

    public string GetRdsCollectionAlias(string collectionName)
        => Str(RunRd("Get-RDSessionCollection", ("CollectionName", collectionName)).First(), "CollectionAlias")!;

    public ImportedRdsCollection GetExistingCollection(string collectionName)
    {
        var found = RunRd("Get-RDSessionCollection", ("CollectionName", collectionName)).First();
        return new ImportedRdsCollection
        {
            Name = Str(found, "CollectionName"), Description = Str(found, "CollectionDescription"),
            SessionHosts = GetRdsCollectionSessionHosts(collectionName),
            UserGroups = RunRd("Get-RDSessionCollectionConfiguration", ("CollectionName", collectionName), ("UserGroup", true))
                .SelectMany(c => Strings(c, "UserGroup")).ToList(),
        };
    }

    public ExternalLog ImportCollection(string organizationId, RdsCollection collection, IEnumerable<string> users, OrganizationO365Settings o365Settings)
    {
        MoveSessionHostsToCollectionOu(collection.Servers, collection.Name, organizationId, o365Settings);
        return SetUsersInCollection(organizationId, collection.Name, users, o365Settings);
    }

    /// <summary>The users that may connect: the collection's user groups are these accounts.</summary>
    public ExternalLog SetUsersInCollection(string organizationId, string collectionName, IEnumerable<string> users, OrganizationO365Settings o365Settings)
    {
        var names = users.ToArray();
        RunRd("Set-RDSessionCollectionConfiguration", ("CollectionName", collectionName), ("UserGroup", names));
        return new ExternalLog().Info($"{names.Length} user(s) of {organizationId} set in collection {collectionName}.");
    }

    public List<RdsUserSession> GetRdsUserSessions(string collectionName)
        => RunRd("Get-RDUserSession", ("CollectionName", collectionName)).Select(s => new RdsUserSession
        {
            UserName = Str(s, "UserName"), SamAccountName = Str(s, "UserName"), DomainName = Str(s, "DomainName"),
            HostServer = Str(s, "HostServer"), SessionId = Str(s, "SessionId"), UnifiedSessionId = Str(s, "UnifiedSessionId"),
            SessionState = Str(s, "SessionState"), CollectionName = Str(s, "CollectionName") ?? collectionName,
        }).ToList();

    public void LogOffRdsUser(string unifiedSessionId, string hostServer)
        => RunRd("Invoke-RDUserLogoff", ("HostServer", hostServer), ("UnifiedSessionID", int.Parse(unifiedSessionId)), ("Force", true));

    public void SendMessage(List<RdsMessageRecipient> recipients, string text)
    {
        foreach (var r in recipients)
            RunRd("Send-RDUserMessage", ("HostServer", r.ComputerName), ("UnifiedSessionID", int.Parse(r.SessionId)), ("MessageTitle", "Message"), ("MessageBody", text));
    }

    // ---------------------------------------------------------------
    // Full desktop
    // ---------------------------------------------------------------

    private string CustomRdpProperty(string collectionName)
        => RunRd("Get-RDSessionCollectionConfiguration", ("CollectionName", collectionName)).Select(c => Str(c, "CustomRdpProperty")).FirstOrDefault() ?? "";

    private string CollectionOfAlias(string collectionAlias)
        => RunRd("Get-RDSessionCollection").Where(c => string.Equals(Str(c, "CollectionAlias"), collectionAlias, StringComparison.OrdinalIgnoreCase))
            .Select(c => Str(c, "CollectionName")).FirstOrDefault() ?? collectionAlias;

    /// <summary>Shown in RD Web Access with its desktop, and the RDP property "use multimon" of the collection.</summary>
    public RdsFullDesktopSettings GetFullDesktopSettings(string collectionAlias)
    {
        var name = CollectionOfAlias(collectionAlias);
        var desktop = RunRd("Get-RDRemoteDesktop", ("CollectionName", name)).FirstOrDefault();
        return new RdsFullDesktopSettings
        {
            Enabled = desktop != null && Bool(desktop, "ShowInWebAccess"),
            UseMultimoninor = CustomRdpProperty(name).Contains("use multimon:i:1", StringComparison.OrdinalIgnoreCase),
        };
    }

    public ExternalLog SetFullDesktopSettings(string collectionAlias, RdsFullDesktopSettings settings)
    {
        var name = CollectionOfAlias(collectionAlias);
        RunRd("Set-RDRemoteDesktop", ("CollectionName", name), ("ShowInWebAccess", settings.Enabled), ("Force", true));
        // The collection's other custom RDP properties stay.
        var others = CustomRdpProperty(name).Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Where(l => !l.StartsWith("use multimon:", StringComparison.OrdinalIgnoreCase));
        RunRd("Set-RDSessionCollectionConfiguration", ("CollectionName", name),
            ("CustomRdpProperty", string.Join("\n", others.Append($"use multimon:i:{(settings.UseMultimoninor ? 1 : 0)}"))));
        return new ExternalLog().Info($"Full desktop of {name}: {(settings.Enabled ? "shown" : "hidden")}.");
    }
}
