# Stand-in for the Hyper-V PowerShell module (see Hyper-V.psm1).
@{
    RootModule        = 'Hyper-V.psm1'
    ModuleVersion     = '2.0.0'
    GUID              = '6a9b1d2e-48f0-4c3a-9e57-2b1f0c7d4a48'
    Description       = 'Plain stand-in for the Hyper-V cmdlets that the Hyper-V provider calls; machines, snapshots, switches, replica servers and virtual hard disks kept in a JSON file.'
    FunctionsToExport = @('Get-VM', 'New-VM', 'Set-VMProcessor', 'Set-VMMemory', 'Set-VMFirmware', 'Set-VMBios',
        'Get-VMIntegrationService', 'Get-VMHost', 'Get-VMHardDiskDrive', 'Get-VHD', 'Convert-VHD', 'Resize-VHD', 'Mount-VHD', 'Dismount-VHD', 'Start-VM', 'Stop-VM', 'Restart-VM', 'Suspend-VM', 'Resume-VM', 'Save-VM', 'Remove-VM',
        'Get-VMSnapshot', 'Checkpoint-VM', 'Get-CimInstance', 'Invoke-CimMethod',
        'Enable-VMResourceMetering', 'Measure-VM',
        'Get-VMNetworkAdapter', 'Add-VMNetworkAdapter', 'Set-VMNetworkAdapter', 'Get-VMDvdDrive', 'Set-VMDvdDrive', 'Get-VMMemory', 'Get-VMFirmware', 'Get-VMBios',
        'Rename-VM', 'Export-VM', 'Rename-VMSnapshot', 'Restore-VMSnapshot', 'Remove-VMSnapshot', 'Get-VMSwitch',
        'Set-VMReplicationServer', 'Get-VMReplicationServer', 'Enable-VMReplication', 'Set-VMReplication', 'Get-VMReplication',
        'Measure-VMReplication', 'Start-VMInitialReplication', 'Suspend-VMReplication', 'Resume-VMReplication', 'Remove-VMReplication')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
