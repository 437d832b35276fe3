# Stand-in for the MicrosoftTeams PowerShell module (see MicrosoftTeams.psm1).
@{
    RootModule        = 'MicrosoftTeams.psm1'
    ModuleVersion     = '6.0.0'
    GUID              = '3f6c2a91-7d4e-4b8a-a1c5-46e0b9d2f746'
    Description       = 'Plain stand-in for the Teams cmdlets that the Microsoft Online provider calls; users and policies kept in a JSON file.'
    FunctionsToExport = '*'
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
