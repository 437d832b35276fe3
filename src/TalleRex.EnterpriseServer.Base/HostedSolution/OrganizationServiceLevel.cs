namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A service level that organizations are assigned: which ConnectWise tickets are raised for them
/// and whether contacts are synchronized.
/// </summary>
public class OrganizationServiceLevel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsDefault { get; set; }
    /// <summary>
    /// Filled only by the listing that counts the organizations on each level.
    /// </summary>
    public int? AssignedOrganizationsCount { get; set; }
    public string CWCompany { get; set; }
    public int CWCompanyId { get; set; }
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
    public bool CwSyncContactsEnabled { get; set; }
}
