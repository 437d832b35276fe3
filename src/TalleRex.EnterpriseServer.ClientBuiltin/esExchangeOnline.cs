/*
 * Exposes the Exchange Online operations of one controller as awaitable methods that client code
 * can call without blocking. The constructor builds a single esExchangeOnlineController from four
 * injected dependencies and keeps it in a read-only field, so every call on an instance goes to
 * the same controller. Most methods run a synchronous controller method on the thread pool through
 * Task.Run and return its result. A smaller set awaits controller methods that already return
 * tasks and adds no thread hop. Results typed as arrays are often built with ToArray from whatever
 * sequence the controller returns, and array arguments are sometimes turned into lists before they
 * are passed on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Code.ExchangeOnline;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// Holds no state of its own beyond the controller reference, and adds no checks, caching,
    /// retries or logging. Each method's behaviour on bad input, missing items or remote failure is
    /// whatever the controller does. Callers can issue several calls at once on one instance, and
    /// those calls then run concurrently against the same controller object.
    /// </summary>
    public class esExchangeOnline
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so the dependencies given at
        /// construction, including the security context, apply to every later call on this
        /// instance.
        /// </summary>
        private readonly esExchangeOnlineController _base;
        /// <summary>
        /// The four arguments are handed straight to the controller constructor without null checks
        /// here. Any validation of them, and any exception from it, therefore happens while this
        /// object is being built, not when a method is first called.
        /// </summary>
        public esExchangeOnline(IExchangeOnlineController exchangeOnlineController, IDataProvider dataProvider, IDbContextFactory dbContextFactory, SecurityContext securityContext)
        {
            _base = new esExchangeOnlineController(exchangeOnlineController, dataProvider, dbContextFactory, securityContext);
        }
        /// <summary>
        /// Shows the most common pattern in this class: the synchronous controller call runs inside
        /// Task.Run, and once it finishes, ToArray copies its sequence into a new array. If the
        /// controller returned null, ToArray would throw ArgumentNullException, and the awaiting
        /// caller would see that exception.
        /// </summary>
        public async Task<ExchangeOnlineRMSTemplate[]> GetRMSTemplateAsync(int itemId)
        {
            return (await Task.Run(() => { return _base.GetRMSTemplate(itemId); })).ToArray();
        }
        /// <summary>
        /// Uses the same Task.Run and ToArray pattern for the organization identified by itemId, so
        /// an empty sequence from the controller comes back as a zero-length array, not null.
        /// </summary>
        public async Task<ExchangeOnlineOMEConfiguration[]> GetOMEConfigurationAsync(int itemId)
        {
            return (await Task.Run(() => { return _base.GetOMEConfiguration(itemId); })).ToArray();
        }
        /// <summary>
        /// The array returned here is a new one made by ToArray, so a caller can change its length
        /// or contents without touching any list the controller might hold.
        /// </summary>
        public async Task<ExchangeOnlineDataClassification[]> GetDataClassificationAsync(int itemId)
        {
            return (await Task.Run(() => { return _base.GetDataClassification(itemId); })).ToArray();
        }
        /// <summary>
        /// accountTypes is passed on as a raw string. This method does not parse or check it, so
        /// the format the controller expects must come from the caller.
        /// </summary>
        public async Task<ExchangeAccount[]> GetExchangeOnlineAccountsAsync(int itemId, string accountTypes)
        {
            return (await Task.Run(() => { return _base.GetExchangeOnlineAccounts(itemId, accountTypes); })).ToArray();
        }
        /// <summary>
        /// The controller method is awaited directly with no Task.Run, because it already returns
        /// an awaitable whose result has the array type. Any synchronous work it does before its
        /// first await runs on the caller's thread.
        /// </summary>
        public async Task<ExchangeOnlineMailboxTableItem[]> GetExchangeOnlineMailboxesFromGraphAsync(int itemId)
        {
            return await _base.GetExchangeOnlineMailboxesFromGraph(itemId);
        }
        /// <summary>
        /// Returns the controller's account object as it is, with no conversion, so a null from the
        /// controller reaches the caller as null.
        /// </summary>
        public async Task<ExchangeAccount> GetAccountByIdAsync(int itemId, int accountId)
        {
            return await Task.Run(() => { return _base.GetAccountById(itemId, accountId); });
        }
		/// <summary>
		/// The accountIds array is handed to the controller unchanged and is not copied first. The
		/// resulting sequence is then made into a new array, so a null result would throw when the
		/// task is awaited.
		/// </summary>
		public async Task<ExchangeAccount[]> GetAccountsByIdsAsync(int itemId, int[] accountIds)
		{
			return (await Task.Run(() => { return _base.GetAccountsByIds(itemId, accountIds); })).ToArray();
		}
		/// <summary>
		/// Has the same signature as GetAccountByIdAsync but calls a different controller method,
		/// so swapping one for the other changes which lookup runs even though the types match.
		/// </summary>
		public async Task<ExchangeAccount> GetAccountByIdWithOnlineTypesAsync(int itemId, int accountId)
        {
            return await Task.Run(() => { return _base.GetAccountByIdWithOnlineTypes(itemId, accountId); });
        }
		/// <summary>
		/// The boolean is passed through from the controller exactly, and no fallback value is used
		/// when the controller throws.
		/// </summary>
		public async Task<bool> IsOrganizationModernAuthenticationEnabledAsync(int itemId)
		{
			return await Task.Run(() => { return _base.IsOrganizationModernAuthenticationEnabled(itemId); });
		}
		/// <summary>
		/// The lambda is an expression with no return value, so Task.Run yields a plain Task that
		/// completes when the controller's setter returns or faults.
		/// </summary>
		public async Task SetOrganizationModernAuthenticationAsync(int itemId, bool modernAuthenticationEnabled)
		{
			await Task.Run(() => _base.SetOrganizationModernAuthentication(itemId, modernAuthenticationEnabled));
		}
		/// <summary>
		/// The three optional flags default to logging errors, not filling in email security, and
		/// not using the simple variant. Callers that leave them out get those values, and all ten
		/// arguments reach the controller in the same order they are declared here.
		/// </summary>
		public async Task<ExchangeOnlineMailboxesPaged> GetExchangeOnlineMailboxesAsync(int itemId, string accountTypes, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool writeErrorToLog = true, bool populateEmailSecurity = false, bool simpleVariant = false)
        {
            return await Task.Run(() => { return _base.GetExchangeOnlineMailboxes(itemId, accountTypes, filterColumn, filterValue, sortColumn, startRow, maximumRows, writeErrorToLog, populateEmailSecurity, simpleVariant); });
        }
        /// <summary>
        /// startRow and maximumRows are forwarded without range checks, so any paging limits, such
        /// as on negative or zero values, are set by the controller.
        /// </summary>
        public async Task<ExchangeOnlinePublicFoldersPaged> GetExchangeOnlinePublicFoldersAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() => { return _base.GetExchangeOnlinePublicFolders(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows); });
        }
        /// <summary>
        /// The mailbox is named by a string here, not by the numeric account id some other methods
        /// use. The lookup key and its expected format are decided by the controller.
        /// </summary>
        public async Task<ExchangeOnlineMailboxGeneral> GetExchangeOnlineMaiboxGeneralDataAsync(int itemId, string mailboxName)
        {
            return await Task.Run(() => { return _base.GetExchangeOnlineMaiboxGeneralData(itemId, mailboxName); });
        }
        /// <summary>
        /// Like the other single-object getters, it returns the controller's object without copying
        /// it, and an exception thrown in the background call comes back to the caller when the
        /// task is awaited.
        /// </summary>
        public async Task<ExchangeOnlineMailboxContactInformation> GetExchangeOnlineMaiboxContactInformationAsync(int itemId, string mailboxName)
        {
            return await Task.Run(() => { return _base.GetExchangeOnlineMaiboxContactInformation(itemId, mailboxName); });
        }
        public async Task<ExchangeOnlineMailboxMailTips> GetExchangeOnlineMaiboxMailTipAsync(int itemId, string mailboxName)
        {
            return await Task.Run(() => { return _base.GetExchangeOnlineMaiboxMailTip(itemId, mailboxName); });
        }
        /// <summary>
        /// Takes an identity string, not a mailbox name, and turns the controller's address
        /// sequence into a new array once the background call completes.
        /// </summary>
        public async Task<ExchangeOnlineEmailAddress[]> GetMailboxEmailAddressAsync(int itemId, string identity)
        {
            return (await Task.Run(() => { return _base.GetMailboxEmailAddress(itemId, identity); })).ToArray();
        }
        public async Task<ExchangeOnlineMailboxMailFlow> GetMailboxMailFlowAsync(int itemId, string identity)
        {
            return await Task.Run(() => { return _base.GetMailboxMailFlow(itemId, identity); });
        }
        /// <summary>
        /// The mailFlow object is passed by reference into the background call, so changing it from
        /// another thread before the task finishes could affect what the controller sees.
        /// </summary>
        public async Task SetMailboxMailFlowAsync(int itemId, string identity, ExchangeOnlineMailboxMailFlow mailFlow)
        {
            await Task.Run(() => { _base.SetMailboxMailFlow(itemId, identity, mailFlow); });
        }
        /// <summary>
        /// Passes the integer returned by the controller through unchanged. Any meaning of
        /// particular values, such as success or error codes, is defined by the controller.
        /// </summary>
        public async Task<int> SetMailboxTypeAsync(int itemId, string identity, int accountTypeId)
        {
            return await Task.Run(() => { return _base.SetMailboxType(itemId, identity, accountTypeId); });
        }
        public async Task<ExchangeOnlineMailboxOrganization> GetMailboxOrganizationAsync(int itemId, string mailboxName)
        {
            return await Task.Run(() => { return _base.GetMailboxOrganization(itemId, mailboxName); });
        }
        /// <summary>
        /// Reads usage through GetMailboxUsage; the next method calls a separately named controller
        /// variant with the same arguments and result type.
        /// </summary>
        public async Task<ExchangeOnlineMailboxUsage> GetMailboxUsageAsync(int itemId, string mailboxName)
        {
            return await Task.Run(() => { return _base.GetMailboxUsage(itemId, mailboxName); });
        }
        /// <summary>
        /// Calls the OwnRunspace variant of the controller's usage method. Because it has the same
        /// parameters and return type as GetMailboxUsageAsync, the compiler cannot catch a mix-up
        /// between the two.
        /// </summary>
        public async Task<ExchangeOnlineMailboxUsage> GetMailboxUsageWithUsingOwnRunspaceAsync(int itemId, string mailboxName)
        {
            return await Task.Run(() => { return _base.GetMailboxUsageWithUsingOwnRunspace(itemId, mailboxName); });
        }
        /// <summary>
        /// The string result is returned as the controller gives it, including null, so callers
        /// must handle the case where no mailbox is found.
        /// </summary>
        public async Task<string> GetMailboxTypeIfExistsAsync(int itemId, string userPrincipalName)
        {
            return await Task.Run(() => { return _base.GetMailboxTypeIfExists(itemId, userPrincipalName); });
        }
        /// <summary>
        /// Reads delegation data on a pool thread; the separate send-on-behalf, send-as and
        /// full-access getters below each call their own controller method.
        /// </summary>
        public async Task<ExchangeOnlineMailboxDelegation> GetMailboxDelegationAsync(int itemId, string mailboxName)
        {
            return await Task.Run(() => { return _base.GetMailboxDelegation(itemId, mailboxName); });
        }
        /// <summary>
        /// This method and the ones that follow it for send-as, full-access, calendar and contacts
        /// access await controller methods that are already asynchronous. Any exception the
        /// controller throws before returning its task is raised at the await, the same as a
        /// faulted task.
        /// </summary>
        public async Task<ExchangeOnlineMailboxSendOnBehalfItem[]> GetMailboxSendOnBehalfUsersAsync(int itemId, string mailboxName)
        {
            return await _base.GetMailboxSendOnBehalfUsers(itemId, mailboxName);
        }
        public async Task<ExchangeOnlineMailboxSendAsItem[]> GetMailboxSendAsUsersAsync(int itemId, string mailboxName)
        {
            return await _base.GetMailboxSendAsUsers(itemId, mailboxName);
        }
        /// <summary>
        /// The controller call is awaited directly, so the array it produces goes to the caller
        /// without another copy.
        /// </summary>
        public async Task<ExchangeOnlineMailboxFullAccessItem[]> GetMailboxFullAccessUsersAsync(int itemId, string mailboxName)
        {
            return await _base.GetMailboxFullAccessUsers(itemId, mailboxName);
        }
        public async Task<ExchangeOnlineMailboxFolderAccessItem[]> GetMailboxCalendarAccessUsersAsync(int itemId, string mailboxName)
        {
            return await _base.GetMailboxCalendarAccessUsers(itemId, mailboxName);
        }
        /// <summary>
        /// Keyed only by itemId, like GetExchangeOnlineMailboxesFromGraphAsync, but it calls a
        /// different controller method; both return mailbox table items.
        /// </summary>
        public async Task<ExchangeOnlineMailboxTableItem[]> GetExchangeOnlineMailboxesByItemIdAsync(int itemId)
        {
            return await _base.GetExchangeOnlineMailboxesByItemId(itemId);
        }
        public async Task<ExchangeOnlineMailboxFolderAccessItem[]> GetMailboxContactsAccessUsersAsync(int itemId, string mailboxName)
        {
            return await _base.GetMailboxContactsAccessUsers(itemId, mailboxName);
        }
        /// <summary>
        /// Distribution groups and mail-enabled security groups use identical signatures and paged
        /// result types. Only the controller method called differs between this method and the next
        /// one.
        /// </summary>
        public async Task<ExchangeOnlineDistributionGroupsPaged> GetExchangeOnlineDistributionGroupsAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() => { return _base.GetExchangeOnlineDistributionGroups(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows); });
        }
        /// <summary>
        /// The filter, sort and paging arguments keep the same order as in
        /// GetExchangeOnlineDistributionGroupsAsync, so a caller can switch between the two without
        /// reordering arguments.
        /// </summary>
        public async Task<ExchangeOnlineDistributionGroupsPaged> GetExchangeOnlineMailEnabledSecurityGroupsAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() => { return _base.GetExchangeOnlineMailEnabledSecurityGroups(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows); });
        }
        /// <summary>
        /// The lambda is an expression, so it returns the controller's value directly; the same
        /// applies to every later method written without braces.
        /// </summary>
        public async Task<ExchangeOnlineMailboxMemberOf> GetMailboxMemberOfAsync(int itemId, string mailboxName)
        {
            return await Task.Run(() => _base.GetMailboxMemberOf(itemId, mailboxName));
        }
        /// <summary>
        /// Writes the general data on a pool thread, and the returned Task faults with whatever the
        /// controller throws.
        /// </summary>
        public async Task SaveExchangeOnlineMailboxGeneralDataAsync(int itemId, string mailboxName, ExchangeOnlineMailboxGeneral generalInfo)
        {
            await Task.Run(() => _base.SaveExchangeOnlineMailboxGeneralData(itemId, mailboxName, generalInfo));
        }
        public async Task SaveExchangeOnlineMailboxCustomAttributesAsync(int itemId, string mailboxName, ExchangeOnlineMailBoxCustomAttributes attributes)
        {
            await Task.Run(() => _base.SaveExchangeOnlineMailboxCustomAttributes(itemId, mailboxName, attributes));
        }
        public async Task SaveExchangeOnlineMailboxContactInformationAsync(int itemId, string mailboxName, ExchangeOnlineMailboxContactInformation contact)
        {
            await Task.Run(() => _base.SaveExchangeOnlineMailboxContactInformation(itemId, mailboxName, contact));
        }
        public async Task SaveExchangeOnlineMailboxTipAsync(int itemId, string mailboxName, ExchangeOnlineMailboxMailTips tip)
        {
            await Task.Run(() => _base.SaveExchangeOnlineMailboxTip(itemId, mailboxName, tip));
        }
        /// <summary>
        /// The addresses array is turned into a new list inside the lambda, so a null array throws
        /// ArgumentNullException on the pool thread, and the caller sees it only when awaiting. The
        /// list holds the same address objects as the array.
        /// </summary>
        public async Task SaveMailBoxAddressesAsync(int itemId, string mailboxName, ExchangeOnlineEmailAddress[] addresses, int accountId)
        {
            await Task.Run(() => _base.SaveMailBoxAddresses(itemId, mailboxName, addresses.ToList(), accountId));
        }
        /// <summary>
        /// Accepts the update type, not ExchangeOnlineMailboxOrganization as returned by
        /// GetMailboxOrganizationAsync, so a value read with that getter cannot be passed here
        /// directly.
        /// </summary>
        public async Task SaveMailboxOrganizationAsync(int itemId, string mailboxName, ExchangeOnlineMailboxOrganizationUpdate organization)
        {
            await Task.Run(() => _base.SaveMailboxOrganization(itemId, mailboxName, organization));
        }
        /// <summary>
        /// Like the organization save, it takes a separate update type rather than the object
        /// returned by GetMailboxDelegationAsync.
        /// </summary>
        public async Task SaveMailboxDelegationAsync(int itemId, string mailboxName, ExchangeOnlineMailboxDelegationUpdate delegation)
        {
            await Task.Run(() => _base.SaveMailboxDelegation(itemId, mailboxName, delegation));
        }
        /// <summary>
        /// All six arguments go to the controller unchanged. How the two forwarding targets and
        /// forwardToBoth combine, and whether either target may be empty, is decided there.
        /// </summary>
        public async Task SetForwardingAddressAsync(int itemId, string accountName, bool enableForwarding, string forwardingAccountName, string forwardingSmtpAddress, bool forwardToBoth)
        {
            await Task.Run(() => _base.SetForwardingAddress(itemId, accountName, enableForwarding, forwardingAccountName, forwardingSmtpAddress, forwardToBoth));
        }
        /// <summary>
        /// The member-of change is described by its own update type, and reading the current groups
        /// is done through GetMailboxMemberOfAsync.
        /// </summary>
        public async Task SaveMailboxMemberOfAsync(int itemId, string mailboxName, ExchangeOnlineMailboxMemberOfUpdate memberOfList)
        {
            await Task.Run(() => _base.SaveMailboxMemberOf(itemId, mailboxName, memberOfList));
        }
        public async Task<ExchangeOnlineMailoboxFeatures> GetMailboxFeaturesAsync(int itemId, string mailboxName)
        {
            return await Task.Run(() => _base.GetMailboxFeatures(itemId, mailboxName));
        }
        /// <summary>
        /// Calls the OwnRunSpace feature getter, which has the same signature as the method above,
        /// so the caller picks the variant by method name alone.
        /// </summary>
        public async Task<ExchangeOnlineMailoboxFeatures> GetMailboxFeaturesWithUsingOwnRunSpaceAsync(int itemId, string mailboxName)
        {
            return await Task.Run(() => _base.GetMailboxFeaturesWithUsingOwnRunSpace(itemId, mailboxName));
        }
        /// <summary>
        /// Unlike the getters, the save takes an accountId in addition to itemId and mailboxName,
        /// and all three are passed through without being checked against each other.
        /// </summary>
        public async Task SaveMailboxFeaturesAsync(int itemId, string mailboxName, ExchangeOnlineMailoboxFeatures features, int accountId)
        {
            await Task.Run(() => _base.SaveMailboxFeatures(itemId, mailboxName, features, accountId));
        }
        /// <summary>
        /// Returns once the controller call returns. Whether the assistant itself has finished by
        /// then depends on the controller.
        /// </summary>
        public async Task StartManagedFolderAssistantAsync(int itemId, string mailboxName)
        {
            await Task.Run(() => _base.StartManagedFolderAssistant(itemId, mailboxName));
        }
        /// <summary>
        /// Sets one flag per call; the send-on-behalf counterpart is a separate method with the
        /// same argument order.
        /// </summary>
        public async Task SetMailboxMessageCopyForSentAsEnabledAsync(int itemId, string mailboxName, bool messageCopyForSentAsEnabled)
        {
            await Task.Run(() => _base.SetMailboxMessageCopyForSentAsEnabled(itemId, mailboxName, messageCopyForSentAsEnabled));
        }
        public async Task SetMailboxMessageCopyForSendOnBehalfEnabledAsync(int itemId, string mailboxName, bool messageCopyForSendOnBehalfEnabled)
        {
            await Task.Run(() => _base.SetMailboxMessageCopyForSendOnBehalfEnabled(itemId, mailboxName, messageCopyForSendOnBehalfEnabled));
        }
        /// <summary>
        /// Passes the domain string on unchanged, with no trimming or case normalization, so any
        /// matching rules belong to the controller.
        /// </summary>
        public async Task<bool> CheckIfDomainIsAcceptedAsync(int itemId, string domain)
        {
            return await Task.Run(() => _base.CheckIfDomainIsAccepted(itemId, domain));
        }
        /// <summary>
        /// Takes the same input type as CreateMailEnabledSecurityGroupAsync below, so only the
        /// method chosen decides which kind of group is created.
        /// </summary>
        public async Task CreateDistributionGroupAsync(int itemId, ExchangeOnlineCreateDistributionGroup newGroup)
        {
            await Task.Run(() => _base.CreateDistributionGroup(itemId, newGroup));
        }
        public async Task CreateMailEnabledSecurityGroupAsync(int itemId, ExchangeOnlineCreateDistributionGroup newGroup)
        {
            await Task.Run(() => _base.CreateMailEnabledSecurityGroup(itemId, newGroup));
        }
        /// <summary>
        /// The groupsForImport array is given to the controller as it is, not turned into a list.
        /// Changes the controller makes to the array are visible to the caller afterwards.
        /// </summary>
        public async Task ImportDistributionGroupsFromExchangeAsync(int itemId, ExchangeAccount[] groupsForImport)
        {
            await Task.Run(() => _base.ImportDistributionGroupsFromExchange(itemId, groupsForImport));
        }
        /// <summary>
        /// The group is identified by a string identifier, and nothing is returned to show whether
        /// a group was actually removed.
        /// </summary>
        public async Task DeleteDistributionGroupAsync(int itemId, string identifier)
        {
            await Task.Run(() => _base.DeleteDistributionGroup(itemId, identifier));
        }
        /// <summary>
        /// Returns the settings object from the controller. The setter below takes only an itemId
        /// and the settings, so the object itself must carry the group's identity.
        /// </summary>
        public async Task<ExchangeOnlineDistributionGroupGeneralSettings> GetDistributionGroupGeneralSettingsAsync(int itemId, string identity)
        {
            return await Task.Run(() => { return _base.GetDistributionGroupGeneralSettings(itemId, identity); });
        }
        public async Task SetDistributionGroupGeneralSettingsAsync(int itemId, ExchangeOnlineDistributionGroupGeneralSettings newSettings)
        {
            await Task.Run(() => { _base.SetDistributionGroupGeneralSettings(itemId, newSettings); });
        }
        /// <summary>
        /// The member is given by primary email address, not by account id, and the group by name.
        /// </summary>
        public async Task AddDistributionGroupMemberAsync(int itemId, string groupName, string mailboxPrimaryEmailAddress)
        {
            await Task.Run(() => _base.AddDistributionGroupMember(itemId, groupName, mailboxPrimaryEmailAddress));
        }
        public async Task<ExchangeOnlineMailbox> GetExchangeOnlineMailboxAsync(int itemId, string identity)
        {
            return await Task.Run(() => { return _base.GetExchangeOnlineMailbox(itemId, identity); });
        }
        /// <summary>
        /// The OwnRunSpace variant of the mailbox getter, with arguments and result identical to
        /// GetExchangeOnlineMailboxAsync.
        /// </summary>
        public async Task<ExchangeOnlineMailbox> GetExchangeOnlineMailboxWithUsingOwnRunSpaceAsync(int itemId, string identity)
        {
            return await Task.Run(() => { return _base.GetExchangeOnlineMailboxWithUsingOwnRunSpace(itemId, identity); });
        }
        /// <summary>
        /// Builds a new array from the controller's address sequence, and a null sequence would
        /// make ToArray throw when the task is awaited.
        /// </summary>
        public async Task<ExchangeOnlineEmailAddress[]> GetDistributionGroupEmailAdressesAsync(int itemId, string identity)
        {
            return (await Task.Run(() => { return _base.GetDistributionGroupEmailAdresses(itemId, identity); })).ToArray();
        }
        /// <summary>
        /// Converts the addresses array into a list inside the lambda, so a null array surfaces as
        /// ArgumentNullException from the awaited task and not at the call itself.
        /// </summary>
        public async Task SetDistributionGroupEmailAdressesAsync(int itemId, string identity, ExchangeOnlineEmailAddress[] addresses)
        {
            await Task.Run(() => { _base.SetDistributionGroupEmailAdresses(itemId, identity, addresses.ToList()); });
        }
        /// <summary>
        /// Checks a single address object and returns the controller's boolean without interpreting
        /// it.
        /// </summary>
        public async Task<bool> CheckEmailAdressesAvailabilityAsync(int itemId, ExchangeOnlineEmailAddress address)
        {
            return await Task.Run(() => _base.CheckEmailAdressesAvailability(itemId, address));
        }
        public async Task<ExchangeOnlineDistributionGroup> GetDistributionGroupAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetDistributionGroup(itemId, identity));
        }
        /// <summary>
        /// The groups the given identity belongs to are copied into a new array after the
        /// background call finishes.
        /// </summary>
        public async Task<ExchangeOnlineDistributionGroup[]> GetDistributionGroupMemberOfAsync(int itemId, string identity)
        {
            return (await Task.Run(() => _base.GetDistributionGroupMemberOf(itemId, identity))).ToArray();
        }
        public async Task SetDistributionGroupMemberOfAsync(int itemId, string identity, ExchangeOnlineDistributionGroupMemberOfUpdate update)
        {
            await Task.Run(() => { _base.SetDistributionGroupMemberOf(itemId, identity, update); });
        }
        public async Task<ExchangeOnlineDistributionGroupPermissions> GetDistributionGroupPermissionsAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetDistributionGroupPermissions(itemId, identity));
        }
        /// <summary>
        /// The permissions object has the same type as the one returned by
        /// GetDistributionGroupPermissionsAsync, so a value read can be changed and sent back.
        /// </summary>
        public async Task SetDistributionGroupPermissionsAsync(int itemId, string identity, ExchangeOnlineDistributionGroupPermissions permissions)
        {
            await Task.Run(() => { _base.SetDistributionGroupPermissions(itemId, identity, permissions); });
        }
        public async Task<ExchangeOnlineOutOfOffice> GetMailboxOofSettingsAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetMailboxOofSettings(itemId, identity));
        }
        /// <summary>
        /// Takes the same ExchangeOnlineOutOfOffice type that GetMailboxOofSettingsAsync returns,
        /// so a read, change and write cycle needs no conversion.
        /// </summary>
        public async Task SetMailboxOofSettingsAsync(int itemId, string identity, ExchangeOnlineOutOfOffice settings)
        {
            await Task.Run(() => _base.SetMailboxOofSettings(itemId, identity, settings));
        }
        public async Task<ExchangeOnlineDistributionGroupMailFlow> GetDistributionGroupMailFlowAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetDistributionGroupMailFlow(itemId, identity));
        }
        /// <summary>
        /// Distribution group mail flow uses its own type, separate from the mailbox mail flow type
        /// used by SetMailboxMailFlowAsync.
        /// </summary>
        public async Task SetDistributionGroupMailFlowAsync(int itemId, string identity, ExchangeOnlineDistributionGroupMailFlow mailFlow)
        {
            await Task.Run(() => _base.SetDistributionGroupMailFlow(itemId, identity, mailFlow));
        }
        /// <summary>
        /// Maps an Exchange Online identity to a numeric account id and returns whatever integer
        /// the controller produces, including any value it uses for no match.
        /// </summary>
        public async Task<int> GetAccountIdByEoIdentityAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetAccountIdByEoIdentity(itemId, identity));
        }
        public async Task<ExchangeOnlineAccount> GetAccountAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetAccount(itemId, identity));
        }
        /// <summary>
        /// Contacts follow the same paging argument order as the mailbox and group lists, with
        /// startRow before maximumRows.
        /// </summary>
        public async Task<ExchangeOnlineContactsPaged> GetMailContactsPagedAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() => _base.GetMailContactsPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }
        public async Task RemoveContactAsync(int itemId, string identity)
        {
            await Task.Run(() => _base.RemoveContact(itemId, identity));
        }
        /// <summary>
        /// Creation takes ExchangeOnlineCreateContact, while reading and updating use
        /// ExchangeOnlineContact, so the two types cannot be swapped.
        /// </summary>
        public async Task CreateContactAsync(int itemId, ExchangeOnlineCreateContact newContact)
        {
            await Task.Run(() => _base.CreateContact(itemId, newContact));
        }
        public async Task<ExchangeOnlineContact> GetContactAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetContact(itemId, identity));
        }
        /// <summary>
        /// The identity is given separately from the contact object, and both are passed on
        /// unchanged.
        /// </summary>
        public async Task SetContactAsync(int itemId, string identity, ExchangeOnlineContact contact)
        {
            await Task.Run(() => _base.SetContact(itemId, identity, contact));
        }
        public async Task<ExchangeOnlineContactMailFlow> GetContactMailFlowAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetContactMailFlow(itemId, identity));
        }
        public async Task SetContactMailFlowAsync(int itemId, string identity, ExchangeOnlineContactMailFlow flow)
        {
            await Task.Run(() => _base.SetContactMailFlow(itemId, identity, flow));
        }
        /// <summary>
        /// Retention policy tags use the same filter, sort and paging parameters as the other paged
        /// lists in this class.
        /// </summary>
        public async Task<ExchangeOnlineRetentionPolicyTagsPaged> GetRetentionPolicyTagsAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() => _base.GetRetentionPolicyTags(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }
        public async Task<ExchangeOnlineRetentionPolicyTag> GetRetentionPolicyTagAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetRetentionPolicyTag(itemId, identity));
        }
        /// <summary>
        /// Returns the controller's ResultObject so the caller can inspect the outcome. An
        /// exception thrown by the controller still faults the task and produces no result object.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> CreateRetentionPolicyTagAsync(int itemId, ExchangeOnlineRetentionPolicyTag tag)
        {
            return await Task.Run(() => _base.CreateRetentionPolicyTag(itemId, tag));
        }
        /// <summary>
        /// Uses the same tag type and result type as creation, and the tag object alone identifies
        /// which tag is updated.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> UpdateRetentionPolicyTagAsync(int itemId, ExchangeOnlineRetentionPolicyTag tag)
        {
            return await Task.Run(() => _base.UpdateRetentionPolicyTag(itemId, tag));
        }
        public async Task RemoveRetentionPolicyTagAsync(int itemId, string identity)
        {
            await Task.Run(() => _base.RemoveRetentionPolicyTag(itemId, identity));
        }
        public async Task<ExchangeOnlineRetentionPoliciesPaged> GetRetentionPoliciesAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() => _base.GetRetentionPolicies(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }
        public async Task<ExchangeOnlineRetentionPolicy> GetRetentionPolicyAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetRetentionPolicy(itemId, identity));
        }
        /// <summary>
        /// Unlike tag creation, policy creation returns a plain Task, so failure can only be
        /// reported by an exception.
        /// </summary>
        public async Task CreateRetentionPolicyAsync(int itemId, ExchangeOnlineRetentionPolicy policy)
        {
            await Task.Run(() => _base.CreateRetentionPolicy(itemId, policy));
        }
        public async Task UpdateRetentionPolicyAsync(int itemId, ExchangeOnlineRetentionPolicy policy)
        {
            await Task.Run(() => _base.UpdateRetentionPolicy(itemId, policy));
        }
        public async Task RemoveRetentionPolicyAsync(int itemId, string identity)
        {
            await Task.Run(() => _base.RemoveRetentionPolicy(itemId, identity));
        }
        public async Task<ExchangeOnlineTransportConfig> GetTransportConfigAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTransportConfig(itemId));
        }
        /// <summary>
        /// The journaling address is given as an account object, and only itemId is passed
        /// alongside it.
        /// </summary>
        public async Task SetAlternateJournalingAddressAsync(int itemId, ExchangeOnlineAccount account)
        {
            await Task.Run(() => _base.SetAlternateJournalingAddress(itemId, account));
        }
        /// <summary>
        /// The paged journaling list goes to its own controller method, while
        /// GetJournalingRulesAsync returns every rule as an array.
        /// </summary>
        public async Task<ExchangeOnlineJournalingRulesPaged> GetJournalingRulesPagedAsync(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() => _base.GetJournalingRulesPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }
        /// <summary>
        /// The full rule set is copied into a new array, so an empty set gives a zero-length array.
        /// </summary>
        public async Task<ExchangeOnlineJournalingRule[]> GetJournalingRulesAsync(int itemId)
        {
            return (await Task.Run(() => _base.GetJournalingRules(itemId))).ToArray();
        }
        public async Task<ExchangeOnlineJournalingRule> GetJournalingRuleAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetJournalingRule(itemId, identity));
        }
        /// <summary>
        /// The password and general info are captured by the lambda and passed straight to the
        /// controller. The returned ResultObject carries the controller's result, and a thrown
        /// exception faults the task.
        /// </summary>
        public async Task<Providers.Base.ResultObjects.ResultObject> CreateExchangeOnlineMailboxAsync(int itemId, string mailboxName, string password, ExchangeOnlineMailboxGeneral generalInfo)
        {
            return await Task.Run(() => _base.CreateExchangeOnlineMailbox(itemId, mailboxName, password, generalInfo));
        }
        public async Task CreateJournalingRuleAsync(int itemId, ExchangeOnlineJournalingRule rule)
        {
            await Task.Run(() => _base.CreateJournalingRule(itemId, rule));
        }
        public async Task CreateJournalingRuleContactAsync(int itemId, ExchangeOnlineJournalingRuleContact contact)
        {
            await Task.Run(() => _base.CreateJournalingRuleContact(itemId, contact));
        }
        /// <summary>
        /// The controller's result is returned without ToArray, so it already has the array type
        /// and reaches the caller as the same array object, not a copy.
        /// </summary>
        public async Task<ExchangeOnlineInboundConnector[]> GetInboundConnectorListAsync(int itemId, int emailRouteId)
        {
            return await Task.Run(() => _base.GetInboundConnectorList(itemId, emailRouteId));
        }
        public async Task<ExchangeOnlineInboundConnector> GetInboundConnectorAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetInboundConnector(itemId, identity));
        }
        /// <summary>
        /// Takes an emailRouteId in addition to itemId, unlike GetInboundConnectorAsync, and both
        /// ids are passed on without checking.
        /// </summary>
        public async Task SetInboundConnectorAsync(int itemId, int emailRouteId, ExchangeOnlineInboundConnector connector)
        {
            await Task.Run(() => _base.SetInboundConnector(itemId, emailRouteId, connector));
        }
        /// <summary>
        /// Has the same arguments as SetInboundConnectorAsync but calls a different controller
        /// method, so the method name alone selects which update runs.
        /// </summary>
        public async Task UpdateEnhancedFiltersInboundConnectorAsync(int itemId, int emailRouteId, ExchangeOnlineInboundConnector connector)
        {
            await Task.Run(() => _base.UpdateEnhancedFiltersInboundConnector(itemId, emailRouteId, connector));
        }
        /// <summary>
        /// Takes only the route id and connector identity, with no organization item id, so any
        /// check that the two belong together is left to the controller.
        /// </summary>
        public async Task AttachToEmailRouteAsync(int emailRouteId, string connectorIdentity)
        {
            await Task.Run(() => _base.AttachToEmailRoute(emailRouteId, connectorIdentity));
        }
        /// <summary>
        /// The reverse of AttachToEmailRouteAsync, with the same two arguments in the same order.
        /// </summary>
        public async Task DeattachToEmailRouteAsync(int emailRouteId, string connectorIdentity)
        {
            await Task.Run(() => _base.DeattachToEmailRoute(emailRouteId, connectorIdentity));
        }
        public async Task SetEnabledInboundConnectorAsync(int itemId, string identity, bool enabled)
        {
            await Task.Run(() => _base.SetEnabledInboundConnector(itemId, identity, enabled));
        }
        /// <summary>
        /// Removal needs the route id as well as the identity, and nothing is returned to confirm
        /// the removal.
        /// </summary>
        public async Task RemoveInboundConnectorAsync(int itemId, int emailRouteId, string identity)
        {
            await Task.Run(() => _base.RemoveInboundConnector(itemId, emailRouteId, identity));
        }
        /// <summary>
        /// Unlike the inbound list, the outbound list goes through ToArray, so the controller's
        /// sequence is copied, and a null sequence would throw on await.
        /// </summary>
        public async Task<ExchangeOnlineOutboundConnector[]> GetOutboundConnectorListAsync(int itemId)
        {
            return (await Task.Run(() => _base.GetOutboundConnectorList(itemId))).ToArray();
        }
        public async Task<ExchangeOnlineOutboundConnector> GetOutboundConnectorAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetOutboundConnector(itemId, identity));
        }
        public async Task SetOutboundConnectorAsync(int itemId, ExchangeOnlineOutboundConnector connector)
        {
            await Task.Run(() => _base.SetOutboundConnector(itemId, connector));
        }
        /// <summary>
        /// The rule's identity is passed separately from the rule object, so the two can disagree.
        /// Which one the controller uses is decided there.
        /// </summary>
        public async Task UpdateJournalingRuleAsync(int itemId, string identity, ExchangeOnlineJournalingRule rule)
        {
            await Task.Run(() => _base.UpdateJournalingRule(itemId, identity, rule));
        }
        public async Task RemoveJournalingRuleAsync(int itemId, string identity)
        {
            await Task.Run(() => _base.RemoveJournalingRule(itemId, identity));
        }
        public async Task<ExchangeOnlineMailboxStatistics> GetMailboxStatisticsAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetMailboxStatistics(itemId, identity));
        }
        /// <summary>
        /// The parameter order here is accountId, emailSignatureId, itemId, with itemId last,
        /// unlike most methods in this class. The values are forwarded in that same order, so the
        /// order must be kept when editing.
        /// </summary>
        public async Task SetMailboxSignatureAsync(int accountId, int emailSignatureId, int itemId)
        {
            await Task.Run(() => { _base.SetMailboxSignature(accountId, emailSignatureId, itemId); });
        }
        /// <summary>
        /// Selects the mailbox by identity string rather than account id and sets only one
        /// signature id.
        /// </summary>
        public async Task SetMailBoxSignatureByAccountNameAsync(int itemId, string identity, int emailSignatureId)
        {
            await Task.Run(() => { _base.SetMailBoxSignatureByAccountName(itemId, identity, emailSignatureId); });
        }
        /// <summary>
        /// Awaits the controller's task directly, with no Task.Run, and sets both the new-email and
        /// reply signature ids in one call.
        /// </summary>
        public async Task SetMailBoxSignaturesByAccountNameAsync(int itemId, string identity, int emailSignatureId, int replySignatureId)
        {
            await _base.SetMailBoxSignaturesByAccountName(itemId, identity, emailSignatureId, replySignatureId);
        }
        /// <summary>
        /// The account-id form of the method above, also awaited directly, with itemId first and
        /// then accountId.
        /// </summary>
        public async Task SetMailBoxSignaturesByAccountIdAsync(int itemId, int accountId, int emailSignatureId, int replySignatureId)
        {
            await _base.SetMailBoxSignaturesByAccountId(itemId, accountId, emailSignatureId, replySignatureId);
        }
        /// <summary>
        /// The device array is returned as the controller produced it, without ToArray, so it is
        /// not copied.
        /// </summary>
        public async Task<ExchangeOnlineMobileDevice[]> GetMobileDevicesAsync(int itemId, string accountName)
        {
            return await Task.Run(() => _base.GetMobileDevices(itemId, accountName));
        }
        public async Task<ExchangeOnlineMobileDevice> GetMobileDeviceAsync(int itemId, string deviceId)
        {
            return await Task.Run(() => _base.GetMobileDevice(itemId, deviceId));
        }
        /// <summary>
        /// Identifies the device by deviceId and itemId only, and returns nothing to confirm that
        /// the wipe request was accepted.
        /// </summary>
        public async Task WipeDataFromDeviceAsync(int itemId, string deviceId)
        {
            await Task.Run(() => _base.WipeDataFromDevice(itemId, deviceId));
        }
        /// <summary>
        /// Uses the same deviceId key as WipeDataFromDeviceAsync and RemoveDeviceAsync, so all
        /// three can be called on a device found with GetMobileDevicesAsync.
        /// </summary>
        public async Task CancelRemoteWipeRequestAsync(int itemId, string deviceId)
        {
            await Task.Run(() => _base.CancelRemoteWipeRequest(itemId, deviceId));
        }
        public async Task RemoveDeviceAsync(int itemId, string deviceId)
        {
            await Task.Run(() => _base.RemoveDevice(itemId, deviceId));
        }
        /// <summary>
        /// Returns the integer the controller computes for the organization, with no unit
        /// conversion or rounding here.
        /// </summary>
        public async Task<int> CalculateExchangeOnlineOrganizationDiskspaceAsync(int itemId)
        {
            return await Task.Run(() => _base.CalculateExchangeOnlineOrganizationDiskspace(itemId));
        }
        /// <summary>
        /// archiveDatabase and litigationHoldEnabled are passed on as given, so their values must
        /// come from the caller, for example from earlier mailbox data.
        /// </summary>
        public async Task<ExchangeOnlineMailboxStorageUsageDetailed> GetMailboxStorageUsageDetailedAsync(int itemId, string identity, string archiveDatabase, bool litigationHoldEnabled)
        {
            return await Task.Run(() => _base.GetMailboxStorageUsageDetailed(itemId, identity, archiveDatabase, litigationHoldEnabled));
        }
        /// <summary>
        /// Statistics for every mailbox in the organization are copied into a new array after the
        /// background call.
        /// </summary>
        public async Task<ExchangeOnlineMailboxStorageUsageDetailedExtended[]> GetExchangeMailboxesStatisticsAsync(int itemId)
        {
            return (await Task.Run(() => _base.GetExchangeMailboxesStatistics(itemId))).ToArray();
        }
        /// <summary>
        /// Turns identities into a list inside the lambda, so a null array raises
        /// ArgumentNullException on await. The same security and restore flags apply to every
        /// identity in the list.
        /// </summary>
        public async Task SetEmailSecurityForMultipleUsersAsync(int itemId, string[] identities, bool security, bool restoreDailyJournalEmailState)
        {
            await Task.Run(() => _base.SetEmailSecurityForMultipleUsers(itemId, identities.ToList(), security, restoreDailyJournalEmailState));
        }
        /// <summary>
        /// When the restore flag is left out it defaults to false. The integer result is the
        /// controller's and is passed through unchanged.
        /// </summary>
        public async Task<int> SetEmailSecurityAsync(int itemId, string identity, bool security, bool restoreDailyJournalEmailState = false)
        {
            return await Task.Run(() => _base.SetEmailSecurity(itemId, identity, security, restoreDailyJournalEmailState));
        }
        public async Task<bool> IsEmailSecurityEnabledAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.IsEmailSecurityEnabled(itemId, identity));
        }
        /// <summary>
        /// One enabled flag and one frequency apply to every identity. The identities array is
        /// turned into a list in the same way as for SetEmailSecurityForMultipleUsersAsync.
        /// </summary>
        public async Task SetDailyJournalEmailForMultipleUsersAsync(int itemId, string[] identities, bool enabled, Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
        {
            await Task.Run(() => _base.SetDailyJournalEmailForMultipleUsers(itemId, identities.ToList(), enabled, frequency));
        }
        /// <summary>
        /// accountIds is turned into a list inside the lambda, and the auto-expanding archive flag
        /// applies to every account in it.
        /// </summary>
        public async Task EnableArchiveForMultipleMailboxesAsync(int itemId, int[] accountIds, bool enableAutoExpandingArchive)
        {
            await Task.Run(() => _base.EnableArchiveForMultipleMailboxes(itemId, accountIds.ToList(), enableAutoExpandingArchive));
        }
        /// <summary>
        /// Enabling takes a report frequency, while disabling below takes only the identity. Both
        /// return the controller's integer unchanged.
        /// </summary>
        public async Task<int> EnableDailyJournalEmailAsync(int itemId, string identity, Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
        {
            return await Task.Run(() => _base.EnableDailyJournalEmail(itemId, identity, frequency));
        }
        public async Task<int> DisableDailyJournalEmailAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.DisableDailyJournalEmail(itemId, identity));
        }
        /// <summary>
        /// dbCheckOnly defaults to false, so callers that leave it out get the controller's full
        /// check rather than the database-only one.
        /// </summary>
        public async Task<bool> IsDailyJournalEmailEnabledAsync(int itemId, string identity, bool dbCheckOnly = false)
        {
            return await Task.Run(() => _base.IsDailyJournalEmailEnabled(itemId, identity, dbCheckOnly));
        }
        public async Task<Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReport> GetRecipientProtectionReportAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetRecipientProtectionReport(itemId, identity));
        }
        /// <summary>
        /// Keyed by accountId only, with no itemId, and the associated rule instances are copied
        /// into a new array.
        /// </summary>
        public async Task<ExchangeOnlineMailboxRuleInstance[]> GetExchangeOnlineMailboxAssociatedRulesAsync(int accountId)
        {
            return (await Task.Run(() => _base.GetExchangeOnlineMailboxAssociatedRules(accountId))).ToArray();
        }
        /// <summary>
        /// The rules array is turned into a list before the call, while
        /// DissociateExchangeOnlineMailboxRulesAsync below passes its string array unchanged.
        /// </summary>
        public async Task<int> AssociateExchangeOnlineMailboxRulesAsync(int accountId, ExchangeOnlineAssociateMailboxRuleModel[] rules)
        {
            return await Task.Run(() => _base.AssociateExchangeOnlineMailboxRules(accountId, rules.ToList()));
        }
        /// <summary>
        /// The string array of rules goes to the controller as it is, so the controller sees the
        /// caller's own array.
        /// </summary>
        public async Task<int> DissociateExchangeOnlineMailboxRulesAsync(int accountId, string[] rules)
        {
            return await Task.Run(() => _base.DissociateExchangeOnlineMailboxRules(accountId, rules));
        }
        /// <summary>
        /// itemId is nullable here and is forwarded as null when the caller gives none.
        /// isGlobalRule is passed alongside it, and how the two combine is decided by the
        /// controller.
        /// </summary>
        public async Task<ExchangeOnlineMailboxRule> GetExchangeOnlineMailboxRuleAsync(int? itemId, int mailboxRuleId, bool isGlobalRule)
        {
            return await Task.Run(() => _base.GetExchangeOnlineMailboxRule(itemId, mailboxRuleId, isGlobalRule));
        }
        /// <summary>
        /// Takes the rule object first and the account id second, the reverse of the account-first
        /// order used by the get, move, enable and disable methods.
        /// </summary>
        public async Task<int> CreateExchangeOnlineMailboxRuleInstanceAsync(ExchangeOnlineMailboxRule mailboxRule, int accountId)
        {
            return await Task.Run(() => _base.CreateExchangeOnlineMailboxRuleInstance(mailboxRule, accountId));
        }
        /// <summary>
        /// The identity names the existing rule instance to update, and the returned integer comes
        /// from the controller.
        /// </summary>
        public async Task<int> UpdateExchangeOnlineMailboxRuleInstanceAsync(ExchangeOnlineMailboxRule mailboxRule, int accountId, string identity)
        {
            return await Task.Run(() => _base.UpdateExchangeOnlineMailboxRuleInstance(mailboxRule, accountId, identity));
        }
        public async Task<ExchangeOnlineMailboxRule> GetExchangeOnlineMailboxRuleInstanceAsync(int accountId, string identity)
        {
            return await Task.Run(() => _base.GetExchangeOnlineMailboxRuleInstance(accountId, identity));
        }
        /// <summary>
        /// moveUp sets the direction. The transport rule mover below takes moveDown instead, so the
        /// same boolean value moves in opposite directions in the two methods.
        /// </summary>
        public async Task<int> MoveExchangeOnlineMailboxRuleAsync(int accountId, string identity, bool moveUp)
        {
            return await Task.Run(() => _base.MoveExchangeOnlineMailboxRule(accountId, identity, moveUp));
        }
        /// <summary>
        /// The classification array is returned without ToArray, so it is the same array object the
        /// controller returned.
        /// </summary>
        public async Task<ExchangeOnlineMailboxRuleMessageClassification[]> GetExchangeOnlineMessageClassificationAsync(int itemId)
        {
            return await Task.Run(() => _base.GetExchangeOnlineMessageClassification(itemId));
        }
        /// <summary>
        /// Reads the automatic flag for a rule within an organization.
        /// SetIsMailboxRuleAutomaticAsync writes it with the same two keys.
        /// </summary>
        public async Task<bool> GetIsMailboxRuleAutomaticAsync(int itemId, int mailboxRuleId)
        {
            return await Task.Run(() => { return _base.GetIsMailboxRuleAutomatic(itemId, mailboxRuleId); });
        }
        public async Task SetIsMailboxRuleAutomaticAsync(int itemId, int mailboxRuleId, bool value)
        {
            await Task.Run(() => { _base.SetIsMailboxRuleAutomatic(itemId, mailboxRuleId, value); });
        }
        /// <summary>
        /// The rule id comes first and the nullable itemId second, which differs from most methods
        /// here. isExchangeGlobalRule is forwarded with them unchanged.
        /// </summary>
        public async Task ExchangeOnlineMailboxRuleApplyToAllAsync(int ruleId, int? itemId, bool isExchangeGlobalRule)
        {
            await Task.Run(() => _base.ExchangeOnlineMailboxRuleApplyToAll(ruleId, itemId, isExchangeGlobalRule));
        }
        /// <summary>
        /// The counterpart of apply-to-all, with the same three arguments in the same order.
        /// </summary>
        public async Task ExchangeOnlineMailboxRuleRemoveFromAllAsync(int ruleId, int? itemId, bool isExchangeGlobalRule)
        {
            await Task.Run(() => _base.ExchangeOnlineMailboxRuleRemoveFromAll(ruleId, itemId, isExchangeGlobalRule));
        }
        /// <summary>
        /// Enable and disable both take accountId and identity and return the controller's boolean,
        /// so a false result is not changed into an exception.
        /// </summary>
        public async Task<bool> EnableMailboxRuleAsync(int accountId, string identity)
        {
            return await Task.Run(() => _base.EnableMailboxRule(accountId, identity));
        }
        public async Task<bool> DisableMailboxRuleAsync(int accountId, string identity)
        {
            return await Task.Run(() => _base.DisableMailboxRule(accountId, identity));
        }
        /// <summary>
        /// getOnlyBasicInfo defaults to true for the list but to false for the single-rule getter
        /// below. Leaving it out therefore gives basic data for the list and full data for one
        /// rule.
        /// </summary>
        public async Task<ExchangeOnlineTransportRule[]> GetTransportRulesAsync(int itemId, bool getOnlyBasicInfo = true)
        {
            return (await Task.Run(() => _base.GetTransportRules(itemId, getOnlyBasicInfo))).ToArray();
        }
        public async Task<ExchangeOnlineTransportRule> GetTransportRuleAsync(int itemId, string identity, bool getOnlyBasicInfo = false)
        {
            return await Task.Run(() => _base.GetTransportRule(itemId, identity, getOnlyBasicInfo));
        }
        /// <summary>
        /// Returns the string the controller produces for the new rule, and the rule's fields are
        /// not checked here.
        /// </summary>
        public async Task<string> CreateTransportRuleAsync(int itemId, ExchangeOnlineTransportRule rule)
        {
            return await Task.Run(() => _base.CreateTransportRule(itemId, rule));
        }
        /// <summary>
        /// The rule object alone says which rule to update, since no identity parameter is given.
        /// The boolean result is passed through.
        /// </summary>
        public async Task<bool> UpdateTransportRuleAsync(int itemId, ExchangeOnlineTransportRule rule)
        {
            return await Task.Run(() => _base.UpdateTransportRule(itemId, rule));
        }
        public async Task<bool> RemoveTransportRuleAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.RemoveTransportRule(itemId, identity));
        }
        public async Task<bool> EnableTransportRuleAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.EnableTransportRule(itemId, identity));
        }
        public async Task<bool> DisableTransportRuleAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.DisableTransportRule(itemId, identity));
        }
        /// <summary>
        /// moveDown sets the direction, the opposite sense of the moveUp flag used by
        /// MoveExchangeOnlineMailboxRuleAsync.
        /// </summary>
        public async Task<bool> MoveTransportRuleAsync(int itemId, string identity, bool moveDown)
        {
            return await Task.Run(() => _base.MoveTransportRule(itemId, identity, moveDown));
        }
        /// <summary>
        /// Takes no arguments, so the templates are not limited to any one organization. The
        /// controller's sequence is copied into a new array.
        /// </summary>
        public async Task<GlobalExchangeOnlineTransportRuleTemplate[]> GetGlobalTransportRuleTemplatesAsync()
        {
            return (await Task.Run(() => _base.GetGlobalTransportRuleTemplates())).ToArray();
        }
        /// <summary>
        /// Unlike the parameterless list, this one is scoped by itemId and returns the
        /// import-specific template type.
        /// </summary>
        public async Task<GlobalExchangeOnlineTransportRuleTemplateForImport[]> GetGlobalTransportRuleTemplatesForImportAsync(int itemId)
        {
            return (await Task.Run(() => _base.GetGlobalTransportRuleTemplatesForImport(itemId))).ToArray();
        }
        public async Task<GlobalExchangeOnlineTransportRuleTemplate> GetGlobalTransportRuleTemplateAsync(int id)
        {
            return await Task.Run(() => _base.GetGlobalTransportRuleTemplate(id));
        }
        /// <summary>
        /// The global template methods are keyed by template id, not by organization. The new id
        /// returned by the controller is passed back unchanged.
        /// </summary>
        public async Task<int> AddGlobalTransportRuleTemplateAsync(GlobalExchangeOnlineTransportRuleTemplate template)
        {
            return await Task.Run(() => _base.AddGlobalTransportRuleTemplate(template));
        }
        public async Task UpdateGlobalTransportRuleTemplateAsync(GlobalExchangeOnlineTransportRuleTemplate template)
        {
            await Task.Run(() => _base.UpdateGlobalTransportRuleTemplate(template));
        }
        public async Task DeleteGlobalTransportRuleTemplateAsync(int id)
        {
            await Task.Run(() => _base.DeleteGlobalTransportRuleTemplate(id));
        }
        /// <summary>
        /// templateIds is passed as it is, not converted. The per-template result items are copied
        /// into a new array, so a null result would throw when awaited.
        /// </summary>
        public async Task<ImportGlobalExchangeOnlineTransportRuleResultItem[]> ImportGlobalTransportRuleTemplatesAsync(int itemId, int[] templateIds)
        {
            return (await Task.Run(() => _base.ImportGlobalTransportRuleTemplates(itemId, templateIds))).ToArray();
        }
        /// <summary>
        /// Dynamic distribution groups for the organization are copied into a new array after the
        /// background call.
        /// </summary>
        public async Task<ExchangeOnlineDynamicDistributionGroup[]> GetExchangeOnlineDynamicDistributionGroupsAsync(int itemId)
        {
            return (await Task.Run(() => _base.GetExchangeOnlineDynamicDistributionGroups(itemId))).ToArray();
        }
        public async Task<ExchangeOnlineDynamicDistributionGroup> GetExchangeOnlineDynamicDistributionGroupAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetExchangeOnlineDynamicDistributionGroup(itemId, identity));
        }
        /// <summary>
        /// Returns the string the controller gives for the created group. The update and remove
        /// methods below return booleans instead.
        /// </summary>
        public async Task<string> CreateExchangeOnlineDynamicDistributionGroupAsync(int itemId, ExchangeOnlineDynamicDistributionGroup group)
        {
            return await Task.Run(() => _base.CreateExchangeOnlineDynamicDistributionGroup(itemId, group));
        }
        public async Task<bool> UpdateExchangeOnlineDynamicDistributionGroupAsync(int itemId, ExchangeOnlineDynamicDistributionGroup group)
        {
            return await Task.Run(() => _base.UpdateExchangeOnlineDynamicDistributionGroup(itemId, group));
        }
        public async Task<bool> RemoveExchangeOnlineDynamicDistributionGroupAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.RemoveExchangeOnlineDynamicDistributionGroup(itemId, identity));
        }
        /// <summary>
        /// Each dynamic group aspect has a getter keyed by identity and an updater that takes only
        /// the object. The object must therefore carry the group's identity when it is sent back.
        /// </summary>
        public async Task<ExchangeOnlineDynamicDistributionGroupMailTip> GetDynamicDistributionGroupMailTipAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetDynamicDistributionGroupMailTip(itemId, identity));
        }
        public async Task<bool> UpdateDynamicDistributionGroupMailTipAsync(int itemId, ExchangeOnlineDynamicDistributionGroupMailTip group)
        {
            return await Task.Run(() => _base.UpdateDynamicDistributionGroupMailTip(itemId, group));
        }
        public async Task<ExchangeOnlineDynamicDistributionGroupDeliveryManagement> GetDynamicDistributionGroupDeliveryManagementAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetDynamicDistributionGroupDeliveryManagement(itemId, identity));
        }
        /// <summary>
        /// Like the other dynamic group updaters, the boolean result is passed through unchanged,
        /// and an exception from the controller faults the task.
        /// </summary>
        public async Task<bool> UpdateDynamicDistributionGroupDeliveryManagementAsync(int itemId, ExchangeOnlineDynamicDistributionGroupDeliveryManagement group)
        {
            return await Task.Run(() => _base.UpdateDynamicDistributionGroupDeliveryManagement(itemId, group));
        }
        public async Task<ExchangeOnlineDynamicDistributionGroupDelegation> GetDynamicDistributionGroupDelegationAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetDynamicDistributionGroupDelegation(itemId, identity));
        }
        public async Task<bool> UpdateDynamicDistributionGroupDelegationAsync(int itemId, ExchangeOnlineDynamicDistributionGroupDelegation group)
        {
            return await Task.Run(() => _base.UpdateDynamicDistributionGroupDelegation(itemId, group));
        }
        /// <summary>
        /// Reads message approval settings for the group identity on a pool thread and returns the
        /// controller's object without copying it.
        /// </summary>
        public async Task<ExchangeOnlineDynamicDistributionGroupMessageApproval> GetDynamicDistributionGroupMessageApprovalAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetDynamicDistributionGroupMessageApproval(itemId, identity));
        }
        public async Task<bool> UpdateDynamicDistributionGroupMessageApprovalAsync(int itemId, ExchangeOnlineDynamicDistributionGroupMessageApproval group)
        {
            return await Task.Run(() => _base.UpdateDynamicDistributionGroupMessageApproval(itemId, group));
        }
        public async Task<ExchangeOnlineDynamicDistributionGroupEmailOptions> GetDynamicDistributionGroupEmailOptionsAsync(int itemId, string identity)
        {
            return await Task.Run(() => _base.GetDynamicDistributionGroupEmailOptions(itemId, identity));
        }
        public async Task<bool> UpdateDynamicDistributionGroupEmailOptionsAsync(int itemId, ExchangeOnlineDynamicDistributionGroupEmailOptions group)
        {
            return await Task.Run(() => _base.UpdateDynamicDistributionGroupEmailOptions(itemId, group));
        }
        /// <summary>
        /// The recipients of the dynamic group are copied into a new array, and an empty recipient
        /// set gives a zero-length array.
        /// </summary>
        public async Task<DynamicDistributionGroupRecipient[]> GetDynamicDistributionGroupRecipientsAsync(int itemId, string identity)
        {
            return (await Task.Run(() => _base.GetDynamicDistributionGroupRecipients(itemId, identity))).ToArray();
        }
        /// <summary>
        /// Keyed by packageId, not itemId, so callers must pass a package id here, just as for the
        /// license checks further down.
        /// </summary>
        public async Task<bool> IsExchangeOnlineExistsAsync(int packageId)
        {
            return await Task.Run(() => _base.IsExchangeOnlineExists(packageId));
        }
        /// <summary>
        /// Takes no arguments and works on the controller's cache as a whole, not on any one
        /// organization.
        /// </summary>
        public async Task ClearExpiredItemsOfCacheAsync()
        {
            await Task.Run(() => _base.ClearExpiredItemsOfCache());
        }
        /// <summary>
        /// Returns the controller's count. This wrapper adds nothing to the cache and removes
        /// nothing from it.
        /// </summary>
        public async Task<int> CountOfCachedRunspaceItemsAsync()
        {
            return await Task.Run(() => _base.CountOfCachedRunspaceItems());
        }
        /// <summary>
        /// Both string arrays go to the controller unchanged. The configure method below takes the
        /// same pair, so the same values can be checked first and then applied.
        /// </summary>
        public async Task<bool> Microsoft365SecuritySafeLinksSettingsIsConfiguredAsync(int itemId, string[] domains, string[] doNotRewriteUrls)
        {
            return await Task.Run(() => _base.Microsoft365SecuritySafeLinksSettingsIsConfigured(itemId, domains, doNotRewriteUrls));
        }
        public async Task Microsoft365SecuritySafeLinksSettingsConfigureAsync(int itemId, string[] domains, string[] doNotRewriteUrls)
        {
            await Task.Run(() => _base.Microsoft365SecuritySafeLinksSettingsConfigure(itemId, domains, doNotRewriteUrls));
        }
        /// <summary>
        /// Uses packageId, like IsExchangeOnlineExistsAsync, not the organization item id that the
        /// configure methods take.
        /// </summary>
        public async Task<bool> Microsoft365SecuritySafeLinksLicenseExistsAsync(int packageId)
        {
            return await Task.Run(() => _base.Microsoft365SecuritySafeLinksLicenseExists(packageId));
        }
        /// <summary>
        /// The configuration type is named with its full namespace, and the same object type goes
        /// to both the check and the configure call.
        /// </summary>
        public async Task<bool> Microsoft365SecuritySpamFilteringSettingsIsConfiguredAsync(int itemId, TalleRex.EnterpriseServer.Base.HostedSolution.EsEoSpamFilteringConfigs esEoSpamFilteringConfigs)
        {
            return await Task.Run(() => _base.Microsoft365SecuritySpamFilteringSettingsIsConfigured(itemId, esEoSpamFilteringConfigs));
        }
        public async Task Microsoft365SecuritySpamFilteringSettingsConfigureAsync(int itemId, TalleRex.EnterpriseServer.Base.HostedSolution.EsEoSpamFilteringConfigs esEoSpamFilteringConfigs)
        {
            await Task.Run(() => _base.Microsoft365SecuritySpamFilteringSettingsConfigure(itemId, esEoSpamFilteringConfigs));
        }
        /// <summary>
        /// accessForIdentity names the mailbox and accessByIdentity names who gets access; they are
        /// passed in that order, and automapping is forwarded as given.
        /// </summary>
        public async Task<bool> AddMailboxPermissionFullAccessAsync(int itemId, string accessForIdentity, string accessByIdentity, bool automapping)
        {
            return await Task.Run(() => _base.AddMailboxPermissionFullAccess(itemId, accessForIdentity, accessByIdentity, automapping));
        }
        /// <summary>
        /// Awaits the controller's task directly, and only the identity string says which mailbox
        /// to hide.
        /// </summary>
        public async Task HideMailboxFromAddressListsAsync(int itemId, string identity)
        {
            await _base.HideMailboxFromAddressLists(itemId, identity);
        }
        /// <summary>
        /// The create flag is forwarded unchanged, so the same disclaimer object can go through
        /// either the create or the update path in the controller.
        /// </summary>
        public async Task SetDisclaimerAsync(int orgItemId, ExchangeDisclaimer disclaimer, bool create)
        {
            await _base.SetDisclaimer(orgItemId, disclaimer, create);
        }
        /// <summary>
        /// Adding and removing a member both take orgItemId, accountId and disclaimerId in the same
        /// order, and both are awaited directly.
        /// </summary>
        public async Task AddDisclaimerMemberAsync(int orgItemId, int accountId, int disclaimerId)
        {
            await _base.AddDisclaimerMember(orgItemId, accountId, disclaimerId);
        }
        public async Task RemoveDisclaimerMemberAsync(int orgItemId, int accountId, int disclaimerId)
        {
            await _base.RemoveDisclaimerMember(orgItemId, accountId, disclaimerId);
        }
        /// <summary>
        /// Removes by disclaimer id within the organization, awaiting the controller's task
        /// directly, and returns no result.
        /// </summary>
        public async Task RemoveDisclaimerAsync(int orgItemId, int disclaimerId)
        {
            await _base.RemoveDisclaimer(orgItemId, disclaimerId);
        }
        /// <summary>
        /// updateAccountsWithoutDisclaimer is forwarded as given. Which accounts it affects is
        /// decided by the controller.
        /// </summary>
        public async Task UpdateOrganizationEmailDisclaimerSettingsAsync(int itemId, ExchangeDisclaimerSettings settings, bool updateAccountsWithoutDisclaimer)
        {
            await _base.UpdateOrganizationEmailDisclaimerSettings(itemId, settings, updateAccountsWithoutDisclaimer);
        }

        /// <summary>
        /// Standard protection follows the same check and configure pattern as safe links and spam
        /// filtering, using one configuration object for both calls.
        /// </summary>
        public async Task<bool> Microsoft365SecurityStandardProtectionSettingsIsConfiguredAsync(int itemId, TalleRex.EnterpriseServer.Base.HostedSolution.EsEoStandardProtectionPolicyConfigs configs)
        {
            return await Task.Run(() => _base.Microsoft365SecurityStandardProtectionSettingsIsConfigured(itemId, configs));
        }
        public async Task Microsoft365SecurityStandardProtectionSettingsConfigureAsync(int itemId, TalleRex.EnterpriseServer.Base.HostedSolution.EsEoStandardProtectionPolicyConfigs configs)
        {
            await Task.Run(() => _base.Microsoft365SecurityStandardProtectionSettingsConfigure(itemId, configs));
        }
        /// <summary>
        /// Like the other license checks, it is keyed by packageId, not by the organization item
        /// id.
        /// </summary>
        public async Task<bool> Microsoft365SecurityStandardProtectionPolicyLicenseExistsAsync(int packageId)
        {
            return await Task.Run(() => _base.Microsoft365SecurityStandardProtectionPolicyLicenseExists(packageId));
        }
        /// <summary>
        /// Returns the controller's boolean for whether the policy is initialized for the
        /// organization, as a separate call from the configuration check above.
        /// </summary>
        public async Task<bool> Microsoft365SecurityStandardProtectionPolicyInitializedAsync(int itemId)
        {
            return await Task.Run(() => _base.Microsoft365SecurityStandardProtectionPolicyInitialized(itemId));
        }
    }
}
