namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// The kind of a payment profile.
/// </summary>
public enum PaymentProfileType
{
    BankAccount = 0,
    CreditCard = 1,
    CreditAccount = 2,
    AchBankAccount = 3,
    ConnectWise = 4,
}
