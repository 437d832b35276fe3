using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// This model is instance of template for old requests
    /// </summary>
    public class ExchangeMailboxRuleInstanceUi : ExchangeMailboxRuleUi
    {
        /// <summary>
        /// Adds account, identity and priority to the fields inherited from ExchangeMailboxRuleUi.
        /// </summary>
        public string AccountName { get; set; }
        public string Identity { get; set; }
        public int Priority { get; set; }
        public bool IsFromTemplate { get; set; }
    }
}
