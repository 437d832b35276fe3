namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: ip geo data (a result of esBotService; no caller reads its members yet).
/// </summary>
public class IpGeoData
{
}
