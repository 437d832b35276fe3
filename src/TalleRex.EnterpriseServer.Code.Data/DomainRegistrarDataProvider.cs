namespace TalleRex.EnterpriseServer.Code.Data;

/// <summary>
/// Data access of the domain registrar's tables (registered domains, shoppers, top-level domains);
/// es* facades are built with it. No caller calls a member of it yet.
/// </summary>
public class DomainRegistrarDataProvider
{
}
