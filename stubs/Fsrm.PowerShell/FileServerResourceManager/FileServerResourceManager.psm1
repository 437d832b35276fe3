# Stand-in for the FileServerResourceManager PowerShell module (File Server Resource Manager, on a Windows file
# server), for running the ElraLia provider (ElraLia2012/ElraLia2016) off Windows. It answers only the cmdlets and
# parameters that the provider's folder quota paths call: a quota set on a path (its size, soft or hard, and its
# thresholds with their e-mail actions), read back with the path's usage (the bytes of the files below it), changed
# and removed. Quotas are kept in a JSON file: FSRM_STUB_DATA, else fsrm.json beside this module. Nothing is enforced:
# a hard limit does not stop a write, and no threshold mail is sent. A quota that is not there is a (non-terminating)
# error for Get-FsrmQuota, as FSRM's is, and a terminating one for Set- and Remove-FsrmQuota.

function Get-StorePath {
    if ($env:FSRM_STUB_DATA) { $env:FSRM_STUB_DATA } else { Join-Path $PSScriptRoot 'fsrm.json' }
}

function Read-Store {
    $path = Get-StorePath
    $data = if (Test-Path $path) { Get-Content $path -Raw | ConvertFrom-Json -AsHashtable } else { $null }
    if (-not $data) { $data = @{} }
    if (-not $data['Quotas']) { $data['Quotas'] = @{} }
    $data
}

# Written beside and renamed over, so that a runspace reading meanwhile never meets a half-written file.
function Save-Store($store) {
    $path = Get-StorePath
    $temp = "$path.$([guid]::NewGuid()).tmp"
    ConvertTo-Json -Depth 8 -InputObject $store | Set-Content -Path $temp
    Move-Item -Path $temp -Destination $path -Force
}

# Paths are keyed as FSRM matches them: without case and without a trailing separator.
function Get-Key([string]$Path) { $Path.TrimEnd('\', '/').ToLowerInvariant() }

function Find-Quota($store, [string]$Path) {
    $q = $store.Quotas[(Get-Key $Path)]
    if (-not $q) { throw "The specified quota does not exist: $Path" }
    $q
}

function Get-Usage([string]$Path) {
    if (-not (Test-Path -LiteralPath $Path -PathType Container)) { return 0L }
    $sum = (Get-ChildItem -LiteralPath $Path -Recurse -File -Force -ErrorAction SilentlyContinue | Measure-Object -Property Length -Sum).Sum
    if ($sum) { [long]$sum } else { 0L }
}

# A quota as Get-FsrmQuota shows it.
function Out-Quota($q) {
    [pscustomobject]@{
        Path = $q.Path; Size = [long]$q.Size; SoftLimit = [bool]$q.SoftLimit; Disabled = $false; Usage = Get-Usage $q.Path
        Threshold = @(foreach ($t in @($q.Threshold)) { if ($t) { Out-Threshold $t } })
    }
}

function Out-Action($a) { [pscustomobject]@{ Type = $a.Type; MailTo = $a.MailTo; Subject = $a.Subject; Body = $a.Body } }

function Out-Threshold($t) { [pscustomobject]@{ Percentage = [int]$t.Percentage; Action = @(foreach ($a in @($t.Action)) { if ($a) { Out-Action $a } }) } }

function To-Record($t) {
    @{ Percentage = [int]$t.Percentage; Action = @(foreach ($a in @($t.Action)) { if ($a) { @{ Type = "$($a.Type)"; MailTo = $a.MailTo; Subject = $a.Subject; Body = $a.Body } } }) }
}

function Get-FsrmQuota {
    [CmdletBinding()]
    param([string[]]$Path, [string[]]$CimSession)
    $store = Read-Store
    if (-not $Path) { foreach ($q in $store.Quotas.Values) { Out-Quota $q }; return }
    foreach ($p in $Path) {
        $q = $store.Quotas[(Get-Key $p)]
        if ($q) { Out-Quota $q } else { Write-Error -Message "The specified quota does not exist: $p" -Category ObjectNotFound }
    }
}

function New-FsrmQuota {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Path, [long]$Size, [switch]$SoftLimit, [object[]]$Threshold, [string]$Description, [string[]]$CimSession)
    $store = Read-Store
    $key = Get-Key $Path
    if ($store.Quotas[$key]) { throw "The specified quota already exists: $Path" }
    if (-not (Test-Path -LiteralPath $Path -PathType Container)) { throw "The system cannot find the path specified: $Path" }
    if ($Size -le 0) { throw 'The quota size must be greater than zero.' }
    $store.Quotas[$key] = @{ Path = $Path.TrimEnd('\', '/'); Size = $Size; SoftLimit = [bool]$SoftLimit; Threshold = @(foreach ($t in @($Threshold)) { if ($t) { To-Record $t } }) }
    Save-Store $store
    Out-Quota $store.Quotas[$key]
}

# Only the parameters given change; -Threshold replaces the quota's thresholds.
function Set-FsrmQuota {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$Path, [long]$Size, [switch]$SoftLimit, [object[]]$Threshold, [switch]$PassThru, [string[]]$CimSession)
    $store = Read-Store
    $q = Find-Quota $store $Path
    if ($PSBoundParameters.ContainsKey('Size')) {
        if ($Size -le 0) { throw 'The quota size must be greater than zero.' }
        $q.Size = $Size
    }
    if ($PSBoundParameters.ContainsKey('SoftLimit')) { $q.SoftLimit = [bool]$SoftLimit }
    if ($PSBoundParameters.ContainsKey('Threshold')) { $q.Threshold = @(foreach ($t in @($Threshold)) { if ($t) { To-Record $t } }) }
    Save-Store $store
    if ($PassThru) { Out-Quota $q }
}

function Remove-FsrmQuota {
    [CmdletBinding(SupportsShouldProcess)]
    param([Parameter(Mandatory)][string]$Path, [string[]]$CimSession)
    $store = Read-Store
    $null = Find-Quota $store $Path
    $store.Quotas.Remove((Get-Key $Path))
    Save-Store $store
}

function New-FsrmAction {
    [CmdletBinding()]
    param([Parameter(Mandatory, Position = 0)][ValidateSet('Email', 'Event', 'Command', 'Report')][string]$Type,
        [string]$MailTo, [string]$Subject, [string]$Body, [string[]]$CimSession)
    if ($Type -eq 'Email' -and -not $MailTo) { throw 'An e-mail action needs -MailTo.' }
    [pscustomobject]@{ Type = $Type; MailTo = $MailTo; Subject = $Subject; Body = $Body }
}

function New-FsrmQuotaThreshold {
    [CmdletBinding()]
    param([Parameter(Mandatory)][ValidateRange(1, 250)][int]$Percentage, [object[]]$Action, [string[]]$CimSession)
    [pscustomobject]@{ Percentage = $Percentage; Action = @($Action) }
}
