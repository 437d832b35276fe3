/*
 * Exposes Exchange Online, Intune and password-reset operations as HTTP POST actions on the
 * MicrosoftOnlineServicesController partial class. Each action is a one-line pass-through: the
 * bound arguments go to the method of the same name on this.Provider, and the provider's result is
 * returned, with a few actions only turning a sequence into an array or list. Every action except
 * TestConnection and the first three takes an ExchangeOnlineCredentials object first, so each
 * request carries its own connection details and the actions shown keep no state between calls.
 * Many reads have a matching Set action that takes the same type, so a client can read an object,
 * edit it and post it back.
 */
namespace TalleRex.Core.Server.Controllers.Providers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
    using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
    using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
    using Providers = TalleRex.Providers;

    public partial class MicrosoftOnlineServicesController : ApiControllerBase
    {
        /// <summary>
        /// The three reads before the Exchange region take OrganizationO365Settings instead of
        /// Exchange credentials; the object is forwarded as bound, and any validation of it is left
        /// to the provider.
        /// </summary>
        [HttpPost]
        public Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneAndroidManagedStoreSettings GetIntuneAndroidManagedStoreSettings(
            Providers.Base.HostedSolution.OrganizationO365Settings settings) => this.Provider.GetIntuneAndroidManagedStoreSettings(settings);

        /// <summary>
        /// Same shape as the store-settings read: one settings object in, the provider's
        /// certificate model out, with no local checks.
        /// </summary>
        [HttpPost]
        public Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneApplePushNotificationCertificate GetIntuneApplePushNotificationCertificate(
            Providers.Base.HostedSolution.OrganizationO365Settings settings) => this.Provider.GetIntuneApplePushNotificationCertificate(settings);

        /// <summary>
        /// Last action outside the Exchange Online region; from here on, every action except
        /// TestConnection takes ExchangeOnlineCredentials as its first argument.
        /// </summary>
        [HttpPost]
        public Providers.Base.MicrosoftOnlineServices.AzureAD.PasswordResetPoliciesModel GetPasswordResetPoliciesModel(
            Providers.Base.HostedSolution.OrganizationO365Settings settings) => this.Provider.GetPasswordResetPoliciesModel(settings);

        #region Exchange Online

        /// <summary>
        /// Reads delegation for one named mailbox; SetMailboxDelegation takes a separate
        /// ExchangeOnlineMailboxDelegationUpdate type, so the object returned here is not what gets
        /// posted back.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxDelegation GetMailboxDelegation(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string mailboxName) => this.Provider.GetMailboxDelegation(credentials, mailboxName);

        /// <summary>
        /// Returns the same type as GetMailboxDelegation but takes no mailbox name, so which
        /// mailboxes the single result covers is decided by the provider.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxDelegation GetMailboxesDelegation(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials) => this.Provider.GetMailboxesDelegation(credentials);

        /// <summary>
        /// userPrincipalName is optional; when a request omits it, null reaches the provider
        /// unchanged, and the provider alone decides what a null name means for the list. The
        /// calendar, send-on-behalf, full-access and send-as lists below use the same pattern.
        /// </summary>
        [HttpPost]
        public Collection<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxFolderAccessItem> GetMailboxesContactsAccessUsers(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string? userPrincipalName = null) => this.Provider.GetMailboxesContactsAccessUsers(credentials, userPrincipalName);

        /// <summary>
        /// Writes delegation through the update type rather than the read model; being void, it can
        /// report failure only by an exception from the provider, which propagates out of the
        /// action unchanged.
        /// </summary>
        [HttpPost]
        public void SetMailboxDelegation(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string mailboxName,
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxDelegationUpdate delegation) => this.Provider.SetMailboxDelegation(credentials, mailboxName, delegation);

        /// <summary>
        /// Calendar counterpart of GetMailboxesContactsAccessUsers, returning the same
        /// ExchangeOnlineMailboxFolderAccessItem type, so a client can handle both folder lists
        /// with one code path.
        /// </summary>
        [HttpPost]
        public Collection<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxFolderAccessItem> GetMailboxesCalendarAccessUsers(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string? userPrincipalName = null) => this.Provider.GetMailboxesCalendarAccessUsers(credentials, userPrincipalName);

        /// <summary>
        /// Send-on-behalf entries have their own item type, distinct from the folder-access items;
        /// the optional name is forwarded exactly as in GetMailboxesContactsAccessUsers.
        /// </summary>
        [HttpPost]
        public Collection<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxSendOnBehalfItem> GetMailboxesSendOfBehalfUsers(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string? userPrincipalName = null) => this.Provider.GetMailboxesSendOfBehalfUsers(credentials, userPrincipalName);

        /// <summary>
        /// Full-access entries, with the optional name forwarded as bound and the provider's
        /// Collection returned directly.
        /// </summary>
        [HttpPost]
        public Collection<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxFullAccessItem> GetMailboxesFullAccessUsers(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string? userPrincipalName = null) => this.Provider.GetMailboxesFullAccessUsers(credentials, userPrincipalName);

        /// <summary>
        /// Send-as counterpart of the full-access list; the action keeps the provider method's name
        /// as it stands, and that name is the one clients call.
        /// </summary>
        [HttpPost]
        public Collection<Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxSendAsItem> GetMailboxesSensAsUsers(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string? userPrincipalName = null) => this.Provider.GetMailboxesSensAsUsers(credentials, userPrincipalName);

        /// <summary>
        /// The group type is fixed to DistributionGroupType.Distribution, so this endpoint cannot
        /// list other group kinds. ?.ToArray() turns the provider's sequence into an array, and a
        /// null result becomes a null response rather than an exception.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroupTableItem[]? GetExchangeOnlineDistributionGroups(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials) => this.Provider.GetExchangeOnlineDistributionGroups(credentials, Providers.Base.ExchangeOnlineServices.DistributionGroups.DistributionGroupType.Distribution)?.ToArray();

        /// <summary>
        /// Looks a group up by email address rather than identity, which lets a client test for an
        /// address clash before CreateDistributionGroup.
        /// </summary>
        [HttpPost]
        public bool DistributionGroupWithEmailAddressExists(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string emailAddress) => this.Provider.DistributionGroupWithEmailAddressExists(credentials, emailAddress);

        /// <summary>
        /// Finds groups by a member's primary email address, unlike
        /// GetExchangeOnlineDistributionGroups, which lists by type; the Collection is returned
        /// without array conversion.
        /// </summary>
        [HttpPost]
        public Collection<Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroupTableItem> GetExchangeOnlineDistributionGroupsByMember(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string memberPrimaryEmailAddress) => this.Provider.GetExchangeOnlineDistributionGroupsByMember(credentials, memberPrimaryEmailAddress);

        /// <summary>
        /// Reads the groups a mailbox belongs to; as with delegation, SetMailboxMemberOf takes a
        /// separate update type.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxMemberOf GetMailboxMemberOf(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string mailboxName) => this.Provider.GetMailboxMemberOf(credentials, mailboxName);

        /// <summary>
        /// The mailbox is addressed by mailboxName while the changes travel in memberOfList, all in
        /// one provider call.
        /// </summary>
        [HttpPost]
        public void SetMailboxMemberOf(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string mailboxName,
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxMemberOfUpdate memberOfList) => this.Provider.SetMailboxMemberOf(credentials, mailboxName, memberOfList);

        /// <summary>
        /// Returns the provider's List&lt;string&gt; directly; unlike the typed reads around it,
        /// the entries are plain strings.
        /// </summary>
        [HttpPost]
        public List<string> GetArchiveEnabledMailboxes(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials) => this.Provider.GetArchiveEnabledMailboxes(credentials);

        /// <summary>
        /// Read half of a round trip: SetMailboxFeatures accepts the same
        /// ExchangeOnlineMailoboxFeatures type, so a client can edit the returned object and post
        /// it back.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailoboxFeatures GetMailboxFeatures(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string mailboxName) => this.Provider.GetMailboxFeatures(credentials, mailboxName);

        /// <summary>
        /// Takes the whole features object rather than a list of changes, so fields a client leaves
        /// at their defaults are passed to the provider as they are.
        /// </summary>
        [HttpPost]
        public void SetMailboxFeatures(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string mailboxName,
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailoboxFeatures features) => this.Provider.SetMailboxFeatures(credentials, mailboxName, features);

        /// <summary>
        /// The only archive action with an option: enableAutoExpandingArchive is forwarded with the
        /// mailbox name, and the provider's ExchangeOnlineArchiveEnableResult is returned instead
        /// of void, so the outcome reaches the client.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineArchiveEnableResult EnableMailboxArchive(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string mailboxName,
            bool enableAutoExpandingArchive) => this.Provider.EnableMailboxArchive(credentials, mailboxName, enableAutoExpandingArchive);

        /// <summary>
        /// Void and keyed by mailbox name only; the response carries no result, so a client learns
        /// nothing from it beyond the absence of an exception.
        /// </summary>
        [HttpPost]
        public void StartManagedFolderAssistant(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string mailboxName) => this.Provider.StartManagedFolderAssistant(credentials, mailboxName);

        /// <summary>
        /// Creation takes the dedicated ExchangeOnlineCreateDistributionGroup type, not the
        /// general-settings model used afterwards; nothing is returned, so a client that needs the
        /// new group must look it up by address or identity.
        /// </summary>
        [HttpPost]
        public void CreateDistributionGroup(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            Providers.Base.ExchangeOnlineServices.DistributionGroups.ExchangeOnlineCreateDistributionGroup newDistributionGroup) => this.Provider.CreateDistributionGroup(credentials, newDistributionGroup);

        /// <summary>
        /// Deletes by identity string; success is signalled only by a response without an
        /// exception.
        /// </summary>
        [HttpPost]
        public void DeleteDistributionGroup(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.DeleteDistributionGroup(credentials, identity);

        /// <summary>
        /// Pairs with SetDistributionGroupGeneralSettings, which accepts the same
        /// ExchangeOnlineDistributionGroupGeneralSettings type.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.DistributionGroups.ExchangeOnlineDistributionGroupGeneralSettings GetDistributionGroupGeneralSettings(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.GetDistributionGroupGeneralSettings(credentials, identity);

        /// <summary>
        /// Unlike the other distribution-group setters, this one takes no identity argument, only
        /// the settings object.
        /// </summary>
        [HttpPost]
        public void SetDistributionGroupGeneralSettings(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            Providers.Base.ExchangeOnlineServices.DistributionGroups.ExchangeOnlineDistributionGroupGeneralSettings newSettings) => this.Provider.SetDistributionGroupGeneralSettings(credentials, newSettings);

        /// <summary>
        /// The whole managedBy array goes to the provider in one call, with no null or empty check
        /// here, so how an empty array is handled rests with the provider.
        /// </summary>
        [HttpPost]
        public void SetDistributionGroupManagers(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount[] managedBy) => this.Provider.SetDistributionGroupManagers(credentials, identity, managedBy);

        /// <summary>
        /// Mailbox read by identity, sitting among the group actions with the same
        /// credentials-plus-identity shape.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailbox GetExchangeOnlineMailbox(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.GetExchangeOnlineMailbox(credentials, identity);

        /// <summary>
        /// ?.ToArray() converts the provider's sequence, so a null list comes back as null;
        /// SetDistributionGroupEmailAdresses does the reverse conversion.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineEmailAddress[]? GetDistributionGroupEmailAdresses(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.GetDistributionGroupEmailAdresses(credentials, identity)?.ToArray();

        /// <summary>
        /// addresses?.ToList() turns the posted array into a list for the provider and keeps null
        /// as null, so a body without addresses reaches the provider as null rather than an empty
        /// list.
        /// </summary>
        [HttpPost]
        public void SetDistributionGroupEmailAdresses(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineEmailAddress[] addresses) => this.Provider.SetDistributionGroupEmailAdresses(credentials, identity, addresses?.ToList());

        /// <summary>
        /// Checks a single ExchangeOnlineEmailAddress per request, so a client with several
        /// addresses posts once for each.
        /// </summary>
        [HttpPost]
        public bool CheckEmailAdressesAvailability(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineEmailAddress address) => this.Provider.CheckEmailAdressesAvailability(credentials, address);

        /// <summary>
        /// Full group read by identity, separate from the narrower general-settings, mail-flow and
        /// permissions reads.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroup GetExchangeOnlineDistributionGroup(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.GetExchangeOnlineDistributionGroup(credentials, identity);

        /// <summary>
        /// Sends group membership changes as an update object, mirroring SetMailboxMemberOf for
        /// mailboxes.
        /// </summary>
        [HttpPost]
        public void UpdateDistributionGroupMemberOf(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroupMemberOfUpdate updates) => this.Provider.UpdateDistributionGroupMemberOf(credentials, identity, updates);

        /// <summary>
        /// SetDistributionGroupPermissions accepts the same type, giving a read-edit-write round
        /// trip.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroupPermissions GetDistributionGroupPermissions(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.GetDistributionGroupPermissions(credentials, identity);

        /// <summary>
        /// The group is chosen by the identity argument; the permissions object carries only the
        /// new values.
        /// </summary>
        [HttpPost]
        public void SetDistributionGroupPermissions(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroupPermissions permissions) => this.Provider.SetDistributionGroupPermissions(credentials, identity, permissions);

        /// <summary>
        /// The only Exchange action without credentials: it forwards no arguments, so whatever
        /// connection it checks is set up inside the provider.
        /// </summary>
        [HttpPost]
        public bool TestConnection() => this.Provider.TestConnection();

        /// <summary>
        /// Enable and disable are separate void actions keyed by identity; neither returns the new
        /// state, so a client that needs it reads the mailbox back with GetExchangeOnlineMailbox.
        /// </summary>
        [HttpPost]
        public void EnableMailbox(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.EnableMailbox(credentials, identity);

        /// <summary>
        /// Counterpart of EnableMailbox with the same arguments and the same void result.
        /// </summary>
        [HttpPost]
        public void DisableMailbox(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.DisableMailbox(credentials, identity);

        /// <summary>
        /// SetMailboxOofSettings accepts the same ExchangeOnlineOutOfOffice type, so the returned
        /// object can be edited and posted back.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineOutOfOffice GetMailboxOofSettings(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.GetMailboxOofSettings(credentials, identity);

        /// <summary>
        /// Writes the whole out-of-office object for the mailbox named by identity.
        /// </summary>
        [HttpPost]
        public void SetMailboxOofSettings(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineOutOfOffice settings) => this.Provider.SetMailboxOofSettings(credentials, identity, settings);

        /// <summary>
        /// Mail-flow read for a group; SetDistributionGroupMailFlow accepts the same type, with the
        /// identity passed separately.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.DistributionGroups.ExchangeOnlineDistributionGroupMailFlow GetDistributionGroupMailFlow(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.GetDistributionGroupMailFlow(credentials, identity);

        /// <summary>
        /// Writes mail-flow settings for the group named by identity in one provider call.
        /// </summary>
        [HttpPost]
        public void SetDistributionGroupMailFlow(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            Providers.Base.ExchangeOnlineServices.DistributionGroups.ExchangeOnlineDistributionGroupMailFlow mailFlow) => this.Provider.SetDistributionGroupMailFlow(credentials, identity, mailFlow);

        /// <summary>
        /// Account lookup by identity; ExchangeOnlineAccount is also the element type that
        /// SetDistributionGroupManagers takes.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount GetAccount(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.GetAccount(credentials, identity);

        /// <summary>
        /// Email existence check for contacts, the contact-side counterpart of
        /// DistributionGroupWithEmailAddressExists.
        /// </summary>
        [HttpPost]
        public bool ContactExistWithEmail(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string email) => this.Provider.ContactExistWithEmail(credentials, email);

        /// <summary>
        /// filter is a long forwarded unchanged, with no range check here; the provider's sequence
        /// is copied into an array with ?.ToArray().
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.Contacts.ExchangeOnlineContactsTableItem[] GetMailContacts(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            long filter) => this.Provider.GetMailContacts(credentials, filter)?.ToArray();

        /// <summary>
        /// Removes a contact by identity; void, like the other removals.
        /// </summary>
        [HttpPost]
        public void RemoveContact(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity)
            => this.Provider.RemoveContact(credentials, identity);

        /// <summary>
        /// Creation uses ExchangeOnlineCreateContact, while reads and updates use
        /// ExchangeOnlineContact, the same split as for distribution groups.
        /// </summary>
        [HttpPost]
        public void CreateContact(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            Providers.Base.ExchangeOnlineServices.Contacts.ExchangeOnlineCreateContact newContact)
            => this.Provider.CreateContact(credentials, newContact);

        /// <summary>
        /// Returns the ExchangeOnlineContact type that SetContact accepts.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.Contacts.ExchangeOnlineContact GetContact(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity)
            => this.Provider.GetContact(credentials, identity);

        /// <summary>
        /// Takes the identity and the contact object as separate arguments, so the target is chosen
        /// by identity.
        /// </summary>
        [HttpPost]
        public void SetContact(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            Providers.Base.ExchangeOnlineServices.Contacts.ExchangeOnlineContact contact)
            => this.Provider.SetContact(credentials, identity, contact);

        /// <summary>
        /// Sets one boolean for the mailbox; it is independent of the send-on-behalf flag, so
        /// changing both takes two requests.
        /// </summary>
        [HttpPost]
        public void SetMailboxMessageCopyForSentAsEnabled(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            bool messageCopyForSentAsEnabled) => this.Provider.SetMailboxMessageCopyForSentAsEnabled(credentials, identity, messageCopyForSentAsEnabled);

        /// <summary>
        /// Send-on-behalf counterpart of SetMailboxMessageCopyForSentAsEnabled, with the same
        /// shape.
        /// </summary>
        [HttpPost]
        public void SetMailboxMessageCopyForSendOnBehalfEnabled(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            bool messageCopyForSendOnBehalfEnabled) => this.Provider.SetMailboxMessageCopyForSendOnBehalfEnabled(credentials, identity, messageCopyForSendOnBehalfEnabled);

        /// <summary>
        /// The return type comes from the imported Contacts namespace and is the same type that
        /// SetContactMailFlow names in full.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineContactMailFlow GetContactMailFlow(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity)
            => this.Provider.GetContactMailFlow(credentials, identity);

        /// <summary>
        /// Writes contact mail-flow settings for the contact named by identity.
        /// </summary>
        [HttpPost]
        public void SetContactMailFlow(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            Providers.Base.ExchangeOnlineServices.Contacts.ExchangeOnlineContactMailFlow contactFlow)
            => this.Provider.SetContactMailFlow(credentials, identity, contactFlow);

        /// <summary>
        /// Mailbox mail-flow read; SetMailboxMailFlow accepts the same
        /// ExchangeOnlineMailboxMailFlow type.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxMailFlow GetMailboxMailFlow(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.GetMailboxMailFlow(credentials, identity);

        /// <summary>
        /// Writes the whole mail-flow object for the mailbox named by identity.
        /// </summary>
        [HttpPost]
        public void SetMailboxMailFlow(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxMailFlow mailFlow) => this.Provider.SetMailboxMailFlow(credentials, identity, mailFlow);

        #region Retention

        /// <summary>
        /// Tags and policies below each have list, single read, create, update and remove actions;
        /// the list is copied with ?.ToArray(), so a null result stays null.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineRetentionPolicyTag[]? GetRetentionPolicyTags(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials)
            => this.Provider.GetRetentionPolicyTags(credentials)?.ToArray();

        /// <summary>
        /// Single tag read by identity, returning the same type that create and update accept.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineRetentionPolicyTag GetRetentionPolicyTag(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity)
            => this.Provider.GetRetentionPolicyTag(credentials, identity);

        /// <summary>
        /// Tag creation returns the provider's ResultObject, unlike CreateRetentionPolicy, which is
        /// void.
        /// </summary>
        [HttpPost]
        public Providers.Base.ResultObjects.ResultObject CreateRetentionPolicyTag(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicyTag tag)
            => this.Provider.CreateRetentionPolicyTag(credentials, tag);

        /// <summary>
        /// Takes no identity argument, only the tag object, and returns a ResultObject like
        /// creation.
        /// </summary>
        [HttpPost]
        public Providers.Base.ResultObjects.ResultObject UpdateRetentionPolicyTag(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicyTag tag)
            => this.Provider.UpdateRetentionPolicyTag(credentials, tag);

        /// <summary>
        /// Removes a tag by identity; void, unlike tag create and update.
        /// </summary>
        [HttpPost]
        public void RemoveRetentionPolicyTag(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.RemoveRetentionPolicyTag(credentials, identity);

        /// <summary>
        /// Policy list, copied with ?.ToArray() so a null result stays null.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicy[]? GetRetentionPolicies(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials)
            => this.Provider.GetRetentionPolicies(credentials)?.ToArray();

        /// <summary>
        /// Single policy read by identity, returning the type that create and update accept.
        /// </summary>
        [HttpPost]
        public Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicy GetRetentionPolicy(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity)
            => this.Provider.GetRetentionPolicy(credentials, identity);

        /// <summary>
        /// Void, unlike CreateRetentionPolicyTag, so the response carries no result object.
        /// </summary>
        [HttpPost]
        public void CreateRetentionPolicy(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicy policy)
            => this.Provider.CreateRetentionPolicy(credentials, policy);

        /// <summary>
        /// Takes only the policy object, with no identity argument, and returns nothing.
        /// </summary>
        [HttpPost]
        public void UpdateRetentionPolicy(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            Providers.Base.ExchangeOnlineServices.Retentions.ExchangeOnlineRetentionPolicy policy)
            => this.Provider.UpdateRetentionPolicy(credentials, policy);

        /// <summary>
        /// Removes a policy by identity, mirroring RemoveRetentionPolicyTag.
        /// </summary>
        [HttpPost]
        public void RemoveRetentionPolicy(
            Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity) => this.Provider.RemoveRetentionPolicy(credentials, identity);

        #endregion

        #endregion
    }
}
