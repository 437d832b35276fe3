# Stand-in for SharePoint Server's PowerShell cmdlets (see Microsoft.SharePoint.PowerShell.psm1).
@{
    RootModule        = 'Microsoft.SharePoint.PowerShell.psm1'
    ModuleVersion     = '16.0.0'
    GUID              = '8b0c3e61-2f4d-4a8e-9c57-1d6a2e9f3b65'
    Description       = 'Plain stand-in for the SharePoint Server cmdlets (and the local accounts cmdlets) that the SharePoint provider calls; the farm kept in a JSON file.'
    FunctionsToExport = @('Get-SPWebTemplate', 'Get-SPSite', 'New-SPSite', 'Set-SPSite', 'Remove-SPSite', 'Backup-SPSite', 'Restore-SPSite',
        'New-SPWebApplication', 'Remove-SPWebApplication', 'Get-SPSolution', 'Add-SPSolution', 'Install-SPSolution', 'Uninstall-SPSolution',
        'Remove-SPSolution', 'Get-LocalUser', 'New-LocalUser', 'Set-LocalUser', 'Remove-LocalUser', 'Get-LocalGroup', 'New-LocalGroup',
        'Set-LocalGroup', 'Remove-LocalGroup', 'Get-LocalGroupMember', 'Add-LocalGroupMember', 'Remove-LocalGroupMember')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
