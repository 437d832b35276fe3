using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;
using TalleRex.Providers.Base.RemoteDesktopServices;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// Mappings that the mapper files name (Use = nameof(...)) but declare nowhere; Mapperly writes their bodies.
/// </summary>
public static partial class WebMapper
{
    // Format of the setting values that WebMapper.GdapRelationships, .AzurePolicies and .OnlineSecurityPolicy read and write (culture); invariant, as .OrgPolicies and .DocumentationPolicies write theirs.
    private static readonly CultureInfo culture = CultureInfo.InvariantCulture;

    // PackageContext.QuotasArray -> PackageContextUi.QuotasArray (WebMapper.CollectionProfileDisks): a quota once under each portal name of it,
    // since the home page's widgets look a quota up by the name that they ask for (the databases widget's MySql is MySQL.Databases).
    private static List<QuotaValueInfoUi> MapToListOfQuotaValueInfoUi(QuotaValueInfo[] source) =>
        source.SelectMany(quota => QuotaNameMap.ToQuotaUis(quota.QuotaName).Select(name => (QuotaUi?)name).DefaultIfEmpty(null)
            .Select(name => { var ui = quota.ToQuotaValueInfoUi()!; ui.Quota = name; return ui; })).ToList();

    // VeeamO365ReportObjectRow(Ui) Result/Category/ObjectType (WebMapper.VirtualMachines); by value, as ToBackupReportEventResultTypeUi in WebMapper.ServiceWatchSql
    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial BackupReportObjectResult ToStatusEventTypeRc(BackupReportEventResultTypeUi source);

    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial BackupReportEventResultTypeUi ToBackupReportEventResultTypeUiRc(BackupReportObjectResult source);

    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial BackupReportObjectCategory ToVeeamEventCategoryRc(BackupReportObjectCategoryUi source);

    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial BackupReportObjectCategoryUi ToVeeamEventCategoryUiRc(BackupReportObjectCategory source);

    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial VeeamO365ObjectType ToVeeamObjectTypeRc(VeeamO365ObjectTypeUi source);

    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial VeeamO365ObjectTypeUi ToVeeamObjectTypeUiRc(VeeamO365ObjectType source);

    // RemoteApplication(Ui).CommandLineSettings, non-nullable on both sides: WebMapper.RdsCollectionSettings declares only the
    // nullable pair, whose nullable result Mapperly would assign to the non-nullable property
    [UserMapping(Default = true)]
    private static partial CommandLineSettingsUi ToCommandLineSettingsUiRc(CommandLineSettings source);

    [UserMapping(Default = true)]
    private static partial CommandLineSettings ToCommandLineSettingsRc(CommandLineSettingsUi source);

    // RiskDetectionPolicy lists -> RiskDetectionPolicyUi (WebMapper.UserPolicies.Generated); the enums have the same members
    private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetailUi ToRiskDetailUi(TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetail source);

    private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskEventTypeUi ToRiskEventTypeUi(TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskEventType source);

    private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskLevelUi ToRiskLevelUi(TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskLevel source);

    private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskStateUi ToRiskStateUi(TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskState source);

    // AuthResult.TwoFactorProviders (ToAuthResultUi) and AuthLoginUi.TwoFactorProvider (ToAuthLogin): the login's second
    // factors; the numbers match (None 0, Email(Code) 1, OTP / OneTimePassword 2, SMS / SmsCode 3), the names don't
    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial TalleRex.Core.WebPortal.Dto.Users.TwoFactorProviderUi ToTwoFactorProviderUiRc(TalleRex.EnterpriseServer.Base.Users.TwoFactorProvider source);

    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial TalleRex.EnterpriseServer.Base.Users.TwoFactorProvider ToTwoFactorProviderRc(TalleRex.Core.WebPortal.Dto.Users.TwoFactorProviderUi source);

    // ExternalAuthResult.LoginType (ToExternalAuthResultUi): the Microsoft sign-in, as ToExternalLoginType (WebMapper.PrimitiveListConversions)
    // casts it the other way; WebDAVAuth belongs to the WebDAV portal and has no member here
    [MapEnumValue(TalleRex.EnterpriseServer.Base.Users.ExternalLoginType.AzureADOAuth, TalleRex.Core.WebPortal.Dto.Auth.ExternalLoginTypeUi.Microsoft)]
    private static partial TalleRex.Core.WebPortal.Dto.Auth.ExternalLoginTypeUi ToExternalLoginTypeUiRc(TalleRex.EnterpriseServer.Base.Users.ExternalLoginType source);

    // AlertTemplate(Ui).AlertType (WebMapper.AutoMapperly): the provider's log alert (Log, or O365LogAlertRule for a
    // scheduled-query rule read back from Azure) is the page's LogAlertAction
    [MapEnumValue(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.AlertType.Log, TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates.AlertTypeUi.LogAlertAction)]
    [MapEnumValue(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.AlertType.O365LogAlertRule, TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates.AlertTypeUi.LogAlertAction)]
    private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates.AlertTypeUi ToAlertTypeUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.AlertType source);

    [MapEnumValue(TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates.AlertTypeUi.LogAlertAction, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.AlertType.Log)]
    private static partial TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.AlertType ToAlertType(TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates.AlertTypeUi source);

    // Prompt text as compared by PromptOrBlank (WebMapper.OrgPolicies): line endings unified and outer white space
    // trimmed, so a prompt that differs from the default only in those counts as the default; null as empty.
    // Not a mapping: Mapperly would otherwise copy every string through it.
    [UserMapping(Ignore = true)]
    private static string NormalizeText(string text) =>
        (text ?? string.Empty).Replace("\r\n", "\n").Trim();

    // PAM history Status (WebMapper.DocCertificatesGallery): the stored request status (1 pending, 2 approved, 3 declined, 4 expired,
    // 5 withdrawn) by value, and the access state it leaves: a pending request is a request, an approved one is
    // active access, an expired one expired; a declined or withdrawn request leaves no access state
    private static TalleRex.Core.WebPortal.Dto.Documentation.PamHistory.PamRequestStatus MapPamRequestStatus(int status) =>
        (TalleRex.Core.WebPortal.Dto.Documentation.PamHistory.PamRequestStatus)status;

    private static TalleRex.Core.WebPortal.Dto.Documentation.PamHistory.PamAccessStatusUi? MapPamAccessStatusUi(int status) =>
        MapPamRequestStatus(status) switch
        {
            TalleRex.Core.WebPortal.Dto.Documentation.PamHistory.PamRequestStatus.Pending => TalleRex.Core.WebPortal.Dto.Documentation.PamHistory.PamAccessStatusUi.Request,
            TalleRex.Core.WebPortal.Dto.Documentation.PamHistory.PamRequestStatus.Approved => TalleRex.Core.WebPortal.Dto.Documentation.PamHistory.PamAccessStatusUi.Active,
            TalleRex.Core.WebPortal.Dto.Documentation.PamHistory.PamRequestStatus.Expired => TalleRex.Core.WebPortal.Dto.Documentation.PamHistory.PamAccessStatusUi.Expired,
            _ => null
        };

    // Holds the stored settings whose partner type ToAzureCspPolicyFullModel (WebMapper.AzureCspPolicy) reads: the
    // billing policy's partner-type position, as AzurePolicy parses it, by number.
    private sealed class CloudPartnerTypeMapper
    {
        public TalleRex.EnterpriseServer.Base.Users.UserSettings userSettings;

        public TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.CloudSolutionPartnerType GetPartnerType() =>
            (TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.CloudSolutionPartnerType)new TalleRex.EnterpriseServer.Base.Azure.AzurePolicy(userSettings).PartnerType;
    }

    // Holds the stored settings whose baseline user consent ToSecurityCompliancePolicyUi (WebMapper.SecurityCompliancePolicy) reads:
    // the integer value of the setting, as WebMapper.SecurityCompliancePolicy writes it; a missing or unreadable value reads as 0
    private sealed class UserConsentMapper
    {
        public TalleRex.EnterpriseServer.Base.Users.UserSettings src;

        public TalleRex.Core.WebPortal.Dto.MicrosoftOnline.AuthorizationPolicyUserConsentUi ResolveUserConsent() =>
            (TalleRex.Core.WebPortal.Dto.MicrosoftOnline.AuthorizationPolicyUserConsentUi)(int.TryParse(
                src[TalleRex.EnterpriseServer.Base.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_USER_CONSENT_SETTINGS],
                NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0);
    }

    // CheckInApprovalDaySummary.EntryPoints -> CheckInApprovalDaySummaryUi.EntryPoints (WebMapper.PtoChocoFeeds): each point
    // mapped in order; a null list gives an empty one, as the other list helpers do
    private static List<TalleRex.Core.WebPortal.Dto.CheckIn.CheckInApprovalRequestEntryPointUi> AsAutoMapper473(
        List<TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestEntryPoint> source)
    {
        if (source != null)
        {
            return source.Select(x => ToCheckInApprovalRequestEntryPointUi(x)).ToList();
        }

        return new List<TalleRex.Core.WebPortal.Dto.CheckIn.CheckInApprovalRequestEntryPointUi>();
    }

    // OrgUserCreationModel.EmailProtectionReportFrequency (text) -> CreateUserTaskExecuteDataModel (WebMapper.OrganizationDomains):
    // the form holds the member's number as text (ActiveUsersCreateService writes ((int)frequency).ToString());
    // Enum.Parse takes that number or a member name
    private static TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum MapToEmailSecurityRecipientProtectionReportFrequencyEnum(string source) =>
        Enum.Parse<TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum>(source);

    // Stored anti-phish / anti-spam settings -> their views (WebMapper.MalwarePhishPolicies, .AntiSpamPolicy): the core copy of the settings'
    // own members; the wrappers then fill every policy value from the keyed settings
    private static partial TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiPhishPolicyUi ToMicrosoft365SecurityAntiPhishPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source);

    private static partial TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiSpamPolicyUi ToMicrosoft365SecurityAntiSpamPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source);

    // PamRequest.CurrentAccessStatus (WebMapper.PamRequests): the request's stored access state, by value (1 request,
    // 2 active, 3 revoked, 4 expired)
    private static TalleRex.Core.WebPortal.Dto.Documentation.PamHistory.PamAccessStatusUi GetStatusHistory(
        TalleRex.EnterpriseServer.Base.System.PrivilegedAccessManagementRequest source) =>
        (TalleRex.Core.WebPortal.Dto.Documentation.PamHistory.PamAccessStatusUi)source.CurrentAccessStatus;

    // Holds the publishing result whose type ToPublishingResultUi (WebMapper.AutoMapperly) reads: the provider's
    // publishing type by value (the two enums list the same members in the same order)
    private sealed class PublishingResultScope
    {
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.PublishingResult src;

        public TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates.PublishingTypeUi GetPublishingType() =>
            (TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates.PublishingTypeUi)src.PublishingType;
    }

    // IntuneApp(Ui).Type (WebMapper.IntuneSettings): the provider's Huntress (IntuneAppService) is the page's WinAppHuntress
    [MapEnumValue(TalleRex.Providers.Base.Intune.Base.IntuneAppType.Huntress, TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppTypeUi.WinAppHuntress)]
    private static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppTypeUi ToIntuneAppTypeUi(TalleRex.Providers.Base.Intune.Base.IntuneAppType source);

    [MapEnumValue(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppTypeUi.WinAppHuntress, TalleRex.Providers.Base.Intune.Base.IntuneAppType.Huntress)]
    private static partial TalleRex.Providers.Base.Intune.Base.IntuneAppType ToIntuneAppType(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppTypeUi source);

    // IntuneWinAppConfig(Ui) InstallBehavior/RestartBehavior (WebMapper.IntuneApps): the provider spells Graph's values
    // (system, basedOnReturnCode), the page the same members capitalised
    [MapEnum(EnumMappingStrategy.ByName, IgnoreCase = true)]
    private static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp.RunAsAccountUi ToRunAsAccountUi(TalleRex.Providers.Base.Intune.Configs.WinApp.RunAsAccount source);

    [MapEnum(EnumMappingStrategy.ByName, IgnoreCase = true)]
    private static partial TalleRex.Providers.Base.Intune.Configs.WinApp.RunAsAccount ToRunAsAccount(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp.RunAsAccountUi source);

    [MapEnum(EnumMappingStrategy.ByName, IgnoreCase = true)]
    private static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp.DeviceRestartBehaviorUi ToDeviceRestartBehaviorUi(TalleRex.Providers.Base.Intune.Configs.WinApp.DeviceRestartBehavior source);

    [MapEnum(EnumMappingStrategy.ByName, IgnoreCase = true)]
    private static partial TalleRex.Providers.Base.Intune.Configs.WinApp.DeviceRestartBehavior ToDeviceRestartBehavior(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp.DeviceRestartBehaviorUi source);

    // ExchangeOnlineMobileDevice.Status (WebMapper.OnlineMailboxDetails): the provider's Confirm (a wipe requested or sent) and Wiped
    // (a wipe acknowledged) are the page's PendingWipe and WipeSuccessful
    [MapEnumValue(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMobileDeviceStatus.Confirm, TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMobileDeviceStatusUi.PendingWipe)]
    [MapEnumValue(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMobileDeviceStatus.Wiped, TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMobileDeviceStatusUi.WipeSuccessful)]
    private static partial TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMobileDeviceStatusUi ToExchangeOnlineMobileDeviceStatusUi(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMobileDeviceStatus source);

    // WinAgentSettings.Type (WebMapper.DeviceSettings): DevicesService's names for the level default, a single device's
    // settings and a devices profile (what a new or copied profile is saved as, which the settings list lets
    // its organization delete) are the page's Default, Device and Organization
    [MapEnumValue(WinAgentSettingsType.WinAgentSettingsDefault, TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings.WinAgentSettingsTypeUi.Default)]
    [MapEnumValue(WinAgentSettingsType.SingleDeviceSetting, TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings.WinAgentSettingsTypeUi.Device)]
    [MapEnumValue(WinAgentSettingsType.WinAgentSettingsDevice, TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings.WinAgentSettingsTypeUi.Organization)]
    internal static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings.WinAgentSettingsTypeUi ToWinAgentSettingsTypeUi(WinAgentSettingsType source);

    // A settings key's kind as the profile editor's tabs read it (DevicesService.WinAgentSettings): yes/no keys are the security
    // hardening tab's check boxes, software keys the managed applications; the others are plain settings
    public static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings.WinAgentSettingsKeyTypeUi ToWinAgentSettingsKeyTypeUi(this WinAgentSettingsKeyType source) => source switch
    {
        WinAgentSettingsKeyType.Bool => TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings.WinAgentSettingsKeyTypeUi.Bool,
        WinAgentSettingsKeyType.Software => TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings.WinAgentSettingsKeyTypeUi.Application,
        _ => TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings.WinAgentSettingsKeyTypeUi.Other,
    };

    // A devices profile's experience-event rules (DevicesService.SettingsSections), both ways by name
    public static partial DeviceDexEventRule ToDto(this TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceDexEventRuleUi source);
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceDexEventRuleUi ToUi(this DeviceDexEventRule source);

    // ExchangeOnlineTransportRule(Ui) ADComparisonAttribute (WebMapper.ServerTransportRules and the template mappings): the provider
    // spells the cmdlet's POBox, the portal's enum PoBox; every other member has the same name (and number)
    [MapEnum(EnumMappingStrategy.ByName, IgnoreCase = true)]
    private static partial TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums.ExchangeOnlineTransportRuleAdComparisonAttribute ToExchangeOnlineTransportRuleAdComparisonAttributeRc(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineTransportRuleADComparisonAttributeEnum source);

    [MapEnum(EnumMappingStrategy.ByName, IgnoreCase = true)]
    private static partial TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineTransportRuleADComparisonAttributeEnum ToExchangeOnlineTransportRuleADComparisonAttributeEnumRc(TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums.ExchangeOnlineTransportRuleAdComparisonAttribute source);

    // DataSetQuotaValue(Ui).Quota (WebMapper.HostingPlans): the quota key and the portal's quota share no member name; both
    // stand for a database quota name (the key's Quota attribute, QuotaNameMap for the portal's), through which
    // ToQuotaValueInfoUi (WebMapper.PackagesAndSchedules) resolves the portal's quota. None, no quota, is null on the page (no quota
    // kind), as is a name that the portal doesn't list; back, a quota with no key is None
    private static TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi? ToQuotaUiRc(TalleRex.Base.Access.Quota source) =>
        source == TalleRex.Base.Access.Quota.None
            ? null
            : TalleRex.Core.WebPortal.Server.Services.Package.QuotaNameMap.ToQuotaUi(TalleRex.Base.Access.AccessExtensions.GetName(source));

    private static TalleRex.Base.Access.Quota ToQuotaRc(TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi source) =>
        Array.IndexOf(TalleRex.Core.WebPortal.Server.Services.Package.QuotaNameMap.UnmappedQuotas, source) >= 0
            ? TalleRex.Base.Access.Quota.None
            : Enum.GetValues<TalleRex.Base.Access.Quota>().FirstOrDefault(quota => quota != TalleRex.Base.Access.Quota.None
                && TalleRex.Base.Access.AccessExtensions.GetName(quota) == TalleRex.Core.WebPortal.Server.Services.Package.QuotaNameMap.ToDbName(source));
}
