/*
 * Wraps a set of WebMapper's conversion methods in private static methods whose return types are
 * declared non-nullable. Each takes one object from a TalleRex.EnterpriseServer.Base namespace and
 * returns a web-side type. Each wrapper hands its source straight to the matching To… mapper
 * elsewhere in the partial class and returns the result through the null-forgiving operator. That
 * operator only changes what the compiler's nullable analysis sees and adds no runtime check, so a
 * null from an inner mapper passes through unchanged. The wrappers keep no state and need no call
 * order, and being private they can be reached only from code inside WebMapper.
 */
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.AutomationIntegration;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TicketBoardRouting;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Dto.Azure;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Ecommerce.TaxJar;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Every method from here to the end of the class has the same one-line body. It forwards
        /// source to the mapper whose name is its own minus the NullableToNotNull or
        /// NotNullToNotNull suffix, and returns that result with any nullable annotation removed.
        /// Because the declared return type is non-nullable, a caller can assign the value to a
        /// non-nullable property or collection element without a compiler warning.
        /// </summary>
        private static AssetManagerDeviceMappingPropertyUi ToAssetManagerDeviceMappingPropertyUiNullableToNotNull(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerDeviceMappingProperty source)
        {
            // The ! operator affects only compile-time analysis. If
            // ToAssetManagerDeviceMappingPropertyUi returned null for some source, this method
            // would return that same null typed as non-nullable. A NullReferenceException would
            // then surface at the caller's first member access on it, not here.
            return ToAssetManagerDeviceMappingPropertyUi(source)!;
        }
        /// <summary>
        /// Like every source parameter in this file, the AssetManager type is written fully
        /// qualified, while the return type is unqualified. The two names are resolved separately,
        /// so editing the using directives can change which type a return name binds to without
        /// touching the parameter.
        /// </summary>
        private static AssetManagerTinyCategoryUi ToAssetManagerTinyCategoryUiNullableToNotNull(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerTinyCategory source)
        {
            return ToAssetManagerTinyCategoryUi(source)!;
        }
        private static AssetManagerTinyTypeUi ToAssetManagerTinyTypeUiNullableToNotNull(TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerTinyType source)
        {
            return ToAssetManagerTinyTypeUi(source)!;
        }
        /// <summary>
        /// No check of source happens in this wrapper or any other here. What
        /// ToExternalAuthResultPeerUi does with a null argument alone decides whether a null input
        /// throws or yields null.
        /// </summary>
        private static ExternalAuthResultPeerUi ToExternalAuthResultPeerUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Auth.ExternalAuthResultPeer source)
        {
            return ToExternalAuthResultPeerUi(source)!;
        }
        /// <summary>
        /// The redirect URI object is forwarded untouched; this wrapper neither normalizes nor
        /// validates it, so any such rules must live in ToAutomationClientRedirectUriUi or its
        /// callers.
        /// </summary>
        private static AutomationClientRedirectUriUi ToAutomationClientRedirectUriUiNullableToNotNull(TalleRex.EnterpriseServer.Base.AutomationIntegration.AutomationClientRedirectUri source)
        {
            return ToAutomationClientRedirectUriUi(source)!;
        }
        /// <summary>
        /// This method, the next two and the UserRoleDefinition wrapper further down use the
        /// NotNullToNotNull suffix instead of NullableToNotNull. Their bodies match every other
        /// wrapper exactly, so the suffix makes no difference at run time, and all parameters are
        /// declared non-nullable either way.
        /// </summary>
        private static Microsoft365SecurityAntiMalwarePolicyUi ToMicrosoft365SecurityAntiMalwarePolicyUiNotNullToNotNull(TalleRex.EnterpriseServer.Base.Azure.Microsoft365SecurityAntiMalwarePolicy source)
        {
            return ToMicrosoft365SecurityAntiMalwarePolicyUi(source)!;
        }
        private static Microsoft365SecurityAntiPhishPolicyUi ToMicrosoft365SecurityAntiPhishPolicyUiNotNullToNotNull(TalleRex.EnterpriseServer.Base.Azure.Microsoft365SecurityAntiPhishPolicy source)
        {
            return ToMicrosoft365SecurityAntiPhishPolicyUi(source)!;
        }
        private static Microsoft365SecurityAntiSpamPolicyUi ToMicrosoft365SecurityAntiSpamPolicyUiNotNullToNotNull(TalleRex.EnterpriseServer.Base.Azure.Microsoft365SecurityAntiSpamPolicy source)
        {
            return ToMicrosoft365SecurityAntiSpamPolicyUi(source)!;
        }
        /// <summary>
        /// Each wrapper converts a single item. Mapping a list means invoking it once per element,
        /// so the count and order of the output follow the caller's iteration entirely.
        /// </summary>
        private static PamRequestEntraGroupUi ToPamRequestEntraGroupUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Azure.PamRequestEntraGroup source)
        {
            return ToPamRequestEntraGroupUi(source)!;
        }
        private static PamRequestEntraRoleUi ToPamRequestEntraRoleUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Azure.PamRequestEntraRole source)
        {
            return ToPamRequestEntraRoleUi(source)!;
        }
        private static StackDataUi ToStackDataUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Azure.StackData source)
        {
            return ToStackDataUi(source)!;
        }
        /// <summary>
        /// The source type carries Policy in its name and the target does not. The wrapper is named
        /// after the target, so look it up by McpServerItemUi rather than by the policy type.
        /// </summary>
        private static McpServerItemUi ToMcpServerItemUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Bot.Policy.McpServerPolicyItem source)
        {
            return ToMcpServerItemUi(source)!;
        }
        /// <summary>
        /// Here the unqualified return type and the fully qualified parameter type share the simple
        /// name PromptUsageInfo. Only the qualification in the parameter tells them apart, so
        /// shortening that parameter to its simple name would make both refer to whatever the using
        /// directives resolve.
        /// </summary>
        private static PromptUsageInfo ToPromptUsageInfoNullableToNotNull(TalleRex.EnterpriseServer.Base.Bot.PromptUsageInfo source)
        {
            return ToPromptUsageInfo(source)!;
        }
        private static CheckInApprovalDaySummaryUi ToCheckInApprovalDaySummaryUiNullableToNotNull(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalDaySummary source)
        {
            return ToCheckInApprovalDaySummaryUi(source)!;
        }
        private static CheckInApprovalRequestEntryPointUi ToCheckInApprovalRequestEntryPointUiNullableToNotNull(TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalRequestEntryPoint source)
        {
            return ToCheckInApprovalRequestEntryPointUi(source)!;
        }
        /// <summary>
        /// The inner call binds at compile time to the ToCustomerUi overload that accepts a
        /// CheckInCustomer. Overload choice depends on the static type of source, not its runtime
        /// type.
        /// </summary>
        private static CustomerUi ToCustomerUiNullableToNotNull(TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer source)
        {
            return ToCustomerUi(source)!;
        }
        /// <summary>
        /// The same compile-time binding applies to ToTicketUi: the CheckInTicket parameter type
        /// selects which overload runs.
        /// </summary>
        private static TicketUi ToTicketUiNullableToNotNull(TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket source)
        {
            return ToTicketUi(source)!;
        }
        /// <summary>
        /// This wrapper and the next both take a TimeEntryPoint but return different types. C#
        /// cannot overload on return type alone, so the caller picks the output by method name:
        /// ToCheckPointModel… here, ToTimeEntryPointUi… below.
        /// </summary>
        private static CheckPointModel ToCheckPointModelNullableToNotNull(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint source)
        {
            return ToCheckPointModel(source)!;
        }
        private static TimeEntryPointUi ToTimeEntryPointUiNullableToNotNull(TalleRex.EnterpriseServer.Base.CheckIn.TimeEntryPoint source)
        {
            return ToTimeEntryPointUi(source)!;
        }
        /// <summary>
        /// The ConnectWise wrappers that follow each convert one series, count or metric object.
        /// Nothing here sums, sorts or merges rows, so any totals a view shows come from the inner
        /// mappers or the caller.
        /// </summary>
        private static CustomerSentimentSeriesUi ToCustomerSentimentSeriesUiNullableToNotNull(TalleRex.EnterpriseServer.Base.ConnectWise.CustomerSentimentSeries source)
        {
            return ToCustomerSentimentSeriesUi(source)!;
        }
        private static DailySentimentCountUi ToDailySentimentCountUiNullableToNotNull(TalleRex.EnterpriseServer.Base.ConnectWise.DailySentimentCount source)
        {
            return ToDailySentimentCountUi(source)!;
        }
        private static MemberCountMetricUi ToMemberCountMetricUiNullableToNotNull(TalleRex.EnterpriseServer.Base.ConnectWise.MemberCountMetric source)
        {
            return ToMemberCountMetricUi(source)!;
        }
        private static ResourceSentimentSeriesUi ToResourceSentimentSeriesUiNullableToNotNull(TalleRex.EnterpriseServer.Base.ConnectWise.ResourceSentimentSeries source)
        {
            return ToResourceSentimentSeriesUi(source)!;
        }
        private static ServiceWatchTechnicianMetricsUi ToServiceWatchTechnicianMetricsUiNullableToNotNull(TalleRex.EnterpriseServer.Base.ConnectWise.ServiceWatchTechnicianMetrics source)
        {
            return ToServiceWatchTechnicianMetricsUi(source)!;
        }
        private static TopContributorSentimentUi ToTopContributorSentimentUiNullableToNotNull(TalleRex.EnterpriseServer.Base.ConnectWise.TopContributorSentiment source)
        {
            return ToTopContributorSentimentUi(source)!;
        }
        private static DocAccessItem ToDocAccessItemNullableToNotNull(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem source)
        {
            return ToDocAccessItem(source)!;
        }
        private static DocTag ToDocTagNullableToNotNull(TalleRex.EnterpriseServer.Base.Documentation.Confirmation.ConfirmModelTag source)
        {
            return ToDocTag(source)!;
        }
        private static DocTag ToDocTagNullableToNotNull(TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem source)
        {
            return ToDocTag(source)!;
        }
        /// <summary>
        /// Payment profile data is passed through as is. This wrapper drops or masks nothing, so
        /// the DTO carries exactly what ToCustomerPaymentProfileUi copies.
        /// </summary>
        private static CustomerPaymentProfileUi ToCustomerPaymentProfileUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.CustomerPaymentProfile source)
        {
            return ToCustomerPaymentProfileUi(source)!;
        }
        private static TaxJarLineItemUi ToTaxJarLineItemUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.TaxJarLineItem source)
        {
            return ToTaxJarLineItemUi(source)!;
        }
        /// <summary>
        /// A ProductPrice becomes an edit model, and the next wrapper does the same for each
        /// ProductPriceQuantityInterval. Building a price together with its intervals therefore
        /// takes one call for the price and one per interval, issued by the caller.
        /// </summary>
        private static ProductPriceEditModel ToProductPriceEditModelNullableToNotNull(TalleRex.EnterpriseServer.Base.Ecommerce.ProductPrice source)
        {
            return ToProductPriceEditModel(source)!;
        }
        private static ProductPriceQuantityIntervalEditModel ToProductPriceQuantityIntervalEditModelNullableToNotNull(TalleRex.EnterpriseServer.Base.Ecommerce.ProductPriceQuantityInterval source)
        {
            return ToProductPriceQuantityIntervalEditModel(source)!;
        }
        /// <summary>
        /// The server permission type maps to PermissionUi only through ToPermissionUi. If that
        /// mapper's return type changes to something not implicitly convertible to PermissionUi,
        /// this line stops compiling.
        /// </summary>
        private static PermissionUi ToPermissionUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission source)
        {
            return ToPermissionUi(source)!;
        }
        private static Microsoft365SecuritySafeLinksUrlsUi ToMicrosoft365SecuritySafeLinksUrlsUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.EsSafeLinksDoNotRewriteUrlsModel source)
        {
            return ToMicrosoft365SecuritySafeLinksUrlsUi(source)!;
        }
        /// <summary>
        /// This is the fourth NotNullToNotNull wrapper; it behaves the same as the
        /// NullableToNotNull ones around it.
        /// </summary>
        private static UserRoleDefinitionUi ToUserRoleDefinitionUiNotNullToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoleDefinition source)
        {
            return ToUserRoleDefinitionUi(source)!;
        }
        /// <summary>
        /// The UserRoles wrappers from here through the template result each map one result,
        /// conflict, issue or reference object. They can be mixed in any order because none of them
        /// reads or writes shared state.
        /// </summary>
        private static UserRoleBulkCheckUserUi ToUserRoleBulkCheckUserUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleBulkCheckUser source)
        {
            return ToUserRoleBulkCheckUserUi(source)!;
        }
        private static UserRoleBulkFixGroupUi ToUserRoleBulkFixGroupUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleBulkFixGroup source)
        {
            return ToUserRoleBulkFixGroupUi(source)!;
        }
        private static UserRoleBulkSkippedUi ToUserRoleBulkSkippedUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleBulkSkipped source)
        {
            return ToUserRoleBulkSkippedUi(source)!;
        }
        private static UserRoleChangeUi ToUserRoleChangeUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleChange source)
        {
            return ToUserRoleChangeUi(source)!;
        }
        private static UserRoleComparisonRowUi ToUserRoleComparisonRowUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComparisonRow source)
        {
            return ToUserRoleComparisonRowUi(source)!;
        }
        private static UserRoleConflictUi ToUserRoleConflictUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflict source)
        {
            return ToUserRoleConflictUi(source)!;
        }
        /// <summary>
        /// A conflict and its values are mapped separately: this wrapper handles a single
        /// UserRoleConflictValue, and the conflict wrapper above handles the container.
        /// </summary>
        private static UserRoleConflictValueUi ToUserRoleConflictValueUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflictValue source)
        {
            return ToUserRoleConflictValueUi(source)!;
        }
        private static UserRoleDefinitionWarningUi ToUserRoleDefinitionWarningUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleDefinitionWarning source)
        {
            return ToUserRoleDefinitionWarningUi(source)!;
        }
        private static UserRoleFolderPermissionUi ToUserRoleFolderPermissionUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleFolderPermission source)
        {
            return ToUserRoleFolderPermissionUi(source)!;
        }
        private static UserRoleIssueUi ToUserRoleIssueUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue source)
        {
            return ToUserRoleIssueUi(source)!;
        }
        private static UserRoleMatchConditionUi ToUserRoleMatchConditionUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleMatchCondition source)
        {
            return ToUserRoleMatchConditionUi(source)!;
        }
        private static UserRoleReferenceUi ToUserRoleReferenceUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleReference source)
        {
            return ToUserRoleReferenceUi(source)!;
        }
        private static UserRoleTemplateOrgResultUi ToUserRoleTemplateOrgResultUiNullableToNotNull(TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplateOrgResult source)
        {
            return ToUserRoleTemplateOrgResultUi(source)!;
        }
        /// <summary>
        /// Intune profile and assignment objects are converted one at a time. A profile's
        /// assignments are not reached through this wrapper, so the caller must map them with the
        /// next one.
        /// </summary>
        private static IntuneEspOrganizationProfileUi ToIntuneEspOrganizationProfileUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Intune.IntuneEspOrganizationProfile source)
        {
            return ToIntuneEspOrganizationProfileUi(source)!;
        }
        private static IntuneEspProfileAssignmentUi ToIntuneEspProfileAssignmentUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Intune.IntuneEspProfileAssignment source)
        {
            return ToIntuneEspProfileAssignmentUi(source)!;
        }
        private static ExecutionLogParameterUi ToExecutionLogParameterUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Log.ExecutionLogParameter source)
        {
            return ToExecutionLogParameterUi(source)!;
        }
        /// <summary>
        /// An ExecutionLogRecord becomes an ExecutionLogRow, and the previous wrapper maps
        /// ExecutionLogParameter objects. Any parameters a row shows must come from
        /// ToExecutionLogRow or from the caller calling the parameter wrapper.
        /// </summary>
        private static ExecutionLogRow ToExecutionLogRowNullableToNotNull(TalleRex.EnterpriseServer.Base.Log.ExecutionLogRecord source)
        {
            return ToExecutionLogRow(source)!;
        }
        /// <summary>
        /// Each Azure app finding kind, from consent risk and dormancy to hygiene and publisher,
        /// has its own source type and wrapper. A new kind needs a new wrapper and inner mapper; no
        /// shared base handles them here.
        /// </summary>
        private static AzureAppConsentRiskFindingUi ToAzureAppConsentRiskFindingUiNullableToNotNull(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureAppConsentRiskFindingInfo source)
        {
            return ToAzureAppConsentRiskFindingUi(source)!;
        }
        private static AzureAppCustomerRollupUi ToAzureAppCustomerRollupUiNullableToNotNull(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureAppCustomerRollupInfo source)
        {
            return ToAzureAppCustomerRollupUi(source)!;
        }
        private static AzureAppDormancyFindingUi ToAzureAppDormancyFindingUiNullableToNotNull(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureAppDormancyFindingInfo source)
        {
            return ToAzureAppDormancyFindingUi(source)!;
        }
        private static AzureAppHygieneFindingUi ToAzureAppHygieneFindingUiNullableToNotNull(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureAppHygieneFindingInfo source)
        {
            return ToAzureAppHygieneFindingUi(source)!;
        }
        private static AzureAppPublisherFindingUi ToAzureAppPublisherFindingUiNullableToNotNull(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureAppPublisherFindingInfo source)
        {
            return ToAzureAppPublisherFindingUi(source)!;
        }
        private static AzureApplicationCatalogUi ToAzureApplicationCatalogUiNullableToNotNull(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureApplicationCatalogInfo source)
        {
            return ToAzureApplicationCatalogUi(source)!;
        }
        /// <summary>
        /// The PBX delete, link and unlink failure types each get their own wrapper because their
        /// source types differ, even though all the bodies are alike.
        /// </summary>
        private static PbxBulkDeleteFailureUi ToPbxBulkDeleteFailureUiNullableToNotNull(TalleRex.EnterpriseServer.Base.PBX.PbxBulkDeleteFailure source)
        {
            return ToPbxBulkDeleteFailureUi(source)!;
        }
        private static PbxBulkLinkFailureUi ToPbxBulkLinkFailureUiNullableToNotNull(TalleRex.EnterpriseServer.Base.PBX.PbxBulkLinkFailure source)
        {
            return ToPbxBulkLinkFailureUi(source)!;
        }
        private static PbxBulkUnlinkFailureUi ToPbxBulkUnlinkFailureUiNullableToNotNull(TalleRex.EnterpriseServer.Base.PBX.PbxBulkUnlinkFailure source)
        {
            return ToPbxBulkUnlinkFailureUi(source)!;
        }
        private static PbxMisconfigurationIssueUi ToPbxMisconfigurationIssueUiNullableToNotNull(TalleRex.EnterpriseServer.Base.PBX.PbxMisconfigurationIssue source)
        {
            return ToPbxMisconfigurationIssueUi(source)!;
        }
        private static PbxVoicePolicyDetailUi ToPbxVoicePolicyDetailUiNullableToNotNull(TalleRex.EnterpriseServer.Base.PBX.PbxVoicePolicyDetail source)
        {
            return ToPbxVoicePolicyDetailUi(source)!;
        }
        /// <summary>
        /// Quota and hosting-plan objects are mapped individually. Values such as quota limits pass
        /// through whatever rules ToDataSetQuotaValueUi and the following mappers apply, since this
        /// code inspects nothing.
        /// </summary>
        private static DataSetQuotaValueUi ToDataSetQuotaValueUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Packages.DataSetQuotaValue source)
        {
            return ToDataSetQuotaValueUi(source)!;
        }
        private static HostingPlanGroupInfoUi ToHostingPlanGroupInfoUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Packages.HostingPlanGroupInfo source)
        {
            return ToHostingPlanGroupInfoUi(source)!;
        }
        private static HostingPlanQuotaInfoUi ToHostingPlanQuotaInfoUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Packages.HostingPlanQuotaInfo source)
        {
            return ToHostingPlanQuotaInfoUi(source)!;
        }
        private static QuotaValueInfoUi ToQuotaValueInfoUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Packages.QuotaValueInfo source)
        {
            return ToQuotaValueInfoUi(source)!;
        }
        private static ResourcesItemChartUi ToResourcesItemChartUiNullableToNotNull(TalleRex.EnterpriseServer.Base.ResourcesChart.ResourcesItemChart source)
        {
            return ToResourcesItemChartUi(source)!;
        }
        /// <summary>
        /// Task parameters are converted one per call. Their order in any resulting list is the
        /// order the caller supplies.
        /// </summary>
        private static ScheduleTaskParameterInfoUi ToScheduleTaskParameterInfoUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Scheduling.ScheduleTaskParameterInfo source)
        {
            return ToScheduleTaskParameterInfoUi(source)!;
        }
        private static GroupTaskUi ToGroupTaskUiNullableToNotNull(TalleRex.EnterpriseServer.Base.SchedulingGroups.GroupTask source)
        {
            return ToGroupTaskUi(source)!;
        }
        private static CalendarSlotUi ToCalendarSlotUiNullableToNotNull(TalleRex.EnterpriseServer.Base.SchedulingInvitations.CalendarSlot source)
        {
            return ToCalendarSlotUi(source)!;
        }
        private static DomainUi ToDomainUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Servers.DomainInfo source)
        {
            return ToDomainUi(source)!;
        }
        /// <summary>
        /// The PAM shadow group, access request and user data group wrappers return types without a
        /// Ui suffix, yet they follow the same forwarding pattern as the rest.
        /// </summary>
        private static PamShadowGroup ToPamShadowGroupNullableToNotNull(TalleRex.EnterpriseServer.Base.Servers.ServicePAMShadowGroup source)
        {
            return ToPamShadowGroup(source)!;
        }
        private static CertificationUi ToCertificationUiNullableToNotNull(TalleRex.EnterpriseServer.Base.SkillsetDefinitions.Certification source)
        {
            return ToCertificationUi(source)!;
        }
        private static CertificationSkillsetAssignmentUi ToCertificationSkillsetAssignmentUiNullableToNotNull(TalleRex.EnterpriseServer.Base.SkillsetDefinitions.CertificationSkillsetAssignment source)
        {
            return ToCertificationSkillsetAssignmentUi(source)!;
        }
        private static SkillsetDefinitionSettingsUi ToSkillsetDefinitionSettingsUiNullableToNotNull(TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillsetDefinitionLite source)
        {
            return ToSkillsetDefinitionSettingsUi(source)!;
        }
        private static SkillsetUpdateRequestSkillUi ToSkillsetUpdateRequestSkillUiNullableToNotNull(TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillsetUpdateRequestSkill source)
        {
            return ToSkillsetUpdateRequestSkillUi(source)!;
        }
        private static UserSkillAssignmentUi ToUserSkillAssignmentUiNullableToNotNull(TalleRex.EnterpriseServer.Base.SkillsetDefinitions.UserSkillAssignment source)
        {
            return ToUserSkillAssignmentUi(source)!;
        }
        /// <summary>
        /// The source is a database view model for password access tokens, and the result is a list
        /// view item. Whatever fields ToPasswordsListViewItem copies are exactly what reaches the
        /// list.
        /// </summary>
        private static PasswordsListViewItem ToPasswordsListViewItemNullableToNotNull(TalleRex.EnterpriseServer.Base.System.PasswordsAccessTokenViewDbModel source)
        {
            return ToPasswordsListViewItem(source)!;
        }
        private static PamRequest ToPamRequestNullableToNotNull(TalleRex.EnterpriseServer.Base.System.PrivilegedAccessManagementRequest source)
        {
            return ToPamRequest(source)!;
        }
        private static PamUserDataGroup ToPamUserDataGroupNullableToNotNull(TalleRex.EnterpriseServer.Base.System.PrivilegedAccessManagementUserDataGroup source)
        {
            return ToPamUserDataGroup(source)!;
        }
        /// <summary>
        /// A routing rule is converted on its own; rule ordering or priority, if it matters to a
        /// view, is decided outside this wrapper.
        /// </summary>
        private static RoutingRuleUi ToRoutingRuleUiNullableToNotNull(TalleRex.EnterpriseServer.Base.TicketBoardRouting.RoutingRule source)
        {
            return ToRoutingRuleUi(source)!;
        }
        private static ServerComponentUi ToServerComponentUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Upgrade.ServerComponent source)
        {
            return ToServerComponentUi(source)!;
        }
        /// <summary>
        /// A NotificationGroupUserInfo becomes a NotificationGroupPeerUi through
        /// ToNotificationGroupPeerUi, the only path these wrappers offer for this source type.
        /// </summary>
        private static NotificationGroupPeerUi ToNotificationGroupPeerUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Users.NotificationGroupUserInfo source)
        {
            return ToNotificationGroupPeerUi(source)!;
        }
        /// <summary>
        /// The PIM eligible group and role wrappers mirror the PAM request group and role pair
        /// above, but they take user-side source types, so the two pairs cannot substitute for each
        /// other.
        /// </summary>
        private static UserPimEligibleGroupUi ToUserPimEligibleGroupUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Users.UserPimEligibleGroup source)
        {
            return ToUserPimEligibleGroupUi(source)!;
        }
        private static UserPimEligibleRoleUi ToUserPimEligibleRoleUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Users.UserPimEligibleRole source)
        {
            return ToUserPimEligibleRoleUi(source)!;
        }
        /// <summary>
        /// Each IP address of a network adapter is mapped per call; an adapter with three addresses
        /// needs three calls to fill its list.
        /// </summary>
        private static NetworkAdapterIPAddressUi ToNetworkAdapterIPAddressUiNullableToNotNull(TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterIPAddress source)
        {
            return ToNetworkAdapterIPAddressUi(source)!;
        }
        /// <summary>
        /// ApplicationInfo maps to AppUi. The short target name is the one to search for when
        /// changing the wrapper.
        /// </summary>
        private static AppUi ToAppUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.ApplicationInfo source)
        {
            return ToAppUi(source)!;
        }
        /// <summary>
        /// The device health wrappers through NetworkStats each convert one reading or data point.
        /// The daily and monthly point types are separate, so a chart mixing both periods needs
        /// both wrappers.
        /// </summary>
        private static CpuCoreStatsUi ToCpuCoreStatsUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.CpuCoreStats source)
        {
            return ToCpuCoreStatsUi(source)!;
        }
        private static DeviceStatsDailyPointUi ToDeviceStatsDailyPointUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DeviceStatsDailyPoint source)
        {
            return ToDeviceStatsDailyPointUi(source)!;
        }
        private static DeviceStatsMonthlyPointUi ToDeviceStatsMonthlyPointUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DeviceStatsMonthlyPoint source)
        {
            return ToDeviceStatsMonthlyPointUi(source)!;
        }
        private static DexCriticalEventUi ToDexCriticalEventUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexCriticalEvent source)
        {
            return ToDexCriticalEventUi(source)!;
        }
        private static DexIssueDetailUi ToDexIssueDetailUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexIssueDetail source)
        {
            return ToDexIssueDetailUi(source)!;
        }
        private static DexNamedCountUi ToDexNamedCountUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexNamedCount source)
        {
            return ToDexNamedCountUi(source)!;
        }
        private static DriveStatsUi ToDriveStatsUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DriveStats source)
        {
            return ToDriveStatsUi(source)!;
        }
        private static NetworkStatsUi ToNetworkStatsUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.NetworkStats source)
        {
            return ToNetworkStatsUi(source)!;
        }
        /// <summary>
        /// DeviceInfo and loaded-user information are mapped independently; nesting loaded users
        /// under a device is left to the caller or to ToDeviceInfoUi.
        /// </summary>
        private static DeviceInfoUi ToDeviceInfoUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceInfo source)
        {
            return ToDeviceInfoUi(source)!;
        }
        private static LoadedUserUi ToLoadedUserUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceLoadedUserInfo source)
        {
            return ToLoadedUserUi(source)!;
        }
        /// <summary>
        /// Diagnosis causes and evidence are converted separately, like the other container and
        /// item pairs in this file. A cause's evidence list is filled only if the caller or
        /// ToDiagnosisCauseUi maps each item.
        /// </summary>
        private static DiagnosisCauseUi ToDiagnosisCauseUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosisCause source)
        {
            return ToDiagnosisCauseUi(source)!;
        }
        private static DiagnosisEvidenceUi ToDiagnosisEvidenceUiNullableToNotNull(TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosisEvidence source)
        {
            return ToDiagnosisEvidenceUi(source)!;
        }
    }
}
