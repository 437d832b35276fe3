using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.Providers.RemoteDesktopServices.Windows;

public partial class RemoteDesktopServicesProvider
{
    // ---------------------------------------------------------------
    // Session hosts
    // ---------------------------------------------------------------

    /// <summary>The host answers WinRM, which every other call to it needs.</summary>
    public bool CheckServerAvailability(string hostName)
    {
        try
        {
            return Run("Test-WSMan", ("ComputerName", hostName)).Count > 0;
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }

    public bool CheckRdsServerAvaliable(string hostname) => CheckServerAvailability(hostname);

    public bool CheckSessionHostFeatureInstallation(string hostName)
        => Run("Get-WindowsFeature", ("ComputerName", hostName), ("Name", SessionHostFeature)).Any(f => Bool(f, "Installed"));

    public bool AddSessionHostFeatureToServer(string hostName)
        => Run("Install-WindowsFeature", ("ComputerName", hostName), ("Name", SessionHostFeature), ("IncludeAllSubFeature", true), ("Restart", true))
            .Any(r => Bool(r, "Success"));

    public bool AddRdsServersToDeployment(RdsServer[] servers)
    {
        foreach (var server in servers)
            RunRd("Add-RDServer", ("Server", server.FqdName), ("Role", "RDS-RD-SERVER"));
        return true;
    }

    public bool RemoveRdServer(RdsServer server)
    {
        RunRd("Remove-RDServer", ("Server", server.FqdName), ("Role", "RDS-RD-SERVER"), ("Force", true));
        return true;
    }

    public void AddSessionHostServerToCollection(string organizationId, string collectionName, RdsServer server, OrganizationO365Settings o365Settings)
    {
        RunRd("Add-RDSessionHost", ("CollectionName", collectionName), ("SessionHost", server.FqdName));
        MoveSessionHostsToCollectionOu([server], collectionName, organizationId, o365Settings);
    }

    public void AddSessionHostServersToCollection(string organizationId, string collectionName, IEnumerable<RdsServer> servers, OrganizationO365Settings o365Settings)
    {
        foreach (var server in servers)
            AddSessionHostServerToCollection(organizationId, collectionName, server, o365Settings);
    }

    public void RemoveSessionHostServerFromCollection(string organizationId, string collectionName, RdsServer server, OrganizationO365Settings o365Settings)
    {
        RunRd("Remove-RDSessionHost", ("SessionHost", server.FqdName), ("Force", true));
        MoveRdsServerToTenantOu(server, organizationId, o365Settings);
    }

    public void RemoveSessionHostServersFromCollection(string organizationId, string collectionName, IEnumerable<RdsServer> servers, OrganizationO365Settings o365Settings)
    {
        foreach (var server in servers)
            RemoveSessionHostServerFromCollection(organizationId, collectionName, server, o365Settings);
    }

    public void SetRdServerNewConnectionAllowed(bool newConnectionAllowed, RdsServer server)
        => RunRd("Set-RDSessionHost", ("SessionHost", server.FqdName), ("NewConnectionAllowed", newConnectionAllowed ? "Yes" : "No"));

    public List<string> GetRdsCollectionSessionHosts(string collectionName)
        => RunRd("Get-RDSessionHost", ("CollectionName", collectionName)).Select(h => Str(h, "SessionHost")!).ToList();

    public List<string> GetServersExistingInCollections()
        => RunRd("Get-RDSessionCollection").SelectMany(c => GetRdsCollectionSessionHosts(Str(c, "CollectionName")!)).ToList();

    public RdsServerStatusInfo GetRdsServerStatus(string serverName)
    {
        try
        {
            Run("Test-WSMan", ("ComputerName", serverName));
            return new RdsServerStatusInfo { Status = "Online" };
        }
        catch (InvalidOperationException ex)
        {
            return new RdsServerStatusInfo { Status = "Unavailable", FailureKind = RdsServerStatusFailureKind.ManagedServerFailed, FailureReason = ex.Message };
        }
    }

    /// <summary>Processor, memory, fixed drives and adapters read through CIM, with the host's sessions.</summary>
    public RdsServerInfo GetRdsServerInfo(string serverName)
    {
        PSObject[] Cim(string className, string? filter = null)
            => Run("Get-CimInstance", ("ComputerName", serverName), ("ClassName", className), ("Filter", filter)).ToArray();
        var cpu = Cim("Win32_Processor");
        var os = Cim("Win32_OperatingSystem").First();
        double total = LanguagePrimitives.ConvertTo<double>(Value(os, "TotalVisibleMemorySize")) / 1024, free = LanguagePrimitives.ConvertTo<double>(Value(os, "FreePhysicalMemory")) / 1024;
        return new RdsServerInfo
        {
            Status = "Online",
            NumberOfCores = cpu.Sum(c => LanguagePrimitives.ConvertTo<int>(Value(c, "NumberOfCores"))),
            MaxClockSpeed = cpu.Select(c => LanguagePrimitives.ConvertTo<int>(Value(c, "MaxClockSpeed"))).DefaultIfEmpty().Max(),
            LoadPercentage = (int)cpu.Select(c => LanguagePrimitives.ConvertTo<int>(Value(c, "LoadPercentage"))).DefaultIfEmpty().Average(),
            MemoryAllocatedMb = total, FreeMemoryMb = free, UsedMemoryMb = total - free,
            Drives = Cim("Win32_LogicalDisk", "DriveType=3").Select(d => new RdsServerDriveInfo
            {
                DeviceId = Str(d, "DeviceID"), VolumeName = Str(d, "VolumeName"),
                SizeMb = LanguagePrimitives.ConvertTo<double>(Value(d, "Size")) / 1048576, FreeSpaceMb = LanguagePrimitives.ConvertTo<double>(Value(d, "FreeSpace")) / 1048576,
            }).ToArray(),
            NetworkAdapters = Cim("Win32_NetworkAdapterConfiguration", "IPEnabled=True").Select(a => new RdsNetworkAdapterInfo
            {
                Description = Str(a, "Description"), IpAddress = string.Join(", ", Strings(a, "IPAddress")), SubnetMask = string.Join(", ", Strings(a, "IPSubnet")),
                DefaultGateway = string.Join(", ", Strings(a, "DefaultIPGateway")), Dns = string.Join(", ", Strings(a, "DNSServerSearchOrder")), MacAddress = Str(a, "MACAddress"),
            }).ToArray(),
            RdsUserSessions = RunRd("Get-RDUserSession").Where(s => string.Equals(Str(s, "HostServer"), serverName, StringComparison.OrdinalIgnoreCase))
                .Select(s => new RdsUserSession { UserName = Str(s, "UserName"), HostServer = serverName, UnifiedSessionId = Str(s, "UnifiedSessionId"), CollectionName = Str(s, "CollectionName") })
                .ToArray(),
        };
    }

    public void ShutDownRdsServer(string serverName) => Run("Stop-Computer", ("ComputerName", serverName), ("Force", true));

    public void RestartRdsServer(string serverName) => Run("Restart-Computer", ("ComputerName", serverName), ("Force", true));

    public string GetServerIp(string serverName)
        => Dns.GetHostAddresses(serverName).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString()!;

    public string GetGatewayExternalFqdn()
        => RunRd("Get-RDDeploymentGatewayConfiguration").Select(g => Str(g, "GatewayExternalFqdn")).FirstOrDefault()!;

    // ---------------------------------------------------------------
    // Directory
    // ---------------------------------------------------------------

    public string GetDomainName() => Str(Run("Get-ADDomain").First(), "DNSRoot")!;

    public string GetServerNetBiosName(string fqdName)
        => Run("Get-ADComputer", ("Filter", $"DNSHostName -eq '{fqdName}'")).Select(c => Str(c, "Name")).FirstOrDefault()!;

    private string TenantOu(string organizationId) => $"OU={organizationId},{RootOu}";

    /// <summary>Moves the host's computer account (by its NetBIOS name) to the OU, made first where missing.</summary>
    private void MoveComputer(RdsServer server, string ou)
        => RunScript("param($Name, $Ou) if (-not (Get-ADOrganizationalUnit -Filter \"DistinguishedName -eq '$Ou'\")) { " +
            "$parts = $Ou -split ',', 2; New-ADOrganizationalUnit -Name ($parts[0] -replace '^OU=') -Path $parts[1] }; " +
            "Get-ADComputer -Identity $Name | Move-ADObject -TargetPath $Ou", ("Name", server.Name), ("Ou", ou));

    public void MoveRdsServerToTenantOu(RdsServer rdsServer, string organizationId, OrganizationO365Settings o365Settings)
        => MoveComputer(rdsServer, TenantOu(organizationId));

    public void RemoveRdsServerFromTenantOu(RdsServer rdsServer, string organizationId, OrganizationO365Settings o365Settings)
        => MoveSessionHostToRdsOu(rdsServer, o365Settings);

    public void MoveSessionHostToRdsOu(RdsServer rdsServer, OrganizationO365Settings o365Settings)
        => MoveComputer(rdsServer, ComputersRootOu!);

    public void MoveSessionHostsToCollectionOu(IEnumerable<RdsServer> servers, string collectionName, string organizationId, OrganizationO365Settings o365Settings)
    {
        foreach (var server in servers)
            MoveComputer(server, $"OU={collectionName},{TenantOu(organizationId)}");
    }

    /// <summary>
    /// The collection's GPO (GpoName setting, else "&lt;organization&gt;-&lt;collection&gt;-RDS"), linked to the collection's OU;
    /// each server setting is a registry policy value under TalleRex\RDS for the users and administrators it applies to.
    /// </summary>
    public void ApplyGpo(string organizationId, string collectionName, RdsServerSettings serverSettings, OrganizationO365Settings o365Settings, RdsCollection collection)
    {
        var gpo = $"{organizationId}-{collectionName}-{(string.IsNullOrEmpty(ProviderSettings["GpoName"]) ? "RDS" : ProviderSettings["GpoName"])}";
        RunScript("param($Name, $Target) if (-not (Get-GPO -Name $Name -ErrorAction SilentlyContinue)) { New-GPO -Name $Name | New-GPLink -Target $Target }",
            ("Name", gpo), ("Target", $"OU={collectionName},{TenantOu(organizationId)}"));
        foreach (var s in serverSettings.Settings)
        {
            if (s.ApplyUsers)
                Run("Set-GPRegistryValue", ("Name", gpo), ("Key", @"HKCU\Software\Policies\TalleRex\RDS\Users"), ("ValueName", s.PropertyName), ("Type", "String"), ("Value", s.PropertyValue ?? ""));
            if (s.ApplyAdministrators)
                Run("Set-GPRegistryValue", ("Name", gpo), ("Key", @"HKCU\Software\Policies\TalleRex\RDS\Administrators"), ("ValueName", s.PropertyName), ("Type", "String"), ("Value", s.PropertyValue ?? ""));
        }
    }

    // ---------------------------------------------------------------
    // Remote applications
    // ---------------------------------------------------------------

    private static RemoteApplication ToApplication(PSObject a) => new()
    {
        Alias = Str(a, "Alias"), DisplayName = Str(a, "DisplayName"), FilePath = Str(a, "FilePath"), FileVirtualPath = Str(a, "FileVirtualPath"),
        UserGroups = Strings(a, "UserGroups"), ShowInWebAccess = Bool(a, "ShowInWebAccess"), RequiredCommandLine = Str(a, "RequiredCommandLine"),
        CommandLineSettings = Enum.TryParse<CommandLineSettings>(Str(a, "CommandLineSetting"), true, out var c) ? c : CommandLineSettings.DoNotAllow,
        IsInCollection = true,
    };

    public List<RemoteApplication> GetCollectionRemoteApplications(string collectionName)
        => RunRd("Get-RDRemoteApp", ("CollectionName", collectionName)).Select(ToApplication).ToList();

    public List<StartMenuApp> GetAvailableRemoteApplications(string collectionName)
        => RunRd("Get-RDAvailableApp", ("CollectionName", collectionName))
            .Select(a => new StartMenuApp { Alias = Str(a, "Alias"), DisplayName = Str(a, "DisplayName"), FilePath = Str(a, "FilePath") }).ToList();

    public List<string> GetRemoteInstalledPrograms(string collectionName, string[] servers)
        => servers.SelectMany(s => RunOn(s, "Get-Package -ProviderName Programs | Select-Object -ExpandProperty Name"))
            .Select(p => p.ToString()).Distinct(StringComparer.OrdinalIgnoreCase).ToList();

    public ResultObject AddRemoteApplication(string collectionName, RemoteApplication remoteApp)
    {
        RunRd("New-RDRemoteApp", ("CollectionName", collectionName), ("DisplayName", remoteApp.DisplayName), ("FilePath", remoteApp.FilePath),
            ("Alias", string.IsNullOrEmpty(remoteApp.Alias) ? null : remoteApp.Alias), ("ShowInWebAccess", remoteApp.ShowInWebAccess),
            ("CommandLineSetting", remoteApp.CommandLineSettings.ToString()),
            ("RequiredCommandLine", remoteApp.CommandLineSettings == CommandLineSettings.Require ? remoteApp.RequiredCommandLine : null));
        return Ok();
    }

    public bool AddRemoteApplications(string collectionName, List<RemoteApplication> remoteApps)
        => remoteApps.All(a => AddRemoteApplication(collectionName, a).IsSuccess);

    public bool RemoveRemoteApplication(string collectionName, RemoteApplication remoteApp)
    {
        RunRd("Remove-RDRemoteApp", ("CollectionName", collectionName), ("Alias", remoteApp.Alias), ("Force", true));
        return true;
    }

    public string[] GetApplicationUserGroups(string collectionName, string applicationName)
        => RunRd("Get-RDRemoteApp", ("CollectionName", collectionName), ("DisplayName", applicationName)).SelectMany(a => Strings(a, "UserGroups")).ToArray();

    public bool SetApplicationUserGroups(string collectionName, RemoteApplication remoteApp, string[] userGroups)
    {
        RunRd("Set-RDRemoteApp", ("CollectionName", collectionName), ("Alias", remoteApp.Alias), ("UserGroups", userGroups));
        return true;
    }

    // ---------------------------------------------------------------
    // Work on the hosts
    // ---------------------------------------------------------------

    private const string LocalAdminsScript = "Get-LocalGroupMember -SID S-1-5-32-544 | Where-Object PrincipalSource -eq ActiveDirectory | ForEach-Object { ($_.Name -split '\\\\')[-1] }";

    public IList<string> GetRdsCollectionLocalAdmins(string organizationId, string collectionName, OrganizationO365Settings o365Settings)
        => GetRdsCollectionSessionHosts(collectionName).Take(1).SelectMany(h => RunOn(h, LocalAdminsScript)).Select(n => n.ToString()).ToList();

    /// <summary>On each host the directory members of Administrators become the users given (others leave).</summary>
    public ExternalLog SaveRdsCollectionLocalAdmins(IList<string> users, IEnumerable<string> hosts, string organizationId, string collectionName, OrganizationO365Settings o365Settings)
    {
        var log = new ExternalLog();
        foreach (var host in hosts)
        {
            RunOn(host, "param($Users) $g = Get-LocalGroup -SID S-1-5-32-544; " +
                "Get-LocalGroupMember $g | Where-Object { $_.PrincipalSource -eq 'ActiveDirectory' -and $Users -notcontains ($_.Name -split '\\\\')[-1] } | ForEach-Object { Remove-LocalGroupMember $g -Member $_ }; " +
                "foreach ($u in $Users) { Add-LocalGroupMember $g -Member $u -ErrorAction SilentlyContinue }", (object)users.ToArray());
            log.Info($"Local administrators of {host} set ({users.Count}).");
        }
        return log;
    }

    /// <summary>Imports the PFX into each host's machine store.</summary>
    public void InstallCertificate(byte[] certificate, string password, List<string> hostNames)
    {
        foreach (var host in hostNames)
            RunOn(host, "param($Bytes, $Password) $f = New-TemporaryFile; [IO.File]::WriteAllBytes($f, $Bytes); " +
                "Import-PfxCertificate -FilePath $f -CertStoreLocation Cert:\\LocalMachine\\My -Password (ConvertTo-SecureString $Password -AsPlainText -Force); Remove-Item $f",
                certificate, password ?? "");
    }

    public ExternalLogResult<bool> DuoInstalled(string server)
    {
        var result = new ExternalLogResult<bool> { Result = RunOn(server, "Test-Path 'HKLM:\\SOFTWARE\\Duo Security\\DuoCredProv'").Any(r => r.BaseObject is true) };
        result.Log.Info($"Duo on {server}: {(result.Result ? "installed" : "not installed")}.");
        return result;
    }

    private void Choco(string hostName, string verb, ChocoPackage package)
        => RunOn(hostName, "param($Verb, $Name, $Version) $a = @($Verb, $Name, '-y'); if ($Version) { $a += @('--version', $Version) }; choco @a; " +
            "if ($LASTEXITCODE) { throw \"choco $Verb $Name exited with $LASTEXITCODE\" }", verb, package.Name, package.Version ?? "");

    public void InstallChocoPackageOnServer(string hostName, ChocoPackage package) => Choco(hostName, "install", package);

    public void UninstallChocoPackageOnServer(string hostName, ChocoPackage package) => Choco(hostName, "uninstall", package);

    public void UpgradeChocoPackageOnServer(string hostName, ChocoPackage package) => Choco(hostName, "upgrade", package);
}
