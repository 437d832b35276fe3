# Stand-in for the ServerManager PowerShell module (see ServerManager.psm1).
@{
    RootModule        = 'ServerManager.psm1'
    ModuleVersion     = '2.0.0'
    GUID              = '5d7e1c93-2b64-4f0a-8e31-6a9b0c4d2f17'
    Description       = 'Plain stand-in for the ServerManager feature cmdlets that the RDS and ElraLia providers call; the features of each computer kept in a JSON file.'
    FunctionsToExport = @('Get-WindowsFeature', 'Install-WindowsFeature')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
