# Stand-in for the ActiveDirectory PowerShell module (see ActiveDirectory.psm1).
@{
    RootModule        = 'ActiveDirectory.psm1'
    ModuleVersion     = '1.0.1'
    GUID              = '7b0d2e61-3c4a-4f9e-9a57-2d8c6e1f0a62'
    Description       = 'Plain stand-in for the ActiveDirectory cmdlets that the organization and RDS providers call; the directory kept in a JSON file.'
    FunctionsToExport = @('Get-ADOrganizationalUnit', 'New-ADOrganizationalUnit', 'Set-ADOrganizationalUnit', 'Remove-ADOrganizationalUnit',
        'New-ADUser', 'Get-ADUser', 'Set-ADUser', 'Remove-ADUser', 'Set-ADAccountPassword', 'Enable-ADAccount', 'Disable-ADAccount', 'Unlock-ADAccount',
        'New-ADGroup', 'Get-ADGroup', 'Set-ADGroup', 'Remove-ADGroup', 'Add-ADGroupMember', 'Remove-ADGroupMember', 'Get-ADGroupMember',
        'Get-ADPrincipalGroupMembership', 'Get-ADObject', 'Get-ADDefaultDomainPasswordPolicy', 'Get-ADComputer', 'Move-ADObject',
        'Get-ADFineGrainedPasswordPolicy', 'New-ADFineGrainedPasswordPolicy', 'Set-ADFineGrainedPasswordPolicy', 'Remove-ADFineGrainedPasswordPolicy',
        'Add-ADFineGrainedPasswordPolicySubject', 'Get-GPO', 'New-GPO', 'New-GPLink', 'Set-GPRegistryValue', 'Remove-GPO', 'Set-GPPermission',
        'Invoke-GPUpdate', 'Rename-ADObject')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
