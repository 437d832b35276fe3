namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeEmailAddress
{
    public string Email { get; set; }
    public string? EmailAddress { get; set; }
    public Guid Id { get; set; }
    public bool IsPrimary { get; set; }
    public bool IsUserPrincipalName { get; set; }
    public bool Primary { get; set; }
}
