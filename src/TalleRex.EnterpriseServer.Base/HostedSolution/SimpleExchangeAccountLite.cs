namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// The least of an Exchange account found by login: its ids, account type (an ExchangeAccountType value) and device
/// profile override.
/// </summary>
public class SimpleExchangeAccountLite
{
    public int AccountType { get; set; }
    public int AccountID { get; set; }
    public int ItemID { get; set; }
    /// <summary>
    /// The device profile the account's devices use instead of the organization's; null or 0 for none.
    /// </summary>
    public int? DeviceProfileOverride { get; set; }
}
