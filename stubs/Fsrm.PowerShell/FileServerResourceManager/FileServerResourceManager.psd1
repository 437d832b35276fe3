# Stand-in for the FileServerResourceManager PowerShell module (see FileServerResourceManager.psm1).
@{
    RootModule        = 'FileServerResourceManager.psm1'
    ModuleVersion     = '2.0.0'
    GUID              = '3c7e5a91-0d2b-4f6e-8a14-9b5d2e7f1c63'
    Description       = 'Plain stand-in for the FSRM cmdlets that the ElraLia provider calls; quotas and thresholds kept per path in a JSON file.'
    FunctionsToExport = @('Get-FsrmQuota', 'New-FsrmQuota', 'Set-FsrmQuota', 'Remove-FsrmQuota', 'New-FsrmAction', 'New-FsrmQuotaThreshold')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
