namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
public enum O365AgreementTypeUi  
{
    /// <summary>
    /// Corporate is 0 and the unset default; Trial is 3.
    /// </summary>
    Corporate       = 0,
    Government,
    Academic,
    Trial
}
