# Stand-in for the ExchangeOnlineManagement PowerShell module (see ExchangeOnlineManagement.psm1).
@{
    RootModule        = 'ExchangeOnlineManagement.psm1'
    ModuleVersion     = '3.0.0'
    GUID              = '0d3c6a51-7e2b-4f9a-b8c4-5e1a9d27f063'
    Description       = 'Plain stand-in for the Exchange Online cmdlets that the Microsoft Online provider calls; mailboxes, groups and contacts kept in a JSON file.'
    FunctionsToExport = @('Connect-ExchangeOnline', 'Disconnect-ExchangeOnline', 'Get-ConnectionInformation',
        'Connect-IPPSSession', 'Get-Label', 'New-Label', 'Set-Label', 'Remove-Label', 'Get-LabelPolicy', 'New-LabelPolicy', 'Set-LabelPolicy',
        'Get-Mailbox', 'Set-Mailbox', 'Get-MailboxStatistics', 'Get-User', 'Get-CASMailbox', 'Set-CASMailbox',
        'Get-RoleAssignmentPolicy', 'Get-RetentionPolicy', 'Get-AddressBookPolicy',
        'Get-DistributionGroup', 'New-DistributionGroup', 'Set-DistributionGroup', 'Get-Group', 'Set-Group',
        'Get-DistributionGroupMember', 'Add-DistributionGroupMember', 'Remove-DistributionGroupMember',
        'Get-Recipient', 'Get-MailContact', 'Set-MailContact',
        '*-TransportRule', '*-JournalRule', '*-InboundConnector', '*-OutboundConnector', '*-AntiPhishPolicy', '*-MalwareFilterPolicy',
        '*-HostedContentFilterPolicy', '*-SafeLinksPolicy', '*-SafeLinksRule', '*-ATPProtectionPolicyRule', '*-EOPProtectionPolicyRule',
        'Get-SafeAttachmentPolicy', 'Get-DkimSigningConfig', 'Get-RMSTemplate', 'Get-DataClassification', 'Get-MessageClassification',
        'Get-OMEConfiguration', '*-OrganizationConfig', '*-AdminAuditLogConfig',
        'Get-DynamicDistributionGroup', 'New-DynamicDistributionGroup', 'Set-DynamicDistributionGroup', 'Remove-DynamicDistributionGroup',
        'Get-RetentionPolicyTag', 'New-RetentionPolicyTag', 'Set-RetentionPolicyTag', 'Remove-RetentionPolicyTag',
        'New-RetentionPolicy', 'Set-RetentionPolicy', 'Remove-RetentionPolicy', 'Get-MailUser',
        'Enable-Mailbox', 'Disable-Mailbox', 'Get-MailboxAutoReplyConfiguration', 'Set-MailboxAutoReplyConfiguration',
        'Get-MailboxFolderStatistics', 'Set-MailboxMessageConfiguration', 'New-MailContact', 'Get-Contact', 'Set-Contact',
        'Remove-MailContact', 'Remove-DistributionGroup', 'Get-RecipientPermission', 'Add-RecipientPermission', 'Remove-RecipientPermission',
        'Get-InboxRule', 'New-InboxRule', 'Set-InboxRule', 'Enable-InboxRule', 'Disable-InboxRule', 'Remove-InboxRule',
        'Get-ActiveSyncDeviceStatistics', 'Clear-ActiveSyncDevice', 'Remove-ActiveSyncDevice', 'Get-PublicFolder',
        'Get-MailboxPermission', 'Get-MailboxFolderPermission')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
