namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// The kind of a payment profile's bank account.
/// </summary>
public enum CustomerPaymentProfileBankAccountType
{
    Checking = 0,
    Savings = 1,
    BusinessChecking = 2,
}
