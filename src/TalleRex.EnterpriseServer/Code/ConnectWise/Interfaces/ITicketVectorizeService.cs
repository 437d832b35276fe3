namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>
/// Keeps the tickets' entries in the ticket search index (their vectors and plan template names) up to date. esBotService's controller passes its calls on to it.
/// </summary>
public interface ITicketVectorizeService
{
    Task ReVectorizeTicket(string ticketId);
    Task RefreshTicketInIndex(int ticketId);
    Task UpdateTicketTemplateNameInIndex(string ticketId, string planTemplateName);
}
