# Stand-in for the FailoverClusters PowerShell module (see FailoverClusters.psm1).
@{
    RootModule        = 'FailoverClusters.psm1'
    ModuleVersion     = '2.0.0'
    GUID              = '2e8f4b61-7c0a-4d93-a5e6-81b3c9d0f245'
    Description       = 'Plain stand-in for the FailoverClusters cmdlets that the ElraLia 2016 provider calls; the cluster kept in the Storage stand-in''s JSON file.'
    FunctionsToExport = @('Get-ClusterGroup', 'Get-ClusterResource', 'Move-ClusterResource')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
