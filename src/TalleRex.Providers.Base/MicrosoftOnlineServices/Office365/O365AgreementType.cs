namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// The licence agreement an Office 365 offer is sold under; members and values as the portal's
/// O365AgreementTypeUi (Corporate is 0 and the default).
/// </summary>
public enum O365AgreementType
{
    Corporate = 0,
    Government,
    Academic,
    Trial,
    Csp,
    Nce
}
