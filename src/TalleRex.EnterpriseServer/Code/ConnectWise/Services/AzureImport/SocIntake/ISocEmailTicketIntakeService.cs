namespace TalleRex.EnterpriseServer.Code.ConnectWise.Services.AzureImport.SocIntake;

/// <summary>
/// Hands security tickets to the SOC processor. esBotService's controller passes its calls on to it.
/// </summary>
public interface ISocEmailTicketIntakeService
{
    Task<string> SendTicketToSocProcessor(int ticketId);
}
