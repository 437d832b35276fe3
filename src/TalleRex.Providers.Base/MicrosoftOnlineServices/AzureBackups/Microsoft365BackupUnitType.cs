namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// The kind of a Microsoft 365 Backup protection unit; numbered as Microsoft365BackupUnitTypeUi (Mailbox, OneDrive, SharePointSite).
/// </summary>
public enum Microsoft365BackupUnitType
{
    MailboxProtectionUnit = 0,
    DriveProtectionUnit = 1,
    SiteProtectionUnit = 2,
}
