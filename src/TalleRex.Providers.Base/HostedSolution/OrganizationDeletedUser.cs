namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// A deleted user of an organization: who deleted it and when, and what is kept of its OneDrive.
/// </summary>
public class OrganizationDeletedUser
{
    public int AccountId { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public string PrimaryEmailAddress { get; set; }
    /// <summary>
    /// 0 when no deleting user is recorded.
    /// </summary>
    public int DeletedBy { get; set; }
    public string DeletedByDisplayName { get; set; }
    /// <summary>
    /// The account type the user had before deletion.
    /// </summary>
    public ExchangeAccountType OriginAT { get; set; }
    public OrganizationUser User { get; set; }
    /// <summary>
    /// DateTime.MinValue when unknown.
    /// </summary>
    public DateTime DeletedOn { get; set; }
    public bool IsOneDriveExists { get; set; }
    public int? OneDriveRetentionDays { get; set; }
    public string OneDriveNewOwner { get; set; }
    public bool IsAzureADUser { get; set; }
    public string KindOfLicenses { get; set; }
    public string EmailAliases { get; set; }
    public bool EnableEmailSecurity { get; set; }
    public bool EnableEmailProtectionReport { get; set; }
    public int EmailSignatureId { get; set; }
    public string GroupsAndDistributionLists { get; set; }
    public bool AccessToRDS { get; set; }
    public string AccessToCloudFolder { get; set; }
    public bool HavePersonalFolderWithInformation { get; set; }
}
