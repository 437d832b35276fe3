using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A user role of an organization (or a role template): the conditions a user matches it on (job title, department, location) and the settings, groups, licenses, folders and delegates it gives its users.
/// </summary>
public class UserRoleDefinition
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string JobTitle { get; set; }
    public string Department { get; set; }
    public int? LocationId { get; set; }
    public int ServiceLevelId { get; set; }
    public bool IsVip { get; set; }
    public bool SendPasswordRequestToEmail { get; set; }
    public bool SendPasswordRequestToMobile { get; set; }
    public bool PasswordNeverExpired { get; set; }
    public bool UserMustChangePassword { get; set; }
    public bool SavePassword { get; set; }
    public bool AutoRenewPassword { get; set; }
    public bool ExcludeFromInactivityReport { get; set; }
    public bool ExcludeFromMailchimpSyncing { get; set; }
    public bool NewAzureAdUser { get; set; }
    public bool ExcludeFromMfaCompliance { get; set; }
    public bool ExcludeFromMailboxLogonBlocking { get; set; }
    public int MailboxType { get; set; }
    public int? DeclaimerId { get; set; }
    public int? EmailSignatureId { get; set; }
    public int? ReplySignatureId { get; set; }
    public bool BlockLocalSignatures { get; set; }
    public int? DeviceProfileOverride { get; set; }
    public string[] SecurityGroups { get; set; }
    public string[] Microsoft365Groups { get; set; }
    public string[] DistributionLists { get; set; }
    public int[] RdsCollectionIds { get; set; }
    public string[] SharedFolders { get; set; }
    public string SharedFoldersPermission { get; set; }
    public List<SiteListPermission> SiteListPermissions { get; set; }
    public string[] LicensesOffers { get; set; }
    public int[] IntuneOrgApps { get; set; }
    public string[] FullAccessUsers { get; set; }
    public string[] SendAsUsers { get; set; }
    public string[] SendOnBehalfUsers { get; set; }
    public int AssignedUsersCount { get; set; }
    public int? TemplateId { get; set; }
    public string TemplateName { get; set; }
    public DateTime? TemplateAppliedDate { get; set; }
    public bool? MatchesTemplate { get; set; }
    public bool AllowOrgSelfService { get; set; }
}
