namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device defender recommendation (a security recommendation of Defender for Endpoint for the device).
/// </summary>
public class DeviceDefenderRecommendation
{
    public string RecommendationName { get; set; }
    public long Weaknesses { get; set; }
    public string RelatedComponent { get; set; }
    public string Vendor { get; set; }
    public string RemediationType { get; set; }
}
