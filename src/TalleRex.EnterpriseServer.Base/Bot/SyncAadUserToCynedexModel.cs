namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: sync aad user to cynedex model (a result of esBotService; no caller reads its members yet).
/// </summary>
public class SyncAadUserToCynedexModel
{
}
