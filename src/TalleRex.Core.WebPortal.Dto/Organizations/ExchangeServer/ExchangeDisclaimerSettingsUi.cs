namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// This model display global settings Disclaimetrs/Signature page
    /// </summary>
    public class ExchangeDisclaimerSettingsUi
    {
        /// <summary>
        /// Null when no default is selected.
        /// </summary>
        public int? DefaultDisclaimerId { get; set; }
    }
}
