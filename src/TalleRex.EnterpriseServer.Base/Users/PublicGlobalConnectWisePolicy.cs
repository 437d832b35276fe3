namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// The administrator's global ConnectWise policy as organizations see it: the ticket board, type,
/// sub-type, budget, priority and auto-close defaults that an organization uses unless it overrides them.
/// </summary>
public class PublicGlobalConnectWisePolicy
{
    public string TicketBoardName { get; set; }
    public string TicketTypeName { get; set; }
    public string TicketSubTypeName { get; set; }
    public double? TicketBudgetHours { get; set; }
    public bool TicketIncidentAutoCloseEnabled { get; set; }
    public string TicketIncidentPriorityInformational { get; set; }
    public string TicketIncidentPriorityLow { get; set; }
    public string TicketIncidentPriorityMedium { get; set; }
    public string TicketIncidentPriorityHigh { get; set; }
    public string TicketIncidentPriorityEmergency { get; set; }
    public string TicketRecommendationBoardName { get; set; }
    public string TicketRecommendationTypeName { get; set; }
    public string TicketRecommendationSubTypeName { get; set; }
    public double? TicketRecommendationBudgetHours { get; set; }
    public string InactiveContactTicketStatusName { get; set; }
    public string ContactPortalSecurityLevelName { get; set; }
    public string TicketRiskDetectionBoardName { get; set; }
    public string TicketRiskDetectionTypeName { get; set; }
    public string TicketRiskDetectionSubTypeName { get; set; }
    public double? TicketRiskDetectionBudgetHours { get; set; }
    public string TicketRiskDetectionAutoCloseStatusName { get; set; }
    public bool TicketRiskDetectionAutoCloseEnabled { get; set; }
    public string TicketExpiringAppleCertificateBoardName { get; set; }
    public string TicketExpiringAppleCertificateTypeName { get; set; }
    public string TicketExpiringAppleCertificateSubTypeName { get; set; }
    public double? TicketExpiringAppleCertificateBudgetHours { get; set; }
    public bool TicketExpiringAppleCertificateAutoCloseEnabled { get; set; }
    public string TicketExpiringAppleCertificateAutoCloseStatusName { get; set; }
    public string TicketSecurityComplianceBaselinePolicyBoardName { get; set; }
    public string TicketSecurityComplianceBaselinePolicyTypeName { get; set; }
    public string TicketSecurityComplianceBaselinePolicySubTypeName { get; set; }
    public double? TicketSecurityComplianceBaselinePolicyBudgetHours { get; set; }
    public string TicketSecurityComplianceBaselinePolicyAutoCloseStatusName { get; set; }
    public string TicketSecurityComplianceIntuneMdmUserScopeBoardName { get; set; }
    public string TicketSecurityComplianceIntuneMdmUserScopeTypeName { get; set; }
    public string TicketSecurityComplianceIntuneMdmUserScopeSubTypeName { get; set; }
    public string TicketEmailSecurityAlertBoardName { get; set; }
    public string TicketEmailSecurityAlertTypeName { get; set; }
    public string TicketEmailSecurityAlertSubTypeName { get; set; }
    public double? TicketEmailSecurityAlertBudgetHours { get; set; }
    public int? TicketEmailSecurityAlertGetDataWithinLastXDays { get; set; }
    public bool TicketEmailSecurityAlertAutoCloseEnabled { get; set; }
    public string TicketEmailSecurityAlertAutoCloseStatusName { get; set; }
    public string TicketDomainRecordsDoesNotExistBoardName { get; set; }
    public string TicketDomainRecordsDoesNotExistTypeName { get; set; }
    public string TicketDomainRecordsDoesNotExistSubTypeName { get; set; }
    public double? TicketDomainRecordsDoesNotExistBudgetHours { get; set; }
    public string TicketDomainRecordsDoesNotExistPriorityName { get; set; }
}
