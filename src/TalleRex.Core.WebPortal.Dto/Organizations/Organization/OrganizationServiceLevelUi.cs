/*
 * Describes one service level: name and description start empty, the assignment count is nullable,
 * and a set of boolean switches, all false by default, turns each category on or off.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class OrganizationServiceLevelUi
    {
        public string Name { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public int Id { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// Nullable, so a count that was never filled in can be told apart from zero assigned
        /// organizations.
        /// </summary>
        public int? AssignedOrganizationsCount { get; set; }

        public bool CwTicketIncidentsEnabled { get; set; }
        public bool CwTicketRecsHighEnabled { get; set; }
        public bool CwTicketRecsMediumEnabled { get; set; }
        public bool CwTicketRecsLowEnabled { get; set; }
        public bool CwTicketRiskyUsersEnabled { get; set; }
        public bool CwTicketRiskySignInsEnabled { get; set; }
        public bool CwTicketRiskDetectionsEnabled { get; set; }
        public bool CwTicketAppleCertsEnabled { get; set; }
        public bool CwTicketAppleVppTokensEnabled { get; set; }
        public bool CwTicketBaselinePolicyEnabled { get; set; }
        public bool CwTicketBaselineUserConsentEnabled { get; set; }
        public bool CwTicketBaselineStdProtectionEnabled { get; set; }
        public bool CwTicketEmailSecurityAlertsEnabled { get; set; }
        public bool CwTicketDomainsDkimEnabled { get; set; }
        public bool CwTicketGlobalAdminsNoMfaEnabled { get; set; }
        public bool CwTicketIntuneSettingsEnabled { get; set; }

        /// <summary>
        /// Stands apart from the CwTicket flags above and, like them, defaults to false.
        /// </summary>
        public bool CwSyncContactsEnabled { get; set; }
    }
}
