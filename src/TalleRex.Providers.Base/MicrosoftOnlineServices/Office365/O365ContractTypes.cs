namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// How a customer tenant is tied to the partner.
/// </summary>
public enum O365ContractTypes
{
    CspContract,
    ResellerContract,
    TermedOut
}
