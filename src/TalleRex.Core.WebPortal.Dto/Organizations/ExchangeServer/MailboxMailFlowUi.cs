/*
 * Models a mailbox's mail flow page: forwarding to one account, send-on-behalf delegates, accept
 * and reject sender lists, and the sender authentication requirement.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using CoreValidators = System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for Exchange Server mailbox mail flow page
    /// </summary>
    public class MailboxMailFlowUi
    {
        public bool EnableForwarding { get; set; }
        /// <summary>
        /// A single account, unlike the array-valued lists below it.
        /// </summary>
        public ExchangeAccountUi ForwardingAccount { get; set; }
        public bool DoNotDeleteOnForward { get; set; }
        public ExchangeAccountUi[] SendOnBehalfAccounts { get; set; }
        public ExchangeAccountUi[] AcceptAccounts { get; set; }
        public ExchangeAccountUi[] RejectAccounts { get; set; }
        public bool RequireSenderAuthentication { get; set; }
    }
}
