# Stand-in for the Hyper-V PowerShell module (Windows Hyper-V hosts only), for running the Hyper-V provider
# (HyperV2012R2/HyperV2016) off Windows. It answers only the cmdlets and parameters that the provider's create, read,
# list, start/stop, reboot, pause/resume, reset, checkpoint, delete, thumbnail and metering paths call. Machines and snapshots are kept in a JSON file: HYPERV_STUB_DATA,
# else hyperv.json beside this module. No machine runs: a state is what the last cmdlet set. -ComputerName is taken and
# ignored (one host).

function Read-Store {
    $path = Get-StorePath
    if (Test-Path $path) { $data = Get-Content $path -Raw | ConvertFrom-Json } else { $data = $null }
    [pscustomobject]@{ Vms = @($data.Vms | Where-Object { $_ }); Snapshots = @($data.Snapshots | Where-Object { $_ }) }
}

# Written beside and renamed over, so that a runspace reading meanwhile (the General tab's charts ask together) never
# meets a half-written file.
function Save-Store($store) {
    $path = Get-StorePath
    $temp = "$path.$([guid]::NewGuid()).tmp"
    ConvertTo-Json -Depth 5 -InputObject @{ Vms = @($store.Vms); Snapshots = @($store.Snapshots) } | Set-Content -Path $temp
    Move-Item -Path $temp -Destination $path -Force
}

function Get-StorePath {
    if ($env:HYPERV_STUB_DATA) { $env:HYPERV_STUB_DATA } else { Join-Path $PSScriptRoot 'hyperv.json' }
}

function Find-Vm($store, [string]$Name, [string]$Id) {
    $vm = $store.Vms | Where-Object { ($Id -and $_.Id -eq $Id) -or ($Name -and $_.Name -eq $Name) } | Select-Object -First 1
    if (-not $vm -and $Name) { throw "Hyper-V was unable to find a virtual machine with name '$Name'." }
    $vm
}

# A machine as Get-VM shows it.
function Out-Vm($vm) {
    $started = if ($vm.StartTime) { [datetime]$vm.StartTime } else { $null }
    [pscustomobject]@{
        Id = $vm.Id; Name = $vm.Name; State = $vm.State; Status = 'Operating normally'; CPUUsage = 0
        MemoryStartup = [long]$vm.MemoryStartup; MemoryAssigned = $(if ($vm.State -eq 'Running') { [long]$vm.MemoryStartup } else { 0L })
        Generation = [int]$vm.Generation; ProcessorCount = [int]$vm.ProcessorCount; ParentSnapshotId = $vm.ParentSnapshotId
        CreationTime = [datetime]$vm.CreationTime; ComputerName = [Environment]::MachineName
        Uptime = $(if ($started) { [datetime]::UtcNow - $started } else { [timespan]::Zero })
        ReplicationState = 'Disabled'; ResourceMeteringEnabled = [bool]$vm.ResourceMeteringEnabled
    }
}

function Get-VM {
    param([string]$Name, [string]$Id, [string[]]$ComputerName)
    $store = Read-Store
    if ($Id -or $Name) { $vms = @(Find-Vm $store $Name $Id) } else { $vms = $store.Vms }
    foreach ($vm in $vms) { if ($vm) { Out-Vm $vm } }
}

function New-VM {
    param([Parameter(Mandatory)][string]$Name, [int]$Generation = 1, [long]$MemoryStartupBytes = 512MB, [string]$VHDPath,
        [string[]]$ComputerName)
    $store = Read-Store
    $vm = [pscustomobject]@{
        Id = [guid]::NewGuid().ToString(); Name = $Name; State = 'Off'; Generation = $Generation; ProcessorCount = 1
        MemoryStartup = $MemoryStartupBytes; DynamicMemoryEnabled = $false; VHDPath = $VHDPath; ParentSnapshotId = $null
        CreationTime = [datetime]::UtcNow.ToString('o'); StartTime = $null; SecureBoot = 'On'; NumLockEnabled = $false
    }
    $store.Vms = @($store.Vms) + $vm
    Save-Store $store
    Out-Vm $vm
}

# Sets the named fields of a machine and saves it.
function Set-VmFields([string]$VMName, [hashtable]$Fields) {
    $store = Read-Store
    $vm = Find-Vm $store $VMName
    foreach ($key in $Fields.Keys) { $vm | Add-Member -NotePropertyName $key -NotePropertyValue $Fields[$key] -Force }
    Save-Store $store
}

function Set-VMProcessor {
    param([Parameter(Mandatory)][string]$VMName, [long]$Count, [string[]]$ComputerName)
    Set-VmFields $VMName @{ ProcessorCount = $Count }
}

function Set-VMMemory {
    param([Parameter(Mandatory)][string]$VMName, [long]$StartupBytes, [bool]$DynamicMemoryEnabled, [long]$MinimumBytes,
        [long]$MaximumBytes, [int]$Buffer, [int]$Priority, [string[]]$ComputerName)
    $fields = @{}
    foreach ($key in $PSBoundParameters.Keys) { if ($key -notin 'VMName', 'ComputerName') { $fields[$key] = $PSBoundParameters[$key] } }
    if ($fields.ContainsKey('StartupBytes')) { $fields['MemoryStartup'] = $fields['StartupBytes']; $fields.Remove('StartupBytes') }
    Set-VmFields $VMName $fields
}

function Set-VMFirmware {
    param([Parameter(Mandatory)][string]$VMName, [string]$EnableSecureBoot, [string[]]$ComputerName)
    Set-VmFields $VMName @{ SecureBoot = $EnableSecureBoot }
}

function Set-VMBios {
    param([Parameter(Mandatory)][string]$VMName, [switch]$EnableNumLock, [switch]$DisableNumLock, [string[]]$ComputerName)
    Set-VmFields $VMName @{ NumLockEnabled = [bool]$EnableNumLock }
}

function Get-VMIntegrationService {
    param([Parameter(Mandatory)][string]$VMName, [string]$Name, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $VMName
    [pscustomobject]@{ Name = 'Heartbeat'; Enabled = $true
        PrimaryStatusDescription = $(if ($vm.State -eq 'Running') { 'OK' } else { 'No Contact' }) }
}

function Get-VMHost {
    param([string[]]$ComputerName)
    [pscustomobject]@{ Name = [Environment]::MachineName; LogicalProcessorCount = [Environment]::ProcessorCount }
}

function Get-VMHardDiskDrive {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $VMName
    if ($vm.VHDPath) {
        [pscustomobject]@{ Name = 'Hard Drive'; Path = $vm.VHDPath; ControllerType = 'IDE'; ControllerNumber = 0; ControllerLocation = 0 }
    }
}

function Start-VM {
    param([Parameter(Mandatory)][string]$Name, [string[]]$ComputerName)
    Set-VmFields $Name @{ State = 'Running'; StartTime = [datetime]::UtcNow.ToString('o') }
}

function Stop-VM {
    param([Parameter(Mandatory)][string]$Name, [switch]$TurnOff, [switch]$Force, [string[]]$ComputerName)
    Set-VmFields $Name @{ State = 'Off'; StartTime = $null }
}

# A hard restart: the machine runs again from now. As on a host, only a running machine is restarted.
function Restart-VM {
    param([Parameter(Mandatory)][string]$Name, [switch]$Force, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $Name
    if ($vm.State -ne 'Running') { throw "The virtual machine '$Name' is not running (state $($vm.State)): it can't be restarted." }
    Set-VmFields $Name @{ State = 'Running'; StartTime = [datetime]::UtcNow.ToString('o') }
}

# Pausing keeps the machine's memory and its start time; only a running machine pauses, only a paused one resumes.
function Suspend-VM {
    param([Parameter(Mandatory)][string]$Name, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $Name
    if ($vm.State -ne 'Running') { throw "The virtual machine '$Name' is not running (state $($vm.State)): it can't be paused." }
    Set-VmFields $Name @{ State = 'Paused' }
}

function Resume-VM {
    param([Parameter(Mandatory)][string]$Name, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $Name
    if ($vm.State -ne 'Paused') { throw "The virtual machine '$Name' is not paused (state $($vm.State)): it can't be resumed." }
    Set-VmFields $Name @{ State = 'Running' }
}

function Remove-VM {
    param([Parameter(Mandatory)][string]$Name, [switch]$Force, [string[]]$ComputerName)
    $store = Read-Store
    $vm = Find-Vm $store $Name
    $store.Vms = @($store.Vms | Where-Object { $_.Id -ne $vm.Id })
    $store.Snapshots = @($store.Snapshots | Where-Object { $_.VMId -ne $vm.Id })
    Save-Store $store
}

function Get-VMSnapshot {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    $store = Read-Store
    $vm = Find-Vm $store $VMName
    foreach ($s in $store.Snapshots | Where-Object { $_.VMId -eq $vm.Id }) {
        [pscustomobject]@{ Id = $s.Id; Name = $s.Name; VMName = $vm.Name; VMId = $vm.Id; ParentSnapshotId = $s.ParentSnapshotId
            CreationTime = [datetime]$s.CreationTime }
    }
}

# A checkpoint named as Hyper-V names it; the machine then runs from it.
function Checkpoint-VM {
    param([Parameter(Mandatory)][string]$Name, [string]$SnapshotName, [string[]]$ComputerName)
    $store = Read-Store
    $vm = Find-Vm $store $Name
    $now = Get-Date
    $snapshot = [pscustomobject]@{ Id = [guid]::NewGuid().ToString(); VMId = $vm.Id; ParentSnapshotId = $vm.ParentSnapshotId
        Name = $(if ($SnapshotName) { $SnapshotName } else { "$($vm.Name) - ($($now.ToString('M/d/yyyy - h:mm:ss tt', [cultureinfo]::InvariantCulture)))" })
        CreationTime = $now.ToUniversalTime().ToString('o') }
    $store.Snapshots = @($store.Snapshots) + $snapshot
    $vm.ParentSnapshotId = $snapshot.Id
    Save-Store $store
}

# The CIM calls of the provider's thumbnail path (Windows's CimCmdlets, which PowerShell has not off Windows): a
# machine's or snapshot's Msvm_VirtualSystemSettingData by InstanceID, the management service, and its
# GetVirtualSystemThumbnailImage. Instances are hashtables (the provider hands back only their base object).
function Get-CimInstance {
    param([string]$Namespace, [Parameter(Mandatory)][string]$ClassName, [string]$Filter, [string[]]$ComputerName)
    $store = Read-Store
    switch ($ClassName) {
        'Msvm_VirtualSystemManagementService' { @{ Name = 'vmms' } }
        'Msvm_VirtualSystemSettingData' {
            if ($Filter -notmatch "^InstanceID='Microsoft:(.+)'$") { throw "The stand-in answers $ClassName by InstanceID only." }
            $id = $Matches[1]
            if ($store.Vms | Where-Object { $_.Id -eq $id }) { @{ InstanceID = "Microsoft:$id"; VMId = $id } }
            elseif ($s = $store.Snapshots | Where-Object { $_.Id -eq $id }) { @{ InstanceID = "Microsoft:$id"; VMId = $s.VMId; Snapshot = $true } }
        }
        default {
            # Another stand-in's classes (the RemoteDesktop one's Win32_ classes) go to the other module on PSModulePath
            # that exports Get-CimInstance, whichever of the two was loaded for the call.
            $other = Get-Module -ListAvailable | Where-Object { $_.Name -ne 'Hyper-V' -and $_.ExportedFunctions.ContainsKey('Get-CimInstance') } | Select-Object -First 1
            if (-not $other -or @(Get-PSCallStack | Where-Object { $_.Command -eq 'Get-CimInstance' }).Count -gt 1) { throw "The stand-in does not answer $ClassName." }
            & "$($other.Name)\Get-CimInstance" @PSBoundParameters
        }
    }
}

# A running machine shows a black screen (RGB 5-6-5, two bytes a pixel); one that is off, or a snapshot, shows none.
function Invoke-CimMethod {
    param([Parameter(Mandatory)]$InputObject, [Parameter(Mandatory)][string]$MethodName, [hashtable]$Arguments)
    if ($MethodName -ne 'GetVirtualSystemThumbnailImage') { throw "The stand-in does not answer $MethodName." }
    $target = $Arguments.TargetSystem
    $vm = (Read-Store).Vms | Where-Object { $_.Id -eq $target.VMId }
    $image = $null
    if ($vm.State -eq 'Running' -and -not $target.Snapshot) { $image = [byte[]]::new([int]$Arguments.WidthPixels * [int]$Arguments.HeightPixels * 2) }
    [pscustomobject]@{ ReturnValue = 0; ImageData = $image }
}

# Resource metering of the General tab's charts: a running machine reports its startup memory, nothing else is used.
function Enable-VMResourceMetering {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    Set-VmFields $VMName @{ ResourceMeteringEnabled = $true }
}

function Measure-VM {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $VMName
    [pscustomobject]@{ VMName = $vm.Name; AvgCPU = 0; AvgRAM = $(if ($vm.State -eq 'Running') { [long]$vm.MemoryStartup / 1MB } else { 0 })
        AggregatedDiskDataRead = 0; AggregatedDiskDataWritten = 0; TotalDisk = 0; NetworkMeteredTrafficReport = @() }
}
