namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The investigation written for a SOC incident, and when it was last updated.
/// </summary>
public class SocIncidentInvestigation
{
    public string Investigation { get; set; }
    public DateTime UpdatedDateUtc { get; set; }
}
