namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;

/// <summary>
/// The kind of a Wells Fargo bank account.
/// </summary>
public enum BankAccountType
{
    D,
}
