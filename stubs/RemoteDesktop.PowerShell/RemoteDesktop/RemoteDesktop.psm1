# Stand-in for the RemoteDesktop PowerShell module (Windows Server Remote Desktop Services), for running the RDS
# provider (RemoteDesktopServicesProvider) off Windows. It answers only the cmdlets and parameters of the provider's
# paths where a session host is recorded, a collection is created with it, gets a further host, an application and
# users, and is read back; with them the few Windows-only cmdlets those paths call from other modules (Test-WSMan,
# ServerManager's Get-WindowsFeature); the ActiveDirectory cmdlets (computers, OUs) are the ActiveDirectory stand-in's
# (stubs/ActiveDirectory.PowerShell). The deployment (collections, their hosts, user groups, custom RDP properties and
# applications) is kept in a JSON file: RDS_STUB_DATA, else rds.json beside this module. Every host answers and has the session host role; no session runs.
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

# No session runs on the stand-in's hosts.
function Get-RDUserSession {
    [CmdletBinding()]
    param([string[]]$CollectionName, [string]$ConnectionBroker)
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
