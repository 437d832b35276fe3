# Stand-in for the ServerManager PowerShell module (Windows Server's roles and features), for running off Windows the
# providers that check a feature on a host and install it where missing: the RDS provider (the session host role,
# RDS-RD-Server, on a host it records) and the ElraLia provider (FS-Resource-Manager and Search-Service on its file
# server). It answers Get-WindowsFeature and Install-WindowsFeature with the parameters they pass. The features installed
# on each computer (by name; the local one when no -ComputerName) are kept in a JSON file: SERVERMANAGER_STUB_DATA, else
# servermanager.json beside this module; a host starts with none. The features known are those the providers name; any
# other name is refused by Install-WindowsFeature and not listed by Get-WindowsFeature, as on Windows Server.
# Nothing restarts: -Restart is taken.

$Features = @{
    'RDS-RD-Server'       = 'Remote Desktop Session Host'
    'FS-Resource-Manager' = 'File Server Resource Manager'
    'Search-Service'      = 'Windows Search Service'
}

function Get-StorePath {
    if ($env:SERVERMANAGER_STUB_DATA) { $env:SERVERMANAGER_STUB_DATA } else { Join-Path $PSScriptRoot 'servermanager.json' }
}

function Read-Store {
    $path = Get-StorePath
    $data = if (Test-Path $path) { Get-Content $path -Raw | ConvertFrom-Json -AsHashtable } else { $null }
    if (-not $data) { $data = @{} }
    if (-not $data['Computers']) { $data['Computers'] = @{} }
    $data
}

function Save-Store($store) {
    ConvertTo-Json -Depth 5 -InputObject $store | Set-Content -Path (Get-StorePath)
}

function Get-Installed($store, [string]$ComputerName) {
    @($store.Computers[$ComputerName.ToLowerInvariant()] | Where-Object { $_ })
}

function Get-WindowsFeature {
    [CmdletBinding()]
    param([string[]]$Name, [string]$ComputerName = '')
    $installed = Get-Installed (Read-Store) $ComputerName
    foreach ($n in $Features.Keys | Sort-Object | Where-Object { -not $Name -or $_ -in $Name }) {
        $on = $installed -contains $n
        [pscustomobject]@{ Name = $n; DisplayName = $Features[$n]; Installed = $on; InstallState = $(if ($on) { 'Installed' } else { 'Available' }) }
    }
}

function Install-WindowsFeature {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string[]]$Name, [string]$ComputerName = '', [switch]$IncludeAllSubFeature, [switch]$IncludeManagementTools, [switch]$Restart)
    foreach ($n in $Name) { if (-not $Features.ContainsKey($n)) { throw "ArgumentNotValid: The role, role service, or feature name is not valid: '$n'. The name was not found." } }
    $store = Read-Store
    $installed = Get-Installed $store $ComputerName
    $new = @($Name | Where-Object { $installed -notcontains $_ })
    $store.Computers[$ComputerName.ToLowerInvariant()] = @($installed + $new)
    Save-Store $store
    [pscustomobject]@{ Success = $true; RestartNeeded = 'No'; ExitCode = $(if ($new) { 'Success' } else { 'NoChangeNeeded' })
        FeatureResult = @($new | ForEach-Object { [pscustomobject]@{ Name = $_; DisplayName = $Features[$_]; Success = $true } }) }
}
