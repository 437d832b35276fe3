/*
 * Exposes an Exchange hosting provider over HTTP: every public action takes its bound request
 * values and passes them, in the same order, to the IExchangeServer method of the same name,
 * returning that method's result unchanged. No action validates, converts or catches anything
 * itself, so an exception from the provider surfaces through the normal ASP.NET Core pipeline. The
 * only shared state is the cached provider, obtained through the base class the first time any
 * action touches Provider and reused by later calls on the same controller instance. All actions
 * accept POST only and sit behind the controller-wide authorization attribute.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Server.Controllers.Providers
{
	/// <summary>
	/// Authorize here covers every action, and none opts out with AllowAnonymous, so a request must
	/// pass the default authorization policy before any provider call runs. The route template
	/// below maps each action to /Exchange/{MethodName}, which makes the method name part of the
	/// public URL: renaming a method, including its spelling, changes the path clients must call.
	/// </summary>
	[Authorize]
	[Route("[controller]/[action]")]
	public class ExchangeController : ApiControllerBase
	{
		/// <summary>
		/// Null until Provider is first read; afterwards it holds the instance returned by
		/// GetProvider for the life of this controller object.
		/// </summary>
		private IExchangeServer _provider;

		/// <summary>
		/// The ?? assignment calls GetProvider only while _provider is null, so the lookup runs on
		/// the first access and later accesses reuse the stored instance. If GetProvider ever
		/// returned null, the next access would call it again. Because ASP.NET Core's default
		/// activator creates a new controller for each request, this cache normally spans a single
		/// request.
		/// </summary>
		private IExchangeServer Provider => _provider ?? (_provider = GetProvider<IExchangeServer>());

		/// <summary>
		/// The service provider is only handed to the base class; no Exchange provider is resolved
		/// here, so constructing the controller does no provider work until an action reads
		/// Provider.
		/// </summary>
		public ExchangeController(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}

		/// <summary>
		/// Void actions such as this one produce an empty success response when the provider call
		/// returns without throwing. The caller learns about failure only through an exception
		/// reaching the pipeline.
		/// </summary>
		[HttpPost]
		public void CreateOrganizationActiveSyncPolicy(string organizationId)
		{
			Provider.CreateOrganizationActiveSyncPolicy(organizationId);
		}

		/// <summary>
		/// The provider's policy object becomes the response body. With ASP.NET Core's default
		/// output formatters, a null result is sent as 204 No Content rather than as a JSON null.
		/// </summary>
		[HttpPost]
		public ExchangeActiveSyncPolicy GetActiveSyncPolicy(string organizationId)
		{
			return Provider.GetActiveSyncPolicy(organizationId);
		}

		/// <summary>
		/// Seventeen values are bound by parameter name. The action does not check for missing or
		/// out-of-range numbers, so whatever the binder produces, including type defaults, is
		/// forwarded to the provider.
		/// </summary>
		[HttpPost]
		public void SetActiveSyncPolicy(string organizationId, bool allowNonProvisionableDevices, bool attachmentsEnabled,
			int maxAttachmentSizeKB, bool uncAccessEnabled, bool wssAccessEnabled, bool devicePasswordEnabled,
			bool alphanumericPasswordRequired, bool passwordRecoveryEnabled,
			bool deviceEncryptionEnabled, bool allowSimplePassword, int maxPasswordFailedAttempts, int minPasswordLength,
			int inactivityLockMin, int passwordExpirationDays, int passwordHistory, int refreshInterval)
		{
			// Arguments follow the declared order exactly. Nine of them are bool and seven are
			// int, so swapping two same-typed neighbours in either list still compiles but
			// silently applies one setting's value to another.
			Provider.SetActiveSyncPolicy(organizationId, allowNonProvisionableDevices, attachmentsEnabled,
				maxAttachmentSizeKB, uncAccessEnabled, wssAccessEnabled, devicePasswordEnabled,
				alphanumericPasswordRequired, passwordRecoveryEnabled, deviceEncryptionEnabled, allowSimplePassword,
				maxPasswordFailedAttempts, minPasswordLength, inactivityLockMin, passwordExpirationDays,
				passwordHistory, refreshInterval);
		}

		/// <summary>
		/// Devices are listed per account name, while the single-device actions below take a device
		/// id, so a client needs an id from this result before calling them.
		/// </summary>
		[HttpPost]
		public ExchangeMobileDevice[] GetMobileDevices(string accountName)
		{
			return Provider.GetMobileDevices(accountName);
		}

		[HttpPost]
		public ExchangeMobileDevice GetMobileDevice(string id)
		{
			return Provider.GetMobileDevice(id);
		}

		/// <summary>
		/// The controller keeps no record of wipe requests; a wipe and its cancellation are two
		/// independent provider calls that share only the device id the caller sends.
		/// </summary>
		[HttpPost]
		public void WipeDataFromDevice(string id)
		{
			Provider.WipeDataFromDevice(id);
		}

		[HttpPost]
		public void CancelRemoteWipeRequest(string id)
		{
			Provider.CancelRemoteWipeRequest(id);
		}

		[HttpPost]
		public void RemoveDevice(string id)
		{
			Provider.RemoveDevice(id);
		}

		/// <summary>
		/// The disclaimer actions return the provider's int unchanged; the controller attaches no
		/// meaning to the value and does not turn it into an HTTP status.
		/// </summary>
		[HttpPost]
		public int SetDisclaimer(string organizationDistinguishedName, string name, string text, string organizationId)
		{
			return Provider.SetDisclaimer(organizationDistinguishedName, name, text, organizationId);
		}

		[HttpPost]
		public int RemoveDisclaimer(string name, string organizationId)
		{
			return Provider.RemoveDisclaimer(name, organizationId);
		}

		/// <summary>
		/// The action name, and therefore the URL segment, is spelled exactly as the provider
		/// method, so clients must use this spelling; the same holds for the two Disclamer actions
		/// that follow.
		/// </summary>
		[HttpPost]
		public int AddDisclamerMember(string name, string member, string organizationId)
		{
			return Provider.AddDisclamerMember(name, member, organizationId);
		}

		[HttpPost]
		public int RemoveDisclamerMember(string name, string member, string organizationId)
		{
			return Provider.RemoveDisclamerMember(name, member, organizationId);
		}

		[HttpPost]
		public int RenameDisclamer(string name, string newName, string organizationId)
		{
			return Provider.RenameDisclamer(name, newName, organizationId);
		}

		/// <summary>
		/// The two limit integers and isArchive are forwarded untouched. The returned ResultObject
		/// is the only outcome the caller sees, since nothing here inspects it.
		/// </summary>
		[HttpPost]
		public ResultObject ExportMailBox(string organizationId, string batchName, string accountName, string storagePath, bool isArchive, int badItemLimit, int largeItemLimit)
		{
			return Provider.ExportMailBox(organizationId, batchName, accountName, storagePath, isArchive, badItemLimit, largeItemLimit);
		}

		/// <summary>
		/// requestId is bound as a Guid, so the request value must be in a Guid format for the
		/// provider to receive the intended id.
		/// </summary>
		[HttpPost]
		public ExchangeMailboxExportRequestStatistics GetMailBoxExportRequestStatistics(Guid requestId, string requestQueue)
		{
			return Provider.GetMailBoxExportRequestStatistics(requestId, requestQueue);
		}

		/// <summary>
		/// Returns an ExchangeMailboxExportRequest rather than a bool, so any completion test is
		/// left to the caller reading that object.
		/// </summary>
		[HttpPost]
		public ExchangeMailboxExportRequest IsExportRequestCompleted(string batchName, string accountName)
		{
			return Provider.IsExportRequestCompleted(batchName, accountName);
		}

		/// <summary>
		/// Both quota values are longs in KB as named and are passed without range checks;
		/// RetentionPolicy keeps its capitalised name, and ASP.NET Core matches request keys to
		/// parameter names without regard to case.
		/// </summary>
		[HttpPost]
		public ResultObject SetMailBoxArchiving(string organizationId, string accountName, bool archive, long archiveQuotaKB, long archiveWarningQuotaKB, string RetentionPolicy)
		{
			return Provider.SetMailBoxArchiving(organizationId, accountName, archive, archiveQuotaKB, archiveWarningQuotaKB, RetentionPolicy);
		}

		/// <summary>
		/// Type and RetentionAction are enum parameters, so the binder must map the request values
		/// onto ExchangeRetentionPolicyTagType and ExchangeRetentionPolicyTagAction before the
		/// provider sees them.
		/// </summary>
		[HttpPost]
		public ResultObject SetRetentionPolicyTag(string Identity, ExchangeRetentionPolicyTagType Type, int AgeLimitForRetention, ExchangeRetentionPolicyTagAction RetentionAction)
		{
			return Provider.SetRetentionPolicyTag(Identity, Type, AgeLimitForRetention, RetentionAction);
		}

		[HttpPost]
		public ResultObject RemoveRetentionPolicyTag(string Identity)
		{
			return Provider.RemoveRetentionPolicyTag(Identity);
		}

		/// <summary>
		/// The tag link array is forwarded as bound, whether it holds several entries, none, or is
		/// null.
		/// </summary>
		[HttpPost]
		public ResultObject SetRetentionPolicy(string Identity, string[] RetentionPolicyTagLinks)
		{
			return Provider.SetRetentionPolicy(Identity, RetentionPolicyTagLinks);
		}

		[HttpPost]
		public ResultObject RemoveRetentionPolicy(string Identity)
		{
			return Provider.RemoveRetentionPolicy(Identity);
		}

		/// <summary>
		/// ASP.NET Core binds a byte[] action parameter from a base64 string; the decoded bytes
		/// reach the provider with no size or format check here.
		/// </summary>
		[HttpPost]
		public ResultObject SetPicture(string accountName, byte[] picture)
		{
			return Provider.SetPicture(accountName, picture);
		}

		/// <summary>
		/// The picture comes back wrapped in the provider's BytesResult rather than as a raw file
		/// response, so the bytes travel inside the serialized object.
		/// </summary>
		[HttpPost]
		public BytesResult GetPicture(string accountName)
		{
			return Provider.GetPicture(accountName);
		}

		/// <summary>
		/// The first parameter is named organizationid in lower case; key matching ignores case, so
		/// requests sending organizationId still bind to it.
		/// </summary>
		[HttpPost]
		public ExchangeMailboxRuleInstance[] GetMailboxRules(string organizationid, string accountName, string identity)
		{
			return Provider.GetMailboxRules(organizationid, accountName, identity);
		}

		/// <summary>
		/// Creation returns the provider's string, while update, remove and move below return
		/// ResultObject, so clients read the outcome of each differently.
		/// </summary>
		[HttpPost]
		public string CreateMailboxRule(string organizationId, string accountName, ExchangeMailboxRule rule)
		{
			return Provider.CreateMailboxRule(organizationId, accountName, rule);
		}

		[HttpPost]
		public ResultObject UpdateMailboxRule(string organizationId, string accountName, ExchangeMailboxRule rule, string identity)
		{
			return Provider.UpdateMailboxRule(organizationId, accountName, rule, identity);
		}

		[HttpPost]
		public ResultObject RemoveMailboxRule(string organizationId, string accountName, string identity)
		{
			return Provider.RemoveMailboxRule(organizationId, accountName, identity);
		}

		/// <summary>
		/// moveUp alone selects the direction; the action does not know the current rule order and
		/// cannot tell whether a move is possible.
		/// </summary>
		[HttpPost]
		public ResultObject MoveMailboxRule(string organizationId, string accountName, string identity, bool moveUp)
		{
			return Provider.MoveMailboxRule(organizationId, accountName, identity, moveUp);
		}

		/// <summary>
		/// Takes no input but is still POST-only, like every action here.
		/// </summary>
		[HttpPost]
		public MailboxrRuleMessageClassification[] GetMessageClassification()
		{
			return Provider.GetMessageClassification();
		}

		/// <summary>
		/// Enable and disable return the provider's bool as the response body and take no
		/// organization id, unlike the other rule actions.
		/// </summary>
		[HttpPost]
		public bool EnableMailboxRule(string accountName, string identity)
		{
			return Provider.EnableMailboxRule(accountName, identity);
		}

		[HttpPost]
		public bool DisableMailboxRule(string accountName, string identity)
		{
			return Provider.DisableMailboxRule(accountName, identity);
		}

		/// <summary>
		/// HTML and plain-text signatures are forwarded together; the action never compares them or
		/// fills one in from the other.
		/// </summary>
		[HttpPost]
		public void SetMailboxSignature(string identity, string signatureHtml, string signatureText)
		{
			Provider.SetMailboxSignature(identity, signatureHtml, signatureText);
		}
		#region Sbr Class

		/// <summary>
		/// Returns a single agent, whereas GetTransportAgents returns an array; both forward
		/// straight to the provider.
		/// </summary>
		[HttpPost]
		public SbrAgent.TransportAgent GetSbrTransportAgent()
		{
			return Provider.GetSbrTransportAgent();
		}

		[HttpPost]
		public SbrAgent.TransportAgent[] GetTransportAgents()
		{
			return Provider.GetTransportAgents();
		}

		/// <summary>
		/// The actions from here to the end of the region take no organization argument and act at
		/// server level. The controller enforces no order among copying the DLL, editing config,
		/// installing, enabling and restarting transport: each request triggers exactly one
		/// provider call, and any sequence is up to the caller.
		/// </summary>
		[HttpPost]
		public void CopySbrDll()
		{
			Provider.CopySbrDll();
		}

		/// <summary>
		/// The URL, key and two integers are forwarded as bound; nothing here checks them or stores
		/// them.
		/// </summary>
		[HttpPost]
		public void EditSbrConfig(string esUrl, string apiKey, int logLevel, int refreshInterval)
		{
			Provider.EditSbrConfig(esUrl, apiKey, logLevel, refreshInterval);
		}

		[HttpPost]
		public void InstallTransportAgent()
		{
			Provider.InstallTransportAgent();
		}

		[HttpPost]
		public void UninstallTransportAgent()
		{
			Provider.UninstallTransportAgent();
		}

		[HttpPost]
		public void EnableTransportAgent()
		{
			Provider.EnableTransportAgent();
		}

		[HttpPost]
		public void DisableTransportAgent()
		{
			Provider.DisableTransportAgent();
		}

		[HttpPost]
		public void RestartExchangeTransport()
		{
			Provider.RestartExchangeTransport();
		}

		[HttpPost]
		public string[] GetSbrAddresses()
		{
			return Provider.GetSbrAddresses();
		}
		#endregion

		#region Journaling Class

		#region Contacts 
		/// <summary>
		/// Has the same parameter list as CreateContact further down but calls the provider's
		/// separate CreateJournalingContact method, so the two are not interchangeable.
		/// </summary>
		[HttpPost]
		public void CreateJournalingContact(string organizationId, string organizationDistinguishedName, string contactDisplayName, string contactAccountName, string contactEmail, string defaultOrganizationDomain)
		{
			Provider.CreateJournalingContact(organizationId, organizationDistinguishedName, contactDisplayName, contactAccountName,
				contactEmail, defaultOrganizationDomain);
		}

		#endregion

		#region Send Connectors
		/// <summary>
		/// Send connectors are looked up, replaced and removed by name; SetSendConnector receives
		/// the whole connector object, so every field the provider reads must be present in the
		/// request.
		/// </summary>
		[HttpPost]
		public Journaling.ExchangeSendConnector[] GetSendConnectors()
		{
			return Provider.GetSendConnectors();
		}

		[HttpPost]
		public Journaling.ExchangeSendConnector GetSendConnector(string name)
		{
			return Provider.GetSendConnector(name);
		}

		[HttpPost]
		public void SetSendConnector(Journaling.ExchangeSendConnector sendConnector)
		{
			Provider.SetSendConnector(sendConnector);
		}

		[HttpPost]
		public void RemoveSendConnector(string name)
		{
			Provider.RemoveSendConnector(name);
		}
		#endregion

		#region Journaling Rule
		/// <summary>
		/// Journaling rules are keyed by email address. Adding returns the provider's int, while
		/// removing returns nothing and is passed only the recipient address.
		/// </summary>
		[HttpPost]
		public Journaling.JournalingEmailRule GetJournalingRule(string email)
		{
			return Provider.GetJournalingRule(email);
		}

		[HttpPost]
		public int AddJournalingRule(string recipientEmail, string journalingEmail, Journaling.JournalingRuleScope scope)
		{
			return Provider.AddJournalingRule(recipientEmail, journalingEmail, scope);
		}

		[HttpPost]
		public void RemoveJournalingRule(string recipientEmail)
		{
			Provider.RemoveJournalingRule(recipientEmail);
		}
		#endregion
		#endregion

		#region ExchangeServer Mailbox
		/// <summary>
		/// The list-returning actions below pass on the provider's List objects; an empty list
		/// serializes as an empty array, not as no content.
		/// </summary>
		[HttpPost]
		public ExchangeMailboxUsageLimitOnly GetExchangeMailboxUsageAndLimitOnly(string mailboxName)
		{
			return Provider.GetExchangeMailboxUsageAndLimitOnly(mailboxName);
		}

		[HttpPost]
		public List<ExchangeRMSTemplate> GetRMSTemplate()
		{
			return Provider.GetRMSTemplate();
		}

		[HttpPost]
		public List<ExchangeOMEConfiguration> GetOMEConfiguration()
		{
			return Provider.GetOMEConfiguration();
		}

		[HttpPost]
		public List<ExchangeDataClassification> GetDataClassification()
		{
			return Provider.GetDataClassification();
		}

		[HttpPost]
		public List<ExchangeOutboundConnector> GetOutboundConnector()
		{
			return Provider.GetOutboundConnector();
		}

		/// <summary>
		/// Both identifiers are passed together; the controller does not derive the distinguished
		/// name from the organization id.
		/// </summary>
		[HttpPost]
		public ExchangeDiskspaceStatistics GetExchangeDiskSpaceWithMailboxesInfo(string organizationId, string distinguishedName)
		{
			return Provider.GetExchangeDiskSpaceWithMailboxesInfo(organizationId, distinguishedName);
		}

		[HttpPost]
		public List<ExchangeEmptyDistributionListModel> GetEmptyDistributionLists(string organizationId, string distinguishedName)
		{
			return Provider.GetEmptyDistributionLists(organizationId, distinguishedName);
		}

		/// <summary>
		/// The existence check returns the provider's bool directly, with no lookup or caching in
		/// the controller.
		/// </summary>
		[HttpPost]
		public bool CheckRecipientExist(string identity)
		{
			return Provider.CheckRecipientExist(identity);
		}

		/// <summary>
		/// identity defaults to null when the request omits it, and that null is forwarded; how
		/// null is interpreted is left to the provider.
		/// </summary>
		[HttpPost]
		public ExchangeDynamicDistributionGroup[] GetDynamicDistributionGroups(string organizationId, string organizationDistinguishedName, string? identity = null)
		{
			return Provider.GetDynamicDistributionGroups(organizationId, organizationDistinguishedName, identity);
		}

		/// <summary>
		/// Create returns the provider's string, while update and remove below return bool, so the
		/// response shapes differ across these three actions.
		/// </summary>
		[HttpPost]
		public string CreateDynamicDistributionGroup(string organizationId, string organizationDistinguishedName, ExchangeDynamicDistributionGroup group)
		{
			return Provider.CreateDynamicDistributionGroup(organizationId, organizationDistinguishedName, group);
		}

		[HttpPost]
		public bool UpdateDynamicDistributionGroup(string organizationId, string organizationDistinguishedName, ExchangeDynamicDistributionGroup group)
		{
			return Provider.UpdateDynamicDistributionGroup(organizationId, organizationDistinguishedName, group);
		}

		[HttpPost]
		public bool RemoveDynamicDistributionGroup(string organizationId, string identity)
		{
			return Provider.RemoveDynamicDistributionGroup(organizationId, identity);
		}

		/// <summary>
		/// The settings actions below come in Get/Update pairs. Most Update actions receive only
		/// the settings object, with no separate identity argument as the matching Get has; the
		/// delegation pair additionally takes the organization id.
		/// </summary>
		[HttpPost]
		public ExchangeDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(string identity)
		{
			return Provider.GetDynamicDistributionGroupMailTip(identity);
		}

		[HttpPost]
		public bool UpdateDynamicDistributionGroupMailTip(ExchangeDynamicDistributionGroupMailTip group)
		{
			return Provider.UpdateDynamicDistributionGroupMailTip(group);
		}

		[HttpPost]
		public ExchangeDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(string identity)
		{
			return Provider.GetDynamicDistributionGroupDeliveryManagement(identity);
		}

		[HttpPost]
		public bool UpdateDynamicDistributionGroupDeliveryManagement(ExchangeDynamicDistributionGroupDeliveryManagement group)
		{
			return Provider.UpdateDynamicDistributionGroupDeliveryManagement(group);
		}

		[HttpPost]
		public ExchangeDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(string organizationId, string identity)
		{
			return Provider.GetDynamicDistributionGroupDelegation(organizationId, identity);
		}

		[HttpPost]
		public bool UpdateDynamicDistributionGroupDelegation(string organizationId, ExchangeDynamicDistributionGroupDelegation group)
		{
			return Provider.UpdateDynamicDistributionGroupDelegation(organizationId, group);
		}

		[HttpPost]
		public ExchangeDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(string identity)
		{
			return Provider.GetDynamicDistributionGroupMessageApproval(identity);
		}

		[HttpPost]
		public bool UpdateDynamicDistributionGroupMessageApproval(ExchangeDynamicDistributionGroupMessageApproval group)
		{
			return Provider.UpdateDynamicDistributionGroupMessageApproval(group);
		}

		[HttpPost]
		public ExchangeDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(string identity)
		{
			return Provider.GetDynamicDistributionGroupEmailOptions(identity);
		}

		[HttpPost]
		public bool UpdateDynamicDistributionGroupEmailOptions(ExchangeDynamicDistributionGroupEmailOptions group)
		{
			return Provider.UpdateDynamicDistributionGroupEmailOptions(group);
		}

		#region Transport Rule
		/// <summary>
		/// identity has no default but is nullable, so an omitted value arrives as null.
		/// getOnlyBasicInfo defaults to false, meaning a request that leaves it out asks the
		/// provider for the full form.
		/// </summary>
		[HttpPost]
		public ExchangeTransportRule[] GetTransportRules(string organizationId, string organizationDistinguishedName, string? identity, bool getOnlyBasicInfo = false)
		{
			return Provider.GetTransportRules(organizationId, organizationDistinguishedName, identity, getOnlyBasicInfo);
		}

		/// <summary>
		/// Create returns the provider's string; update, remove, enable, disable and priority
		/// change return bool.
		/// </summary>
		[HttpPost]
		public string CreateTransportRule(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
		{
			return Provider.CreateTransportRule(organizationId, organizationDistinguishedName, rule);
		}

		[HttpPost]
		public bool UpdateTransportRule(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
		{
			return Provider.UpdateTransportRule(organizationId, organizationDistinguishedName, rule);
		}

		[HttpPost]
		public bool RemoveTransportRule(string organizationId, string identity)
		{
			return Provider.RemoveTransportRule(organizationId, identity);
		}

		[HttpPost]
		public bool EnableTransportRule(string organizationId, string identity)
		{
			return Provider.EnableTransportRule(organizationId, identity);
		}

		[HttpPost]
		public bool DisableTransportRule(string organizationId, string identity)
		{
			return Provider.DisableTransportRule(organizationId, identity);
		}

		/// <summary>
		/// priority is forwarded as bound, with no bounds or uniqueness check against other rules.
		/// </summary>
		[HttpPost]
		public bool UpdateTransportRulePriority(string organizationId, string identity, int priority)
		{
			return Provider.UpdateTransportRulePriority(organizationId, identity, priority);
		}
		#endregion

		/// <summary>
		/// Returns only the provider's bool verdict; the controller itself does not read or keep
		/// the credentials.
		/// </summary>
		[HttpPost]
		public bool CheckAccountCredentials(string username, string password)
		{
			return Provider.CheckAccountCredentials(username, password);
		}

		/// <summary>
		/// Several organization-setup actions return an Organization from the provider; the
		/// controller only relays it and keeps none of it.
		/// </summary>
		[HttpPost]
		public Organization ExtendToExchangeOrganization(string organizationId, string securityGroup, bool IsConsumer)
		{
			return Provider.ExtendToExchangeOrganization(organizationId, securityGroup, IsConsumer);
		}

		/// <summary>
		/// The virtual directory string returned here has the same type as the oabVirtualDir
		/// argument of the next action, but the controller does not link them; any chaining is done
		/// by the caller.
		/// </summary>
		[HttpPost]
		public string GetOABVirtualDirectory()
		{
			return Provider.GetOABVirtualDirectory();
		}

		[HttpPost]
		public Organization CreateOrganizationOfflineAddressBook(string organizationId, string securityGroup, string oabVirtualDir)
		{
			return Provider.CreateOrganizationOfflineAddressBook(organizationId, securityGroup, oabVirtualDir);
		}

		[HttpPost]
		public Organization CreateOrganizationAddressBookPolicy(string organizationId, string gal, string addressBook, string roomList, string oab)
		{
			return Provider.CreateOrganizationAddressBookPolicy(organizationId, gal, addressBook, roomList, oab);
		}

		[HttpPost]
		public void UpdateOrganizationOfflineAddressBook(string id)
		{
			Provider.UpdateOrganizationOfflineAddressBook(id);
		}

		/// <summary>
		/// Every organization object name and the accepted domain list are supplied by the caller;
		/// the controller derives none of them from organizationId.
		/// </summary>
		[HttpPost]
		public bool DeleteOrganization(string organizationId, string distinguishedName, string globalAddressList, string addressList, string roomList, string offlineAddressBook, string securityGroup, string addressBookPolicy, List<ExchangeDomainName> acceptedDomains)
		{
			return Provider.DeleteOrganization(organizationId, distinguishedName, globalAddressList, addressList, roomList, offlineAddressBook, securityGroup, addressBookPolicy, acceptedDomains);
		}

		/// <summary>
		/// The three limits are longs in KB and the retention period is an int in days, as named;
		/// they are forwarded unchecked, so their relative order is not enforced here.
		/// </summary>
		[HttpPost]
		public void SetOrganizationStorageLimits(string organizationDistinguishedName, long issueWarningKB, long prohibitSendKB,
			long prohibitSendReceiveKB, int keepDeletedItemsDays)
		{
			Provider.SetOrganizationStorageLimits(organizationDistinguishedName, issueWarningKB, prohibitSendKB,
				prohibitSendReceiveKB, keepDeletedItemsDays);
		}

		[HttpPost]
		public ExchangeItemStatistics[] GetMailboxesStatistics(string organizationDistinguishedName)
		{
			return Provider.GetMailboxesStatistics(organizationDistinguishedName);
		}

		/// <summary>
		/// Adding, deleting and retyping domains each take only the domain string and act without
		/// an organization id.
		/// </summary>
		[HttpPost]
		public void AddAcceptedDomain(string domain)
		{
			Provider.AddAcceptedDomain(domain);
		}

		[HttpPost]
		public void DeleteAuthoritativeDomain(string domain)
		{
			Provider.DeleteAuthoritativeDomain(domain);
		}

		[HttpPost]
		public void ChangeAcceptedDomainType(string domain, ExchangeAcceptedDomainType domainType)
		{
			Provider.ChangeAcceptedDomainType(domain, domainType);
		}

		[HttpPost]
		public string[] GetAuthoritativeDomains()
		{
			return Provider.GetAuthoritativeDomains();
		}

		/// <summary>
		/// Twenty-nine values describe the new mail-enabled user, and the provider's
		/// ExternalLogResult&lt;string&gt; is returned unchanged.
		/// </summary>
		[HttpPost]
		public ExternalLogResult<string> CreateMailEnableUser(string upn, string organizationId,
			string organizationDistinguishedName, string securityGroup, string organizationDomain,
			ExchangeAccountType accountType,
			string mailboxDatabase, string offlineAddressBook, string addressBookPolicy, string accountName,
			bool enablePOP, bool enableIMAP, bool enableOWA, bool enableMAPI, bool enableActiveSync,
			long issueWarningKB, long prohibitSendKB, long prohibitSendReceiveKB, int keepDeletedItemsDays,
			int maxRecipients, int maxSendMessageSizeKB, int maxReceiveMessageSizeKB, bool hideFromAddressBook, bool isConsumer, bool enabledLitigationHold, long recoverabelItemsSpace, long recoverabelItemsWarning, int litigationHoldDuration, ImportInfo importInfo)
		{
			// Arguments follow the declared order; runs of same-typed values, such as the five
			// protocol bools and the three KB longs, can be swapped without a compile error.
			return Provider.CreateMailEnableUser(upn, organizationId, organizationDistinguishedName, securityGroup, organizationDomain, accountType,
				mailboxDatabase, offlineAddressBook, addressBookPolicy, accountName, enablePOP, enableIMAP, enableOWA,
				enableMAPI, enableActiveSync, issueWarningKB, prohibitSendKB, prohibitSendReceiveKB,
				keepDeletedItemsDays, maxRecipients, maxSendMessageSizeKB, maxReceiveMessageSizeKB, hideFromAddressBook, isConsumer, enabledLitigationHold, recoverabelItemsSpace, recoverabelItemsWarning, litigationHoldDuration, importInfo);
		}

		/// <summary>
		/// DeleteMailbox takes an account name, while DisableMailbox takes an id, so the two need
		/// different identifiers from the caller.
		/// </summary>
		[HttpPost]
		public void DeleteMailbox(string accountName)
		{
			Provider.DeleteMailbox(accountName);
		}

		[HttpPost]
		public void DisableMailbox(string id)
		{
			Provider.DisableMailbox(id);
		}

		[HttpPost]
		public ExchangeMailbox GetMailboxGeneralSettings(string accountName)
		{
			return Provider.GetMailboxGeneralSettings(accountName);
		}

		/// <summary>
		/// The plural lookups take account name arrays and return the provider's array; the
		/// controller does not remove duplicates or line results up with the input.
		/// </summary>
		[HttpPost]
		public ExchangeMailbox[] GetMailboxesGeneralSettings(string[] accountsNames)
		{
			return Provider.GetMailboxesGeneralSettings(accountsNames);
		}

		[HttpPost]
		public string[] GetExistsMailboxes(string[] accountsNames)
		{
			return Provider.GetExistsMailboxes(accountsNames);
		}

		[HttpPost]
		public ExchangeMailboxCalendarSettings GetExchangeMailboxCalendarSettings(string accountName)
		{
			return Provider.GetExchangeMailboxCalendarSettings(accountName);
		}

		/// <summary>
		/// hideFromAddressBook and disabled are adjacent bools, so their order in the call matters.
		/// </summary>
		[HttpPost]
		public void SetMailboxGeneralSettings(string accountName, bool hideFromAddressBook, bool disabled)
		{
			Provider.SetMailboxGeneralSettings(accountName, hideFromAddressBook, disabled);
		}

		[HttpPost]
		public void SetCalendarSettings(string id, ExchangeMailboxCalendarSettings calendarSettings)
		{
			Provider.SetCalendarSettings(id, calendarSettings);
		}

		[HttpPost]
		public ExchangeMailbox GetMailboxMailFlowSettings(string accountName)
		{
			return Provider.GetMailboxMailFlowSettings(accountName);
		}

		/// <summary>
		/// Forwarding settings and the three account arrays are forwarded in one call; the
		/// controller does not check that forwardingAccountName is set when enableForwarding is
		/// true.
		/// </summary>
		[HttpPost]
		public void SetMailboxMailFlowSettings(string accountName,
			bool enableForwarding, string forwardingAccountName, bool forwardToBoth,
			string[] sendOnBehalfAccounts, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
		{
			Provider.SetMailboxMailFlowSettings(accountName, enableForwarding, forwardingAccountName, forwardToBoth,
				sendOnBehalfAccounts, acceptAccounts, rejectAccounts, requireSenderAuthentication);
		}

		[HttpPost]
		public ExchangeMailbox GetMailboxAdvancedSettings(string accountName)
		{
			return Provider.GetMailboxAdvancedSettings(accountName);
		}

		/// <summary>
		/// Unlike CreateMailEnableUser, this takes the litigation hold URL and message strings and
		/// no mailbox database or address book values; all twenty values go to the provider in one
		/// call.
		/// </summary>
		[HttpPost]
		public void SetMailboxAdvancedSettings(string organizationId, string accountName, bool enablePOP, bool enableIMAP,
			bool enableOWA, bool enableMAPI, bool enableActiveSync,
			long issueWarningKB, long prohibitSendKB, long prohibitSendReceiveKB, int keepDeletedItemsDays,
			int maxRecipients, int maxSendMessageSizeKB, int maxReceiveMessageSizeKB,
			bool enabledLitigationHold, long recoverabelItemsSpace, long recoverabelItemsWarning, string litigationHoldUrl, string litigationHoldMsg, int litigationHoldDuration)
		{
			// Same order as declared; the three KB longs and the three size ints sit side by side,
			// so a reordered argument would still compile.
			Provider.SetMailboxAdvancedSettings(organizationId, accountName, enablePOP, enableIMAP, enableOWA,
				enableMAPI, enableActiveSync,
				issueWarningKB, prohibitSendKB, prohibitSendReceiveKB, keepDeletedItemsDays, maxRecipients,
				maxSendMessageSizeKB, maxReceiveMessageSizeKB, enabledLitigationHold, recoverabelItemsSpace, recoverabelItemsWarning, litigationHoldUrl, litigationHoldMsg, litigationHoldDuration);
		}

		[HttpPost]
		public ExchangeEmailAddress[] GetMailboxEmailAddresses(string accountName)
		{
			return Provider.GetMailboxEmailAddresses(accountName);
		}

		/// <summary>
		/// The full address list and the primary address are set by separate actions, and the
		/// controller does not coordinate them.
		/// </summary>
		[HttpPost]
		public void SetMailboxEmailAddresses(string accountName, string[] emailAddresses)
		{
			Provider.SetMailboxEmailAddresses(accountName, emailAddresses);
		}

		[HttpPost]
		public void SetMailboxPrimaryEmailAddress(string accountName, string emailAddress)
		{
			Provider.SetMailboxPrimaryEmailAddress(accountName, emailAddress);
		}

		/// <summary>
		/// Send-as, full-access and on-behalf permissions are string arrays, while calendar and
		/// contact permissions are ExchangeAccount arrays, so clients must shape each group
		/// differently.
		/// </summary>
		[HttpPost]
		public void SetMailboxPermissions(string organizationId, string accountName, string[] sendAsAccounts, string[] fullAccessAccounts,
			string[] onBehalfOfAccounts, ExchangeAccount[] calendarAccounts, ExchangeAccount[] contactAccounts)
		{
			Provider.SetMailboxPermissions(organizationId, accountName, sendAsAccounts, fullAccessAccounts, onBehalfOfAccounts,
				calendarAccounts, contactAccounts);
		}

		[HttpPost]
		public ExchangeMailbox GetMailboxPermissions(string organizationId, string accountName)
		{
			return Provider.GetMailboxPermissions(organizationId, accountName);
		}

		[HttpPost]
		public ExchangeMailboxStatistics GetMailboxStatistics(string accountName)
		{
			return Provider.GetMailboxStatistics(accountName);
		}

		[HttpPost]
		public ExchangeMailboxStatistics[] GetMailboxesStatisticsForAccounts(string[] accountNames)
		{
			return Provider.GetMailboxesStatisticsForAccounts(accountNames);
		}

		[HttpPost]
		public ExchangeOOO GetOOO(string accountName)
		{
			return Provider.GetOOO(accountName);
		}

		[HttpPost]
		public void SetOOO(string accountName, ExchangeOOO exchangeOoo)
		{
			Provider.SetOOO(accountName, exchangeOoo);
		}

		/// <summary>
		/// Returns the provider's string array as the response body.
		/// </summary>
		[HttpPost]
		public string[] SetDefaultPublicFolderMailbox(string id, string organizationId, string organizationDistinguishedName)
		{
			return Provider.SetDefaultPublicFolderMailbox(id, organizationId, organizationDistinguishedName);
		}

		/// <summary>
		/// The mailbox type is a free-form string here, not an enum, so the binder accepts any
		/// value and the provider decides what is valid.
		/// </summary>
		[HttpPost]
		public void SetMailboxType(string accountName, string type)
		{
			Provider.SetMailboxType(accountName, type);
		}
		#endregion

		#region Contacts

		/// <summary>
		/// Same parameters as CreateJournalingContact but routed to the provider's ordinary
		/// CreateContact.
		/// </summary>
		[HttpPost]
		public void CreateContact(string organizationId, string organizationDistinguishedName,
			string contactDisplayName, string contactAccountName, string contactEmail,
			string defaultOrganizationDomain)
		{
			Provider.CreateContact(organizationId, organizationDistinguishedName, contactDisplayName, contactAccountName,
				contactEmail, defaultOrganizationDomain);
		}

		[HttpPost]
		public void DeleteContact(string accountName)
		{
			Provider.DeleteContact(accountName);
		}

		[HttpPost]
		public ExchangeContact GetContactGeneralSettings(string accountName)
		{
			return Provider.GetContactGeneralSettings(accountName);
		}

		/// <summary>
		/// Apart from hideFromAddressBook and useMapiRichTextFormat, every one of the twenty-six
		/// parameters is a string and is bound by name.
		/// </summary>
		[HttpPost]
		public void SetContactGeneralSettings(string accountName,
			string displayName,
			string email,
			bool hideFromAddressBook,
			string firstName,
			string initials,
			string lastName,
			string address,
			string city,
			string state,
			string zip,
			string country,
			string jobTitle,
			string company,
			string department,
			string office,
			string managerAccountName,
			string businessPhone,
			string fax,
			string homePhone,
			string mobilePhone,
			string pager,
			string webPage,
			string notes,
			int useMapiRichTextFormat,
			string defaultDomain)
		{
			// The call order matches the declaration; because almost every argument is a string,
			// exchanging any two, such as fax and homePhone, compiles and stores values in the
			// wrong fields.
			Provider.SetContactGeneralSettings(accountName, displayName, email, hideFromAddressBook,
				firstName, initials, lastName, address, city, state, zip, country,
				jobTitle, company, department, office, managerAccountName,
				businessPhone, fax, homePhone, mobilePhone, pager, webPage,
				notes, useMapiRichTextFormat, defaultDomain);
		}

		[HttpPost]
		public ExchangeContact GetContactMailFlowSettings(string accountName)
		{
			return Provider.GetContactMailFlowSettings(accountName);
		}

		/// <summary>
		/// Accept and reject lists plus the authentication flag are forwarded together in a single
		/// provider call.
		/// </summary>
		[HttpPost]
		public void SetContactMailFlowSettings(string accountName, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
		{
			Provider.SetContactMailFlowSettings(accountName, acceptAccounts, rejectAccounts, requireSenderAuthentication);
		}

		#endregion

		#region Distribution Lists

		/// <summary>
		/// importInfo is passed through unchanged, as in CreateMailEnableUser.
		/// </summary>
		[HttpPost]
		public void CreateDistributionList(string organizationId, string organizationDistinguishedName,
			string displayName, string accountName, string name, string domain, string[] managedBy, string[] addressLists, ImportInfo importInfo)
		{
			Provider.CreateDistributionList(organizationId, organizationDistinguishedName, displayName,
				accountName, name, domain, managedBy, addressLists, importInfo);
		}

		[HttpPost]
		public void DeleteDistributionList(string accountName)
		{
			Provider.DeleteDistributionList(accountName);
		}

		[HttpPost]
		public ExchangeDistributionList GetDistributionListGeneralSettings(string accountName)
		{
			return Provider.GetDistributionListGeneralSettings(accountName);
		}

		/// <summary>
		/// Managers and members arrive as ExchangeAccount arrays here, whereas
		/// AddDistributionListMembers and RemoveDistributionListMembers take plain account name
		/// strings.
		/// </summary>
		[HttpPost]
		public void SetDistributionListGeneralSettings(string accountName, string displayName, bool hideFromAddressBook, ExchangeAccount[] managedBy,
			ExchangeAccount[] memebers, string notes, string[] addressLists)
		{
			Provider.SetDistributionListGeneralSettings(accountName, displayName, hideFromAddressBook, managedBy, memebers, notes, addressLists);
		}

		/// <summary>
		/// Most distribution list setters also carry addressLists, which the controller forwards
		/// without using.
		/// </summary>
		[HttpPost]
		public void AddDistributionListMembers(string accountName, string[] memberAccounts, string[] addressLists)
		{
			Provider.AddDistributionListMembers(accountName, memberAccounts, addressLists);
		}

		[HttpPost]
		public void RemoveDistributionListMembers(string accountName, string[] memberAccounts, string[] addressLists)
		{
			Provider.RemoveDistributionListMembers(accountName, memberAccounts, addressLists);
		}

		[HttpPost]
		public ExchangeDistributionList GetDistributionListMailFlowSettings(string accountName)
		{
			return Provider.GetDistributionListMailFlowSettings(accountName);
		}

		[HttpPost]
		public void SetDistributionListMailFlowSettings(string accountName, string[] acceptAccounts, string[] rejectAccounts,
			bool requireSenderAuthentication, string[] addressLists)
		{
			Provider.SetDistributionListMailFlowSettings(accountName, acceptAccounts, rejectAccounts, requireSenderAuthentication, addressLists);
		}

		[HttpPost]
		public ExchangeEmailAddress[] GetDistributionListEmailAddresses(string accountName)
		{
			return Provider.GetDistributionListEmailAddresses(accountName);
		}

		[HttpPost]
		public void SetDistributionListEmailAddresses(string accountName, string[] emailAddresses, string[] addressLists)
		{
			Provider.SetDistributionListEmailAddresses(accountName, emailAddresses, addressLists);
		}

		[HttpPost]
		public void SetDistributionListPrimaryEmailAddress(string accountName, string emailAddress, string[] addressLists)
		{
			Provider.SetDistributionListPrimaryEmailAddress(accountName, emailAddress, addressLists);
		}

		[HttpPost]
		public ExchangeDistributionList GetDistributionListPermissions(string organizationId, string accountName)
		{
			return Provider.GetDistributionListPermissions(organizationId, accountName);
		}

		/// <summary>
		/// Send-as and send-on-behalf arrays are forwarded in that order; both are string arrays,
		/// so swapping them would compile.
		/// </summary>
		[HttpPost]
		public void SetDistributionListPermissions(string organizationId, string accountName, string[] sendAsAccounts,
			string[] sendOnBehalfAccounts, string[] addressLists)
		{
			Provider.SetDistributionListPermissions(organizationId, accountName, sendAsAccounts,
				sendOnBehalfAccounts, addressLists);
		}
		#endregion

		#region Public Folders
		/// <summary>
		/// The organization distinguished name comes before the organization id here, the reverse
		/// of the other public folder actions, which take organizationId first.
		/// </summary>
		[HttpPost]
		public void CreatePublicFolder(string organizationDistinguishedName, string organizationId, string securityGroup,
							string parentFolder, string folderName, bool mailEnabled,
							string accountName, string name, string domain)
		{
			Provider.CreatePublicFolder(organizationDistinguishedName, organizationId, securityGroup, parentFolder,
				folderName, mailEnabled, 
				accountName, name, domain);
		}

		[HttpPost]
		public void DeletePublicFolder(string organizationId, string folder)
		{
			Provider.DeletePublicFolder(organizationId, folder);
		}

		/// <summary>
		/// Mail-enabling a folder needs the account name, name and domain, while disabling needs
		/// only the organization id and folder.
		/// </summary>
		[HttpPost]
		public void EnableMailPublicFolder(string organizationId, string folder, string accountName, string name,
			string domain)
		{
			Provider.EnableMailPublicFolder(organizationId, folder, accountName, name, domain);
		}

		[HttpPost]
		public void DisableMailPublicFolder(string organizationId, string folder)
		{
			Provider.DisableMailPublicFolder(organizationId, folder);
		}

		[HttpPost]
		public ExchangePublicFolder GetPublicFolderGeneralSettings(string organizationId, string folder)
		{
			return Provider.GetPublicFolderGeneralSettings(organizationId, folder);
		}

		/// <summary>
		/// newFolderName, hideFromAddressBook and the account array are applied in one provider
		/// call; the controller does not check whether the name actually changes.
		/// </summary>
		[HttpPost]
		public void SetPublicFolderGeneralSettings(string organizationId, string folder,
			string newFolderName, bool hideFromAddressBook, ExchangeAccount[] accounts)
		{
			Provider.SetPublicFolderGeneralSettings(organizationId, folder, newFolderName,
				hideFromAddressBook, accounts);
		}

		[HttpPost]
		public ExchangePublicFolder GetPublicFolderMailFlowSettings(string organizationId, string folder)
		{
			return Provider.GetPublicFolderMailFlowSettings(organizationId, folder);
		}

		[HttpPost]
		public void SetPublicFolderMailFlowSettings(string organizationId, string folder,
			string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
		{
			Provider.SetPublicFolderMailFlowSettings(organizationId, folder, acceptAccounts, rejectAccounts,
				requireSenderAuthentication);
		}

		[HttpPost]
		public ExchangeEmailAddress[] GetPublicFolderEmailAddresses(string organizationId, string folder)
		{
			return Provider.GetPublicFolderEmailAddresses(organizationId, folder);
		}

		[HttpPost]
		public void SetPublicFolderEmailAddresses(string organizationId, string folder, string[] emailAddresses)
		{
			Provider.SetPublicFolderEmailAddresses(organizationId, folder, emailAddresses);
		}

		[HttpPost]
		public void SetPublicFolderPrimaryEmailAddress(string organizationId, string folder, string emailAddress)
		{
			Provider.SetPublicFolderPrimaryEmailAddress(organizationId, folder, emailAddress);
		}

		/// <summary>
		/// Statistics for several folders come back in one array, and the controller does not match
		/// entries to the input.
		/// </summary>
		[HttpPost]
		public ExchangeItemStatistics[] GetPublicFoldersStatistics(string organizationId, string[] folders)
		{
			return Provider.GetPublicFoldersStatistics(organizationId, folders);
		}

		[HttpPost]
		public string[] GetPublicFoldersRecursive(string organizationId, string parent)
		{
			return Provider.GetPublicFoldersRecursive(organizationId, parent);
		}

		/// <summary>
		/// The size is the provider's long, returned as the response body.
		/// </summary>
		[HttpPost]
		public long GetPublicFolderSize(string organizationId, string folder)
		{
			return Provider.GetPublicFolderSize(organizationId, folder);
		}

		/// <summary>
		/// Returns the provider's string for the new root folder.
		/// </summary>
		[HttpPost]
		public string CreateOrganizationRootPublicFolder(string organizationId, string organizationDistinguishedName,
			string securityGroup, string organizationDomain)
		{
			return Provider.CreateOrganizationRootPublicFolder(organizationId, organizationDistinguishedName, securityGroup, organizationDomain);
		}
		#endregion
	}
}
