namespace TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

/// <summary>
/// Authorize is zero, so an unset profile type reads as Authorize.
/// </summary>
public enum ProfileTypeUi
{
    Authorize = 0,
    WellsFargo = 1,
    ConnectWise = 2
}
