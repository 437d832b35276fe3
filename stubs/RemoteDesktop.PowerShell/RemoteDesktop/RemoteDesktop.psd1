# Stand-in for the RemoteDesktop PowerShell module (see RemoteDesktop.psm1).
@{
    RootModule        = 'RemoteDesktop.psm1'
    ModuleVersion     = '2.0.0'
    GUID              = '3f1c7a52-48a0-4d6e-b1a9-7e2d5c0f4848'
    Description       = 'Plain stand-in for the RemoteDesktop cmdlets (and the few Windows-only ones beside them) that the RDS provider calls; the deployment kept in a JSON file.'
    FunctionsToExport = @('New-RDSessionCollection', 'Get-RDSessionCollection', 'Add-RDSessionHost', 'Get-RDSessionHost',
        'Set-RDSessionCollectionConfiguration', 'Get-RDSessionCollectionConfiguration', 'New-RDRemoteApp', 'Get-RDRemoteApp',
        'Remove-RDRemoteApp', 'Set-RDRemoteApp', 'Remove-RDSessionHost', 'Set-RDSessionHost', 'Add-RDServer', 'Remove-RDServer', 'Remove-RDSessionCollection',
        'Get-RDDeploymentGatewayConfiguration', 'Get-RDAvailableApp', 'Get-RDRemoteDesktop', 'Set-RDRemoteDesktop', 'Get-RDUserSession', 'Invoke-RDUserLogoff', 'Send-RDUserMessage', 'Get-CimInstance',
        'Test-WSMan')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
