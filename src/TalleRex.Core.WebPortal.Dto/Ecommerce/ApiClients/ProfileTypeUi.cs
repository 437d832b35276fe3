namespace TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

/// <summary>
/// Authorize is zero, so an unset profile type reads as Authorize.
/// </summary>
public enum ProfileTypeUi
{
    Authorize = 0,
    WellsFargo = 1,
    ConnectWise = 2,
    // The payment profile form's names: an eCheck (bank account or card) goes through Authorize; a
    // credit account goes through no gateway (4: the Enterprise Server's 3 is a purchase order).
    Echeck = Authorize,
    CreditAccount = 4
}
