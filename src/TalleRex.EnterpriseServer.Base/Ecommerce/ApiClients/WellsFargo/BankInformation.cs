namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;

/// <summary>
/// The bank account of an ACH payment profile at Wells Fargo.
/// </summary>
public class BankInformation
{
    public string Name { get; set; }
    public Address Address { get; set; }
    public string BankId { get; set; }
    public string BankAccountNumber { get; set; }
    public BankAccountType? BankAccountType { get; set; }
}
