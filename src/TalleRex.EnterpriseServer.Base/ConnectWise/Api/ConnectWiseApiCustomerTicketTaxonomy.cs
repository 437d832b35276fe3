namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>The ticket statuses (and their kinds) that customers' tickets are sorted by. No caller reads a member of it yet.</summary>
public class ConnectWiseApiCustomerTicketTaxonomy
{
}
