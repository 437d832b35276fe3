namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.DefenderTriage;

/// <summary>
/// Defender triage: defender investigation (a result of esBotService; no caller reads its members yet).
/// </summary>
public class DefenderInvestigation
{
}
