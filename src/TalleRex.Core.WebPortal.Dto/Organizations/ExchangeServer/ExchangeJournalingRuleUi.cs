namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for Exchange Server journalling rules model (global settings)
    /// </summary>
    public class ExchangeJournalingRuleUi
    {
        public string DisplayName { get; set; }
        /// <summary>
        /// No initializer, so it can be null.
        /// </summary>
        public ExchangeSendConnectorUi SendConnector { get; set; }
    }
}
