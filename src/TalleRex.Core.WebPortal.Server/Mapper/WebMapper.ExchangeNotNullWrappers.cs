/*
 * Adapts objects from the provider, agent-diagnostics and Office 365 layers into the portal's UI
 * and model types for the partial WebMapper class, without doing any field mapping itself. Most
 * methods take one possibly-null source and forward it unchanged to the same-named To… conversion
 * in WebMapper, while the signature promises a non-null result. A second group turns nullable
 * value types into plain values, and one public method dispatches an Intune app config interface
 * to a conversion chosen by its runtime type. All members are static, share no state and can be
 * called in any order.
 */
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Providers.Base.Intune.Configs;
using System;
using TalleRex.Providers.Base.Intune.Configs;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// The name suffix records the shape of the adapter: a nullable source goes in and a
        /// non-nullable result type comes out. The methods below follow this same single-call
        /// pattern, so a change to how a type is mapped belongs in the forwarded-to conversion, not
        /// here.
        /// </summary>
        private static DiagnosisFleetMatchUi ToDiagnosisFleetMatchUiNullableToNotNull(DiagnosisFleetMatch? source)
        {
            // The null-forgiving `!` only quiets nullable-reference analysis and adds no runtime
            // check. A null DiagnosisFleetMatch therefore reaches ToDiagnosisFleetMatchUi as null,
            // and whatever that conversion does with null is what this wrapper does.
            return ToDiagnosisFleetMatchUi(source!);
        }

        private static DiagnosisHousekeepingItemUi ToDiagnosisHousekeepingItemUiNullableToNotNull(DiagnosisHousekeepingItem? source)
        {
            return ToDiagnosisHousekeepingItemUi(source!);
        }

        private static DiagnosisPriorCauseStatusUi ToDiagnosisPriorCauseStatusUiNullableToNotNull(DiagnosisPriorCauseStatus? source)
        {
            return ToDiagnosisPriorCauseStatusUi(source!);
        }

        /// <summary>
        /// The source type here is DiagnosisTimelineItemInfo, yet the conversion is
        /// ToDiagnosisTimelineItemUi. The target is named after the result type, not the source
        /// type.
        /// </summary>
        private static DiagnosisTimelineItemUi ToDiagnosisTimelineItemUiNullableToNotNull(DiagnosisTimelineItemInfo? source)
        {
            return ToDiagnosisTimelineItemUi(source!);
        }

        private static DiagnosticSignatureFleetDeviceUi ToDiagnosticSignatureFleetDeviceUiNullableToNotNull(DiagnosticSignatureFleetDevice? source)
        {
            return ToDiagnosticSignatureFleetDeviceUi(source!);
        }

        /// <summary>
        /// From here on, source types are written fully qualified, so the wrappers need no using
        /// directive for those namespaces. They still only forward with `!` and behave exactly like
        /// the diagnosis wrappers above.
        /// </summary>
        private static ImportedItemUi ToImportedItemUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.ImportedItem? source)
        {
            return ToImportedItemUi(source!);
        }

        private static IntuneComplianceProfileSettingUi ToIntuneComplianceProfileSettingUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileSettingItem? source)
        {
            return ToIntuneComplianceProfileSettingUi(source!);
        }

        private static IntuneDeviceTemplateSettingUi ToIntuneDeviceTemplateSettingUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneDeviceTemplateSetting? source)
        {
            return ToIntuneDeviceTemplateSettingUi(source!);
        }

        private static IntuneSettingDependencyUi ToIntuneSettingDependencyUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneSettingDependency? source)
        {
            return ToIntuneSettingDependencyUi(source!);
        }

        /// <summary>
        /// The five TelemetryInfo wrappers, for CPU, disk queue, drive, GPU and network, convert
        /// one item per call. A collection of telemetry entries is converted by applying one of
        /// these to each element.
        /// </summary>
        private static CpuInfoUi ToCpuInfoUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.TelemetryInfo.CpuInfo? source)
        {
            return ToCpuInfoUi(source!);
        }

        private static DiskQueueInfoUi ToDiskQueueInfoUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.TelemetryInfo.DiskQueueInfo? source)
        {
            return ToDiskQueueInfoUi(source!);
        }

        private static DriveInfoUi ToDriveInfoUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.TelemetryInfo.DriveInfo? source)
        {
            return ToDriveInfoUi(source!);
        }

        private static GpuInfoUi ToGpuInfoUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.TelemetryInfo.GpuInfo? source)
        {
            return ToGpuInfoUi(source!);
        }

        private static NetworkInfoUi ToNetworkInfoUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.TelemetryInfo.NetworkInfo? source)
        {
            return ToNetworkInfoUi(source!);
        }

        private static VeeamO365JobSessionLogUi ToVeeamO365JobSessionLogUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365.VeeamO365JobSessionLog? source)
        {
            return ToVeeamO365JobSessionLogUi(source!);
        }

        private static VeeamO365JobSessionObjectUi ToVeeamO365JobSessionObjectUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365.VeeamO365JobSessionObject? source)
        {
            return ToVeeamO365JobSessionObjectUi(source!);
        }

        private static O365LicenseStatisticsItemUi ToO365LicenseStatisticsItemUiNullableToNotNull(TalleRex.EnterpriseServer.Base.o365.O365LicenseStatisticsItem? source)
        {
            return ToO365LicenseStatisticsItemUi(source!);
        }

        private static IntKeyValueUi ToIntKeyValueUiNullableToNotNull(TalleRex.Providers.Base.Common.IntKeyValue? source)
        {
            return ToIntKeyValueUi(source!);
        }

        private static DnsRecordUi ToDnsRecordUiNullableToNotNull(TalleRex.Providers.Base.DNS.DnsRecord? source)
        {
            return ToDnsRecordUi(source!);
        }

        /// <summary>
        /// The source is an ExchangeOnlineAccount. The overload below takes a distribution group
        /// instead, and both produce an EOAccount. The compiler picks between them by the static
        /// type of the argument.
        /// </summary>
        private static EOAccount ToEOAccountNullableToNotNull(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount? source)
        {
            return ToEOAccount(source!);
        }

        /// <summary>
        /// This is one of three ToExchangeOnlineAccountUiNullableToNotNull overloads. The others
        /// take a send-on-behalf item and a mailbox table item. All three return
        /// ExchangeOnlineAccountUi and differ only in which ToExchangeOnlineAccountUi overload they
        /// reach.
        /// </summary>
        private static ExchangeOnlineAccountUi ToExchangeOnlineAccountUiNullableToNotNull(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount? source)
        {
            return ToExchangeOnlineAccountUi(source!);
        }

        private static EOAccount ToEOAccountNullableToNotNull(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroup? source)
        {
            return ToEOAccount(source!);
        }

        private static ExchangeOnlineEmailAddressUi ToExchangeOnlineEmailAddressUiNullableToNotNull(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineEmailAddress? source)
        {
            return ToExchangeOnlineEmailAddressUi(source!);
        }

        private static ExchangeOnlineAccountUi ToExchangeOnlineAccountUiNullableToNotNull(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxSendOnBehalfItem? source)
        {
            return ToExchangeOnlineAccountUi(source!);
        }

        /// <summary>
        /// An ExchangeOnlineMailboxTableItem can become either an ExchangeOnlineAccountUi through
        /// this method or an ExchangeOnlineMailboxTableItemUi through the next one. The caller
        /// chooses the result by method name, because the source type is the same.
        /// </summary>
        private static ExchangeOnlineAccountUi ToExchangeOnlineAccountUiNullableToNotNull(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxTableItem? source)
        {
            return ToExchangeOnlineAccountUi(source!);
        }

        private static ExchangeOnlineMailboxTableItemUi ToExchangeOnlineMailboxTableItemUiNullableToNotNull(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxTableItem? source)
        {
            return ToExchangeOnlineMailboxTableItemUi(source!);
        }

        /// <summary>
        /// These Exchange Online transport-rule parameters map to …Ui types. The hosted-solution
        /// ExchangeTransportRule… parameters further down map to TransportRulePropertyParameter and
        /// TransportSensitiveInfoParameter without the Ui suffix.
        /// </summary>
        private static ExchangeOnlineTransportRulePropertyParameterUi ToExchangeOnlineTransportRulePropertyParameterUiNullableToNotNull(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineTransportRulePropertyParameter? source)
        {
            return ToExchangeOnlineTransportRulePropertyParameterUi(source!);
        }

        private static ExchangeOnlineTransportSensitiveInfoParameterUi ToExchangeOnlineTransportSensitiveInfoParameterUiNullableToNotNull(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineTransportSensitiveInfoParameter? source)
        {
            return ToExchangeOnlineTransportSensitiveInfoParameterUi(source!);
        }

        private static ExchangeOnlineUmMailboxPolicyUi ToExchangeOnlineUmMailboxPolicyUiNullableToNotNull(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineUmMailboxPolicy? source)
        {
            return ToExchangeOnlineUmMailboxPolicyUi(source!);
        }

        private static ExchangeOnlineRetentionPolicyTagUi ToExchangeOnlineRetentionPolicyTagUiNullableToNotNull(TalleRex.Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicyTag? source)
        {
            return ToExchangeOnlineRetentionPolicyTagUi(source!);
        }

        private static EmailSignatureUi ToEmailSignatureUiNullableToNotNull(TalleRex.Providers.Base.HostedSolution.EmailSignature? source)
        {
            return ToEmailSignatureUi(source!);
        }

        private static ExchangeAccountUi ToExchangeAccountUiNullableToNotNull(TalleRex.Providers.Base.HostedSolution.ExchangeAccount? source)
        {
            return ToExchangeAccountUi(source!);
        }

        /// <summary>
        /// A dynamic distribution group email maps to the shared ExchangeEmailAddressUi type, not
        /// to a group-specific one.
        /// </summary>
        private static ExchangeEmailAddressUi ToExchangeEmailAddressUiNullableToNotNull(TalleRex.Providers.Base.HostedSolution.ExchangeDynamicDistributionGroupEmail? source)
        {
            return ToExchangeEmailAddressUi(source!);
        }

        /// <summary>
        /// The two mail-forwarding wrappers return …Model types rather than …Ui types. The Exchange
        /// and Exchange Online variants map to separate models.
        /// </summary>
        private static ExchangeMailForwardingModel ToExchangeMailForwardingModelNullableToNotNull(TalleRex.Providers.Base.HostedSolution.ExchangeMailForwarding? source)
        {
            return ToExchangeMailForwardingModel(source!);
        }

        private static ExchangeOnlineMailForwardingModel ToExchangeOnlineMailForwardingModelNullableToNotNull(TalleRex.Providers.Base.HostedSolution.ExchangeOnlineMailForwarding? source)
        {
            return ToExchangeOnlineMailForwardingModel(source!);
        }

        /// <summary>
        /// The hosted-solution transport-rule property parameter maps to
        /// TransportRulePropertyParameter, so this wrapper returns a type that differs from the
        /// Exchange Online one mapped above.
        /// </summary>
        private static TransportRulePropertyParameter ToTransportRulePropertyParameterNullableToNotNull(TalleRex.Providers.Base.HostedSolution.ExchangeTransportRulePropertyParameter? source)
        {
            return ToTransportRulePropertyParameter(source!);
        }

        private static TransportSensitiveInfoParameter ToTransportSensitiveInfoParameterNullableToNotNull(TalleRex.Providers.Base.HostedSolution.ExchangeTransportSensitiveInfoParameter? source)
        {
            return ToTransportSensitiveInfoParameter(source!);
        }

        private static IntuneDeviceProfileSettingUi ToIntuneDeviceProfileSettingUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneDeviceProfileSetting? source)
        {
            return ToIntuneDeviceProfileSettingUi(source!);
        }

        private static IntuneSimpleSettingValueUi ToIntuneSimpleSettingValueUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneSimpleSettingValue? source)
        {
            return ToIntuneSimpleSettingValueUi(source!);
        }

        private static IntuneWindowsAutopilotProfileAssignmentUi ToIntuneWindowsAutopilotProfileAssignmentUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment? source)
        {
            return ToIntuneWindowsAutopilotProfileAssignmentUi(source!);
        }

        /// <summary>
        /// The AzureBackups wrappers that start here each forward one backup, restore or policy
        /// object. None of them combines several sources into one result.
        /// </summary>
        private static AzureRecoveryPointUi ToAzureRecoveryPointUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureRecoveryPoint? source)
        {
            return ToAzureRecoveryPointUi(source!);
        }

        private static M365BackupBillingPolicyUi ToM365BackupBillingPolicyUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicy? source)
        {
            return ToM365BackupBillingPolicyUi(source!);
        }

        private static M365BackupInclusionRuleUi ToM365BackupInclusionRuleUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupInclusionRule? source)
        {
            return ToM365BackupInclusionRuleUi(source!);
        }

        private static M365BackupPolicyActivationUi ToM365BackupPolicyActivationUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyActivation? source)
        {
            return ToM365BackupPolicyActivationUi(source!);
        }

        private static M365BackupProtectionPolicyUi ToM365BackupProtectionPolicyUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionPolicy? source)
        {
            return ToM365BackupProtectionPolicyUi(source!);
        }

        private static M365BackupProtectionUnitUi ToM365BackupProtectionUnitUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionUnit? source)
        {
            return ToM365BackupProtectionUnitUi(source!);
        }

        private static M365BackupRestoreArtifactUi ToM365BackupRestoreArtifactUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreArtifact? source)
        {
            return ToM365BackupRestoreArtifactUi(source!);
        }

        private static M365BackupRestorePointUi ToM365BackupRestorePointUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestorePoint? source)
        {
            return ToM365BackupRestorePointUi(source!);
        }

        private static M365BackupRestoreSessionUi ToM365BackupRestoreSessionUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession? source)
        {
            return ToM365BackupRestoreSessionUi(source!);
        }

        private static M365BackupServiceAppInfoUi ToM365BackupServiceAppInfoUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppInfo? source)
        {
            return ToM365BackupServiceAppInfoUi(source!);
        }

        private static M365BackupUnitChangeUi ToM365BackupUnitChangeUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupUnitChange? source)
        {
            return ToM365BackupUnitChangeUi(source!);
        }

        private static SqlBackupUi ToSqlBackupUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlBackup? source)
        {
            return ToSqlBackupUi(source!);
        }

        private static StorageRestorableTimeRangeUi ToStorageRestorableTimeRangeUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageRestorableTimeRange? source)
        {
            return ToStorageRestorableTimeRangeUi(source!);
        }

        /// <summary>
        /// MetricCriteriaObject maps to MetricCriteriaUi. As elsewhere in this class, the
        /// conversion method is named after the result type rather than the source type.
        /// </summary>
        private static MetricAvailabilityUi ToMetricAvailabilityUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.MetricAvailability? source)
        {
            return ToMetricAvailabilityUi(source!);
        }

        private static MetricCriteriaUi ToMetricCriteriaUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.MetricCriteriaObject? source)
        {
            return ToMetricCriteriaUi(source!);
        }

        private static AzureSubnetUi ToAzureSubnetUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureSubnet? source)
        {
            return ToAzureSubnetUi(source!);
        }

        private static SecureScoreInfoUi ToSecureScoreInfoUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport.SecureScoreInfo? source)
        {
            return ToSecureScoreInfoUi(source!);
        }

        /// <summary>
        /// This is a NotNullToNotNull variant. The parameter is declared non-nullable, so no `!` is
        /// used. Under nullable analysis, a caller passing a possibly-null O365Address gets a
        /// warning at its own call site instead of having it silenced here.
        /// </summary>
        private static TenantAddressUi ToTenantAddressUiNotNullToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Address source)
        {
            return ToTenantAddressUi(source);
        }

        private static O365LicenseServicePlanUi ToO365LicenseServicePlanUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365LicenseServicePlan? source)
        {
            return ToO365LicenseServicePlanUi(source!);
        }

        /// <summary>
        /// An O365Offer becomes an O365OfferWithPrerequisites. The result name differs from the
        /// source name, so searching for an "O365OfferUi" conversion will not find this path.
        /// </summary>
        private static O365OfferWithPrerequisites ToO365OfferWithPrerequisitesNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer? source)
        {
            return ToO365OfferWithPrerequisites(source!);
        }

        private static O365OfferPriceUi ToO365OfferPriceUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365OfferPrice? source)
        {
            return ToO365OfferPriceUi(source!);
        }

        private static O365ResourceGroupUi ToO365ResourceGroupUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365ResourceGroup? source)
        {
            return ToO365ResourceGroupUi(source!);
        }

        /// <summary>
        /// The Partner Center wrappers for GDAP roles and subscriptions follow the same
        /// forward-with-`!` rule. A null source is passed through to ToUnifiedRoleUi and
        /// ToPartnerSubscriptionUi.
        /// </summary>
        private static UnifiedRoleUi ToUnifiedRoleUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap.UnifiedRole? source)
        {
            return ToUnifiedRoleUi(source!);
        }

        private static PartnerSubscriptionUi ToPartnerSubscriptionUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription? source)
        {
            return ToPartnerSubscriptionUi(source!);
        }

        private static RefundableQuantityUi ToRefundableQuantityUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.RefundableQuantity? source)
        {
            return ToRefundableQuantityUi(source!);
        }

        private static ServiceHealthIssueUi ToServiceHealthIssueUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth.ServiceHealthIssue? source)
        {
            return ToServiceHealthIssueUi(source!);
        }

        private static LibraryUserPermissionUi ToLibraryUserPermissionUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.LibraryUserPermission? source)
        {
            return ToLibraryUserPermissionUi(source!);
        }

        /// <summary>
        /// The Teams wrappers for emergency numbers, normalization rules and PSTN usages each map
        /// one object per call. The conversion methods carry the result names.
        /// </summary>
        private static EmergencyNumberUi ToEmergencyNumberUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.EmergencyNumber? source)
        {
            return ToEmergencyNumberUi(source!);
        }

        private static NormalizationRuleUi ToNormalizationRuleUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.NormalizationRule? source)
        {
            return ToNormalizationRuleUi(source!);
        }

        private static OnlinePstnUsageUi ToOnlinePstnUsageUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.OnlinePstnUsage? source)
        {
            return ToOnlinePstnUsageUi(source!);
        }

        private static RdsCollectionCustomSettingUi ToRdsCollectionCustomSettingUiNullableToNotNull(TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionCustomSetting? source)
        {
            return ToRdsCollectionCustomSettingUi(source!);
        }

        /// <summary>
        /// This is the second NotNullToNotNull variant. RdsCollectionSettings is taken as
        /// non-nullable and passed without `!`. The neighbouring Rds wrappers, such as the custom
        /// setting, adapter, server and drive ones, take nullable sources.
        /// </summary>
        private static RdsCollectionSettingsUi ToRdsCollectionSettingsUiNotNullToNotNull(TalleRex.Providers.Base.RemoteDesktopServices.RdsCollectionSettings source)
        {
            return ToRdsCollectionSettingsUi(source);
        }

        private static RdsNetworkAdapterInfoUi ToRdsNetworkAdapterInfoUiNullableToNotNull(TalleRex.Providers.Base.RemoteDesktopServices.RdsNetworkAdapterInfo? source)
        {
            return ToRdsNetworkAdapterInfoUi(source!);
        }

        private static RdsServerUi ToRdsServerUiNullableToNotNull(TalleRex.Providers.Base.RemoteDesktopServices.RdsServer? source)
        {
            return ToRdsServerUi(source!);
        }

        private static RdsServerDriveInfoUi ToRdsServerDriveInfoUiNullableToNotNull(TalleRex.Providers.Base.RemoteDesktopServices.RdsServerDriveInfo? source)
        {
            return ToRdsServerDriveInfoUi(source!);
        }

        private static WordpressPluginStatusUi ToWordpressPluginStatusUiNullableToNotNull(TalleRex.Providers.Base.ResultObjects.WordpressPluginStatus? source)
        {
            return ToWordpressPluginStatusUi(source!);
        }

        private static StatsUserUi ToStatsUserUiNullableToNotNull(TalleRex.Providers.Base.Statistics.StatsUser? source)
        {
            return ToStatsUserUi(source!);
        }

        /// <summary>
        /// The virtualization wrappers for VLAN, virtual disk and VM network adapter forward to
        /// their conversions unchanged. Any defaulting for missing values happens inside those
        /// conversions, if at all.
        /// </summary>
        private static SubnetVlanUi ToSubnetVlanUiNullableToNotNull(TalleRex.Providers.Base.Virtualization.SubnetVlan? source)
        {
            return ToSubnetVlanUi(source!);
        }

        private static VirtualHardDiskInfoUi ToVirtualHardDiskInfoUiNullableToNotNull(TalleRex.Providers.Base.Virtualization.VirtualHardDiskInfo? source)
        {
            return ToVirtualHardDiskInfoUi(source!);
        }

        private static VirtualMachineNetworkAdapterUi ToVirtualMachineNetworkAdapterUiNullableToNotNull(TalleRex.Providers.Base.Virtualization.VirtualMachineNetworkAdapter? source)
        {
            return ToVirtualMachineNetworkAdapterUi(source!);
        }

        /// <summary>
        /// The IIS-style web wrappers, from HttpError down to the URL rewrite server variable,
        /// follow the same pattern. Each one converts a single configuration entry.
        /// </summary>
        private static HttpErrorUi ToHttpErrorUiNullableToNotNull(TalleRex.Providers.Base.Web.HttpError? source)
        {
            return ToHttpErrorUi(source!);
        }

        private static MimeMapUi ToMimeMapUiNullableToNotNull(TalleRex.Providers.Base.Web.MimeMap? source)
        {
            return ToMimeMapUi(source!);
        }

        private static UrlRewriteConditionUi ToUrlRewriteConditionUiNullableToNotNull(TalleRex.Providers.Base.Web.UrlRewriteCondition? source)
        {
            return ToUrlRewriteConditionUi(source!);
        }

        private static UrlRewriteRuleUi ToUrlRewriteRuleUiNullableToNotNull(TalleRex.Providers.Base.Web.UrlRewriteRule? source)
        {
            return ToUrlRewriteRuleUi(source!);
        }

        private static UrlRewriteServerVariableUi ToUrlRewriteServerVariableUiNullableToNotNull(TalleRex.Providers.Base.Web.UrlRewriteServerVariable? source)
        {
            return ToUrlRewriteServerVariableUi(source!);
        }

        /// <summary>
        /// SiteListPermission sits after the Web group even though it is a SharePointOnline type
        /// like LibraryUserPermission. The order of wrappers in this file has no effect on
        /// behaviour.
        /// </summary>
        private static SiteListPermissionUi ToSiteListPermissionUiNullableToNotNull(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteListPermission? source)
        {
            return ToSiteListPermissionUi(source!);
        }

        /* This method converts a string as-is */
        private static string StringAsIs(string source)
        {
            // This is an identity mapping: the same string reference comes back, and a null
            // argument is returned as null. There is no check despite the non-nullable
            // declaration. Sharing the reference is harmless because strings are immutable.
            return source;
        }

        /* This method converts an Int32 to int, making 0 the default when the source is null */
        private static int IntOrDefault(int? source)
        {
            // Only null is replaced. For example, null gives 0 and 7 gives 7, so a consumer of the
            // result cannot tell a missing value from a real zero.
            return source ?? 0;
        }

        /* This method converts an Int64 to long, making 0 the default when the source is null */
        private static long LongOrDefault(long? source)
        {
            // The int literal 0 widens to long here, so null gives 0L and any other value,
            // including negatives, passes through unchanged.
            return source ?? 0;
        }

        /* This method converts an Int16 to short, making 0 the default when the source is null */
        private static short ShortOrDefault(short? source)
        {
            // The constant 0 fits in short, so the `??` expression has type short and needs no
            // cast. A null source yields 0 and -5 yields -5.
            return source ?? 0;
        }

        /* This method converts a Byte to byte, making 0 the default when the source is null */
        private static byte ByteOrDefault(byte? source)
        {
            // As with short, the constant 0 converts implicitly to byte because it is in range.
            // That lets the `??` result be byte with no explicit cast.
            return source ?? 0;
        }

        /* This method converts a Boolean to bool, making false the default when the source is null */
        private static bool BoolOrDefault(bool? source)
        {
            // A null source and an explicit false give the same result, so a tri-state input
            // collapses to two states. For example, null gives false and true gives true.
            return source ?? false;
        }

        /* This method converts a Decimal to decimal, making 0 the default when the source is null */
        private static decimal DecimalOrDefault(decimal? source)
        {
            // The int literal 0 becomes 0m. Scale is kept for non-null inputs, so 1.50m comes back
            // as 1.50m.
            return source ?? 0;
        }

        /* This method converts a Double to double, making 0 the default when the source is null */
        private static double DoubleOrDefault(double? source)
        {
            // Only null is replaced by 0.0. NaN and the infinities are real values and pass
            // through unchanged.
            return source ?? 0;
        }

        /* This method converts a Single to float, making 0 the default when the source is null */
        private static float FloatOrDefault(float? source)
        {
            // The literal 0 becomes 0f. As with double, NaN and infinities in the source are
            // returned as they are.
            return source ?? 0;
        }

        /* This method converts a Guid to System.Guid, making Guid.Empty the default when the source is null */
        private static System.Guid GuidOrDefault(System.Guid? source)
        {
            // A null source and a source that already equals Guid.Empty give identical results. A
            // consumer checking for Guid.Empty is therefore also catching nulls.
            return source ?? Guid.Empty;
        }

        /* This method converts a DateTime to System.DateTime, making DateTime.MinValue the default when the source is null */
        private static System.DateTime DateTimeOrDefault(DateTime? source)
        {
            // DateTime.MinValue has Kind Unspecified, so a null input gives an unspecified-kind
            // minimum. Non-null inputs keep their own Kind.
            return source ?? DateTime.MinValue;
        }

        /* This method converts a DateTimeOffset to System.DateTimeOffset, making DateTimeOffset.MinValue the default when the source is null */
        private static System.DateTimeOffset DateTimeOffsetOrDefault(DateTimeOffset? source)
        {
            // DateTimeOffset.MinValue carries a zero offset. Non-null inputs keep their original
            // offset and are not normalised.
            return source ?? DateTimeOffset.MinValue;
        }

        /* This method converts a TimeSpan to System.TimeSpan, making TimeSpan.Zero the default when the source is null */
        private static System.TimeSpan TimeSpanOrDefault(TimeSpan? source)
        {
            // Null becomes TimeSpan.Zero. Negative durations are values, not nulls, so they pass
            // through unchanged.
            return source ?? TimeSpan.Zero;
        }

        /// <summary>
        /// Picks a UI conversion from the runtime type of an IIntuneAppConfig. Switch cases are
        /// tested in order, so null is handled first, and an object of a type derived from
        /// IntuneWinAppConfig would match the IntuneWinAppConfig case.
        /// </summary>
        public static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IIntuneAppConfigUi ToIIntuneAppConfigUi(TalleRex.Providers.Base.Intune.Configs.IIntuneAppConfig source)
        {
            // Adding another IIntuneAppConfig implementation needs a new case here. Without one,
            // objects of that type reach the default branch and throw.
            switch (source)
            {
                case null:
                    // A null config maps to a null result, and no type-specific conversion is
                    // called.
                    return null;

                // The pattern binds the already-cast object to typedSource. In a switch statement,
                // a pattern variable is scoped to its own section, which is why the next case can
                // reuse the same name.
                case TalleRex.Providers.Base.Intune.Configs.IntuneWinAppConfig typedSource:
                return ToIntuneWinAppConfigUi(typedSource);

                // IntuneMicrosoft365AppConfig objects go to their own conversion. Like the Win app
                // case, the result is returned through the IIntuneAppConfigUi interface.
                case TalleRex.Providers.Base.Intune.Configs.IntuneMicrosoft365AppConfig typedSource:
                return ToIntuneMicrosoft365AppConfigUi(typedSource);

                default:
                // The null case has already returned, so source.GetType() cannot fail here. The
                // exception's parameter name is "source", and its actual value is the short type
                // name without a namespace, so a class named Foo reports "Foo".
                throw new System.ArgumentOutOfRangeException($"{nameof(source)}", source.GetType().Name, "Unknown Intune app config type");
            }
        }
    }
}
