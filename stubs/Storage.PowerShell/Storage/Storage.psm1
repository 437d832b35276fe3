# Stand-in for the Storage PowerShell module (Windows Server's storage management cmdlets), for running the storage
# providers off Windows. Each section answers the cmdlets and parameters of one provider's paths, on its own store.

# ---- Storage pools, tiers, virtual disks, volumes (ElraLia 2016) ----
# The ElraLia 2016 provider's Storage Spaces Direct paths: the pools of the cluster (as its file names them: Pools,
# each with its Size and the tier templates it offers), the tiers, virtual disks and volumes that New-Volume makes in a
# pool, read, renamed, grown and removed. The cluster is kept in a JSON file, S2D_STUB_DATA, else s2d.json beside this
# module, which the FailoverClusters and SmbShare stand-ins share (a volume's disk is a cluster resource; the cluster
# storage path is its ClusterStorage$ share). A disk's footprint on its pool is its size times its resiliency's copies
# (Mirror 2, Parity 1.5); what passes the pool's free space is refused, a taken name is refused, a name not there is an
# error written (not thrown), as the Storage cmdlets do; nothing shrinks. A volume's size is its disk's size when made,
# then its data partition's (grown by Resize-Partition, next section).

function Get-S2DStorePath {
    if ($env:S2D_STUB_DATA) { $env:S2D_STUB_DATA } else { Join-Path $PSScriptRoot 's2d.json' }
}

function Read-S2DStore {
    $path = Get-S2DStorePath
    $data = if (Test-Path $path) { Get-Content $path -Raw | ConvertFrom-Json -AsHashtable } else { $null }
    if (-not $data) { $data = @{} }
    foreach ($k in 'Pools', 'Tiers', 'VirtualDisks', 'Volumes', 'Groups', 'Resources', 'Shares') { if (-not $data[$k]) { $data[$k] = @{} } }
    $data
}

function Save-S2DStore($store) {
    ConvertTo-Json -Depth 8 -InputObject $store | Set-Content -Path (Get-S2DStorePath)
}

# Writes the error as the Storage cmdlets do (non-terminating), with the id that callers test.
function Write-S2DError([string]$Message, [string]$Id = 'StorageWMI 4', [string]$Category = 'ObjectNotFound') {
    $record = [Management.Automation.ErrorRecord]::new([Exception]::new($Message), $Id, $Category, $null)
    $PSCmdlet.WriteError($record)
}

function Get-S2DCopies([string]$Resiliency) { if ($Resiliency -eq 'Parity') { 1.5 } else { 2 } }

# The items of the kind whose name matches (wildcards as Get-* take them), by FriendlyName.
function Select-S2D($items, [string]$Name) {
    @($items.Values | Where-Object { -not $Name -or $_.FriendlyName -like $Name } | Sort-Object { $_.FriendlyName })
}

function Get-S2DAllocated($store, [string]$Pool) {
    $sum = 0
    foreach ($d in $store.VirtualDisks.Values | Where-Object { $_.Pool -eq $Pool }) { $sum += [long]$d.FootprintOnPool }
    [long]$sum
}

function Get-S2DFree($store, [string]$Pool) { [long]$store.Pools[$Pool].Size - (Get-S2DAllocated $store $Pool) }

function Out-S2DPool($store, $p) {
    [pscustomobject]@{ FriendlyName = $p.FriendlyName; UniqueId = $p.UniqueId; HealthStatus = $(if ($p.HealthStatus) { $p.HealthStatus } else { 'Healthy' })
        OperationalStatus = 'OK'; IsPrimordial = $false; Size = [long]$p.Size; AllocatedSize = (Get-S2DAllocated $store $p.FriendlyName) }
}

function Out-S2DTier($t) {
    [pscustomobject]@{ FriendlyName = $t.FriendlyName; UniqueId = $t.UniqueId; ResiliencySettingName = $t.ResiliencySettingName; MediaType = $t.MediaType
        Size = [long]$t.Size; FootprintOnPool = [long]([long]$t.Size * (Get-S2DCopies $t.ResiliencySettingName)) }
}

function Out-S2DDisk($d) {
    [pscustomobject]@{ FriendlyName = $d.FriendlyName; UniqueId = $d.UniqueId; ResiliencySettingName = $d.ResiliencySettingName; Size = [long]$d.Size
        FootprintOnPool = [long]$d.FootprintOnPool; HealthStatus = 'Healthy'; OperationalStatus = 'OK' }
}

# FileSystemType as the provider's model names the file systems (CSVFS_ReFS: CsvFs, CSVFS_NTFS: Csv, ReFS, NTFS).
function Out-S2DVolume($v) {
    $type = switch ($v.FileSystem) { 'CSVFS_ReFS' { 'CsvFs' } 'CSVFS_NTFS' { 'Csv' } 'ReFS' { 'ReFs' } default { 'Ntfs' } }
    [pscustomobject]@{ FriendlyName = $v.FriendlyName; FileSystemLabel = $v.FriendlyName; FileSystemType = $type; FileSystem = $v.FileSystem; Path = $v.Path
        DriveLetter = $v.DriveLetter; DriveType = 'Fixed'; Size = [long]$v.Size; SizeRemaining = [long]$v.SizeRemaining; HealthStatus = 'Healthy' }
}

# A disk's footprint from its own size or its tiers'.
function Update-S2DFootprint($store, $d) {
    if (@($d.Tiers).Count -gt 0) {
        $size = 0; $foot = 0
        foreach ($n in $d.Tiers) { $t = $store.Tiers[$n]; $size += [long]$t.Size; $foot += [long]$t.Size * (Get-S2DCopies $t.ResiliencySettingName) }
        $d.Size = [long]$size; $d.FootprintOnPool = [long]$foot
    }
    else { $d.FootprintOnPool = [long]([long]$d.Size * (Get-S2DCopies $d.ResiliencySettingName)) }
}

function Get-StoragePool {
    [CmdletBinding()]
    param([string]$FriendlyName)
    $store = Read-S2DStore
    $found = Select-S2D $store.Pools $FriendlyName
    if (-not $found) { Write-S2DError "No MSFT_StoragePool objects found with property 'FriendlyName' equal to '$FriendlyName'."; return }
    foreach ($p in $found) { Out-S2DPool $store $p }
}

function Get-StorageTier {
    [CmdletBinding()]
    param([string]$FriendlyName)
    $found = Select-S2D (Read-S2DStore).Tiers $FriendlyName
    if ($FriendlyName -and -not $found) { Write-S2DError "No MSFT_StorageTier objects found with property 'FriendlyName' equal to '$FriendlyName'."; return }
    foreach ($t in $found) { Out-S2DTier $t }
}

function Set-StorageTier {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$FriendlyName, [Parameter(Mandatory)][string]$NewFriendlyName)
    $store = Read-S2DStore
    $t = $store.Tiers[$FriendlyName]
    if (-not $t) { Write-S2DError "No MSFT_StorageTier objects found with property 'FriendlyName' equal to '$FriendlyName'."; return }
    if ($store.Tiers[$NewFriendlyName]) { Write-S2DError "A storage tier named $NewFriendlyName already exists." 'StorageWMI 5' 'ResourceExists'; return }
    $store.Tiers.Remove($FriendlyName)
    $t.FriendlyName = $NewFriendlyName
    $store.Tiers[$NewFriendlyName] = $t
    foreach ($d in $store.VirtualDisks.Values) { $d.Tiers = @(@($d.Tiers) | ForEach-Object { if ($_ -eq $FriendlyName) { $NewFriendlyName } else { $_ } }) }
    Save-S2DStore $store
}

# Grows a volume's tier within its pool's free space.
function Resize-StorageTier {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$FriendlyName, [Parameter(Mandatory)][uint64]$Size)
    $store = Read-S2DStore
    $t = $store.Tiers[$FriendlyName]
    $d = $store.VirtualDisks.Values | Where-Object { @($_.Tiers) -contains $FriendlyName } | Select-Object -First 1
    if (-not $t -or -not $d) { Write-S2DError "No MSFT_StorageTier objects of a virtual disk found with property 'FriendlyName' equal to '$FriendlyName'."; return }
    if ($Size -lt [long]$t.Size) { Write-S2DError "The storage tier $FriendlyName can't shrink (from $($t.Size) to $Size)." 'StorageWMI 1' 'InvalidArgument'; return }
    $more = ($Size - [long]$t.Size) * (Get-S2DCopies $t.ResiliencySettingName)
    if ($more -gt (Get-S2DFree $store $d.Pool)) { Write-S2DError "Not enough available capacity in the pool $($d.Pool)." 'StorageWMI 40000' 'LimitsExceeded'; return }
    $t.Size = [long]$Size
    Update-S2DFootprint $store $d
    Save-S2DStore $store
}

# What the pool can still give a tier of the template: the free space over its copies, in whole divisors (1 GiB).
function Get-StorageTierSupportedSize {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$FriendlyName)
    $store = Read-S2DStore
    $t = $store.Tiers[$FriendlyName]
    if (-not $t) { Write-S2DError "No MSFT_StorageTier objects found with property 'FriendlyName' equal to '$FriendlyName'."; return }
    $divisor = [long]1GB
    $max = [long][Math]::Floor((Get-S2DFree $store $t.Pool) / (Get-S2DCopies $t.ResiliencySettingName) / $divisor) * $divisor
    [pscustomobject]@{ TierSizeMin = $(if ($max -gt 0) { $divisor } else { 0 }); TierSizeMax = $max; TierSizeDivisor = $divisor }
}

function Get-VirtualDisk {
    [CmdletBinding()]
    param([string]$FriendlyName, [string]$UniqueId)
    $found = @(Select-S2D (Read-S2DStore).VirtualDisks $FriendlyName | Where-Object { -not $UniqueId -or $_.UniqueId -eq $UniqueId })
    if (($FriendlyName -or $UniqueId) -and -not $found) { Write-S2DError "No MSFT_VirtualDisk objects found with property 'FriendlyName' equal to '$FriendlyName$UniqueId'."; return }
    foreach ($d in $found) { Out-S2DDisk $d }
}

function Set-VirtualDisk {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$FriendlyName, [Parameter(Mandatory)][string]$NewFriendlyName)
    $store = Read-S2DStore
    $d = $store.VirtualDisks[$FriendlyName]
    if (-not $d) { Write-S2DError "No MSFT_VirtualDisk objects found with property 'FriendlyName' equal to '$FriendlyName'."; return }
    if ($store.VirtualDisks[$NewFriendlyName]) { Write-S2DError "A virtual disk named $NewFriendlyName already exists." 'StorageWMI 5' 'ResourceExists'; return }
    $store.VirtualDisks.Remove($FriendlyName)
    $d.FriendlyName = $NewFriendlyName
    $store.VirtualDisks[$NewFriendlyName] = $d
    foreach ($v in $store.Volumes.Values | Where-Object { $_.VirtualDisk -eq $FriendlyName }) { $v.VirtualDisk = $NewFriendlyName }
    Save-S2DStore $store
}

# Grows a disk without tiers within its pool's free space.
function Resize-VirtualDisk {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$FriendlyName, [Parameter(Mandatory)][uint64]$Size)
    $store = Read-S2DStore
    $d = $store.VirtualDisks[$FriendlyName]
    if (-not $d) { Write-S2DError "No MSFT_VirtualDisk objects found with property 'FriendlyName' equal to '$FriendlyName'."; return }
    if (@($d.Tiers).Count -gt 0) { Write-S2DError "The virtual disk $FriendlyName has storage tiers: resize its tiers." 'StorageWMI 1' 'InvalidOperation'; return }
    if ($Size -lt [long]$d.Size) { Write-S2DError "The virtual disk $FriendlyName can't shrink (from $($d.Size) to $Size)." 'StorageWMI 1' 'InvalidArgument'; return }
    if (($Size - [long]$d.Size) * (Get-S2DCopies $d.ResiliencySettingName) -gt (Get-S2DFree $store $d.Pool)) { Write-S2DError "Not enough available capacity in the pool $($d.Pool)." 'StorageWMI 40000' 'LimitsExceeded'; return }
    $d.Size = [long]$Size
    Update-S2DFootprint $store $d
    Save-S2DStore $store
}

# Removes the disk with its volume, its tiers and its cluster resource.
function Remove-VirtualDisk {
    [CmdletBinding(SupportsShouldProcess)]
    param([Parameter(Mandatory)][string]$FriendlyName)
    $store = Read-S2DStore
    $d = $store.VirtualDisks[$FriendlyName]
    if (-not $d) { Write-S2DError "No MSFT_VirtualDisk objects found with property 'FriendlyName' equal to '$FriendlyName'."; return }
    foreach ($n in @($d.Tiers)) { $store.Tiers.Remove($n) }
    foreach ($v in @($store.Volumes.Values | Where-Object { $_.VirtualDisk -eq $FriendlyName })) { $store.Volumes.Remove($v.FriendlyName) }
    foreach ($r in @($store.Resources.Values | Where-Object { $_.VirtualDisk -eq $FriendlyName })) { $store.Resources.Remove($r.Name) }
    $store.VirtualDisks.Remove($FriendlyName)
    Save-S2DStore $store
}

function Get-Volume {
    [CmdletBinding()]
    param([string]$FriendlyName)
    $found = Select-S2D (Read-S2DStore).Volumes $FriendlyName
    if ($FriendlyName -and $FriendlyName -ne '*' -and -not $found) { Write-S2DError "No MSFT_Volume objects found with property 'FileSystemLabel' equal to '$FriendlyName'."; return }
    foreach ($v in $found) { Out-S2DVolume $v }
}

function Set-Volume {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$FriendlyName, [Parameter(Mandatory)][string]$NewFriendlyName)
    $store = Read-S2DStore
    $v = $store.Volumes[$FriendlyName]
    if (-not $v) { Write-S2DError "No MSFT_Volume objects found with property 'FileSystemLabel' equal to '$FriendlyName'."; return }
    if ($store.Volumes[$NewFriendlyName]) { Write-S2DError "A volume labelled $NewFriendlyName already exists." 'StorageWMI 5' 'ResourceExists'; return }
    $store.Volumes.Remove($FriendlyName)
    $v.FriendlyName = $NewFriendlyName
    $store.Volumes[$NewFriendlyName] = $v
    Save-S2DStore $store
}

# Makes a virtual disk in the pool (of a size and resiliency, or of tiers from the pool's tier templates, named
# "<volume>-<template>"), formats it and mounts it: a cluster shared volume (CSVFS_*) under the cluster storage path
# (its folder made where that path is on this machine), another at the access path's drive letter (a letter taken:
# error StorageWMI 42002); its disk gets a reserved partition 1 and the data partition 2, of the volume's size. Its
# disk becomes the cluster resource "Cluster Virtual Disk (<name>)", in Available Storage.
function New-Volume {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$FriendlyName, [Parameter(Mandatory)][string]$FileSystem, [Parameter(Mandatory)][string]$StoragePoolFriendlyName,
        [string]$AccessPath, [uint64]$Size, [string]$ResiliencySettingName, [uint64[]]$StorageTierSizes, [string[]]$StorageTierFriendlyNames)
    $store = Read-S2DStore
    $pool = $store.Pools[$StoragePoolFriendlyName]
    if (-not $pool) { Write-S2DError "No MSFT_StoragePool objects found with property 'FriendlyName' equal to '$StoragePoolFriendlyName'."; return }
    if ($store.VirtualDisks[$FriendlyName] -or $store.Volumes[$FriendlyName]) { Write-S2DError "A virtual disk named $FriendlyName already exists." 'StorageWMI 5' 'ResourceExists'; return }
    $letter = if ($AccessPath) { $AccessPath.TrimEnd(':', '\').ToUpperInvariant() }
    if ($letter -and ($store.Volumes.Values | Where-Object { $_.DriveLetter -eq $letter })) { Write-S2DError "The access path $AccessPath is already in use." 'StorageWMI 42002' 'ResourceExists'; return }
    $disk = @{ FriendlyName = $FriendlyName; UniqueId = [guid]::NewGuid().ToString('N').ToUpperInvariant(); Pool = $StoragePoolFriendlyName; Tiers = @()
        ResiliencySettingName = $ResiliencySettingName; Size = [long]$Size; Partitions = @() }
    $tiers = @{}
    if ($StorageTierFriendlyNames) {
        if (@($StorageTierSizes).Count -ne @($StorageTierFriendlyNames).Count) { Write-S2DError 'StorageTierSizes and StorageTierFriendlyNames must name as many tiers.' 'StorageWMI 1' 'InvalidArgument'; return }
        for ($i = 0; $i -lt $StorageTierFriendlyNames.Count; $i++) {
            $template = $store.Tiers[$StorageTierFriendlyNames[$i]]
            if (-not $template -or $template.Pool -ne $StoragePoolFriendlyName) { Write-S2DError "No storage tier template $($StorageTierFriendlyNames[$i]) in the pool $StoragePoolFriendlyName."; return }
            $name = "$FriendlyName-$($template.FriendlyName)"
            $tiers[$name] = @{ FriendlyName = $name; UniqueId = [guid]::NewGuid().ToString('N').ToUpperInvariant(); Pool = $StoragePoolFriendlyName
                ResiliencySettingName = $template.ResiliencySettingName; MediaType = $template.MediaType; Size = [long]$StorageTierSizes[$i] }
        }
        $disk.Tiers = @($tiers.Keys | Sort-Object)
        $disk.ResiliencySettingName = ''
        foreach ($t in $tiers.Values) { $store.Tiers[$t.FriendlyName] = $t }
    }
    elseif (-not $Size) { Write-S2DError 'A size or the tier sizes are needed.' 'StorageWMI 1' 'InvalidArgument'; return }
    Update-S2DFootprint $store $disk
    if ($disk.FootprintOnPool -gt (Get-S2DFree $store $StoragePoolFriendlyName)) {
        foreach ($t in $tiers.Keys) { $store.Tiers.Remove($t) }
        Write-S2DError "Not enough available capacity in the pool $StoragePoolFriendlyName." 'StorageWMI 40000' 'LimitsExceeded'; return
    }
    $csv = $FileSystem -like 'CSVFS_*'
    $path = if ($csv) {
        $root = if ($store.Shares['ClusterStorage$']) { $store.Shares['ClusterStorage$'].Path } else { 'C:\ClusterStorage' }
        if ([IO.Path]::IsPathRooted($root) -and (Test-Path $root)) { $null = New-Item -ItemType Directory -Force -Path (Join-Path $root $FriendlyName) }
        $root.TrimEnd('\') + '\' + $FriendlyName + '\'
    } elseif ($letter) { "$($letter):\" }
    $disk.Partitions = @(@{ PartitionNumber = 1; Type = 'Reserved'; Size = [long]16MB }, @{ PartitionNumber = 2; Type = 'Basic'; Size = [long]$disk.Size })
    $store.VirtualDisks[$FriendlyName] = $disk
    $store.Volumes[$FriendlyName] = @{ FriendlyName = $FriendlyName; FileSystem = $FileSystem; Path = $path; DriveLetter = $(if ($csv) { $null } else { $letter })
        Size = [long]$disk.Size; SizeRemaining = [long]$disk.Size; VirtualDisk = $FriendlyName }
    $resource = "Cluster Virtual Disk ($FriendlyName)"
    $store.Resources[$resource] = @{ Name = $resource; OwnerGroup = $(if ($csv) { 'Cluster Shared Volume' } else { 'Available Storage' }); ResourceType = 'Physical Disk'; State = 'Online'; VirtualDisk = $FriendlyName }
    Save-S2DStore $store
    Out-S2DVolume $store.Volumes[$FriendlyName]
}

# ---- Disks and partitions of the virtual disks (ElraLia 2016 volume resize) ----
# The provider's partition step after growing a volume's disk or tiers: the piped virtual disk's disk, its partitions
# (kept on the virtual disk by New-Volume: reserved partition 1, data partition 2), a partition's supported sizes (from
# its size to the disk's size less the partitions before it) and Resize-Partition within them, which gives the volume
# on the disk that size.

function Find-S2DDiskById($store, [string]$UniqueId) { $store.VirtualDisks.Values | Where-Object { $_.UniqueId -eq $UniqueId } | Select-Object -First 1 }

function Get-Disk {
    [CmdletBinding(DefaultParameterSetName = 'Number')]
    param([Parameter(Mandatory, ValueFromPipeline, ParameterSetName = 'VirtualDisk')]$VirtualDisk, [Parameter(ParameterSetName = 'Number')][Nullable[int]]$Number)
    process {
        if ($PSCmdlet.ParameterSetName -eq 'Number') { Get-VhdDisk $Number; return }
        $d = Find-S2DDiskById (Read-S2DStore) $VirtualDisk.UniqueId
        if (-not $d) { Write-S2DError "No MSFT_Disk objects found for the virtual disk '$($VirtualDisk.FriendlyName)'."; return }
        [pscustomobject]@{ UniqueId = $d.UniqueId; FriendlyName = $d.FriendlyName; Size = [long]$d.Size; PartitionStyle = 'GPT'; OperationalStatus = 'Online' }
    }
}

function Get-Partition {
    [CmdletBinding()]
    param([Parameter(Mandatory, ValueFromPipeline, ParameterSetName = 'Disk')]$Disk, [Parameter(Mandatory, ParameterSetName = 'Number')][int]$DiskNumber)
    process {
        if ($PSCmdlet.ParameterSetName -eq 'Number') { Get-VhdPartition $DiskNumber; return }
        $d = Find-S2DDiskById (Read-S2DStore) $Disk.UniqueId
        if (-not $d) { Write-S2DError "No MSFT_Disk objects found with property 'UniqueId' equal to '$($Disk.UniqueId)'."; return }
        foreach ($p in @($d.Partitions)) { [pscustomobject]@{ DiskId = $d.UniqueId; PartitionNumber = [int]$p.PartitionNumber; Type = $p.Type; Size = [long]$p.Size } }
    }
}

# The disk record and the partition of a piped partition; the size the partitions before it take.
function Find-S2DPartition($store, $InputObject) {
    $d = Find-S2DDiskById $store $InputObject.DiskId
    $p = @($d.Partitions) | Where-Object { $_.PartitionNumber -eq $InputObject.PartitionNumber } | Select-Object -First 1
    $before = 0
    foreach ($q in @($d.Partitions) | Where-Object { $_.PartitionNumber -lt $InputObject.PartitionNumber }) { $before += [long]$q.Size }
    if ($p) { @{ Disk = $d; Partition = $p; SizeMax = [long]$d.Size - $before } }
}

function Get-PartitionSupportedSize {
    [CmdletBinding()]
    param([Parameter(Mandatory, ValueFromPipeline, ParameterSetName = 'InputObject')]$InputObject,
        [Parameter(Mandatory, ParameterSetName = 'Number')][int]$DiskNumber, [Parameter(Mandatory, ParameterSetName = 'Number')][int]$PartitionNumber)
    process {
        if ($PSCmdlet.ParameterSetName -eq 'Number') {
            $found = Find-VhdPartition (Read-VhdStore) $DiskNumber $PartitionNumber
            if ($found) { [pscustomobject]@{ SizeMin = [long]$found.Partition.Size; SizeMax = [long]$found.SizeMax } }
            return
        }
        $found = Find-S2DPartition (Read-S2DStore) $InputObject
        if (-not $found) { Write-S2DError "No MSFT_Partition objects found with property 'PartitionNumber' equal to '$($InputObject.PartitionNumber)'."; return }
        [pscustomobject]@{ SizeMin = [long]$found.Partition.Size; SizeMax = [long]$found.SizeMax }
    }
}

function Resize-Partition {
    [CmdletBinding()]
    param([Parameter(Mandatory, ValueFromPipeline, ParameterSetName = 'InputObject')]$InputObject,
        [Parameter(Mandatory, ParameterSetName = 'Number')][int]$DiskNumber, [Parameter(Mandatory, ParameterSetName = 'Number')][int]$PartitionNumber,
        [Parameter(Mandatory)][uint64]$Size)
    process {
        if ($PSCmdlet.ParameterSetName -eq 'Number') { Resize-VhdPartition $DiskNumber $PartitionNumber $Size; return }
        $store = Read-S2DStore
        $found = Find-S2DPartition $store $InputObject
        if (-not $found) { Write-S2DError "No MSFT_Partition objects found with property 'PartitionNumber' equal to '$($InputObject.PartitionNumber)'."; return }
        if ($Size -gt $found.SizeMax -or $Size -lt [long]$found.Partition.Size) { Write-S2DError "The size $Size is not supported (from $($found.Partition.Size) to $($found.SizeMax))." 'StorageWMI 4097' 'InvalidArgument'; return }
        $v = $store.Volumes.Values | Where-Object { $_.VirtualDisk -eq $found.Disk.FriendlyName } | Select-Object -First 1
        if ($v -and $found.Partition.Type -eq 'Basic') { $v.SizeRemaining = [long]$v.SizeRemaining + $Size - [long]$found.Partition.Size; $v.Size = [long]$Size }
        $found.Partition.Size = [long]$Size
        Save-S2DStore $store
    }
}

# ---- Disks and partitions of the mounted virtual hard disks (Hyper-V disk growth) ----
# The Hyper-V provider's volume step after growing a machine's disk: a virtual hard disk mounted by the Hyper-V
# stand-in's Mount-VHD is a disk of the host (its Location the file), kept in that stand-in's file (HYPERV_STUB_DATA,
# else hyperv.json beside the Hyper-V module) with its partitions and their drive letters; Set-Disk brings it online
# and writable, a partition grows up to the disk's size less its other partitions', never shrinks.

function Get-VhdStorePath {
    if ($env:HYPERV_STUB_DATA) { $env:HYPERV_STUB_DATA } else { Join-Path (Get-Module -ListAvailable Hyper-V | Select-Object -First 1).ModuleBase 'hyperv.json' }
}

function Read-VhdStore {
    $path = Get-VhdStorePath
    if ($path -and (Test-Path $path)) { Get-Content $path -Raw | ConvertFrom-Json } else { [pscustomobject]@{ Vhds = @() } }
}

function Save-VhdStore($store) {
    $path = Get-VhdStorePath
    $temp = "$path.$([guid]::NewGuid()).tmp"
    ConvertTo-Json -Depth 6 -InputObject $store | Set-Content -Path $temp
    Move-Item -Path $temp -Destination $path -Force
}

function Find-VhdDisk($store, [int]$Number) {
    $d = @($store.Vhds) | Where-Object { $null -ne $_.DiskNumber -and [int]$_.DiskNumber -eq $Number } | Select-Object -First 1
    if (-not $d) { Write-S2DError "No MSFT_Disk objects found with property 'Number' equal to '$Number'." }
    $d
}

function Get-VhdDisk([Nullable[int]]$Number) {
    $store = Read-VhdStore
    $disks = if ($null -ne $Number) { @(Find-VhdDisk $store $Number) } else { @($store.Vhds) | Where-Object { $null -ne $_.DiskNumber } }
    foreach ($d in $disks | Where-Object { $_ }) {
        [pscustomobject]@{ Number = [int]$d.DiskNumber; Location = $d.Path; FriendlyName = 'Msft Virtual Disk'; Size = [long]$d.Size; PartitionStyle = 'GPT'
            IsOffline = [bool]$d.IsOffline; IsReadOnly = [bool]$d.IsReadOnly; OperationalStatus = $(if ($d.IsOffline) { 'Offline' } else { 'Online' }) }
    }
}

function Set-Disk {
    [CmdletBinding()]
    param([Parameter(Mandatory)][int]$Number, [Nullable[bool]]$IsOffline, [Nullable[bool]]$IsReadOnly)
    $store = Read-VhdStore
    $d = Find-VhdDisk $store $Number
    if (-not $d) { return }
    if ($null -ne $IsOffline) { $d.IsOffline = $IsOffline }
    if ($null -ne $IsReadOnly) { $d.IsReadOnly = $IsReadOnly }
    Save-VhdStore $store
}

# A partition without a drive letter shows the NUL character, as Get-Partition does.
function Get-VhdPartition([int]$DiskNumber) {
    $d = Find-VhdDisk (Read-VhdStore) $DiskNumber
    foreach ($p in @($d.Partitions | Where-Object { $_ })) {
        [pscustomobject]@{ DiskNumber = $DiskNumber; PartitionNumber = [int]$p.PartitionNumber; Size = [long]$p.Size; Type = 'Basic'
            DriveLetter = $(if ($p.DriveLetter) { [char]$p.DriveLetter } else { [char]0 }) }
    }
}

function Find-VhdPartition($store, [int]$DiskNumber, [int]$PartitionNumber) {
    $d = Find-VhdDisk $store $DiskNumber
    $p = @($d.Partitions) | Where-Object { $_ -and [int]$_.PartitionNumber -eq $PartitionNumber } | Select-Object -First 1
    if (-not $p) { if ($d) { Write-S2DError "No MSFT_Partition objects found with property 'PartitionNumber' equal to '$PartitionNumber'." }; return }
    $others = 0
    foreach ($q in @($d.Partitions) | Where-Object { $_ -and [int]$_.PartitionNumber -ne $PartitionNumber }) { $others += [long]$q.Size }
    @{ Disk = $d; Partition = $p; SizeMax = [long]$d.Size - $others }
}

function Resize-VhdPartition([int]$DiskNumber, [int]$PartitionNumber, [uint64]$Size) {
    $store = Read-VhdStore
    $found = Find-VhdPartition $store $DiskNumber $PartitionNumber
    if (-not $found) { return }
    if ($Size -gt $found.SizeMax -or $Size -lt [long]$found.Partition.Size) { Write-S2DError "The size $Size is not supported (from $($found.Partition.Size) to $($found.SizeMax))." 'StorageWMI 4097' 'InvalidArgument'; return }
    $found.Partition.Size = [long]$Size
    Save-VhdStore $store
}
