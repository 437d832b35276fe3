namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.DefenderTriage;

/// <summary>
/// Defender triage: defender ip statistics (a result of esBotService; no caller reads its members yet).
/// </summary>
public class DefenderIpStatistics
{
}
