/*
 * Lists the accounts holding each kind of mailbox permission, one array per kind: send as, full
 * access, send on behalf, calendar and contacts.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Validators.Attributes;
using CoreValidators = System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for Exchange Server mailbox managers page
    /// </summary>
    public class MailboxPermissionsUi
    {
        /// <summary>
        /// Each array is null until set, and each is set on its own.
        /// </summary>
        public ExchangeAccountUi[] SendAsAccounts { get; set; }
        public ExchangeAccountUi[] FullAccessAccounts { get; set; }
        public ExchangeAccountUi[] OnBehalfOfAccounts { get; set; }
        public ExchangeAccountUi[] CalendarAccounts { get; set; }
        public ExchangeAccountUi[] ContactAccounts { get; set; }
    }
}
