namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device defender recommendation.
/// </summary>
public class DeviceDefenderRecommendation
{
}
