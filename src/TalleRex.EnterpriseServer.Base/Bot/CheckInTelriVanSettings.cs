namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: check in telri van settings (a result of esBotService; no caller reads its members yet).
/// </summary>
public class CheckInTelriVanSettings
{
}
