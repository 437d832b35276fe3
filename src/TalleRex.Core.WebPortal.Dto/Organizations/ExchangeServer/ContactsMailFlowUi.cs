namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for Exchange Server contact m mail flow page
    /// </summary>
    public class ContactsMailFlowUi
    {
        /// <summary>
        /// No initializers, so either list can be null.
        /// </summary>
        public Organization.ExchangeAccountUi[] AcceptAccounts { get; set; }
        public Organization.ExchangeAccountUi[] RejectAccounts { get; set; }
        public bool RequireSenderAuthentication { get; set; }
    }
}
