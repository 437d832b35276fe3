/*
 * Holds the per-category auto-ticket suppression flags, a contact-sync suppression flag and a
 * configuration list. AzureSecuritySettingsUi uses this type for its service level defaults. The
 * flags mirror the ones on that class, except that this type has no device diagnosis flag. Every
 * bool is negatively named, so false means the behavior is not disabled.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class ConnectWiseDefaultSyncSettingsUi
{
    public bool ConnectWiseAutoTicketCreationForIncidentsDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForRiskyUsersDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForRiskySignInsDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForRiskDetectionsDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled { get; set; }

    public bool ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled { get; set; }

    public bool ConnectWiseAutoTicketCreationForIntuneSettingsDisabled { get; set; }

    public bool ConnectWiseSyncContactsDisabled { get; set; }
    /// <summary>
    /// Declared without an initializer, so it holds null until assigned.
    /// </summary>
    public string ConnectWiseConfigurationList { get; set; }
}
