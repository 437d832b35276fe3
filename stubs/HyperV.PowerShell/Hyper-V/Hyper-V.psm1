# Stand-in for the Hyper-V PowerShell module (Windows Hyper-V hosts only), for running the Hyper-V provider
# (HyperV2012R2/HyperV2016) off Windows. It answers only the cmdlets and parameters that the provider's create, read,
# list, start/stop, reboot, pause/resume, save, reset, checkpoint, delete, thumbnail and metering paths call, and those of a
# machine's details (adapters, DVD drive, memory, firmware), rename, export, DVD insert/eject, snapshot
# rename/restore/delete, the host's switches and replication, a new machine's disk (made from a template's, grown) and
# adapters, and the host's key-value pairs of a machine. Machines, snapshots, switches, the replica servers' settings and
# the virtual hard disks are kept in a JSON file: HYPERV_STUB_DATA, else hyperv.json beside this module. No machine runs: a state is
# what the last cmdlet set. -ComputerName is taken and ignored (one host), except by the replica server's settings,
# which are kept by computer name (none: this one).

function Read-Store {
    $path = Get-StorePath
    if (Test-Path $path) { $data = Get-Content $path -Raw | ConvertFrom-Json } else { $data = $null }
    [pscustomobject]@{ Vms = @($data.Vms | Where-Object { $_ }); Snapshots = @($data.Snapshots | Where-Object { $_ })
        Switches = @($data.Switches | Where-Object { $_ }); ReplicationServers = @($data.ReplicationServers | Where-Object { $_ })
        Vhds = @($data.Vhds | Where-Object { $_ }) }
}

# Written beside and renamed over, so that a runspace reading meanwhile (the General tab's charts ask together) never
# meets a half-written file.
function Save-Store($store) {
    $path = Get-StorePath
    $temp = "$path.$([guid]::NewGuid()).tmp"
    ConvertTo-Json -Depth 6 -InputObject @{ Vms = @($store.Vms); Snapshots = @($store.Snapshots); Switches = @($store.Switches)
        ReplicationServers = @($store.ReplicationServers); Vhds = @($store.Vhds) } | Set-Content -Path $temp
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
        ReplicationState = $(if ($vm.Replication) { $vm.Replication.State } else { 'Disabled' }); ResourceMeteringEnabled = [bool]$vm.ResourceMeteringEnabled
    }
}

function Get-VM {
    param([string]$Name, [string]$Id, [string[]]$ComputerName)
    $store = Read-Store
    if ($Id -or $Name) { $vms = @(Find-Vm $store $Name $Id) } else { $vms = $store.Vms }
    foreach ($vm in $vms) { if ($vm) { Out-Vm $vm } }
}

# A dynamic MAC address from Hyper-V's range.
function New-MacAddress { '00155D' + (-join (1..6 | ForEach-Object { '{0:X}' -f (Get-Random -Maximum 16) })) }

# The switch of that name, else refused.
function Assert-Switch($store, [string]$SwitchName) {
    if (-not ($store.Switches | Where-Object { $_.Name -eq $SwitchName })) { throw "Hyper-V was unable to find a virtual switch with name '$SwitchName'." }
}

function New-VM {
    param([Parameter(Mandatory)][string]$Name, [int]$Generation = 1, [long]$MemoryStartupBytes = 512MB, [string]$VHDPath,
        [string]$SwitchName, [string[]]$ComputerName)
    $store = Read-Store
    if ($VHDPath -and -not (Test-Path -LiteralPath $VHDPath -PathType Leaf)) { throw "Failed to create the virtual machine '$Name': the file '$VHDPath' was not found." }
    if ($SwitchName) { Assert-Switch $store $SwitchName }
    # One network adapter, on the switch given (else none), with a dynamic address from Hyper-V's range; a
    # first-generation machine has a DVD drive on its second IDE controller.
    $mac = New-MacAddress
    $vm = [pscustomobject]@{
        Id = [guid]::NewGuid().ToString(); Name = $Name; State = 'Off'; Generation = $Generation; ProcessorCount = 1
        MemoryStartup = $MemoryStartupBytes; DynamicMemoryEnabled = $false; VHDPath = $VHDPath; ParentSnapshotId = $null
        CreationTime = [datetime]::UtcNow.ToString('o'); StartTime = $null; SecureBoot = 'On'; NumLockEnabled = $false
        Adapters = @([pscustomobject]@{ Name = 'Network Adapter'; MacAddress = $mac; SwitchName = $(if ($SwitchName) { $SwitchName } else { $null }); DynamicMacAddressEnabled = $true })
        DvdDrives = @(if ($Generation -eq 1) { [pscustomobject]@{ ControllerType = 'IDE'; ControllerNumber = 1; ControllerLocation = 0; Path = $null } })
        Replication = $null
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
    # The provider passes the switch without a value: it is on when it was given.
    Set-VmFields $VMName @{ NumLockEnabled = $PSBoundParameters.ContainsKey('EnableNumLock') }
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

# ---- Virtual hard disks: Get-, Convert-, Resize-, Mount-, Dismount-VHD ----
# A disk is a file of the host; what the file holds is not read. The store's Vhds keep, by path, the size that the disk
# offers (a file that none of them names, such as an OS template put in its folder, offers its own length, in one
# partition), its type, its partitions and, while it is mounted, its disk number and the partitions' drive letters
# (the Storage stand-in's Get-Disk, Get-Partition, Resize-Partition answer for a mounted disk from them).

function Find-Vhd($store, [string]$Path) {
    $vhd = $store.Vhds | Where-Object { $_.Path -eq $Path } | Select-Object -First 1
    if ($vhd) { return $vhd }
    if (-not (Test-Path -LiteralPath $Path -PathType Leaf)) { throw "The system cannot find the file '$Path'." }
    $size = (Get-Item -LiteralPath $Path).Length
    $vhd = [pscustomobject]@{ Path = $Path; Size = [long]$size; VhdType = 'Dynamic'; DiskNumber = $null; IsOffline = $false; IsReadOnly = $false
        Partitions = @([pscustomobject]@{ PartitionNumber = 1; Size = [long]$size; DriveLetter = $null }) }
    $store.Vhds = @($store.Vhds) + $vhd
    $vhd
}

function Out-Vhd($vhd) {
    [pscustomobject]@{ Path = $vhd.Path; Size = [long]$vhd.Size; FileSize = (Get-Item -LiteralPath $vhd.Path).Length; VhdType = $vhd.VhdType
        VhdFormat = $(if ($vhd.Path -like '*.vhdx') { 'VHDX' } else { 'VHD' }); Attached = $null -ne $vhd.DiskNumber; DiskNumber = $vhd.DiskNumber }
}

function Get-VHD {
    param([Parameter(Mandatory)][string]$Path, [string[]]$ComputerName)
    Out-Vhd (Find-Vhd (Read-Store) $Path)
}

# A new disk file with the source's contents, size and partitions, of the type asked; its folder is made.
function Convert-VHD {
    param([Parameter(Mandatory)][string]$Path, [Parameter(Mandatory)][string]$DestinationPath, [string]$VHDType = 'Dynamic', [string[]]$ComputerName)
    $store = Read-Store
    $source = Find-Vhd $store $Path
    if (Test-Path -LiteralPath $DestinationPath) { throw "The file '$DestinationPath' already exists." }
    New-Item -ItemType Directory -Force -Path (Split-Path -Parent $DestinationPath) | Out-Null
    Copy-Item -LiteralPath $Path -Destination $DestinationPath
    $store.Vhds = @($store.Vhds) + [pscustomobject]@{ Path = $DestinationPath; Size = [long]$source.Size; VhdType = $VHDType; DiskNumber = $null
        IsOffline = $false; IsReadOnly = $false; Partitions = @($source.Partitions | ForEach-Object { [pscustomobject]@{ PartitionNumber = $_.PartitionNumber; Size = [long]$_.Size; DriveLetter = $null } }) }
    Save-Store $store
}

# The disk offers the new size; its partitions keep theirs, so it can't be made smaller than they take.
function Resize-VHD {
    param([Parameter(Mandatory)][string]$Path, [Parameter(Mandatory)][uint64]$SizeBytes, [string[]]$ComputerName)
    $store = Read-Store
    $vhd = Find-Vhd $store $Path
    $used = 0; foreach ($p in @($vhd.Partitions)) { $used += [long]$p.Size }
    if ($SizeBytes -lt $used) { throw "Failed to resize '$Path': the size $SizeBytes is less than the $used bytes that its partitions take." }
    $vhd.Size = [long]$SizeBytes
    Save-Store $store
}

# The disk gets the next disk number after the host's (0) and the mounted ones, its partitions the free drive letters from D.
function Mount-VHD {
    param([Parameter(Mandatory)][string]$Path, [switch]$Passthru, [string[]]$ComputerName)
    $store = Read-Store
    $vhd = Find-Vhd $store $Path
    if ($null -ne $vhd.DiskNumber) { throw "The disk '$Path' is already mounted." }
    $mounted = @($store.Vhds | Where-Object { $null -ne $_.DiskNumber })
    $vhd.DiskNumber = 1 + (@($mounted | ForEach-Object { [int]$_.DiskNumber }) + 0 | Measure-Object -Maximum).Maximum
    $taken = @($mounted | ForEach-Object { $_.Partitions } | ForEach-Object { $_.DriveLetter } | Where-Object { $_ })
    $free = @([char[]](68..90) | ForEach-Object { [string]$_ } | Where-Object { $_ -notin $taken })
    $i = 0; foreach ($p in @($vhd.Partitions)) { $p.DriveLetter = $free[$i++] }
    Save-Store $store
    # The provider passes the switch without a value: it is on when it was given.
    if ($PSBoundParameters.ContainsKey('Passthru')) { Out-Vhd $vhd }
}

function Dismount-VHD {
    param([Parameter(Mandatory)][string]$Path, [string[]]$ComputerName)
    $store = Read-Store
    $vhd = Find-Vhd $store $Path
    if ($null -eq $vhd.DiskNumber) { throw "The disk '$Path' is not mounted." }
    $vhd.DiskNumber = $null
    foreach ($p in @($vhd.Partitions)) { $p.DriveLetter = $null }
    Save-Store $store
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

# Saving keeps the machine's memory on disk and stops it; as on a host, only a running or paused machine is saved.
function Save-VM {
    param([Parameter(Mandatory)][string]$Name, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $Name
    if ($vm.State -notin 'Running', 'Paused') { throw "The virtual machine '$Name' is not running (state $($vm.State)): it can't be saved." }
    Set-VmFields $Name @{ State = 'Saved'; StartTime = $null }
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

# What a checkpoint keeps of a machine, and Restore-VMSnapshot puts back.
$SnapshotFields = 'State', 'ProcessorCount', 'MemoryStartup', 'DynamicMemoryEnabled', 'MinimumBytes', 'MaximumBytes', 'Buffer',
    'Priority', 'SecureBoot', 'NumLockEnabled', 'Adapters', 'DvdDrives'

# A checkpoint named as Hyper-V names it, with the machine's settings and state; the machine then runs from it.
function Checkpoint-VM {
    param([Parameter(Mandatory)][string]$Name, [string]$SnapshotName, [string[]]$ComputerName)
    $store = Read-Store
    $vm = Find-Vm $store $Name
    $now = Get-Date
    $snapshot = [pscustomobject]@{ Id = [guid]::NewGuid().ToString(); VMId = $vm.Id; ParentSnapshotId = $vm.ParentSnapshotId
        Name = $(if ($SnapshotName) { $SnapshotName } else { "$($vm.Name) - ($($now.ToString('M/d/yyyy - h:mm:ss tt', [cultureinfo]::InvariantCulture)))" })
        CreationTime = $now.ToUniversalTime().ToString('o')
        Settings = $vm | Select-Object -Property $SnapshotFields }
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
        'Msvm_ComputerSystem' {
            if ($Filter -notmatch "^Name='(.+)'$") { throw "The stand-in answers $ClassName by Name only." }
            $id = $Matches[1]
            if ($store.Vms | Where-Object { $_.Id -eq $id }) { @{ Name = $id } }
        }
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
# The key-value pairs that the host gives a machine (Add-, Modify-, RemoveKvpItems, their DataItems embedded
# Msvm_KvpExchangeDataItem instances) are kept with it, in its KvpItems: adding one of a name that is there fails
# (return value 32773), changing one sets it.
function Invoke-CimMethod {
    param([Parameter(Mandatory)]$InputObject, [Parameter(Mandatory)][string]$MethodName, [hashtable]$Arguments)
    if ($MethodName -in 'AddKvpItems', 'ModifyKvpItems', 'RemoveKvpItems') {
        $store = Read-Store
        $vm = Find-Vm $store $null $Arguments.TargetSystem.Name
        if (-not $vm) { return [pscustomobject]@{ ReturnValue = 32773 } }
        $items = [Collections.Generic.List[object]]::new(); foreach ($i in @($vm.KvpItems | Where-Object { $_ })) { $items.Add($i) }
        foreach ($text in $Arguments.DataItems) {
            $x = ([xml]$text).INSTANCE
            $name = ($x.PROPERTY | Where-Object { $_.NAME -eq 'Name' }).VALUE
            $held = $items | Where-Object { $_.Name -eq $name } | Select-Object -First 1
            if ($MethodName -eq 'AddKvpItems' -and $held) { return [pscustomobject]@{ ReturnValue = 32773 } }
            if ($held) { [void]$items.Remove($held) }
            if ($MethodName -ne 'RemoveKvpItems') { $items.Add([pscustomobject]@{ Name = $name; Data = [string]($x.PROPERTY | Where-Object { $_.NAME -eq 'Data' }).VALUE }) }
        }
        $vm | Add-Member -NotePropertyName KvpItems -NotePropertyValue @($items) -Force
        Save-Store $store
        return [pscustomobject]@{ ReturnValue = 0 }
    }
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

# ---- A machine's details: adapters, DVD drive, memory, firmware (Get-VMNetworkAdapter, Get-VMDvdDrive, ...) ----

function Get-VMNetworkAdapter {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $VMName
    foreach ($a in @($vm.Adapters | Where-Object { $_ })) {
        [pscustomobject]@{ Name = $a.Name; VMName = $vm.Name; MacAddress = $a.MacAddress; SwitchName = $a.SwitchName
            DynamicMacAddressEnabled = [bool]$a.DynamicMacAddressEnabled; IPAddresses = @()
            Status = $(if ($vm.State -eq 'Running' -and $a.SwitchName) { @('Ok') } else { @() }) }
    }
}

# Another adapter, on a switch of the host.
function Add-VMNetworkAdapter {
    param([Parameter(Mandatory)][string]$VMName, [string]$Name = 'Network Adapter', [string]$SwitchName, [string[]]$ComputerName)
    $store = Read-Store
    $vm = Find-Vm $store $VMName
    if ($SwitchName) { Assert-Switch $store $SwitchName }
    $vm.Adapters = @($vm.Adapters | Where-Object { $_ }) + [pscustomobject]@{ Name = $Name; MacAddress = (New-MacAddress)
        SwitchName = $(if ($SwitchName) { $SwitchName } else { $null }); DynamicMacAddressEnabled = $true }
    Save-Store $store
}

# A static address is twelve hexadecimal digits; -DynamicMacAddress gives the adapter back to the host's range.
function Set-VMNetworkAdapter {
    param([Parameter(Mandatory)][string]$VMName, [Parameter(Mandatory)][string]$Name, [string]$StaticMacAddress,
        [switch]$DynamicMacAddress, [string[]]$ComputerName)
    $store = Read-Store
    $vm = Find-Vm $store $VMName
    $adapter = @($vm.Adapters | Where-Object { $_.Name -eq $Name }) | Select-Object -First 1
    if (-not $adapter) { throw "Virtual machine '$VMName' has no network adapter named '$Name'." }
    if ($StaticMacAddress) {
        if ($StaticMacAddress -notmatch '^[0-9A-Fa-f]{12}$') { throw "'$StaticMacAddress' is not a valid MAC address." }
        $adapter.MacAddress = $StaticMacAddress.ToUpperInvariant(); $adapter.DynamicMacAddressEnabled = $false
    }
    elseif ($DynamicMacAddress) { $adapter.DynamicMacAddressEnabled = $true }
    Save-Store $store
}

function Get-VMDvdDrive {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $VMName
    foreach ($d in @($vm.DvdDrives | Where-Object { $_ })) {
        [pscustomobject]@{ Name = 'DVD Drive'; VMName = $vm.Name; VMId = $vm.Id; ControllerType = $d.ControllerType
            ControllerNumber = [int]$d.ControllerNumber; ControllerLocation = [int]$d.ControllerLocation; Path = $d.Path }
    }
}

# Puts the image at the path into the drive (Get-VMDvdDrive's object); no path empties it. An image that the host
# doesn't have is refused.
function Set-VMDvdDrive {
    param([Parameter(Mandatory)]$VMDvdDrive, [AllowNull()][AllowEmptyString()][string]$Path, [string[]]$ComputerName)
    if ($Path -and -not (Test-Path -LiteralPath $Path -PathType Leaf)) { throw "Failed to add device 'Virtual CD/DVD Disk': the file '$Path' was not found." }
    $store = Read-Store
    $vm = Find-Vm $store $null $VMDvdDrive.VMId
    $drive = @($vm.DvdDrives | Where-Object { $_.ControllerNumber -eq $VMDvdDrive.ControllerNumber -and $_.ControllerLocation -eq $VMDvdDrive.ControllerLocation }) | Select-Object -First 1
    if (-not $drive) { throw "Virtual machine '$($VMDvdDrive.VMName)' has no DVD drive at $($VMDvdDrive.ControllerType) $($VMDvdDrive.ControllerNumber):$($VMDvdDrive.ControllerLocation)." }
    $drive.Path = $(if ($Path) { $Path } else { $null })
    Save-Store $store
}

function Get-VMMemory {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $VMName
    [pscustomobject]@{ VMName = $vm.Name; Startup = [long]$vm.MemoryStartup; DynamicMemoryEnabled = [bool]$vm.DynamicMemoryEnabled
        Minimum = [long]$vm.MinimumBytes; Maximum = [long]$vm.MaximumBytes; Buffer = [int]$vm.Buffer; Priority = [int]$vm.Priority }
}

# The UEFI firmware of a second-generation machine; a first-generation one has a BIOS instead.
function Get-VMFirmware {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $VMName
    if ([int]$vm.Generation -lt 2) { throw "Virtual machine '$VMName' is a generation 1 machine: it has a BIOS, not UEFI firmware." }
    [pscustomobject]@{ VMName = $vm.Name; SecureBoot = $vm.SecureBoot; BootOrder = @() }
}

function Get-VMBios {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $VMName
    if ([int]$vm.Generation -ge 2) { throw "Virtual machine '$VMName' is a generation 2 machine: it has UEFI firmware, not a BIOS." }
    [pscustomobject]@{ VMName = $vm.Name; NumLockEnabled = [bool]$vm.NumLockEnabled; StartupOrder = @('CD', 'IDE', 'LegacyNetworkAdapter', 'Floppy') }
}

# ---- Rename and export ----

function Rename-VM {
    param([Parameter(Mandatory)][string]$Name, [Parameter(Mandatory)][string]$NewName, [string[]]$ComputerName)
    if (-not $NewName.Trim()) { throw 'A virtual machine needs a name.' }
    Set-VmFields $Name @{ Name = $NewName.Trim() }
}

# Writes the machine and its snapshots into <Path>/<name>, which must not exist yet.
function Export-VM {
    param([Parameter(Mandatory)][string]$Name, [Parameter(Mandatory)][string]$Path, [string[]]$ComputerName)
    $store = Read-Store
    $vm = Find-Vm $store $Name
    $folder = Join-Path $Path $vm.Name
    if (Test-Path -LiteralPath $folder) { throw "Failed to export '$Name': the folder '$folder' already exists." }
    New-Item -ItemType Directory -Path (Join-Path $folder 'Virtual Machines') -Force | Out-Null
    ConvertTo-Json -Depth 6 -InputObject @{ Vm = $vm; Snapshots = @($store.Snapshots | Where-Object { $_.VMId -eq $vm.Id }) } |
        Set-Content -Path (Join-Path (Join-Path $folder 'Virtual Machines') "$($vm.Id).json")
}

# ---- Snapshots: rename, restore, remove (the -VMSnapshot objects of Get-VMSnapshot) ----

function Find-Snapshot($store, $VMSnapshot) {
    $s = $store.Snapshots | Where-Object { $_.Id -eq $VMSnapshot.Id } | Select-Object -First 1
    if (-not $s) { throw "Hyper-V was unable to find the snapshot '$($VMSnapshot.Name)'." }
    $s
}

function Rename-VMSnapshot {
    param([Parameter(Mandatory)]$VMSnapshot, [Parameter(Mandatory)][string]$NewName, [string[]]$ComputerName)
    $store = Read-Store
    (Find-Snapshot $store $VMSnapshot).Name = $NewName
    Save-Store $store
}

# The machine takes back the snapshot's settings and runs from it; a snapshot of a running machine comes back saved.
function Restore-VMSnapshot {
    [CmdletBinding(SupportsShouldProcess)]
    param([Parameter(Mandatory)]$VMSnapshot, [string[]]$ComputerName)
    $store = Read-Store
    $s = Find-Snapshot $store $VMSnapshot
    $vm = Find-Vm $store $null $s.VMId
    if ($s.Settings) { foreach ($p in @($s.Settings.PSObject.Properties)) { $vm | Add-Member -NotePropertyName $p.Name -NotePropertyValue $p.Value -Force } }
    if ($vm.State -ne 'Off') { $vm.State = 'Saved' }
    $vm | Add-Member -NotePropertyName StartTime -NotePropertyValue $null -Force
    $vm.ParentSnapshotId = $s.Id
    Save-Store $store
}

# Its children move up to its parent; with -IncludeAllChildSnapshots they go with it. A machine that ran from a
# removed snapshot runs from that snapshot's parent.
function Remove-VMSnapshot {
    param([Parameter(Mandatory)]$VMSnapshot, [switch]$IncludeAllChildSnapshots, [string[]]$ComputerName)
    $store = Read-Store
    $s = Find-Snapshot $store $VMSnapshot
    $removed = @($s.Id)
    if ($IncludeAllChildSnapshots) {
        do {
            $more = @($store.Snapshots | Where-Object { $_.ParentSnapshotId -in $removed -and $_.Id -notin $removed } | ForEach-Object { $_.Id })
            $removed += $more
        } while ($more.Count)
    }
    else { foreach ($child in @($store.Snapshots | Where-Object { $_.ParentSnapshotId -eq $s.Id })) { $child.ParentSnapshotId = $s.ParentSnapshotId } }
    $vm = Find-Vm $store $null $s.VMId
    if ($vm.ParentSnapshotId -in $removed) { $vm.ParentSnapshotId = $s.ParentSnapshotId }
    $store.Snapshots = @($store.Snapshots | Where-Object { $_.Id -notin $removed })
    Save-Store $store
}

# ---- Virtual switches: those recorded in the file's Switches (Id, Name, SwitchType), as the host's administrator made them ----

function Get-VMSwitch {
    param([string]$Name, [string]$SwitchType, [string[]]$ComputerName)
    foreach ($w in (Read-Store).Switches) {
        if ((-not $Name -or $w.Name -eq $Name) -and (-not $SwitchType -or $w.SwitchType -eq $SwitchType)) {
            [pscustomobject]@{ Id = $w.Id; Name = $w.Name; SwitchType = $w.SwitchType }
        }
    }
}

# ---- Replication: the replica servers' settings by computer name, a machine's replication with its state ----

function Get-ReplicaHost([string[]]$ComputerName) { if ($ComputerName -and $ComputerName[0]) { $ComputerName[0] } else { [Environment]::MachineName } }

function Set-VMReplicationServer {
    param([bool]$ReplicationEnabled, [string]$AllowedAuthenticationType, [int]$KerberosAuthenticationPort,
        [int]$CertificateAuthenticationPort, [string]$CertificateThumbprint, [bool]$ReplicationAllowedFromAnyServer,
        [string]$DefaultStorageLocation, [switch]$Force, [string[]]$ComputerName)
    $name = Get-ReplicaHost $ComputerName
    $store = Read-Store
    $server = $store.ReplicationServers | Where-Object { $_.ComputerName -eq $name } | Select-Object -First 1
    if (-not $server) {
        $server = [pscustomobject]@{ ComputerName = $name; RepEnabled = $false }
        $store.ReplicationServers = @($store.ReplicationServers) + $server
    }
    if ($ReplicationEnabled -and $AllowedAuthenticationType -eq 'Certificate' -and -not $CertificateThumbprint) { throw 'Certificate authentication needs a certificate thumbprint.' }
    foreach ($key in $PSBoundParameters.Keys) {
        if ($key -notin 'ComputerName', 'Force', 'ReplicationEnabled') { $server | Add-Member -NotePropertyName $key -NotePropertyValue $PSBoundParameters[$key] -Force }
    }
    if ($PSBoundParameters.ContainsKey('ReplicationEnabled')) { $server.RepEnabled = $ReplicationEnabled }
    Save-Store $store
}

function Get-VMReplicationServer {
    param([string[]]$ComputerName)
    $name = Get-ReplicaHost $ComputerName
    $server = (Read-Store).ReplicationServers | Where-Object { $_.ComputerName -eq $name } | Select-Object -First 1
    if ($server) { $server } else { [pscustomobject]@{ ComputerName = $name; RepEnabled = $false } }
}

function Get-Replication($vm) {
    if (-not $vm.Replication) { throw "Replication is not enabled for virtual machine '$($vm.Name)'." }
    $vm.Replication
}

# Changes the machine's replication (one that isn't replicated is refused) and saves the store.
function Set-ReplicationState([string]$VMName, [string[]]$From, [string]$To) {
    $store = Read-Store
    $vm = Find-Vm $store $VMName
    $r = Get-Replication $vm
    if ($From -and $r.State -notin $From) { throw "The replication of '$VMName' is $($r.State): it can't be made $To." }
    $r.State = $To
    if ($To -eq 'Replicating') { $r.LastReplicationTime = [datetime]::UtcNow.ToString('o'); $r.SuccessfulReplicationCount = [int]$r.SuccessfulReplicationCount + 1 }
    Save-Store $store
}

# The replica server must take replication, with the authentication and on the port asked for.
function Set-ReplicationSettings($store, $vm, [hashtable]$bound) {
    $server = $store.ReplicationServers | Where-Object { $_.ComputerName -eq $bound.ReplicaServerName } | Select-Object -First 1
    if (-not $server -or -not $server.RepEnabled) { throw "The server '$($bound.ReplicaServerName)' is not enabled as a Replica server." }
    $allowed = [string]$server.AllowedAuthenticationType
    if ($allowed -ne 'CertificateAndKerberos' -and $allowed -ne $bound.AuthenticationType) { throw "The Replica server '$($bound.ReplicaServerName)' does not accept $($bound.AuthenticationType) authentication." }
    $port = if ($bound.AuthenticationType -eq 'Kerberos') { $server.KerberosAuthenticationPort } else { $server.CertificateAuthenticationPort }
    if ($port -and $bound.ReplicaServerPort -and [int]$port -ne [int]$bound.ReplicaServerPort) { throw "The Replica server '$($bound.ReplicaServerName)' listens on port $port, not $($bound.ReplicaServerPort)." }
    $r = $vm.Replication
    foreach ($key in 'ReplicaServerName', 'ReplicaServerPort', 'AuthenticationType', 'CertificateThumbprint', 'RecoveryHistory', 'VSSSnapshotFrequencyHour') {
        if ($bound.ContainsKey($key)) { $r | Add-Member -NotePropertyName $key -NotePropertyValue $bound[$key] -Force }
    }
    if ($bound.ContainsKey('ReplicationFrequencySec')) { $r | Add-Member -NotePropertyName FrequencySec -NotePropertyValue $bound.ReplicationFrequencySec -Force }
    if ($bound.ContainsKey('ReplicatedDisks')) { $r | Add-Member -NotePropertyName ReplicatedDisks -NotePropertyValue @($bound.ReplicatedDisks | ForEach-Object { $_.Path }) -Force }
}

function Enable-VMReplication {
    param([Parameter(Mandatory)][string]$VMName, [Parameter(Mandatory)][string]$ReplicaServerName, [int]$ReplicaServerPort,
        [Parameter(Mandatory)][string]$AuthenticationType, [string]$CertificateThumbprint, [int]$ReplicationFrequencySec = 300,
        [int]$RecoveryHistory, [int]$VSSSnapshotFrequencyHour, [object[]]$ReplicatedDisks, [string[]]$ComputerName)
    $store = Read-Store
    $vm = Find-Vm $store $VMName
    if ($vm.Replication) { throw "Replication is already enabled for virtual machine '$VMName'." }
    $vm | Add-Member -NotePropertyName Replication -NotePropertyValue ([pscustomobject]@{ State = 'ReadyForInitialReplication'; Mode = 'Primary'
        FrequencySec = $ReplicationFrequencySec; ReplicatedDisks = @(if ($vm.VHDPath) { $vm.VHDPath }); LastReplicationTime = $null
        MonitoringStartTime = [datetime]::UtcNow.ToString('o'); SuccessfulReplicationCount = 0 }) -Force
    $bound = @{} + $PSBoundParameters
    if (-not $bound.ContainsKey('ReplicationFrequencySec')) { $bound.ReplicationFrequencySec = $ReplicationFrequencySec }
    Set-ReplicationSettings $store $vm $bound
    Save-Store $store
}

function Set-VMReplication {
    param([Parameter(Mandatory)][string]$VMName, [string]$ReplicaServerName, [int]$ReplicaServerPort, [string]$AuthenticationType,
        [string]$CertificateThumbprint, [int]$ReplicationFrequencySec, [int]$RecoveryHistory, [int]$VSSSnapshotFrequencyHour,
        [object[]]$ReplicatedDisks, [string[]]$ComputerName)
    $store = Read-Store
    $vm = Find-Vm $store $VMName
    $r = Get-Replication $vm
    $bound = @{ ReplicaServerName = $r.ReplicaServerName; AuthenticationType = $r.AuthenticationType }
    foreach ($key in $PSBoundParameters.Keys) { $bound[$key] = $PSBoundParameters[$key] }
    Set-ReplicationSettings $store $vm $bound
    Save-Store $store
}

function Get-VMReplication {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $VMName
    $r = Get-Replication $vm
    [pscustomobject]@{ VMName = $vm.Name; State = $r.State; Mode = $r.Mode; ReplicaServerName = $r.ReplicaServerName
        ReplicaServerPort = $r.ReplicaServerPort; AuthenticationType = $r.AuthenticationType; CertificateThumbprint = $r.CertificateThumbprint
        FrequencySec = [int]$r.FrequencySec; RecoveryHistory = [int]$r.RecoveryHistory; VSSSnapshotFrequencyHour = [int]$r.VSSSnapshotFrequencyHour
        ReplicatedDisks = @($r.ReplicatedDisks | Where-Object { $_ } | ForEach-Object { [pscustomobject]@{ Path = $_ } }) }
}

# The statistics since replication was enabled: nothing is copied here, so sizes and latency are nought; a replication
# that is not running is in warning.
function Measure-VMReplication {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    $vm = Find-Vm (Read-Store) $VMName
    $r = Get-Replication $vm
    $healthy = $r.State -eq 'Replicating'
    [pscustomobject]@{ VMName = $vm.Name; PrimaryServerName = [Environment]::MachineName; CurrentReplicaServerName = $r.ReplicaServerName
        ReplicationState = $r.State; ReplicationMode = $r.Mode; ReplicationHealth = $(if ($healthy) { 'Normal' } else { 'Warning' })
        ReplicationHealthDetails = @(if (-not $healthy) { "Replication is $($r.State)." })
        LastReplicationTime = $(if ($r.LastReplicationTime) { [datetime]$r.LastReplicationTime } else { [datetime]::MinValue })
        MonitoringStartTime = [datetime]$r.MonitoringStartTime; MonitoringEndTime = [datetime]::UtcNow
        AverageReplicationSize = 0L; MaximumReplicationSize = 0L; PendingReplicationSize = 0L; AverageReplicationLatency = [timespan]::Zero
        ReplicationErrors = 0; SuccessfulReplicationCount = [int]$r.SuccessfulReplicationCount; MissedReplicationCount = 0 }
}

function Start-VMInitialReplication {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    Set-ReplicationState $VMName @('ReadyForInitialReplication') 'Replicating'
}

function Suspend-VMReplication {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    Set-ReplicationState $VMName @('Replicating', 'ReadyForInitialReplication') 'Suspended'
}

function Resume-VMReplication {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    Set-ReplicationState $VMName @('Suspended') 'Replicating'
}

function Remove-VMReplication {
    param([Parameter(Mandatory)][string]$VMName, [string[]]$ComputerName)
    $store = Read-Store
    $vm = Find-Vm $store $VMName
    Get-Replication $vm | Out-Null
    $vm.Replication = $null
    Save-Store $store
}
