/*
 * Collects the mailbox wizard input: the user to create, the journaling choices, the accounts that
 * already exist, and which user-creation option applies.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Validators.Attributes;
using CoreValidators = System.ComponentModel.DataAnnotations;
using DtoOrganization = TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for Exchange Server mailbox wizard page
    /// </summary>
    public class MailboxCreateUi
    {
        public OrgUserCreationModel UserModel { get; set; }

        /// <summary>
        /// JournalingRuleId is a plain int, so no rule picked reads as zero.
        /// </summary>
        public int JournalingRuleId { get; set; }

        public JournalingRuleScopeUi JournalingRuleScope { get; set; }

        public bool EnableJournaling { get; set; }

        public bool JournalingVisible { get; set; }

        /// <summary>
        /// ExistingAccounts uses the row model from the enterprise storage namespace.
        /// </summary>
        public EnterpriseStorage.ExchangeAccountRow[] ExistingAccounts { get; set; }

        public MailboxCreateUserOption MailboxCreateUserOption { get; set; }
    }
}
