namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.DefenderTriage;

/// <summary>
/// Defender triage: defender alert (a result of esBotService; no caller reads its members yet).
/// </summary>
public class DefenderAlert
{
}
