namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The organization that a mail domain (or the domain of an address) belongs to.
/// </summary>
public class OrganizationByDomainResult
{
    public int ItemId { get; set; }
    public string Domain { get; set; }
}
