# Stand-in for the SmbShare PowerShell module (see SmbShare.psm1).
@{
    RootModule        = 'SmbShare.psm1'
    ModuleVersion     = '2.0.0'
    GUID              = '6b1d9e37-4a2c-4f08-9c75-d2e0a8b3f519'
    Description       = 'Plain stand-in for Get-SmbShare and Set-SmbShare as the ElraLia providers read their cluster storage share and set a folder''s share; the shares kept in the Storage stand-in''s JSON file.'
    FunctionsToExport = @('Get-SmbShare', 'Set-SmbShare')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
