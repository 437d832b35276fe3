# Stand-in for the Storage PowerShell module (see Storage.psm1).
@{
    RootModule        = 'Storage.psm1'
    ModuleVersion     = '2.0.0'
    GUID              = '9a4c6e2b-1d37-4f85-b0e2-3c7d5a918f64'
    Description       = 'Plain stand-in for the Storage cmdlets that the storage providers call, each section on its own JSON store.'
    FunctionsToExport = @('Get-StoragePool', 'Get-StorageTier', 'Set-StorageTier', 'Resize-StorageTier', 'Get-StorageTierSupportedSize',
        'Get-VirtualDisk', 'Set-VirtualDisk', 'Resize-VirtualDisk', 'Remove-VirtualDisk', 'Get-Volume', 'Set-Volume', 'New-Volume',
        'Get-Disk', 'Set-Disk', 'Get-Partition', 'Get-PartitionSupportedSize', 'Resize-Partition')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
