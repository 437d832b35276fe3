/*
 * Declares Mapperly mapping methods that convert the hosted-solution Exchange models for contacts
 * and dynamic distribution groups into the web portal's UI models and back. Each partial method
 * body is generated at build time by the Riok.Mapperly source generator. The generator copies
 * members whose names match and follows the attributes: MapperIgnoreTarget leaves a destination
 * member unassigned, MapperIgnoreSource drops a source member, and MapProperty pairs members whose
 * names differ. In every group-settings pair, the UI members ignored as targets in the to-UI
 * method are ignored as sources in the from-UI method, so both attribute lists of a pair have to
 * be edited together. Members that only the UI carries never reach the hosted-solution models, so
 * a model mapped to the UI and back does not get every member restored.
 */
using System.Linq;

using Riok.Mapperly.Abstractions;
using HostedSolution = TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Builds a hosted-solution contact from the contact editor model. Id, Owner and OrganizationId
    /// are not assigned, so the returned contact keeps the values its construction gives them and
    /// does not identify a stored contact by itself. AlertFilter, ExchangeItem and the two text
    /// members are also left unassigned. Every other ExchangeContact member is filled from a
    /// same-named member of ExchangeContactUi, so a property added under the same name to both
    /// types flows through without any change to this declaration.
    /// </summary>
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Id))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Owner))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.OrganizationId))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.AlertFilter))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.ExchangeItem))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.MailboxModeTexts))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.BlackBerryUserTexts))]
    public static partial HostedSolution.ExchangeContact ToExchangeContact(Dto.Organizations.ExchangeServer.ExchangeContactUi source);

    /// <summary>
    /// Projects a contact onto the mail-flow view model and can be called as
    /// contact.ToContactsMailFlowUi(). Nothing here reads BypassListDelivery, EmailAddresses or
    /// IsUcsEnabled. Listing them as ignored sources keeps the generator from reporting them as
    /// unmapped. Everything else is copied by matching name, so the view model receives the contact
    /// members it shares a name with.
    /// </summary>
    [MapperIgnoreSource(nameof(HostedSolution.ExchangeContact.BypassListDelivery))]
    [MapperIgnoreSource(nameof(HostedSolution.ExchangeContact.EmailAddresses))]
    [MapperIgnoreSource(nameof(HostedSolution.ExchangeContact.IsUcsEnabled))]
    public static partial Dto.Organizations.ExchangeServer.ContactsMailFlowUi ToContactsMailFlowUi(this HostedSolution.ExchangeContact source);



    /// <summary>
    /// Reverse of ToContactsMailFlowUi. The returned contact is incomplete: its identity, name,
    /// organisation, phone, address, notes and account members are all ignored as targets and keep
    /// their construction values. Only members outside this list that ContactsMailFlowUi also has
    /// are filled. The result can carry mail-flow settings but cannot stand in for a full contact.
    /// For example, a mail-flow model taken from a contact with DisplayName set yields a contact
    /// whose DisplayName is unassigned.
    /// </summary>
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Id))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Owner))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.OrganizationId))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.DisplayName))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.AccountName))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.EmailAddress))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.HideFromAddressBook))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.FirstName))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Initials))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.LastName))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.JobTitle))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Company))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Department))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Office))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.ManagerAccount))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.BusinessPhone))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Fax))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.HomePhone))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.MobilePhone))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Pager))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.WebPage))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Address))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.City))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.State))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Zip))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Country))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.Notes))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.UseMapiRichTextFormat))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.SAMAccountName))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.AlertFilter))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.ExchangeItem))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.MailboxModeTexts))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeContact.BlackBerryUserTexts))]
    public static partial HostedSolution.ExchangeContact ToExchangeContact(Dto.Organizations.ExchangeServer.ContactsMailFlowUi source);

    /// <summary>
    /// Fills the delivery management view model from the group's delivery settings. Many UI-only
    /// members are left unassigned and keep their construction values. These are the size limits,
    /// the quotas and their Unlimited switches, the retention settings, the password and
    /// notification fields, the recipient filter switches, the status and texts, and the group id,
    /// group and Item references. Anything that displays them must set them after this call. The
    /// remaining members copy by matching name.
    /// ToExchangeDynamicDistributionGroupDeliveryManagement ignores the same names as sources, so a
    /// new UI-only member needs an entry in both lists.
    /// </summary>
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.MaxSendSize))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.MaxReceiveSize))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.HiddenFromAddressListEnabled))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.WindowsEmailAddress))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ExchangeModeTexts))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ExchangeDynamicDistributionGroup))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ExchangeDetailsTexts))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.Status))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.DefaultPublicFolderMailbox))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ExchangeDynamicDistributionGroupId))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.Item))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.IssueWarningQuota))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ProhibitSendQuota))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ProhibitSendReceiveQuota))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.IssueWarningQuotaUnlimited))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ProhibitSendReceiveQuotaUnlimited))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ProhibitSendQuotaUnlimited))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.RetainDeletedItemsFor))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.UseDatabaseRetentionDefaults))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.setPassword))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.sendNotificationToUser))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.password))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.useExistingPassword))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.filterTypeExternalRecipients))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.filterTypeEnterpriseRecipients))]
    public static partial Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi ToDeliveryManagementUi(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement source);

    /// <summary>
    /// Turns the edited delivery management view model back into a hosted-solution delivery
    /// settings object and is callable as
    /// ui.ToExchangeDynamicDistributionGroupDeliveryManagement(). On the source side it skips
    /// exactly the UI-only members that ToDeliveryManagementUi leaves unassigned. On the target
    /// side it leaves unassigned the identity, ownership, membership, custom attribute, storage
    /// limit, date and delivery-report members, as well as the accept and reject sender lists. The
    /// result carries only the members outside both lists. A settings object mapped to the UI and
    /// back therefore has its sender lists, members and custom attributes at construction values
    /// rather than the originals.
    /// </summary>
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.MaxSendSize))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.MaxReceiveSize))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.HiddenFromAddressListEnabled))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.WindowsEmailAddress))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ExchangeModeTexts))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ExchangeDynamicDistributionGroup))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ExchangeDetailsTexts))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.Status))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.DefaultPublicFolderMailbox))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ExchangeDynamicDistributionGroupId))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.Item))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.IssueWarningQuota))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ProhibitSendQuota))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ProhibitSendReceiveQuota))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.IssueWarningQuotaUnlimited))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ProhibitSendReceiveQuotaUnlimited))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.ProhibitSendQuotaUnlimited))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.RetainDeletedItemsFor))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.UseDatabaseRetentionDefaults))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.setPassword))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.sendNotificationToUser))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.password))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.useExistingPassword))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.filterTypeExternalRecipients))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi.filterTypeEnterpriseRecipients))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.DisplayName))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.Alias))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute13))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute14))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute15))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExtensionCustomAttribute1))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExtensionCustomAttribute2))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExtensionCustomAttribute3))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExtensionCustomAttribute4))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExtensionCustomAttribute5))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ManagedBy))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.DisplayName))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.DisplayNamePowershellValue))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.OrganizationalUnit))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.HasSPController))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.GroupType))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.Owner))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.OrganizationId))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExchangeMembers))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.GroupMailbox))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.AddressListPaths))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.Email))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.EmailPolicyEnabled))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.HiddenFromAddressListEnabled))]
    // Extra ignore targen mappings
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.AcceptMessagesOnlyFrom))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.AcceptMessagesOnlyFromDLMembers))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.AcceptMessagesOnlyFromSendersOrMembers))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.AllUsets))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.RejectMessagesFrom))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.RejectMessagesFromDLMembers))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.RejectMessagesFromSendersOrMembers))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExchangeBackend))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.GroupMemberState))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.GroupMemberAutoCompleteText))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.HasLinkedUser))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.LinkedUserLocation))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExchangeGroupSize))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.Notes))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.StorageLimitUseDatabaseDefaults))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.StorageLimitIssueWarningQuotaUnlimited))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.StorageLimitIssueWarningQuotaValue))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.StorageLimitProhibitSendQuotaUnlimited))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.StorageLimitProhibitSendQuotaValue))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.StorageLimitProhibitSendAndReceiveQuotaUnlimited))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.StorageLimitProhibitSendAndReceiveQuotaValue))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.IndividualMailboxUsageLocation))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExchangeModeTexts))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.StorageUsed))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.MemberCount))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ManagedByOptions))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.Members))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute1))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute2))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute3))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute4))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute5))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute6))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute7))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute8))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute9))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute10))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute11))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CustomAttribute12))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExtensionCustomAttribute1))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExtensionCustomAttribute2))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExtensionCustomAttribute3))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExtensionCustomAttribute4))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ExtensionCustomAttribute5))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CreatedDate))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ModifiedDate))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.SimpleDisplayName))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.CalendarVersionStoreEnabled))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.GroupExternalMemberCount))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ReportToManagerEnabled))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.ReportToOriginatorEnabled))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.SendDeliveryReportsTo))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.SendOofMessageToOriginatorEnabled))]
    [MapperIgnoreTarget(nameof(HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement.SimpleExternalMembers))]
    public static partial HostedSolution.ExchangeDynamicDistributionGroupDeliveryManagement ToExchangeDynamicDistributionGroupDeliveryManagement(this Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DeliveryManagementUi source);

    /// <summary>
    /// Copies transport moderation notification flags to their UI counterpart with no attributes,
    /// so every member is linked by name alone. Renaming a member on one side without adding a
    /// MapProperty here would break that link.
    /// </summary>
    public static partial Dto.Organizations.ExchangeServer.DynamicDistributionGroups.TransportModerationNotificationFlagsUi ToTransportModerationNotificationFlagsUi(HostedSolution.ExchangeDynamicDistributionGroupTransportModerationNotificationFlags source);

    /// <summary>
    /// Inverse of ToTransportModerationNotificationFlagsUi, and likewise configured only by names.
    /// Members that have identical names on both types are copied back unchanged.
    /// </summary>
    public static partial HostedSolution.ExchangeDynamicDistributionGroupTransportModerationNotificationFlags ToExchangeDynamicDistributionGroupTransportModerationNotificationFlags(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.TransportModerationNotificationFlagsUi source);

    /// <summary>
    /// Builds the message approval view model. The group id, group reference and Item exist only on
    /// the UI side and are left unassigned, so a caller that needs the group link must set it after
    /// mapping. All other members copy by name.
    /// </summary>
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MessageApprovalUi.ExchangeDynamicDistributionGroupId))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MessageApprovalUi.ExchangeDynamicDistributionGroup))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MessageApprovalUi.Item))]
    public static partial Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MessageApprovalUi ToMessageApprovalUi(HostedSolution.ExchangeDynamicDistributionGroupMessageApproval source);

    /// <summary>
    /// Maps an edited message approval model back and is callable as
    /// ui.ToExchangeDynamicDistributionGroupMessageApproval(). The three UI-only members that
    /// ToMessageApprovalUi ignores as targets are ignored here as sources, so whatever the UI holds
    /// in them never reaches the hosted-solution object.
    /// </summary>
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MessageApprovalUi.ExchangeDynamicDistributionGroupId))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MessageApprovalUi.ExchangeDynamicDistributionGroup))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MessageApprovalUi.Item))]
    public static partial HostedSolution.ExchangeDynamicDistributionGroupMessageApproval ToExchangeDynamicDistributionGroupMessageApproval(this Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MessageApprovalUi source);

    /// <summary>
    /// Converts one group email entry for display. The MapProperty lines pair Email with
    /// EmailAddress and Primary with IsPrimary because their names differ; without them, these
    /// pairs would not be linked. For example, an entry whose Primary is true yields a view model
    /// whose IsPrimary is true, and the address string is assigned as is. The target type lives in
    /// the ActiveUsers namespace, so group and user email addresses share one view model.
    /// </summary>
    [MapProperty(nameof(HostedSolution.ExchangeDynamicDistributionGroupEmail.Email), nameof(Dto.Organizations.Organization.ActiveUsers.ExchangeEmailAddressUi.EmailAddress))]
    [MapProperty(nameof(HostedSolution.ExchangeDynamicDistributionGroupEmail.Primary), nameof(Dto.Organizations.Organization.ActiveUsers.ExchangeEmailAddressUi.IsPrimary))]
    public static partial Dto.Organizations.Organization.ActiveUsers.ExchangeEmailAddressUi ToExchangeEmailAddressUi(HostedSolution.ExchangeDynamicDistributionGroupEmail source);

    /// <summary>
    /// Mirrors ToExchangeEmailAddressUi: EmailAddress goes to Email and IsPrimary goes to Primary.
    /// The two methods must keep their pairs mirrored. Otherwise an address list edited in the UI
    /// comes back with the address or the primary flag unassigned.
    /// </summary>
    [MapProperty(nameof(Dto.Organizations.Organization.ActiveUsers.ExchangeEmailAddressUi.EmailAddress), nameof(HostedSolution.ExchangeDynamicDistributionGroupEmail.Email))]
    [MapProperty(nameof(Dto.Organizations.Organization.ActiveUsers.ExchangeEmailAddressUi.IsPrimary), nameof(HostedSolution.ExchangeDynamicDistributionGroupEmail.Primary))]
    public static partial HostedSolution.ExchangeDynamicDistributionGroupEmail ToExchangeDynamicDistributionGroupEmail(Dto.Organizations.Organization.ActiveUsers.ExchangeEmailAddressUi source);

    /// <summary>
    /// Builds the email options view model. As with the other group settings, the group id, group
    /// reference and Item are UI-only and left unassigned, while every other member copies by
    /// matching name.
    /// </summary>
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.EmailOptionsUi.ExchangeDynamicDistributionGroupId))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.EmailOptionsUi.ExchangeDynamicDistributionGroup))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.EmailOptionsUi.Item))]
    public static partial Dto.Organizations.ExchangeServer.DynamicDistributionGroups.EmailOptionsUi ToEmailOptionsUi(HostedSolution.ExchangeDynamicDistributionGroupEmailOptions source);

    /// <summary>
    /// Maps edited email options back and is callable as an extension on the view model. It skips
    /// the same three UI-only members as sources, so they never reach
    /// ExchangeDynamicDistributionGroupEmailOptions.
    /// </summary>
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.EmailOptionsUi.ExchangeDynamicDistributionGroupId))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.EmailOptionsUi.ExchangeDynamicDistributionGroup))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.EmailOptionsUi.Item))]
    public static partial HostedSolution.ExchangeDynamicDistributionGroupEmailOptions ToExchangeDynamicDistributionGroupEmailOptions(this Dto.Organizations.ExchangeServer.DynamicDistributionGroups.EmailOptionsUi source);

    /// <summary>
    /// Builds the mail tip view model from the group's mail tip settings. The UI-only group id,
    /// group reference and Item are left unassigned for the caller to fill, and the other members
    /// copy by name.
    /// </summary>
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MailTipUi.ExchangeDynamicDistributionGroupId))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MailTipUi.ExchangeDynamicDistributionGroup))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MailTipUi.Item))]
    public static partial Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MailTipUi ToMailTipUi(HostedSolution.ExchangeDynamicDistributionGroupMailTip source);

    /// <summary>
    /// Maps an edited mail tip model back and is callable as
    /// ui.ToExchangeDynamicDistributionGroupMailTip(). The three UI-only members are dropped, so
    /// only same-named settings members are copied.
    /// </summary>
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MailTipUi.ExchangeDynamicDistributionGroupId))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MailTipUi.ExchangeDynamicDistributionGroup))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MailTipUi.Item))]
    public static partial HostedSolution.ExchangeDynamicDistributionGroupMailTip ToExchangeDynamicDistributionGroupMailTip(this Dto.Organizations.ExchangeServer.DynamicDistributionGroups.MailTipUi source);

    /// <summary>
    /// Builds the delegation view model. Only the group id and group reference are ignored here;
    /// unlike the other settings pairs, there is no Item entry. Every remaining view model member
    /// is therefore expected to find a same-named member on the delegation object.
    /// </summary>
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.GroupDelegationUi.ExchangeDynamicDistributionGroupId))]
    [MapperIgnoreTarget(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.GroupDelegationUi.ExchangeDynamicDistributionGroup))]
    public static partial Dto.Organizations.ExchangeServer.DynamicDistributionGroups.GroupDelegationUi ToGroupDelegationUi(HostedSolution.ExchangeDynamicDistributionGroupDelegation source);

    /// <summary>
    /// Maps an edited delegation model back and is callable as an extension. It drops the same two
    /// UI-only members as sources, so a group link set on the view model does not flow into the
    /// hosted-solution object.
    /// </summary>
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.GroupDelegationUi.ExchangeDynamicDistributionGroupId))]
    [MapperIgnoreSource(nameof(Dto.Organizations.ExchangeServer.DynamicDistributionGroups.GroupDelegationUi.ExchangeDynamicDistributionGroup))]
    public static partial HostedSolution.ExchangeDynamicDistributionGroupDelegation ToExchangeDynamicDistributionGroupDelegation(this Dto.Organizations.ExchangeServer.DynamicDistributionGroups.GroupDelegationUi source);
}
