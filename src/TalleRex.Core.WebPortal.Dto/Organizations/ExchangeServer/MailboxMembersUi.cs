using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for Exchange Server mutual groups of mailbox UI
    /// </summary>
    public class MailboxMembersUi
    {
        public bool SecurityGroupsEnabled { get; set; }
        public ExchangeAccountUi[] Accounts { get; set; }
        /// <summary>
        /// Carrying both the current and the previous lists lets additions and removals be found by
        /// comparing them.
        /// </summary>
        public ExchangeAccountUi[] OldAccounts { get; set; }
    }
}
