# Stand-in for the RemoteDesktop PowerShell module (Windows Server Remote Desktop Services), for running the RDS
# provider (RemoteDesktopServicesProvider) off Windows. It answers only the cmdlets and parameters of the provider's
# paths where a session host is recorded, a collection is created with it, gets a further host, an application and
# users, and is read back; with them the few Windows-only cmdlets those paths call from other modules (Test-WSMan,
# ServerManager's Get-WindowsFeature); the ActiveDirectory cmdlets (computers, OUs) are the ActiveDirectory stand-in's
# (stubs/ActiveDirectory.PowerShell). The deployment (collections, their hosts, user groups, custom RDP properties and
# applications) is kept in a JSON file: RDS_STUB_DATA, else rds.json beside this module, with the users' sessions recorded
# in it. Every host answers and has the session host role.
# -ConnectionBroker is taken and ignored (one deployment).

function Get-StorePath {
    if ($env:RDS_STUB_DATA) { $env:RDS_STUB_DATA } else { Join-Path $PSScriptRoot 'rds.json' }
}

function Read-Store {
    $path = Get-StorePath
    $data = if (Test-Path $path) { Get-Content $path -Raw | ConvertFrom-Json -AsHashtable } else { $null }
    if (-not $data) { $data = @{} }
    if (-not $data['Collections']) { $data['Collections'] = @{} }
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
    $c.SessionHosts = @(@($c.SessionHosts) + $SessionHost | Select-Object -Unique)
    Save-Store $store
}

function Get-RDSessionHost {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$CollectionName, [string]$ConnectionBroker)
    $c = Find-Collection (Read-Store) $CollectionName
    foreach ($h in @($c.SessionHosts)) { [pscustomobject]@{ CollectionName = $CollectionName; SessionHost = $h; NewConnectionAllowed = 'Yes' } }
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

function Get-WindowsFeature {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string[]]$Name, [string]$ComputerName)
    foreach ($n in $Name) { [pscustomobject]@{ Name = $n; DisplayName = $n; Installed = $true; InstallState = 'Installed' } }
}
