namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: thread hunting query excel data (a result of esBotService; no caller reads its members yet).
/// </summary>
public class ThreadHuntingQueryExcelData
{
}
