namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api
{
    /// <summary>
    /// The e-mail headers of a ConnectWise ticket, as the ticket e-mail header service resolves them.
    /// No caller reads its members yet.
    /// </summary>
    public class TicketEmailHeaders
    {
    }
}
