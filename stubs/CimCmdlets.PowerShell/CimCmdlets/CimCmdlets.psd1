# Stand-in for the CimCmdlets PowerShell module (see CimCmdlets.psm1).
@{
    RootModule        = 'CimCmdlets.psm1'
    ModuleVersion     = '7.0.0'
    GUID              = '3e8c1f52-9d47-4b6a-8a21-c5f0e7d94b36'
    Description       = 'Plain stand-in for Get-CimInstance of Win32_Share as the ElraLia providers find a folder''s share; the shares kept in the Storage stand-in''s JSON file.'
    FunctionsToExport = @('Get-CimInstance')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
