namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// A security recommendation that Microsoft Defender gives for a device; Weaknesses is the number
/// of vulnerabilities it addresses.
/// </summary>
public class DeviceDefenderRecommendationUi
{
    public string RecommendationName { get; set; }
    public long Weaknesses { get; set; }
    public string RelatedComponent { get; set; }
    public string Vendor { get; set; }
    public string RemediationType { get; set; }
}
