namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: customer organization info (a result of esBotService; no caller reads its members yet).
/// </summary>
public class CustomerOrganizationInfo
{
}
