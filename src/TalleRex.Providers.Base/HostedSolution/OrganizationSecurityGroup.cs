namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// A security group of a hosted organization (on premises or in Microsoft 365) and its members.
/// </summary>
public class OrganizationSecurityGroup
{
    public string DisplayName { get; set; }
    public string AccountName { get; set; }
    public string SAMAccountName { get; set; }
    public string AzureObjectId { get; set; }
    public ExchangeAccount[] MembersAccounts { get; set; }
    public string Notes { get; set; }
    public bool IsDefault { get; set; }
    public bool IsO365Group { get; set; }
    public bool O365GroupNotFound { get; set; }
    public bool O365WrongAccount { get; set; }
    public int LocationId { get; set; }
}
