namespace TalleRex.EnterpriseServer.Base.Bot.CynedexAuth;

/// <summary>
/// Bot document authorization: user permissions (a result of esBotService; no caller reads its members yet).
/// </summary>
public class UserPermissions
{
}
