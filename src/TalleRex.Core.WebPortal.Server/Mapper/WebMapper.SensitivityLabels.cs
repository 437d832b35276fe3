/*
 * Converts between provider and enterprise-server models and the web portal's UI DTOs, using
 * Mapperly, a source generator that writes the bodies of these partial methods at compile time.
 * Most mappings are a single generated method, whose attributes drop source properties the UI
 * never receives or leave target properties at their defaults. Where a value has to be derived
 * rather than copied, a private generated Core method copies the matching properties first, and a
 * public wrapper then sets the derived properties on the result. The wrappers compute each derived
 * value through Safe, one lambda per property, so each property is handled on its own.
 */
using Riok.Mapperly.Abstractions;
using System;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using TalleRex.Base;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;
using TalleRex.EnterpriseServer.Base.Bot;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.EnterpriseServer.Base.EmailSecurity;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// The include and exclude target lists are skipped here because the public wrapper reduces
        /// them to single group ids. The reporting-state flag is not carried to the UI model at
        /// all.
        /// </summary>
        [MapperIgnoreSource(nameof(SystemPreferredMfaPolicy.IncludeTargets))]
        [MapperIgnoreSource(nameof(SystemPreferredMfaPolicy.ExcludeTargets))]
        [MapperIgnoreSource(nameof(SystemPreferredMfaPolicy.ConditionalAccessPolicyStateForReportingEnabled))]
        private static partial SystemPreferredMfaPolicyUi? ToSystemPreferredMfaPolicyUiCore(SystemPreferredMfaPolicy? source);

        /// <summary>
        /// The parameter is not declared nullable, yet null is still checked and returned as null,
        /// so callers may pass null.
        /// </summary>
        public static SystemPreferredMfaPolicyUi? ToSystemPreferredMfaPolicyUi(SystemPreferredMfaPolicy source)
        {
            if (source == null)
            {
                return null;
            }
            // The result can be used without a null check: the Core mapping only returns null for
            // a null source, and null was handled above.
            var test = ToSystemPreferredMfaPolicyUiCore(source);
            // Maps the boolean onto the two-value UI choice: IncludeAllUsers true gives All, false
            // gives Custom.
            test.IncludeTargetType = Safe(() => source.IncludeAllUsers ? SystemPreferredMfaPolicyIncludeTargetTypeUi.All : SystemPreferredMfaPolicyIncludeTargetTypeUi.Custom);
            // Only the first target's Id is kept, and later targets are dropped. For example,
            // targets [g1, g2] give g1, while a null or empty list gives null.
            test.IncludeGroupId = Safe(() => source.IncludeTargets == null || !source.IncludeTargets.Any() ? null : source.IncludeTargets[0].Id);
            // Uses the same rule as the include side: the first excluded target's Id, or null when
            // there are none.
            test.ExcludeGroupId = Safe(() => source.ExcludeTargets == null || !source.ExcludeTargets.Any() ? null : source.ExcludeTargets[0].Id);
            return test;
        }

        /// <summary>
        /// Maps the label's basic properties to the UI. The tooltip and every encryption and footer
        /// setting are dropped, so the UI model never carries them.
        /// </summary>
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.Tooltip))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.EncryptionEnabled))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.EncryptionProtectionType))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.EncryptionDoNotForward))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.EncryptionPromptUser))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.EncryptionRightsDefinitions))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.EncryptionContentExpiredOnDateInDaysOrNever))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.EncryptionOfflineAccessDays))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.FooterEnabled))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.FooterText))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.FooterFontSize))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.FooterFontColor))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.FooterAlignment))]
        [MapperIgnoreSource(nameof(TenantSensitivityLabel.FooterMargin))]
        public static partial TenantSensitivityLabelUi? ToTenantSensitivityLabelUi(TenantSensitivityLabel? source);

        /// <summary>
        /// The exception object and tenant label count are not passed to the UI.
        /// </summary>
        [MapperIgnoreSource(nameof(SensitivityLabelComplianceStatus.Exception))]
        [MapperIgnoreSource(nameof(SensitivityLabelComplianceStatus.TenantLabelCount))]
        public static partial SensitivityLabelComplianceStatusUi? ToSensitivityLabelComplianceStatusUi(SensitivityLabelComplianceStatus? source);

        /// <summary>
        /// Error messages and the exception are dropped. The UI's LabelsTargetCount and
        /// LabelsUpdated are not filled by this mapping and keep their default values.
        /// </summary>
        [MapperIgnoreSource(nameof(SensitivityLabelDeploymentResult.ErrorMessages))]
        [MapperIgnoreSource(nameof(SensitivityLabelDeploymentResult.Exception))]
        [MapperIgnoreTarget(nameof(SensitivityLabelDeploymentResultUi.LabelsTargetCount))]
        [MapperIgnoreTarget(nameof(SensitivityLabelDeploymentResultUi.LabelsUpdated))]
        public static partial SensitivityLabelDeploymentResultUi? ToSensitivityLabelDeploymentResultUi(SensitivityLabelDeploymentResult? source);

        /// <summary>
        /// Maps in the reverse direction, UI to definition. The UI's Parent is copied into
        /// ParentName, because the names differ and would otherwise not be matched. The ...CW
        /// fields and EncryptionContentExpiredAtDate are left at their defaults on the new
        /// definition.
        /// </summary>
        [MapProperty(nameof(SensitivityLabelDefinitionUi.Parent), nameof(SensitivityLabelDefinition.ParentName))]
        [MapperIgnoreTarget(nameof(SensitivityLabelDefinition.EncryptionRightsDefinitionsCW))]
        [MapperIgnoreTarget(nameof(SensitivityLabelDefinition.EncryptionContentExpiredAtDate))]
        [MapperIgnoreTarget(nameof(SensitivityLabelDefinition.FooterEnabledCW))]
        [MapperIgnoreTarget(nameof(SensitivityLabelDefinition.FooterFontColorCW))]
        public static partial SensitivityLabelDefinition? ToSensitivityLabelDefinition(SensitivityLabelDefinitionUi? source);

        /// <summary>
        /// Every Cw* enabled flag is excluded because the wrapper below writes each one inverted
        /// into a differently named Disabled property. The CWCompany fields and the target's
        /// configuration list are not touched by this mapping.
        /// </summary>
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CWCompany))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CWCompanyId))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketIncidentsEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketRecsHighEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketRecsMediumEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketRecsLowEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketRiskyUsersEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketRiskySignInsEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketRiskDetectionsEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketAppleCertsEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketAppleVppTokensEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketBaselinePolicyEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketBaselineUserConsentEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketBaselineStdProtectionEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketEmailSecurityAlertsEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketDomainsDkimEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketGlobalAdminsNoMfaEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwTicketIntuneSettingsEnabled))]
        [MapperIgnoreSource(nameof(OrganizationServiceLevel.CwSyncContactsEnabled))]
        [MapperIgnoreTarget(nameof(ConnectWiseDefaultSyncSettingsUi.ConnectWiseConfigurationList))]
        private static partial ConnectWiseDefaultSyncSettingsUi? ToConnectWiseDefaultSyncSettingsUiCore(OrganizationServiceLevel? source);

        /// <summary>
        /// The server stores 17 ConnectWise options as Enabled flags, while the UI shows them as
        /// Disabled. This method negates each flag instead of copying it.
        /// </summary>
        public static ConnectWiseDefaultSyncSettingsUi? ToConnectWiseDefaultSyncSettingsUi(OrganizationServiceLevel? source)
        {
            if (source == null)
            {
                return null;
            }
            // The result is non-null here because source was checked for null above.
            var test = ToConnectWiseDefaultSyncSettingsUiCore(source);
            // Each line below follows the same inversion. For example, CwTicketIncidentsEnabled =
            // true becomes ...ForIncidentsDisabled = false. When adding a new flag, add it both to
            // the ignore list on the Core method and here, or it will be either copied with the
            // wrong sense or missing.
            test.ConnectWiseAutoTicketCreationForIncidentsDisabled = Safe(() => !source.CwTicketIncidentsEnabled);
            test.ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled = Safe(() => !source.CwTicketRecsHighEnabled);
            test.ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled = Safe(() => !source.CwTicketRecsMediumEnabled);
            test.ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled = Safe(() => !source.CwTicketRecsLowEnabled);
            test.ConnectWiseAutoTicketCreationForRiskyUsersDisabled = Safe(() => !source.CwTicketRiskyUsersEnabled);
            test.ConnectWiseAutoTicketCreationForRiskySignInsDisabled = Safe(() => !source.CwTicketRiskySignInsEnabled);
            test.ConnectWiseAutoTicketCreationForRiskDetectionsDisabled = Safe(() => !source.CwTicketRiskDetectionsEnabled);
            test.ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled = Safe(() => !source.CwTicketAppleCertsEnabled);
            test.ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled = Safe(() => !source.CwTicketAppleVppTokensEnabled);
            test.ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled = Safe(() => !source.CwTicketBaselinePolicyEnabled);
            test.ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled = Safe(() => !source.CwTicketBaselineUserConsentEnabled);
            test.ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled = Safe(() => !source.CwTicketBaselineStdProtectionEnabled);
            test.ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled = Safe(() => !source.CwTicketEmailSecurityAlertsEnabled);
            test.ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled = Safe(() => !source.CwTicketDomainsDkimEnabled);
            test.ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled = Safe(() => !source.CwTicketGlobalAdminsNoMfaEnabled);
            test.ConnectWiseAutoTicketCreationForIntuneSettingsDisabled = Safe(() => !source.CwTicketIntuneSettingsEnabled);
            test.ConnectWiseSyncContactsDisabled = Safe(() => !source.CwSyncContactsEnabled);
            return test;
        }

        /// <summary>
        /// The error messages and exception are not sent to the UI.
        /// </summary>
        [MapperIgnoreSource(nameof(PartnerSubscription.ErrorMessages))]
        [MapperIgnoreSource(nameof(PartnerSubscription.Exception))]
        public static partial PartnerSubscriptionUi? ToPartnerSubscriptionUi(PartnerSubscription? source);

        /// <summary>
        /// Reverse mapping for subscriptions. PlanId and Plan are not set from the UI model, and
        /// neither are the error fields, so the result carries their defaults.
        /// </summary>
        [MapperIgnoreTarget(nameof(PartnerSubscription.ErrorMessages))]
        [MapperIgnoreTarget(nameof(PartnerSubscription.Exception))]
        [MapperIgnoreTarget(nameof(PartnerSubscription.PlanId))]
        [MapperIgnoreTarget(nameof(PartnerSubscription.Plan))]
        public static partial PartnerSubscription? ToPartnerSubscription(PartnerSubscriptionUi? source);

        /// <summary>
        /// User and role ids, along with the error fields, are kept out of the UI model.
        /// </summary>
        [MapperIgnoreSource(nameof(AzureUserRoleAssignment.UserId))]
        [MapperIgnoreSource(nameof(AzureUserRoleAssignment.RoleId))]
        [MapperIgnoreSource(nameof(AzureUserRoleAssignment.ErrorMessages))]
        [MapperIgnoreSource(nameof(AzureUserRoleAssignment.Exception))]
        public static partial AzureUserRoleAssignmentUi? ToAzureUserRoleAssignmentUi(AzureUserRoleAssignment? source);

        /// <summary>
        /// Going back from the UI, UserId, RoleId and the error fields stay at their defaults on
        /// the new assignment, because the UI model does not supply them.
        /// </summary>
        [MapperIgnoreTarget(nameof(AzureUserRoleAssignment.UserId))]
        [MapperIgnoreTarget(nameof(AzureUserRoleAssignment.RoleId))]
        [MapperIgnoreTarget(nameof(AzureUserRoleAssignment.ErrorMessages))]
        [MapperIgnoreTarget(nameof(AzureUserRoleAssignment.Exception))]
        public static partial AzureUserRoleAssignment? ToAzureUserRoleAssignment(AzureUserRoleAssignmentUi? source);

        /// <summary>
        /// Only the properties that the history item and the row have in common are copied. The
        /// organization id, user name fields and single-entry recommendation fields of the row are
        /// left unset.
        /// </summary>
        [MapperIgnoreTarget(nameof(BotConversationItemRow.BaasOrganizationId))]
        [MapperIgnoreTarget(nameof(BotConversationItemRow.UserPrincipalName))]
        [MapperIgnoreTarget(nameof(BotConversationItemRow.UserDisplayName))]
        [MapperIgnoreTarget(nameof(BotConversationItemRow.RecsSingleEntryType))]
        [MapperIgnoreTarget(nameof(BotConversationItemRow.RecsSingleEntryId))]
        [MapperIgnoreTarget(nameof(BotConversationItemRow.RecsSingleEntryDetails))]
        public static partial BotConversationItemRow? ToBotConversationItemRow(BotConversationHistoryItem? source);

        /// <summary>
        /// Declared as an extension method, so it can be called directly on a details instance. The
        /// three single-entry recommendation fields are not mapped.
        /// </summary>
        [MapperIgnoreTarget(nameof(ConversationHistoryItemDetails.RecsSingleEntryType))]
        [MapperIgnoreTarget(nameof(ConversationHistoryItemDetails.RecsSingleEntryId))]
        [MapperIgnoreTarget(nameof(ConversationHistoryItemDetails.RecsSingleEntryDetails))]
        public static partial BotConversationItemDetails? ToBotConversationItemDetails(this ConversationHistoryItemDetails? source);

        /// <summary>
        /// Fully qualified type names are needed here because both imported Bot namespaces define
        /// PromptUsageInfo. The message title and bot message are not copied into the DTO.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Bot.PromptUsageInfo.MessageTitle))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Bot.PromptUsageInfo.BotMessage))]
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot.PromptUsageInfo? ToPromptUsageInfo(TalleRex.EnterpriseServer.Base.Bot.PromptUsageInfo? source);

        /// <summary>
        /// Both the source and target types are written in full because each imported Bot namespace
        /// defines a CompletionsUsageData type.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot.CompletionsUsageData? ToCompletionsUsageData(TalleRex.EnterpriseServer.Base.Bot.CompletionsUsageData? source);

        /// <summary>
        /// This is an extension method. The Teams and DTO namespaces both define
        /// TeamsAppInstallationStatus, so each side is fully qualified.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot.TeamsAppInstallationStatus? ToTeamsAppInstallationStatus(this TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsAppInstallationStatus? source);

        /// <summary>
        /// Copies the simple settings from UserSettings into the bot policy UI model. The three
        /// policy collections are skipped, and BotPromptPolicies is left unset by this mapping.
        /// </summary>
        [MapperIgnoreSource(nameof(UserSettings.BotPolicies))]
        [MapperIgnoreSource(nameof(UserSettings.BotPromptPoliciesByFunctionName))]
        [MapperIgnoreSource(nameof(UserSettings.BotPromptPoliciesByFunctionNameGlobal))]
        [MapperIgnoreTarget(nameof(BotPolicyUi.BotPromptPolicies))]
        private static partial BotPolicyUi? ToBotPolicyUiCore(UserSettings? source);
    }
}
