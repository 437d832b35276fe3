/*
 * Converts Microsoft 365 backup results, Azure resource records, risky users, risk detections,
 * Intune Autopilot profiles and application-catalog entries from provider and enterprise-server
 * types into web-portal UI objects. Risky users and catalog entries also map back the other way.
 * Most methods are hand-written copies: a null source returns null, otherwise a new target is
 * created and each property is assigned from the member of the same name. Nested objects and lists
 * go through sibling mappers or the AsAutoMapper helpers. Where a member needs converting, a
 * private Mapperly partial Core method copies everything except the ignored members, and a public
 * wrapper fills those members in afterwards inside Safe.
 */
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Copies the ten rule-result fields one to one. Nothing is derived or defaulted, so Succeeded,
    /// Status and ErrorMessage reach the UI exactly as the provider set them.
    /// </summary>
    public static TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupRuleResultUi ToM365BackupRuleResultUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRuleResult source)
    {
        // The null guard tests the reference directly. The same guard opens each hand-written
        // mapper in this class, so null in gives null out, never an empty DTO.
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupRuleResultUi();
        result_.Deleted = source.Deleted;
        result_.UnprotectedEnrolledItems = source.UnprotectedEnrolledItems;
        result_.RuleId = source.RuleId;
        result_.PolicyId = source.PolicyId;
        result_.Workload = source.Workload;
        result_.Expression = source.Expression;
        result_.Status = source.Status;
        result_.ErrorMessage = source.ErrorMessage;
        result_.Succeeded = source.Succeeded;
        result_.HasBeenApplied = source.HasBeenApplied;
        return result_;
    }

    public static TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupPreflightResultUi ToM365BackupPreflightResultUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPreflightResult source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupPreflightResultUi();
        // All five role lists go through AsAutoMapper691, as do EntitlingServicePlans, Recipients
        // and GroupNames below. Changing what that helper returns therefore changes every one of
        // these DTO fields together.
        result_.RequiredRoles = AsAutoMapper691(source.RequiredRoles);
        result_.RecommendedRoles = AsAutoMapper691(source.RecommendedRoles);
        result_.GrantedRoles = AsAutoMapper691(source.GrantedRoles);
        result_.MissingRoles = AsAutoMapper691(source.MissingRoles);
        result_.MissingRecommendedRoles = AsAutoMapper691(source.MissingRecommendedRoles);
        result_.RolesChecked = source.RolesChecked;
        result_.TokenApplicationId = source.TokenApplicationId;
        result_.HasBackupEntitlement = source.HasBackupEntitlement;
        result_.EntitlingServicePlans = AsAutoMapper691(source.EntitlingServicePlans);
        result_.LicenceCheckError = source.LicenceCheckError;
        result_.ErrorMessage = source.ErrorMessage;
        result_.Succeeded = source.Succeeded;
        // CanProceed and Succeeded are copied separately. Nothing here derives either one from the
        // role lists or from HasBackupEntitlement, so a UI that shows both relies on the provider
        // keeping them consistent.
        result_.CanProceed = source.CanProceed;
        return result_;
    }

    /// <summary>
    /// Stage is excluded on both sides, so Mapperly copies every other matching member and leaves
    /// Stage unset. Calling this Core method directly returns a DTO whose Stage has not been
    /// filled; ToM365BackupTakeoverProgressUi is the entry point that completes it.
    /// </summary>
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupTakeoverProgressUi.Stage))]
    [Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupTakeoverProgress.Stage))]
    private static partial TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupTakeoverProgressUi ToM365BackupTakeoverProgressUiCore(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupTakeoverProgress source);

    public static TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupTakeoverProgressUi ToM365BackupTakeoverProgressUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupTakeoverProgress source)
    {
        if ((object)source is null)
        {
            return null;
        }
        // The Core mapping runs first and the wrapper then writes only Stage. A further member
        // that needs conversion needs both another pair of ignore attributes and another
        // assignment after this line.
        var result_ = ToM365BackupTakeoverProgressUiCore(source);
        var src_0 = source;
        // The UI receives Stage as its ToString text, produced inside Safe, instead of the source
        // member's own type.
        result_.Stage = Safe<string>(() => src_0.Stage.ToString());
        return result_;
    }

    public static TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupBillingPolicyUi ToM365BackupBillingPolicyUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicy source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupBillingPolicyUi();
        result_.ApplicationId = source.ApplicationId;
        result_.AzureSubscriptionId = source.AzureSubscriptionId;
        result_.ResourceGroup = source.ResourceGroup;
        result_.AzureRegion = source.AzureRegion;
        result_.UsageCharges = source.UsageCharges;
        result_.IsActivated = source.IsActivated;
        result_.SubscriptionState = source.SubscriptionState;
        result_.IsOurApp = source.IsOurApp;
        result_.IsUsableForBackup = source.IsUsableForBackup;
        return result_;
    }

    public static TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupBillingPolicyResultUi ToM365BackupBillingPolicyResultUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupBillingPolicyResultUi();
        // Policies goes through a collection helper, while OurPolicy reuses
        // ToM365BackupBillingPolicyUi. A null OurPolicy therefore stays null, and a set one gets
        // the nine-field copy above.
        result_.Policies = AsAutoMapper637(source.Policies);
        result_.OurPolicy = ToM365BackupBillingPolicyUi(source.OurPolicy);
        result_.Created = source.Created;
        result_.AdminUrl = source.AdminUrl;
        result_.ErrorMessage = source.ErrorMessage;
        result_.Succeeded = source.Succeeded;
        return result_;
    }

    public static TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupSiteUi ToM365BackupSiteUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupSite source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupSiteUi();
        result_.SiteId = source.SiteId;
        result_.DisplayName = source.DisplayName;
        result_.Url = source.Url;
        return result_;
    }

    /// <summary>
    /// Outcome is excluded on both sides for the same reason as Stage. The generated part fills the
    /// rest, and ToM365BackupPolicyActivationUi sets Outcome as text afterwards.
    /// </summary>
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupPolicyActivationUi.Outcome))]
    [Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyActivation.Outcome))]
    private static partial TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupPolicyActivationUi ToM365BackupPolicyActivationUiCore(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyActivation source);

    public static TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupPolicyActivationUi ToM365BackupPolicyActivationUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyActivation source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = ToM365BackupPolicyActivationUiCore(source);
        var src_0 = source;
        // Outcome becomes its ToString text inside Safe, overwriting the unset value left by the
        // Core mapping.
        result_.Outcome = Safe<string>(() => src_0.Outcome.ToString());
        return result_;
    }

    public static TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupOnboardingResultUi ToM365BackupOnboardingResultUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupOnboardingResult source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupOnboardingResultUi();
        result_.ServiceStatusBefore = source.ServiceStatusBefore;
        result_.ServiceStatusAfter = source.ServiceStatusAfter;
        result_.DisableReasonBefore = source.DisableReasonBefore;
        result_.DisableReasonAfter = source.DisableReasonAfter;
        result_.BackupServiceConsumerAfter = source.BackupServiceConsumerAfter;
        // Each activation in the list goes through AsAutoMapper641, while the summary counts below
        // are copied separately.
        result_.PolicyActivations = AsAutoMapper641(source.PolicyActivations);
        result_.ErrorMessage = source.ErrorMessage;
        result_.Succeeded = source.Succeeded;
        result_.BillingBoundToUs = source.BillingBoundToUs;
        result_.ServiceEnabled = source.ServiceEnabled;
        // ActivatedCount, FailedCount and InFlightCount are taken from the source as given and not
        // recounted from PolicyActivations. They can differ from the mapped list only if the
        // source values already differ.
        result_.ActivatedCount = source.ActivatedCount;
        result_.FailedCount = source.FailedCount;
        result_.InFlightCount = source.InFlightCount;
        return result_;
    }

    /// <summary>
    /// The source type is the enrolment result and the target is the enrolment UI object. Despite
    /// the different type names, all eight members are copied name for name, and Recipients uses
    /// the shared list helper.
    /// </summary>
    public static TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupNotificationEnrolmentUi ToM365BackupNotificationEnrolmentUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupNotificationEnrolmentResult source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup.M365BackupNotificationEnrolmentUi();
        result_.Email = source.Email;
        result_.IsEnabled = source.IsEnabled;
        result_.AdditionalEvents = source.AdditionalEvents;
        result_.RecipientsRole = source.RecipientsRole;
        result_.Recipients = AsAutoMapper691(source.Recipients);
        result_.AlreadyEnrolled = source.AlreadyEnrolled;
        result_.ErrorMessage = source.ErrorMessage;
        result_.Succeeded = source.Succeeded;
        return result_;
    }

    public static TalleRex.Core.WebPortal.Dto.MicrosoftOnline.AzureLocationUi ToAzureLocationUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureLocation source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.MicrosoftOnline.AzureLocationUi();
        result_.Location = source.Location;
        result_.Displayname = source.Displayname;
        return result_;
    }

    public static TalleRex.Core.WebPortal.Dto.MicrosoftOnline.AzureResourceGroupUi ToAzureResourceGroupUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureResourceGroup source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.MicrosoftOnline.AzureResourceGroupUi();
        result_.LocationName = source.LocationName;
        result_.Name = source.Name;
        return result_;
    }

    public static TalleRex.Core.WebPortal.Dto.MicrosoftOnline.AzureWorkspaceSimplifyUi ToAzureWorkspaceSimplifyUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureOMSWorkspace source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.MicrosoftOnline.AzureWorkspaceSimplifyUi();
        result_.Id = source.Id;
        result_.Name = source.Name;
        result_.CustomerId = source.CustomerId;
        result_.GroupName = source.GroupName;
        result_.LocationName = source.LocationName;
        return result_;
    }

    /// <summary>
    /// Products and service plans map the same four fields, Id, Name, StringId and NameCapitalized,
    /// with no change to casing or format.
    /// </summary>
    public static TalleRex.Core.WebPortal.Dto.MicrosoftOnline.MicrosoftProductUi ToMicrosoftProductUi(TalleRex.EnterpriseServer.Base.Azure.MicrosoftProduct source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.MicrosoftOnline.MicrosoftProductUi();
        result_.Id = source.Id;
        result_.Name = source.Name;
        result_.StringId = source.StringId;
        result_.NameCapitalized = source.NameCapitalized;
        return result_;
    }

    public static TalleRex.Core.WebPortal.Dto.MicrosoftOnline.MicrosoftServicePlanUi ToMicrosoftServicePlanUi(TalleRex.EnterpriseServer.Base.Azure.MicrosoftServicePlan source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.MicrosoftOnline.MicrosoftServicePlanUi();
        result_.Id = source.Id;
        result_.Name = source.Name;
        result_.StringId = source.StringId;
        result_.NameCapitalized = source.NameCapitalized;
        return result_;
    }

    public static TalleRex.Core.WebPortal.Dto.MicrosoftOnline.AzureSubscriptionUi ToAzureSubscriptionUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.AzureSubscriptionModel source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.MicrosoftOnline.AzureSubscriptionUi();
        result_.Id = source.Id;
        result_.AuthorizationSource = source.AuthorizationSource;
        result_.SubscriptionId = source.SubscriptionId;
        result_.TenantId = source.TenantId;
        result_.DisplayName = source.DisplayName;
        result_.State = source.State;
        return result_;
    }

    /// <summary>
    /// Copies the twelve risky-user fields, including the ticket fields TicketId, TicketPriority
    /// and TicketExists, without checking that they agree with each other.
    /// </summary>
    public static TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers.RiskyUserUi ToRiskyUserUi(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUser source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers.RiskyUserUi();
        result_.TicketId = source.TicketId;
        result_.AzureObjectId = source.AzureObjectId;
        result_.UserDisplayName = source.UserDisplayName;
        result_.UserPrincipalName = source.UserPrincipalName;
        result_.ItemId = source.ItemId;
        result_.OrganizationName = source.OrganizationName;
        result_.TicketPriority = source.TicketPriority;
        result_.AccountId = source.AccountId;
        result_.CustomerId = source.CustomerId;
        result_.PackageId = source.PackageId;
        result_.CreatedDate = source.CreatedDate;
        result_.TicketExists = source.TicketExists;
        return result_;
    }

    /// <summary>
    /// Exact inverse of ToRiskyUserUi over the same twelve fields, so a round trip keeps them. A
    /// field added to one direction has to be added to the other as well, or it is lost on the way
    /// back.
    /// </summary>
    public static TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUser ToRiskyUser(TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers.RiskyUserUi source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUser();
        result_.TicketId = source.TicketId;
        result_.AzureObjectId = source.AzureObjectId;
        result_.UserDisplayName = source.UserDisplayName;
        result_.UserPrincipalName = source.UserPrincipalName;
        result_.ItemId = source.ItemId;
        result_.OrganizationName = source.OrganizationName;
        result_.TicketPriority = source.TicketPriority;
        result_.AccountId = source.AccountId;
        result_.CustomerId = source.CustomerId;
        result_.PackageId = source.PackageId;
        result_.CreatedDate = source.CreatedDate;
        result_.TicketExists = source.TicketExists;
        return result_;
    }

    /// <summary>
    /// These five members are excluded on both sides, so the generated mapping copies only the
    /// plain fields. ToRiskDetectionUi turns the five into display strings afterwards, which means
    /// callers should use it and not this Core method.
    /// </summary>
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers.RiskDetectionUi.RiskEventType))]
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers.RiskDetectionUi.RiskState))]
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers.RiskDetectionUi.RiskLevel))]
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers.RiskDetectionUi.Activity))]
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers.RiskDetectionUi.Location))]
    [Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.RiskDetection.RiskEventType))]
    [Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.RiskDetection.RiskState))]
    [Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.RiskDetection.RiskLevel))]
    [Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.RiskDetection.Activity))]
    [Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.RiskDetection.Location))]
    private static partial TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers.RiskDetectionUi ToRiskDetectionUiCore(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.RiskDetection source);

    public static TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers.RiskDetectionUi ToRiskDetectionUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.RiskDetection source)
    {
        if ((object)source is null)
        {
            return null;
        }
        // Each of the five assignments below overwrites one ignored member with a formatted
        // string, and each runs inside its own Safe call.
        var result_ = ToRiskDetectionUiCore(source);
        var src_0 = source;
        // The null test comes before the helper call, so a missing risk event type becomes null in
        // the UI and the formatter is never given null.
        result_.RiskEventType = Safe<string>(() => src_0.RiskEventType == null ? null : TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUsersAndSignInsHelper.FormatRiskDetectionRiskEventTypeEnum(src_0.RiskEventType));
        var src_3 = source;
        // RiskState and RiskLevel use the FormatRiskyUser helpers, while the event type and the
        // activity use the FormatRiskDetection ones.
        result_.RiskState = Safe<string>(() => src_3.RiskState == null ? null : TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUsersAndSignInsHelper.FormatRiskyUserRiskStateEnum(src_3.RiskState));
        var src_6 = source;
        result_.RiskLevel = Safe<string>(() => src_6.RiskLevel == null ? null : TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUsersAndSignInsHelper.FormatRiskyUserRiskLevelEnum(src_6.RiskLevel));
        var src_9 = source;
        result_.Activity = Safe<string>(() => src_9.Activity == null ? null : TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUsersAndSignInsHelper.FormatRiskDetectionActivityEnum(src_9.Activity));
        var src_12 = source;
        // Joins city, state and country with a comma and a space, skipping null or empty parts.
        // For example, City Paris, State null and CountryOrRegion France give "Paris, France". A
        // null Location gives null, but a Location whose three parts are all empty gives an empty
        // joined string.
        result_.Location = Safe<string>(() => src_12.Location == null ? null : string.Join(", ", new[] { src_12.Location.City, src_12.Location.State, src_12.Location.CountryOrRegion }.Where(x => !string.IsNullOrEmpty(x))));
        return result_;
    }

    public static TalleRex.Core.WebPortal.Dto.MicrosoftOnline.IntuneWindowsAutopilotProfileUi ToIntuneWindowsAutopilotProfileUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.MicrosoftOnline.IntuneWindowsAutopilotProfileUi();
        result_.Id = source.Id;
        result_.DisplayName = source.DisplayName;
        // Each assignment is converted through AsAutoMapper266, which sits alongside
        // ToIntuneWindowsAutopilotProfileAssignmentUi in this class.
        result_.Assignments = AsAutoMapper266(source.Assignments);
        return result_;
    }

    /// <summary>
    /// Target is dropped on both sides, so the UI Target stays unset. The generated mapping also
    /// skips GroupId and Type, which the wrapper below lifts out of the source Target.
    /// </summary>
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.MicrosoftOnline.IntuneWindowsAutopilotProfileAssignmentUi.Target))]
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.MicrosoftOnline.IntuneWindowsAutopilotProfileAssignmentUi.GroupId))]
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.MicrosoftOnline.IntuneWindowsAutopilotProfileAssignmentUi.Type))]
    [Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment.Target))]
    private static partial TalleRex.Core.WebPortal.Dto.MicrosoftOnline.IntuneWindowsAutopilotProfileAssignmentUi ToIntuneWindowsAutopilotProfileAssignmentUiCore(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment source);

    public static TalleRex.Core.WebPortal.Dto.MicrosoftOnline.IntuneWindowsAutopilotProfileAssignmentUi ToIntuneWindowsAutopilotProfileAssignmentUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = ToIntuneWindowsAutopilotProfileAssignmentUiCore(source);
        var src_0 = source;
        // When Target is null, GroupId and Type become string.Empty rather than null. This differs
        // from the risk-detection mapping, where missing values stay null.
        result_.GroupId = Safe<string>(() => src_0.Target != null ? src_0.Target.GroupId : string.Empty);
        var src_2 = source;
        result_.Type = Safe<string>(() => src_2.Target != null ? src_2.Target.Type : string.Empty);
        return result_;
    }

    /// <summary>
    /// Mapperly supplies this whole body from matching member names. No hand-written step follows
    /// it, so any member that needs conversion would need the Core-and-wrapper pattern used above.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.MicrosoftOnline.AuthorizationPolicyUserConsentUi ToAuthorizationPolicyUserConsentUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.AuthorizationPolicyUserConsent source);

    public static TalleRex.Core.WebPortal.Dto.Settings.AzureApplicationCatalogUi ToAzureApplicationCatalogUi(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureApplicationCatalogInfo source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.Core.WebPortal.Dto.Settings.AzureApplicationCatalogUi();
        result_.Id = source.Id;
        result_.AppId = source.AppId;
        result_.DisplayName = source.DisplayName;
        result_.Publisher = source.Publisher;
        result_.HomePageUrl = source.HomePageUrl;
        result_.IsMultiTenant = source.IsMultiTenant;
        result_.CustomerCount = source.CustomerCount;
        // The risk level is cast by number, so the UI enum member is chosen by its underlying
        // value. No check is made that the value is one of the defined members.
        result_.RiskLevel = ((TalleRex.Core.WebPortal.Dto.Settings.RiskLevelUi)(source.RiskLevel));
        result_.GroupNames = AsAutoMapper691(source.GroupNames);
        result_.OwnerCount = source.OwnerCount;
        result_.IsOrphaned = source.IsOrphaned;
        result_.HasInsecureRedirectUri = source.HasInsecureRedirectUri;
        result_.IsLongLivedSecret = source.IsLongLivedSecret;
        result_.ImplicitGrant = source.ImplicitGrant;
        result_.IsFallbackPublicClient = source.IsFallbackPublicClient;
        result_.IsPublisherVerified = source.IsPublisherVerified;
        return result_;
    }

    public static TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureApplicationCatalogInfo ToAzureApplicationCatalogInfo(TalleRex.Core.WebPortal.Dto.Settings.AzureApplicationCatalogUi source)
    {
        if ((object)source is null)
        {
            return null;
        }
        var result_ = new TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureApplicationCatalogInfo();
        result_.Id = source.Id;
        result_.AppId = source.AppId;
        result_.DisplayName = source.DisplayName;
        result_.Publisher = source.Publisher;
        result_.HomePageUrl = source.HomePageUrl;
        result_.IsMultiTenant = source.IsMultiTenant;
        result_.CustomerCount = source.CustomerCount;
        // The reverse cast turns the enum back into its number, so a level that round-trips
        // through the UI keeps the same integer.
        result_.RiskLevel = (int)(source.RiskLevel);
        // GroupNames returns through AsAutoMapper696, not the AsAutoMapper691 helper used in the
        // forward direction, so the two directions use different list helpers.
        result_.GroupNames = AsAutoMapper696(source.GroupNames);
        result_.OwnerCount = source.OwnerCount;
        result_.IsOrphaned = source.IsOrphaned;
        result_.HasInsecureRedirectUri = source.HasInsecureRedirectUri;
        result_.IsLongLivedSecret = source.IsLongLivedSecret;
        result_.ImplicitGrant = source.ImplicitGrant;
        result_.IsFallbackPublicClient = source.IsFallbackPublicClient;
        result_.IsPublisherVerified = source.IsPublisherVerified;
        return result_;
    }
}
