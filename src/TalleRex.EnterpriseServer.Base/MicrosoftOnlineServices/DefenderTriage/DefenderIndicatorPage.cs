namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.DefenderTriage;

/// <summary>
/// Defender triage: defender indicator page (a result of esBotService; no caller reads its members yet).
/// </summary>
public class DefenderIndicatorPage
{
}
