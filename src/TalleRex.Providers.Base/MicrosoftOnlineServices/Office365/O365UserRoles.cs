namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// The Microsoft 365 administrator roles of a user as flags; each admin role stands for one Entra
/// directory role template. The portal's O365UserRolesUi takes the same bits.
/// </summary>
[Flags]
public enum O365UserRoles
{
    None = 0,
    User = 1,
    CompanyAdmin = 2,
    BillingAdmin = 4,
    ExchangeAdmin = 8,
    HelpdeskAdmin = 16,
    SharePointAdmin = 32,
    ServiceAdmin = 64,
    UserAccountAdmin = 128,
    LicenseAdmin = 256
}
