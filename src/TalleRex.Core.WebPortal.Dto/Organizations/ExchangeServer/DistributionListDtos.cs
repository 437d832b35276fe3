/*
 * Groups the portal models for distribution lists: creation, general edit, mail flow, permissions,
 * group membership, table rows and the paged table filter. They hold only data. Members and
 * managers appear as ExchangeAccountUi arrays on the edit pages, while creation takes managers as
 * an int array. Journaling settings repeat across the create and edit models as a rule id, a
 * scope, and enable and visibility flags.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    public class DistributionListMemberOfUi
    {
        public bool SecurityGroupsEnabled { get; set; }
        public ExchangeAccountUi[] Groups { get; set; }
    }

    /// <summary>
    /// Creation input keeps Name and DomainName as separate strings, and ManagedBy holds numeric
    /// ids rather than account models.
    /// </summary>
    public class DistributionListCreateUi
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string DomainName { get; set; }
        public int[] ManagedBy { get; set; }
        public bool EnableJournaling { get; set; }
        public bool JournalingVisible { get; set; }
        /// <summary>
        /// JournalingRuleId is a plain int, so an unset rule reads as zero rather than null.
        /// </summary>
        public int JournalingRuleId { get; set; }
        public JournalingRuleScopeUi JournalingRuleScope { get; set; }
    }

    /// <summary>
    /// Ui model for Exchange Server distribution list edit general settings page
    /// </summary>
    public class DistributionListEditGeneralUi
    {
        public string DisplayName { get; set; }
        /// <summary>
        /// ManagerAccount is an array here, unlike the single manager id and display-name strings
        /// on the mail flow and permissions models.
        /// </summary>
        public ExchangeAccountUi[] ManagerAccount { get; set; }
        public bool EnableJournaling { get; set; }
        public bool JournalingVisible { get; set; }
        public int JournalingRuleId { get; set; }
        public JournalingRuleScopeUi JournalingRuleScope { get; set; }
        public bool HideFromAddressBook { get; set; }
        public int OrganizationLocationId { get; set; }
        public string Notes { get; set; }
        public ExchangeAccountUi[] MembersAccounts { get; set; }
    }

    /// <summary>
    /// UI model of DistributionListMailFlow
    /// </summary>
    public class DistributionListMailFlowUi
    {
        public AcceptMessagesType AcceptMessagesType { get; set; }
        public RejectMessagesType RejectMessagesType { get; set; }
        public ExchangeAccountUi[] AcceptAccounts { get; set; }
        public ExchangeAccountUi[] RejectAccounts { get; set; }
        public bool RequireAuthenticated { get; set; }
        public string ExchangeAccountId { get; set; }
        public string DisplayName { get; set; }
        public string DistributionGroup { get; set; }
        public string Notes { get; set; }
        public int OrganizationLocationId { get; set; }
        public string DistributionGroupAccountId { get; set; }
        public string ManagerAccountId { get; set; }
        public string ManagerDisplayName { get; set; }
        public bool HideFromAddressBook { get; set; }
    }

    /// <summary>
    /// Ui model for Exchange Server distribution list managers page
    /// </summary>
    public class DistributionListPermissionsUi
    {
        /// <summary>
        /// Holds the same identity fields as the mail flow model, with send-on-behalf and send-as
        /// account arrays in place of the accept and reject lists.
        /// </summary>
        public ExchangeAccountUi[] SendOnBehalfAccounts { get; set; }
        public ExchangeAccountUi[] SendAsAccounts { get; set; }
        public string ExchangeAccountId { get; set; }
        public string DisplayName { get; set; }
        public string DistributionGroup { get; set; }
        public string Notes { get; set; }
        public int OrganizationLocationId { get; set; }
        public string DistributionGroupAccountId { get; set; }
        public string ManagerAccountId { get; set; }
        public string ManagerDisplayName { get; set; }
        public bool HideFromAddressBook { get; set; }
    }

    public class DistributionListRow
    {
        public int AccountId { get; set; }
        public string DisplayName { get; set; }
        public string PrimaryEmailAddress { get; set; }
    }

    /// <summary>
    /// Extends the shared paged search filter with location, account type and organization item id;
    /// Location and OrgItemId are ints, so an unset value reads as zero.
    /// </summary>
    public class DistributionListTableFilter : TableSearchPagedFilter
    {
        public int Location { get; set; }
        public ExchangeAccountType AccountType { get; set; }
        public int OrgItemId { get; set; }
    }
}
