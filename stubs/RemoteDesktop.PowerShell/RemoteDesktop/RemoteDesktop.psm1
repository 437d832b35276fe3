# Stand-in for the RemoteDesktop PowerShell module (Windows Server Remote Desktop Services), for running the RDS
# provider (RemoteDesktopServicesProvider) off Windows. It answers only the cmdlets and parameters of the provider's
# paths where a session host joins the deployment (and leaves it), a collection is created with it, gets and loses
# hosts, applications (their user groups) and users, its hosts take or refuse new connections, its users' sessions are
# sent a message or logged off, it is read back and removed, and the deployment's gateway is read; with them the few Windows-only cmdlets those paths call from other
# modules (Test-WSMan); ServerManager's feature cmdlets are the ServerManager stand-in's (stubs/ServerManager.PowerShell),
# the ActiveDirectory and GroupPolicy cmdlets (computers, OUs, GPOs) the ActiveDirectory stand-in's
# (stubs/ActiveDirectory.PowerShell). The deployment (its servers and their roles, collections, their hosts, user
# groups, custom RDP properties and applications, the gateway) is kept in a JSON file: RDS_STUB_DATA, else rds.json
# beside this module, with the users' sessions recorded in it. Every host answers. A collection takes only hosts that
# joined the deployment as session hosts (Add-RDServer) and are in no other collection.
# -ConnectionBroker is taken and ignored (one deployment).

function Get-StorePath {
    if ($env:RDS_STUB_DATA) { $env:RDS_STUB_DATA } else { Join-Path $PSScriptRoot 'rds.json' }
}

function Read-Store {
    $path = Get-StorePath
    $data = if (Test-Path $path) { Get-Content $path -Raw | ConvertFrom-Json -AsHashtable } else { $null }
    if (-not $data) { $data = @{} }
    if (-not $data['Collections']) { $data['Collections'] = @{} }
    if (-not $data['Servers']) { $data['Servers'] = @{} }
    $data
}

function Save-Store($store) {
    ConvertTo-Json -Depth 6 -InputObject $store | Set-Content -Path (Get-StorePath)
}

function Find-Collection($store, [string]$Name) {
    $c = $store.Collections[$Name]
    if (-not $c) { throw "The collection $Name does not exist." }
    $c
}

# The deployment's server by its name, with the role asked (its record; null when it doesn't hold the role).
function Find-Server($store, [string]$Server, [string]$Role = 'RDS-RD-SERVER') {
    $s = $store.Servers[$Server.ToLowerInvariant()]
    if ($s -and @($s.Roles) -contains $Role) { $s }
}

# A collection takes session hosts of the deployment that are in no other collection.
function Assert-SessionHosts($store, [string[]]$SessionHost, [string]$CollectionName) {
    foreach ($h in $SessionHost) {
        if (-not (Find-Server $store $h)) { throw "The server $h is not an RD Session Host server in the deployment." }
        $other = $store.Collections.Values | Where-Object { $_.CollectionName -ne $CollectionName -and @($_.SessionHosts) -contains $h } | Select-Object -First 1
        if ($other) { throw "The server $h is already a session host of the collection $($other.CollectionName)." }
    }
}

function Out-Collection($c) {
    [pscustomobject]@{ CollectionName = $c.CollectionName; CollectionAlias = $c.CollectionAlias; CollectionDescription = $c.CollectionDescription
        ResourceType = 'Remote Desktop'; Size = @($c.SessionHosts).Count }
}

function Out-App($c, $a) {
    [pscustomobject]@{ CollectionName = $c.CollectionName; Alias = $a.Alias; DisplayName = $a.DisplayName; FilePath = $a.FilePath
        FileVirtualPath = $a.FilePath; ShowInWebAccess = [bool]$a.ShowInWebAccess; CommandLineSetting = $a.CommandLineSetting
        RequiredCommandLine = $a.RequiredCommandLine; UserGroups = @($a.UserGroups) }
}

function New-RDSessionCollection {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [Parameter(Mandatory)][string[]]$SessionHost,
        [string]$CollectionDescription, [string]$ConnectionBroker)
    $store = Read-Store
    if ($store.Collections[$CollectionName]) { throw "The collection $CollectionName already exists." }
    Assert-SessionHosts $store $SessionHost $CollectionName
    $alias = ($CollectionName -replace '[^A-Za-z0-9]', '')
    $c = @{ CollectionName = $CollectionName; CollectionAlias = $alias.Substring(0, [Math]::Min(15, $alias.Length)); CollectionDescription = $CollectionDescription
        SessionHosts = @($SessionHost); UserGroups = @(); CustomRdpProperty = ''; ShowInWebAccess = $true; Apps = @{} }
    $store.Collections[$CollectionName] = $c
    Save-Store $store
    Out-Collection $c
}

function Get-RDSessionCollection {
    [CmdletBinding()]
    param([string]$CollectionName, [string]$ConnectionBroker)
    $store = Read-Store
    if ($CollectionName) { Out-Collection (Find-Collection $store $CollectionName) }
    else { $store.Collections.Values | Sort-Object { $_.CollectionName } | ForEach-Object { Out-Collection $_ } }
}

function Add-RDSessionHost {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [Parameter(Mandatory)][string[]]$SessionHost, [string]$ConnectionBroker)
    $store = Read-Store
    $c = Find-Collection $store $CollectionName
    Assert-SessionHosts $store $SessionHost $CollectionName
    $c.SessionHosts = @(@($c.SessionHosts) + $SessionHost | Select-Object -Unique)
    Save-Store $store
}

function Get-RDSessionHost {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [string]$ConnectionBroker)
    $store = Read-Store
    $c = Find-Collection $store $CollectionName
    foreach ($h in @($c.SessionHosts)) {
        $s = Find-Server $store $h
        [pscustomobject]@{ CollectionName = $CollectionName; SessionHost = $h; NewConnectionAllowed = $(if ($s -and $s.NewConnectionAllowed) { $s.NewConnectionAllowed } else { 'Yes' }) }
    }
}

# A session host leaves its collection (it stays in the deployment).
function Remove-RDSessionHost {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string[]]$SessionHost, [switch]$Force, [string]$ConnectionBroker)
    $store = Read-Store
    foreach ($h in $SessionHost) {
        $c = $store.Collections.Values | Where-Object { @($_.SessionHosts) -contains $h } | Select-Object -First 1
        if (-not $c) { throw "The server $h is not a session host of any collection." }
        $c.SessionHosts = @(@($c.SessionHosts) | Where-Object { $_ -ne $h })
    }
    Save-Store $store
}

# Whether the session host takes new connections: Yes, No or NotUntilReboot.
function Set-RDSessionHost {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string[]]$SessionHost, [Parameter(Mandatory)][ValidateSet('Yes', 'No', 'NotUntilReboot')][string]$NewConnectionAllowed, [string]$ConnectionBroker)
    $store = Read-Store
    foreach ($h in $SessionHost) {
        $s = Find-Server $store $h
        if (-not $s) { throw "The server $h is not an RD Session Host server in the deployment." }
        $s.NewConnectionAllowed = $NewConnectionAllowed
    }
    Save-Store $store
}

# The server joins the deployment in the role (the session host role, RDS-RD-SERVER, for the provider); a role it holds is refused.
function Add-RDServer {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Server, [Parameter(Mandatory)][string]$Role, [string]$GatewayExternalFqdn, [string]$ConnectionBroker)
    $store = Read-Store
    if (Find-Server $store $Server $Role) { throw "The server $Server already has the role $Role in the deployment." }
    $key = $Server.ToLowerInvariant()
    if (-not $store.Servers[$key]) { $store.Servers[$key] = @{ Server = $Server; Roles = @(); NewConnectionAllowed = 'Yes' } }
    $store.Servers[$key].Roles = @(@($store.Servers[$key].Roles) + $Role.ToUpperInvariant())
    Save-Store $store
    [pscustomobject]@{ Server = $Server; Roles = @($store.Servers[$key].Roles) }
}

# The server leaves the role in the deployment: one it doesn't hold, or a session host still in a collection, is refused.
function Remove-RDServer {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Server, [Parameter(Mandatory)][string]$Role, [switch]$Force, [string]$ConnectionBroker)
    $store = Read-Store
    $s = Find-Server $store $Server $Role
    if (-not $s) { throw "The server $Server does not have the role $Role in the deployment." }
    $c = $store.Collections.Values | Where-Object { @($_.SessionHosts) -contains $Server } | Select-Object -First 1
    if ($c) { throw "The server $Server is a session host of the collection $($c.CollectionName); remove it from the collection first." }
    $s.Roles = @(@($s.Roles) | Where-Object { $_ -ne $Role })
    if (@($s.Roles).Count -eq 0) { $store.Servers.Remove($Server.ToLowerInvariant()) }
    Save-Store $store
}

# The collection goes with its applications and settings; its hosts stay in the deployment.
function Remove-RDSessionCollection {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [switch]$Force, [string]$ConnectionBroker)
    $store = Read-Store
    $null = Find-Collection $store $CollectionName
    $store.Collections.Remove($CollectionName)
    Save-Store $store
}

# The deployment's RD Gateway, as the file's Gateway records it (GatewayMode, GatewayExternalFqdn, LogonMethod, ...); none: DoNotUse.
function Get-RDDeploymentGatewayConfiguration {
    [CmdletBinding()]
    param([string]$ConnectionBroker)
    $g = (Read-Store).Gateway
    if (-not $g -or -not $g.GatewayExternalFqdn) { return [pscustomobject]@{ GatewayMode = 'DoNotUse' } }
    [pscustomobject]@{ GatewayMode = $(if ($g.GatewayMode) { $g.GatewayMode } else { 'Custom' }); GatewayExternalFqdn = $g.GatewayExternalFqdn
        LogonMethod = $(if ($g.LogonMethod) { $g.LogonMethod } else { 'Password' }); UseCachedCredentials = [bool]$g.UseCachedCredentials; BypassLocal = [bool]$g.BypassLocal }
}

function Set-RDSessionCollectionConfiguration {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [string[]]$UserGroup, [string]$CustomRdpProperty, [string]$ConnectionBroker)
    $store = Read-Store
    $c = Find-Collection $store $CollectionName
    if ($PSBoundParameters.ContainsKey('UserGroup')) { $c.UserGroups = @($UserGroup) }
    if ($PSBoundParameters.ContainsKey('CustomRdpProperty')) { $c.CustomRdpProperty = $CustomRdpProperty }
    Save-Store $store
}

function Get-RDSessionCollectionConfiguration {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [switch]$UserGroup, [string]$ConnectionBroker)
    $c = Find-Collection (Read-Store) $CollectionName
    if ($UserGroup) { [pscustomobject]@{ CollectionName = $CollectionName; UserGroup = @($c.UserGroups) } }
    else { [pscustomobject]@{ CollectionName = $CollectionName; CustomRdpProperty = $c.CustomRdpProperty } }
}

function New-RDRemoteApp {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [Parameter(Mandatory)][string]$DisplayName, [Parameter(Mandatory)][string]$FilePath,
        [string]$Alias, [bool]$ShowInWebAccess = $true, [string]$CommandLineSetting = 'DoNotAllow', [string]$RequiredCommandLine,
        [string[]]$UserGroups, [string]$ConnectionBroker)
    $store = Read-Store
    $c = Find-Collection $store $CollectionName
    if (-not $Alias) { $Alias = [IO.Path]::GetFileNameWithoutExtension(($FilePath -replace '\\', '/')) }
    if ($c.Apps[$Alias]) { throw "The RemoteApp program $Alias already exists in $CollectionName." }
    $a = @{ Alias = $Alias; DisplayName = $DisplayName; FilePath = $FilePath; ShowInWebAccess = $ShowInWebAccess
        CommandLineSetting = $CommandLineSetting; RequiredCommandLine = $RequiredCommandLine; UserGroups = @($UserGroups | Where-Object { $_ }) }
    $c.Apps[$Alias] = $a
    Save-Store $store
    Out-App $c $a
}

function Get-RDRemoteApp {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [string]$Alias, [string]$DisplayName, [string]$ConnectionBroker)
    $c = Find-Collection (Read-Store) $CollectionName
    $c.Apps.Values | Where-Object { (-not $Alias -or $_.Alias -eq $Alias) -and (-not $DisplayName -or $_.DisplayName -eq $DisplayName) } |
        Sort-Object { $_.DisplayName } | ForEach-Object { Out-App $c $_ }
}

function Remove-RDRemoteApp {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [Parameter(Mandatory)][string]$Alias, [switch]$Force, [string]$ConnectionBroker)
    $store = Read-Store
    $c = Find-Collection $store $CollectionName
    if (-not $c.Apps[$Alias]) { throw "The RemoteApp program $Alias does not exist in $CollectionName." }
    $c.Apps.Remove($Alias)
    Save-Store $store
}

# The accounts or groups that see the application (none: everyone of the collection).
function Set-RDRemoteApp {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [Parameter(Mandatory)][string]$Alias, [string[]]$UserGroups, [string]$DisplayName, [string]$ConnectionBroker)
    $store = Read-Store
    $c = Find-Collection $store $CollectionName
    $a = $c.Apps[$Alias]
    if (-not $a) { throw "The RemoteApp program $Alias does not exist in $CollectionName." }
    if ($PSBoundParameters.ContainsKey('UserGroups')) { $a.UserGroups = @($UserGroups | Where-Object { $_ }) }
    if ($DisplayName) { $a.DisplayName = $DisplayName }
    Save-Store $store
    Out-App $c $a
}

# The start menu programs of the session hosts: the same few on every host.
function Get-RDAvailableApp {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [string]$ConnectionBroker)
    $null = Find-Collection (Read-Store) $CollectionName
    foreach ($p in @(@('calc', 'Calculator', 'C:\Windows\System32\calc.exe'), @('notepad', 'Notepad', 'C:\Windows\System32\notepad.exe'),
            @('mspaint', 'Paint', 'C:\Windows\System32\mspaint.exe'))) {
        [pscustomobject]@{ CollectionName = $CollectionName; Alias = $p[0]; DisplayName = $p[1]; FilePath = $p[2] }
    }
}

function Get-RDRemoteDesktop {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [string]$ConnectionBroker)
    $c = Find-Collection (Read-Store) $CollectionName
    [pscustomobject]@{ CollectionName = $CollectionName; Alias = $c.CollectionAlias; DisplayName = $CollectionName; ShowInWebAccess = [bool]$c.ShowInWebAccess }
}

function Set-RDRemoteDesktop {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [Parameter(Mandatory)][bool]$ShowInWebAccess, [switch]$Force, [string]$ConnectionBroker)
    $store = Read-Store
    (Find-Collection $store $CollectionName).ShowInWebAccess = $ShowInWebAccess
    Save-Store $store
}

# The users' sessions on the hosts: those recorded in the deployment file's Sessions (UserName, DomainName, HostServer,
# CollectionName, SessionId, UnifiedSessionId, SessionState), as a test or the file's editor records them.
function Get-RDUserSession {
    [CmdletBinding()]
    param([string[]]$CollectionName, [string]$ConnectionBroker)
    foreach ($s in @((Read-Store).Sessions | Where-Object { $_ -and (-not $CollectionName -or $_.CollectionName -in $CollectionName) })) {
        [pscustomobject]@{ UserName = $s.UserName; DomainName = $s.DomainName; HostServer = $s.HostServer; CollectionName = $s.CollectionName
            SessionId = [int]$s.SessionId; UnifiedSessionId = [int]$s.UnifiedSessionId; SessionState = $(if ($s.SessionState) { $s.SessionState } else { 'STATE_ACTIVE' }) }
    }
}

# Ends the session: it is no longer listed. A session that the host doesn't have is refused.
function Invoke-RDUserLogoff {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$HostServer, [Parameter(Mandatory)][int]$UnifiedSessionID, [switch]$Force, [string]$ConnectionBroker)
    $store = Read-Store
    $sessions = @($store.Sessions | Where-Object { $_ })
    $left = @($sessions | Where-Object { -not ($_.HostServer -eq $HostServer -and [int]$_.UnifiedSessionId -eq $UnifiedSessionID) })
    if ($left.Count -eq $sessions.Count) { throw "The session $UnifiedSessionID is not found on $HostServer." }
    $store.Sessions = $left
    Save-Store $store
}

# A message to the session's user, kept with the session (its Messages: MessageTitle, MessageBody). A session that the
# host doesn't have is refused.
function Send-RDUserMessage {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$HostServer, [Parameter(Mandatory)][int]$UnifiedSessionID, [Parameter(Mandatory)][string]$MessageTitle,
        [Parameter(Mandatory)][string]$MessageBody, [string]$ConnectionBroker)
    $store = Read-Store
    $session = @($store.Sessions | Where-Object { $_ -and $_.HostServer -eq $HostServer -and [int]$_.UnifiedSessionId -eq $UnifiedSessionID }) | Select-Object -First 1
    if (-not $session) { throw "The session $UnifiedSessionID is not found on $HostServer." }
    $session['Messages'] = @($session['Messages'] | Where-Object { $_ }) + @{ MessageTitle = $MessageTitle; MessageBody = $MessageBody }
    Save-Store $store
}

# The CIM classes of the provider's server info (Windows's CimCmdlets, which PowerShell has not off Windows), read from
# this machine, which stands for every host: its processors, memory, fixed drives and IP-enabled adapters. Other
# classes (the Hyper-V stand-in's Msvm_ ones) go to the other module on PSModulePath that exports Get-CimInstance,
# whichever of the two was loaded for the call; a class that neither answers is refused.
function Get-CimInstance {
    [CmdletBinding()]
    param([string]$Namespace, [Parameter(Mandatory)][string]$ClassName, [string]$Filter, [string[]]$ComputerName)
    switch ($ClassName) {
        'Win32_Processor' {
            $mhz = @(Get-Content /proc/cpuinfo -ErrorAction SilentlyContinue | ForEach-Object { if ($_ -match '^cpu MHz\s*:\s*([\d.]+)') { [double]$Matches[1] } })
            [pscustomobject]@{ DeviceID = 'CPU0'; NumberOfCores = [Environment]::ProcessorCount; MaxClockSpeed = [int]($mhz | Measure-Object -Maximum).Maximum
                LoadPercentage = [int][Math]::Min(100, 100 * (Get-LoadAverage) / [Environment]::ProcessorCount) }
        }
        'Win32_OperatingSystem' {
            $kb = @{}
            foreach ($line in Get-Content /proc/meminfo) { if ($line -match '^(\w+):\s+(\d+)') { $kb[$Matches[1]] = [long]$Matches[2] } }
            [pscustomobject]@{ Caption = [Environment]::OSVersion.VersionString; TotalVisibleMemorySize = $kb['MemTotal']; FreePhysicalMemory = $kb['MemAvailable'] }
        }
        'Win32_LogicalDisk' {
            if ($Filter -and $Filter -ne 'DriveType=3') { throw "The stand-in answers $ClassName for fixed drives (DriveType=3) only." }
            foreach ($d in [IO.DriveInfo]::GetDrives() | Where-Object { $_.DriveType -eq 'Fixed' -and $_.IsReady -and $_.TotalSize -gt 0 }) {
                [pscustomobject]@{ DeviceID = $d.Name; VolumeName = $d.VolumeLabel; DriveType = 3; Size = $d.TotalSize; FreeSpace = $d.AvailableFreeSpace }
            }
        }
        'Win32_NetworkAdapterConfiguration' {
            if ($Filter -and $Filter -ne 'IPEnabled=True') { throw "The stand-in answers $ClassName for IP-enabled adapters (IPEnabled=True) only." }
            foreach ($n in [Net.NetworkInformation.NetworkInterface]::GetAllNetworkInterfaces() | Where-Object { $_.OperationalStatus -eq 'Up' }) {
                $ip = $n.GetIPProperties()
                $v4 = @($ip.UnicastAddresses | Where-Object { $_.Address.AddressFamily -eq 'InterNetwork' })
                if (-not $v4) { continue }
                [pscustomobject]@{ Description = $n.Description; IPEnabled = $true; IPAddress = @($v4 | ForEach-Object { "$($_.Address)" })
                    IPSubnet = @($v4 | ForEach-Object { "$($_.IPv4Mask)" }); DefaultIPGateway = @($ip.GatewayAddresses | ForEach-Object { "$($_.Address)" })
                    DNSServerSearchOrder = @($ip.DnsAddresses | ForEach-Object { "$_" }); MACAddress = ($n.GetPhysicalAddress().GetAddressBytes() | ForEach-Object { $_.ToString('X2') }) -join ':' }
            }
        }
        default {
            $other = Get-Module -ListAvailable | Where-Object { $_.Name -ne 'RemoteDesktop' -and $_.ExportedFunctions.ContainsKey('Get-CimInstance') } | Select-Object -First 1
            if (-not $other -or @(Get-PSCallStack | Where-Object { $_.Command -eq 'Get-CimInstance' }).Count -gt 1) { throw "The stand-in does not answer $ClassName." }
            & "$($other.Name)\Get-CimInstance" @PSBoundParameters
        }
    }
}

# The one-minute load average of this machine (Win32_Processor's load is a percentage of all its cores).
function Get-LoadAverage {
    $text = Get-Content /proc/loadavg -ErrorAction SilentlyContinue
    if ($text) { [double]($text -split ' ')[0] } else { 0 }
}

function Test-WSMan {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$ComputerName)
    [pscustomobject]@{ wsmid = 'http://schemas.dmtf.org/wbem/wsman/identity/1/wsmanidentity.xsd'; ProtocolVersion = 'http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd'
        ProductVendor = 'Microsoft Corporation'; ProductVersion = 'OS: 0.0.0 SP: 0.0 Stack: 3.0' }
}
