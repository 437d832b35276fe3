namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: user report model (a result of esBotService; no caller reads its members yet).
/// </summary>
public class UserReportModel
{
}
