namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
public enum O365AgreementTypeUi  
{
    /// <summary>
    /// Corporate is 0 and the unset default; Trial is 3.
    /// </summary>
    Corporate       = 0,
    Government,
    Academic,
    Trial,
    /// <summary>
    /// Csp and Nce are the agreements of offers that come from the partner programs, which the offer
    /// form does not let users pick.
    /// </summary>
    Csp,
    Nce
}
