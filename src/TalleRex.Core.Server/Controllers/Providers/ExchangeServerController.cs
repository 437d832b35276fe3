/*
 * Exposes the IExchangeServer provider's operations as HTTP POST endpoints, one action per
 * provider method, grouped by regions such as public folders, mobile devices, mailboxes, rules,
 * distribution groups, organizations, journaling, contacts and disclaimers. Every action gets the
 * provider through the lazily cached Provider property and forwards its bound arguments in the
 * provider's parameter order. It returns the provider's result directly, or no body for void
 * methods. The only state is the cached provider reference, filled on first use by GetProvider
 * from ApiControllerBase. A few actions adapt collection types: list results become arrays, and
 * the accepted-domain array for DeleteOrganization becomes a list.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Core.Server.Models;
using NodaTime;


namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// Every action below requires an authenticated caller, since none opts out. The route template
    /// maps each public method to "ExchangeServer/{MethodName}": for example, GetMobileDevice
    /// answers POST ExchangeServer/GetMobileDevice.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class ExchangeServerController(IServiceProvider serviceProvider) : ApiControllerBase(serviceProvider)
    {

        /// <summary>
        /// Backing field for Provider. It stays null until an action first reads Provider and is
        /// assigned nowhere else.
        /// </summary>
        IExchangeServer _provider;
        /// <summary>
        /// Single access point used by every action, so all calls made through one controller
        /// instance share the same provider object.
        /// </summary>
        private IExchangeServer Provider
        {
            // ??= calls GetProvider only while the field is null and stores the result. If
            // GetProvider returned null, the next access would call it again rather than cache the
            // null. Under the framework's default activation a controller is created per request,
            // so the cached instance lives for one request.
            get { return _provider ??= GetProvider<IExchangeServer>(); }
        }

        #region Public Folders

        /// <summary>
        /// The whole address array for one folder goes to the provider in one call. Nothing here
        /// removes duplicates or checks entries, so an empty or null array arrives as sent.
        /// </summary>
        [HttpPost]
        public void SetPublicFolderEmailAddresses(string organizationId, string folder, string[] emailAddresses)
        {
            Provider.SetPublicFolderEmailAddresses(organizationId, folder, emailAddresses);
        }

        /// <summary>
        /// Sets one address as primary. Nothing here checks that it is among the addresses given to
        /// SetPublicFolderEmailAddresses.
        /// </summary>
        [HttpPost]
        public void SetPublicFolderPrimaryEmailAddress(string organizationId, string folder, string emailAddress)
        {
            Provider.SetPublicFolderPrimaryEmailAddress(organizationId, folder, emailAddress);
        }

        /// <summary>
        /// One request covers every listed folder. The provider's statistics array is returned as
        /// is, with no per-folder calls made here.
        /// </summary>
        [HttpPost]
        public ExchangeItemStatistics[] GetPublicFoldersStatistics(string organizationId, string[] folders)
        {
            return Provider.GetPublicFoldersStatistics(organizationId, folders);
        }

        /// <summary>
        /// Returns the provider's flat string array for the folders under parent. Any descent
        /// through the folder tree happens in the provider, not here.
        /// </summary>
        [HttpPost]
        public string[] GetPublicFoldersRecursive(string organizationId, string parent)
        {
            return Provider.GetPublicFoldersRecursive(organizationId, parent);
        }

        /// <summary>
        /// The size comes back as a long and is serialized as a plain number. Its unit is whatever
        /// the provider reports, since no conversion happens here.
        /// </summary>
        [HttpPost]
        public long GetPublicFolderSize(string organizationId, string folder)
        {
            return Provider.GetPublicFolderSize(organizationId, folder);
        }

        /// <summary>
        /// Returns the provider's string result for the created root folder. The four identifying
        /// strings are all strings, so argument order is the only thing keeping them apart.
        /// </summary>
        [HttpPost]
        public string CreateOrganizationRootPublicFolder(string organizationId, string organizationDistinguishedName, string securityGroup, string organizationDomain)
        {
            return Provider.CreateOrganizationRootPublicFolder(organizationId, organizationDistinguishedName, securityGroup, organizationDomain);
        }

        #endregion Public Folders

        #region Mobile Devices

        /// <summary>
        /// Void action: the response has no body. A failure shows up to the caller only if the
        /// provider throws.
        /// </summary>
        [HttpPost]
        public void CreateOrganizationActiveSyncPolicy(string organizationId)
        {
            Provider.CreateOrganizationActiveSyncPolicy(organizationId);
        }

        /// <summary>
        /// Returns the provider's policy object for the organization without copying or reshaping
        /// it.
        /// </summary>
        [HttpPost]
        public ExchangeActiveSyncPolicy GetActiveSyncPolicy(string organizationId)
        {
            return Provider.GetActiveSyncPolicy(organizationId);
        }

        /// <summary>
        /// After id come nine bool and seven int policy values, forwarded by position. Same-typed
        /// neighbours such as maxPasswordFailedAttempts and minPasswordLength would swap silently
        /// if the two lists fell out of order, so keep them aligned. Values reach the provider
        /// exactly as bound; any range rules are the provider's.
        /// </summary>
        [HttpPost]
        public void SetActiveSyncPolicy(string id, bool allowNonProvisionableDevices, bool attachmentsEnabled,
            int maxAttachmentSizeKB, bool uncAccessEnabled, bool wssAccessEnabled, bool devicePasswordEnabled,
            bool alphanumericPasswordRequired, bool passwordRecoveryEnabled, bool deviceEncryptionEnabled,
            bool allowSimplePassword, int maxPasswordFailedAttempts, int minPasswordLength,
            int inactivityLockMin, int passwordExpirationDays, int passwordHistory, int refreshInterval)
        {
            Provider.SetActiveSyncPolicy(id, allowNonProvisionableDevices, attachmentsEnabled,
                maxAttachmentSizeKB, uncAccessEnabled, wssAccessEnabled, devicePasswordEnabled,
                alphanumericPasswordRequired, passwordRecoveryEnabled, deviceEncryptionEnabled,
                allowSimplePassword, maxPasswordFailedAttempts, minPasswordLength,
                inactivityLockMin, passwordExpirationDays, passwordHistory, refreshInterval);
        }

        /// <summary>
        /// Takes an account name and returns an array of devices. The single-device, wipe, cancel
        /// and remove actions below take a string id instead.
        /// </summary>
        [HttpPost]
        public ExchangeMobileDevice[] GetMobileDevices(string accountName)
        {
            return Provider.GetMobileDevices(accountName);
        }

        /// <summary>
        /// Returns whatever object the provider gives for the id. No not-found status is produced
        /// here, so an unknown id yields the provider's own result or exception.
        /// </summary>
        [HttpPost]
        public ExchangeMobileDevice GetMobileDevice(string id)
        {
            return Provider.GetMobileDevice(id);
        }
        
        /// <summary>
        /// Void action with no response body. Success is only the absence of an error coming from
        /// the provider.
        /// </summary>
        [HttpPost]
        public void WipeDataFromDevice(string id)
        {
            Provider.WipeDataFromDevice(id);
        }

        /// <summary>
        /// Takes the same string id form as WipeDataFromDevice and forwards it unchanged.
        /// </summary>
        [HttpPost]
        public void CancelRemoteWipeRequest(string id)
        {
            Provider.CancelRemoteWipeRequest(id);
        }
        
        /// <summary>
        /// Removes the device identified by id. No result is returned, so callers re-query
        /// GetMobileDevices to see the effect.
        /// </summary>
        [HttpPost]
        public void RemoveDevice(string id)
        {
            Provider.RemoveDevice(id);
        }

        #endregion Mobile Devices

        #region MailBox

        /// <summary>
        /// Seven export settings are forwarded by position. badItemLimit and largeItemLimit are
        /// adjacent ints, so swapping them in either list would compile unnoticed. The provider's
        /// ResultObject is returned unchanged.
        /// </summary>
        [HttpPost]
        public ResultObject ExportMailBox(
               string organizationId,
                       string batchName,
                               string accountName,
                               string storagePath,
                               bool isArchive,
                               int badItemLimit,
                               int largeItemLimit)
        {
            return Provider.ExportMailBox(
                              organizationId,
                                                 batchName,
                                                                   accountName,
                                                                   storagePath,
                                                                   isArchive,
                                                                   badItemLimit,
                                                                   largeItemLimit);
        }

        /// <summary>
        /// Looks up one export request by the pair of requestId and requestQueue, both forwarded as
        /// bound.
        /// </summary>
        [HttpPost]
        public ExchangeMailboxExportRequestStatistics GetMailBoxExportRequestStatistics(
                               Guid requestId,
                               string requestQueue)
        {
            return Provider.GetMailBoxExportRequestStatistics(requestId, requestQueue);
        }

        /// <summary>
        /// Despite the question-like name, returns the provider's ExchangeMailboxExportRequest
        /// object for the batch and account pair rather than a bool. Callers read completion from
        /// that object.
        /// </summary>
        [HttpPost]
        public ExchangeMailboxExportRequest IsExportRequestCompleted(string batchName, string accountName)
        {
            return Provider.IsExportRequestCompleted(batchName, accountName);
        }

        #endregion MailBox

        #region Archiving

        /// <summary>
        /// archiveQuotaKB and archiveWarningQuotaKB are longs passed untouched. No unit conversion
        /// happens here, and no relation between the two limits is enforced.
        /// </summary>
        [HttpPost]
        public ResultObject SetMailBoxArchiving(string organizationId, string accountName, bool archive,
            long archiveQuotaKB, long archiveWarningQuotaKB, string RetentionPolicy)
        {
            return Provider.SetMailBoxArchiving(organizationId, accountName, archive,
                archiveQuotaKB, archiveWarningQuotaKB, RetentionPolicy);
        }

        /// <summary>
        /// Identity names the tag. The two enum values and the int age limit are forwarded exactly
        /// as model binding produced them.
        /// </summary>
        [HttpPost]
        public ResultObject SetRetentionPolicyTag(string Identity, ExchangeRetentionPolicyTagType Type,
            int AgeLimitForRetention, ExchangeRetentionPolicyTagAction RetentionAction)
        {
            return Provider.SetRetentionPolicyTag(Identity, Type, AgeLimitForRetention, RetentionAction);
        }

        /// <summary>
        /// Takes only the tag identity and returns the provider's ResultObject describing the
        /// outcome.
        /// </summary>
        [HttpPost]
        public ResultObject RemoveRetentionPolicyTag(string Identity)
        {
            return Provider.RemoveRetentionPolicyTag(Identity);
        }

        /// <summary>
        /// RetentionPolicyTagLinks is sent as one array for the policy named by Identity. An empty
        /// or null array is forwarded as received.
        /// </summary>
        [HttpPost]
        public ResultObject SetRetentionPolicy(string Identity, string[] RetentionPolicyTagLinks)
        {
            return Provider.SetRetentionPolicy(Identity, RetentionPolicyTagLinks);
        }

        /// <summary>
        /// Takes only the policy identity and returns the provider's ResultObject describing the
        /// outcome.
        /// </summary>
        [HttpPost]
        public ResultObject RemoveRetentionPolicy(string Identity)
        {
            return Provider.RemoveRetentionPolicy(Identity);
        }

        #endregion Archiving

        #region Picture Support
        /// <summary>
        /// The picture arrives as a byte array in the request. It is forwarded without any size or
        /// format check here.
        /// </summary>
        [HttpPost]
        public ResultObject SetPicture(string accountName, byte[] picture)
        {
            return Provider.SetPicture(accountName, picture);
        }

        /// <summary>
        /// Returns the provider's BytesResult object, so the response is that object's serialized
        /// form rather than a raw image body.
        /// </summary>
        [HttpPost]
        public BytesResult GetPicture(string accountName)
        {
            return Provider.GetPicture(accountName);
        }
        #endregion

        #region Mailbox Rules

        /// <summary>
        /// The rule is located by three strings: organization, account and rule identity. The
        /// ResultObject reports the outcome.
        /// </summary>
        [HttpPost]
        public ResultObject RemoveMailboxRule(string organizationId, string accountName, string identity)
        {
            return Provider.RemoveMailboxRule(organizationId, accountName, identity);
        }

        /// <summary>
        /// identity selects the existing rule, while rule carries the new settings as one object.
        /// </summary>
        [HttpPost]
        public ResultObject UpdateMailboxRule(string organizationId, string accountName, ExchangeMailboxRule rule, string identity)
        {
            return Provider.UpdateMailboxRule(organizationId, accountName, rule, identity);
        }

        /// <summary>
        /// moveUp picks the direction of the move for the rule named by ruleIdentity. The result
        /// object reports whether it happened.
        /// </summary>
        [HttpPost]
        public ResultObject MoveMailboxRule(string organizationId, string accountName, string ruleIdentity, bool moveUp)
        {
            return Provider.MoveMailboxRule(organizationId, accountName, ruleIdentity, moveUp);
        }

        /// <summary>
        /// Unlike the update, move and remove actions around it, this returns a plain string from
        /// the provider rather than a ResultObject.
        /// </summary>
        [HttpPost]
        public string CreateMailboxRule(string organizationId, string accountName, ExchangeMailboxRule rule)
        {
            return Provider.CreateMailboxRule(organizationId, accountName, rule);
        }

        /// <summary>
        /// Takes no parameters, so the same request always asks the provider for the same list,
        /// independent of organization or account.
        /// </summary>
        [HttpPost]
        public MailboxrRuleMessageClassification[] GetMessageClassification()
        {
            return Provider.GetMessageClassification();
        }

        /// <summary>
        /// The parameter is spelled organizationid in lower case. Model binding matches names
        /// without regard to case, so callers may send either spelling.
        /// </summary>
        [HttpPost]
        public ExchangeMailboxRuleInstance[] GetMailboxRules(string organizationid, string accountName, string identity)
        {
            return Provider.GetMailboxRules(organizationid, accountName, identity);
        }

        /// <summary>
        /// Unlike the other rule actions, this takes no organizationId and returns a bool rather
        /// than a ResultObject.
        /// </summary>
        [HttpPost]
        public bool EnableMailboxRule(string accountName, string identity)
        {
            return Provider.EnableMailboxRule(accountName, identity);
        }

        /// <summary>
        /// Mirrors EnableMailboxRule with the same two strings and a bool result.
        /// </summary>
        [HttpPost]
        public bool DisableMailboxRule(string accountName, string identity)
        {
            return Provider.DisableMailboxRule(accountName, identity);
        }
        #endregion Mailbox Rules

        #region SBR Support
        /// <summary>
        /// Returns a single agent object, while GetTransportAgents below returns an array of the
        /// same type.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.HostedSolution.SbrAgent.TransportAgent GetSbrTransportAgent()
        {
            return Provider.GetSbrTransportAgent();
        }

        /// <summary>
        /// Parameterless read that returns the provider's array unchanged.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.HostedSolution.SbrAgent.TransportAgent[] GetTransportAgents()
        {
            return Provider.GetTransportAgents();
        }

        /// <summary>
        /// Takes no arguments. What is copied, and where, is decided entirely by the provider.
        /// </summary>
        [HttpPost]
        public void CopySbrDll()
        {
            Provider.CopySbrDll();
        }

        /// <summary>
        /// apiKey, esUrl and the two ints are forwarded as received. logLevel and refreshInterval
        /// are adjacent ints, so their order in both lists must match.
        /// </summary>
        [HttpPost]
        public void EditSbrConfig(string esUrl, string apiKey, int logLevel, int refreshInterval)
        {
            Provider.EditSbrConfig(esUrl, apiKey, logLevel, refreshInterval);
        }

        /// <summary>
        /// These parameterless void actions each trigger one provider operation. The controller
        /// enforces no order among install, enable, disable, uninstall and restart, so any required
        /// sequence is up to the caller.
        /// </summary>
        [HttpPost]
        public void InstallTransportAgent()
        {
            Provider.InstallTransportAgent();
        }

        /// <summary>
        /// No result is returned. A failure reaches the caller only if the provider throws.
        /// </summary>
        [HttpPost]
        public void UninstallTransportAgent()
        {
            Provider.UninstallTransportAgent();
        }

        /// <summary>
        /// Parameterless and void, like the other agent control actions.
        /// </summary>
        [HttpPost]
        public void EnableTransportAgent()
        {
            Provider.EnableTransportAgent();
        }
        /// <summary>
        /// Counterpart to EnableTransportAgent with the same parameterless, bodyless shape.
        /// </summary>
        [HttpPost]
        public void DisableTransportAgent()
        {
            Provider.DisableTransportAgent();
        }

        /// <summary>
        /// Parameterless and void. The caller gets no body back to confirm the restart.
        /// </summary>
        [HttpPost]
        public void RestartExchangeTransport()
        {
            Provider.RestartExchangeTransport();
        }

        /// <summary>
        /// Returns the provider's string array unchanged.
        /// </summary>
        [HttpPost]
        public string[] GetSbrAddresses()
        {
            return Provider.GetSbrAddresses();
        }
        #endregion SBR Support

        #region Dynamic Distribution Group

        /// <summary>
        /// Returns the provider's bool for the given identity string.
        /// </summary>
        [HttpPost]
        public bool CheckRecipientExist(string identity)
        {
            return Provider.CheckRecipientExist(identity);
        }

        /// <summary>
        /// When the caller omits identity, it defaults to null and that null is forwarded. What a
        /// null identity selects is decided by the provider.
        /// </summary>
        [HttpPost]
        public ExchangeDynamicDistributionGroup[] GetDynamicDistributionGroups(string organizationId, string organizationDistinguishedName, string identity = null)
        {
            return Provider.GetDynamicDistributionGroups(organizationId, organizationDistinguishedName, identity);
        }

        /// <summary>
        /// Returns the provider's string for the new group, with the whole group object forwarded
        /// in one parameter.
        /// </summary>
        [HttpPost]
        public string CreateDynamicDistributionGroup(string organizationId, string organizationDistinguishedName, ExchangeDynamicDistributionGroup group)
        {
            return Provider.CreateDynamicDistributionGroup(organizationId, organizationDistinguishedName, group);
        }

        /// <summary>
        /// The provider's bool is the only outcome signal, since no ResultObject is involved.
        /// </summary>
        [HttpPost]
        public bool UpdateDynamicDistributionGroup(string organizationId, string organizationDistinguishedName, ExchangeDynamicDistributionGroup group)
        {
            return Provider.UpdateDynamicDistributionGroup(organizationId, organizationDistinguishedName, group);
        }

        /// <summary>
        /// Needs only the organization and identity. The provider's bool reports the outcome.
        /// </summary>
        [HttpPost]
        public bool RemoveDynamicDistributionGroup(string organizationId, string identity)
        {
            return Provider.RemoveDynamicDistributionGroup(organizationId, identity);
        }

        /// <summary>
        /// Each settings area here (mail tip, delivery management, delegation, message approval,
        /// email options) has a Get by identity and an Update that takes the whole settings object.
        /// An update therefore sends the complete object rather than single fields.
        /// </summary>
        [HttpPost]
        public ExchangeDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(string identity)
        {
            return Provider.GetDynamicDistributionGroupMailTip(identity);
        }

        /// <summary>
        /// Sends the whole mail-tip object and returns the provider's bool.
        /// </summary>
        [HttpPost]
        public bool UpdateDynamicDistributionGroupMailTip(ExchangeDynamicDistributionGroupMailTip group)
        {
            return Provider.UpdateDynamicDistributionGroupMailTip(group);
        }

        /// <summary>
        /// Reads one area by identity, as the other Get actions in this region do.
        /// </summary>
        [HttpPost]
        public ExchangeDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(string identity)
        {
            return Provider.GetDynamicDistributionGroupDeliveryManagement(identity);
        }

        /// <summary>
        /// Sends the whole delivery-management object and returns the provider's bool.
        /// </summary>
        [HttpPost]
        public bool UpdateDynamicDistributionGroupDeliveryManagement(ExchangeDynamicDistributionGroupDeliveryManagement group)
        {
            return Provider.UpdateDynamicDistributionGroupDeliveryManagement(group);
        }

        /// <summary>
        /// Delegation is the only area whose Get and Update also take organizationId.
        /// </summary>
        [HttpPost]
        public ExchangeDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(string organizationId, string identity)
        {
            return Provider.GetDynamicDistributionGroupDelegation(organizationId, identity);
        }

        /// <summary>
        /// organizationId travels alongside the delegation object, unlike the other Update actions
        /// here.
        /// </summary>
        [HttpPost]
        public bool UpdateDynamicDistributionGroupDelegation(string organizationId, ExchangeDynamicDistributionGroupDelegation group)
        {
            return Provider.UpdateDynamicDistributionGroupDelegation(organizationId, group);
        }

        /// <summary>
        /// Reads the message-approval settings for one identity.
        /// </summary>
        [HttpPost]
        public ExchangeDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(string identity)
        {
            return Provider.GetDynamicDistributionGroupMessageApproval(identity);
        }

        /// <summary>
        /// Sends the whole message-approval object and returns the provider's bool.
        /// </summary>
        [HttpPost]
        public bool UpdateDynamicDistributionGroupMessageApproval(ExchangeDynamicDistributionGroupMessageApproval group)
        {
            return Provider.UpdateDynamicDistributionGroupMessageApproval(group);
        }

        /// <summary>
        /// Reads the email-option settings for one identity.
        /// </summary>
        [HttpPost]
        public ExchangeDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(string identity)
        {
            return Provider.GetDynamicDistributionGroupEmailOptions(identity);
        }

        /// <summary>
        /// Sends the whole email-options object and returns the provider's bool.
        /// </summary>
        [HttpPost]
        public bool UpdateDynamicDistributionGroupEmailOptions(ExchangeDynamicDistributionGroupEmailOptions group)
        {
            return Provider.UpdateDynamicDistributionGroupEmailOptions(group);
        }

        #endregion

        #region Transport Rules

        /// <summary>
        /// When omitted, getOnlyBasicInfo defaults to false and false is forwarded. Callers must
        /// send true explicitly to ask for the basic form.
        /// </summary>
        [HttpPost]
        public ExchangeTransportRule[] GetTransportRules(string organizationId, string organizationDistinguishedName, string identity, bool getOnlyBasicInfo = false)
        {
            return Provider.GetTransportRules(organizationId, organizationDistinguishedName, identity, getOnlyBasicInfo);
        }

        /// <summary>
        /// Like CreateDynamicDistributionGroup, returns a string from the provider for the created
        /// rule.
        /// </summary>
        [HttpPost]
        public string CreateTransportRule(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
        {
            return Provider.CreateTransportRule(organizationId, organizationDistinguishedName, rule);
        }

        /// <summary>
        /// Sends the whole rule object together with the organization identifiers and returns the
        /// provider's bool.
        /// </summary>
        [HttpPost]
        public bool UpdateTransportRule(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
        {
            return Provider.UpdateTransportRule(organizationId, organizationDistinguishedName, rule);
        }

        /// <summary>
        /// Takes organization and identity strings and returns the provider's bool.
        /// </summary>
        [HttpPost]
        public bool RemoveTransportRule(string organizationId, string identity)
        {
            return Provider.RemoveTransportRule(organizationId, identity);
        }

        /// <summary>
        /// Same two-string shape and bool result as DisableTransportRule.
        /// </summary>
        [HttpPost]
        public bool EnableTransportRule(string organizationId, string identity)
        {
            return Provider.EnableTransportRule(organizationId, identity);
        }

        /// <summary>
        /// Mirrors EnableTransportRule.
        /// </summary>
        [HttpPost]
        public bool DisableTransportRule(string organizationId, string identity)
        {
            return Provider.DisableTransportRule(organizationId, identity);
        }
        
        /// <summary>
        /// priority is an int forwarded unchanged. Its allowed range and how collisions with other
        /// rules resolve are decided by the provider.
        /// </summary>
        [HttpPost]
        public bool UpdateTransportRulePriority(string organizationId, string identity, int priority)
        {
            return Provider.UpdateTransportRulePriority(organizationId, identity, priority);
        }
        
        /// <summary>
        /// username and password go straight to the provider, and its bool is returned. Nothing in
        /// this action logs or stores them.
        /// </summary>
        [HttpPost]
        public bool CheckAccountCredentials(string username, string password)
        {
            return Provider.CheckAccountCredentials(username, password);
        }

        #endregion

        #region Mailbox

        /// <summary>
        /// The HTML and plain-text signatures go in one call for the mailbox named by identity, so
        /// both are replaced together.
        /// </summary>
        [HttpPost]
        public void SetMailboxSignature(string identity, string signatureHtml, string signatureText)
        {
            Provider.SetMailboxSignature(identity, signatureHtml, signatureText);
        }

        /// <summary>
        /// Returns the provider's usage-and-limit object for one mailbox name.
        /// </summary>
        [HttpPost]
        public ExchangeMailboxUsageLimitOnly GetExchangeMailboxUsageAndLimitOnly(string mailboxName)
        {
            return Provider.GetExchangeMailboxUsageAndLimitOnly(mailboxName);
        }

        /// <summary>
        /// The null-conditional keeps a null provider result as a null response instead of
        /// throwing. Otherwise ToArray copies the items into a new array: a list of 3 templates
        /// becomes a 3-element array.
        /// </summary>
        [HttpPost]
        public ExchangeRMSTemplate[] GetRMSTemplate()
        {
            return Provider.GetRMSTemplate()?.ToArray(); // Cast List<T> to T[]
        }

        /// <summary>
        /// Same null-preserving conversion as GetRMSTemplate.
        /// </summary>
        [HttpPost]
        public ExchangeOMEConfiguration[] GetOMEConfiguration()
        {
            return Provider.GetOMEConfiguration()?.ToArray(); // Cast List<T> to T[]
        }

        /// <summary>
        /// Same null-preserving conversion as GetRMSTemplate.
        /// </summary>
        [HttpPost]
        public ExchangeDataClassification[] GetDataClassification()
        {
            return Provider.GetDataClassification()?.ToArray(); // Cast List<T> to T[]
        }

        /// <summary>
        /// Same null-preserving conversion to an array: a null result stays null.
        /// </summary>
        [HttpPost]
        public ExchangeOutboundConnector[] GetOutboundConnector()
        {
            return Provider.GetOutboundConnector()?.ToArray();
        }

        /// <summary>
        /// Returns the provider's statistics object for the organization and distinguished name.
        /// </summary>
        [HttpPost]
        public ExchangeDiskspaceStatistics GetExchangeDiskSpaceWithMailboxesInfo(string organizationId, string distinguishedName)
        {
            return Provider.GetExchangeDiskSpaceWithMailboxesInfo(organizationId, distinguishedName);
        }

        #endregion Mailbox

        #region Empty Distribution List

        /// <summary>
        /// Uses the same null-preserving list-to-array conversion as the parameterless reads above,
        /// here with two arguments.
        /// </summary>
        [HttpPost]
        public ExchangeEmptyDistributionListModel[] GetEmptyDistributionLists(string organizationId, string distinguishedName)
        {
            return Provider.GetEmptyDistributionLists(organizationId, distinguishedName)?.ToArray(); // Cast List<T> to T[]
        }

        #endregion Empty Distribution List

        #region Organization

        /// <summary>
        /// IsConsumer is forwarded as sent. The provider's Organization object is returned
        /// unchanged.
        /// </summary>
        [HttpPost]
        public Organization ExtendToExchangeOrganization(string organizationId, string securityGroup, bool IsConsumer)
        {
            return Provider.ExtendToExchangeOrganization(organizationId, securityGroup, IsConsumer);
        }

        /// <summary>
        /// All 29 values are forwarded strictly by position. The three long quota values and the
        /// four int limits form adjacent same-typed runs, so reordering either list alone would
        /// swap values without a compile error. The ExternalLogResult&lt;string&gt; from the
        /// provider is returned as is.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.Common.ExternalLogResult<string> CreateMailEnableUser(
                    string upn,
                                        string organizationId,
                                        string organizationDistinguishedName,
                                        string securityGroup,
                                        string organizationDomain,
                                        ExchangeAccountType accountType,
                                        string mailboxDatabase,
                                        string offlineAddressBook,
                                        string addressBookPolicy,
                                        string accountName,
                                        bool enablePOP,
                                        bool enableIMAP,
                                        bool enableOWA,
                                        bool enableMAPI,
                                        bool enableActiveSync,
                                        long issueWarningKB,
                                        long prohibitSendKB,
                                        long prohibitSendReceiveKB,
                                        int keepDeletedItemsDays,
                                         int maxRecipients,
                                        int maxSendMessageSizeKB,
                                        int maxReceiveMessageSizeKB,
                                        bool hideFromAddressBook,
                                        bool isConsumer,
                                        bool enabledLitigationHold,
                                        long recoverabelItemsSpace,
                                        long recoverabelItemsWarning,
                                        int litigationHoldDuration,
                                        TalleRex.Providers.Base.Common.ImportInfo importInfo)
        {
            return Provider.CreateMailEnableUser(
                                              upn,
                                              organizationId,
                                              organizationDistinguishedName,
                                              securityGroup,
                                              organizationDomain,
                                              accountType,
                                              mailboxDatabase,
                                              offlineAddressBook,
                                              addressBookPolicy,
                                              accountName,
                                              enablePOP,
                                              enableIMAP,
                                              enableOWA,
                                              enableMAPI,
                                              enableActiveSync,
                                              issueWarningKB,
                                              prohibitSendKB,
                                              prohibitSendReceiveKB,
                                              keepDeletedItemsDays,
                                              maxRecipients,
                                              maxSendMessageSizeKB,
                                              maxReceiveMessageSizeKB,
                                              hideFromAddressBook,
                                              isConsumer,
                                              enabledLitigationHold,
                                              recoverabelItemsSpace,
                                              recoverabelItemsWarning,
                                              litigationHoldDuration,
                                              importInfo);
        }

        /// <summary>
        /// Returns the provider's Organization object. oabVirtualDir is an opaque string forwarded
        /// unchanged.
        /// </summary>
        [HttpPost]
        public Organization CreateOrganizationOfflineAddressBook(string organizationId, string securityGroup, string oabVirtualDir)
        {
            return Provider.CreateOrganizationOfflineAddressBook(organizationId, securityGroup, oabVirtualDir);
        }

        /// <summary>
        /// Void action keyed by a single id string, with no response body.
        /// </summary>
        [HttpPost]
        public void UpdateOrganizationOfflineAddressBook(string id)
        {
            Provider.UpdateOrganizationOfflineAddressBook(id);
        }

        /// <summary>
        /// Parameterless read returning the provider's string.
        /// </summary>
        [HttpPost]
        public string GetOABVirtualDirectory()
        {
            return Provider.GetOABVirtualDirectory();
        }

        /// <summary>
        /// Five strings are forwarded in order. Since all share one type, argument order is the
        /// only thing keeping gal, addressBook, roomList and oab apart.
        /// </summary>
        [HttpPost]
        public Organization CreateOrganizationAddressBookPolicy(string organizationId, string gal, string addressBook, string roomList, string oab)
        {
            return Provider.CreateOrganizationAddressBookPolicy(organizationId, gal, addressBook, roomList, oab);
        }

        /// <summary>
        /// Returns the provider's bool. Eight strings and an array identify everything the provider
        /// is asked to delete.
        /// </summary>
        [HttpPost]
        public bool DeleteOrganization(
                    string organizationId,
                                    string distinguishedName,
                                    string globalAddressList,
                                    string addressList,
                                    string roomList,
                                    string offlineAddressBook,
                                    string securityGroup,
                                    string addressBookPolicy,
                                    ExchangeDomainName[] acceptedDomains)
        {
            // acceptedDomains arrives as an array, but the provider takes a list. ?. turns a null
            // array into a null list; otherwise ToList copies the items, so two domains become a
            // two-item list.
            return Provider.DeleteOrganization(organizationId,
                                              distinguishedName,
                                              globalAddressList,
                                              addressList,
                                              roomList,
                                              offlineAddressBook,
                                              securityGroup,
                                              addressBookPolicy,
                                              acceptedDomains?.ToList());
        }

        /// <summary>
        /// The three KB limits and the days value go to the organization named by its distinguished
        /// name. No relation among the limits is enforced here.
        /// </summary>
        [HttpPost]
        public void SetOrganizationStorageLimits(string organizationDistinguishedName,
                    long issueWarningKB, long prohibitSendKB, long prohibitSendReceiveKB, int keepDeletedItemsDays)
        {
            Provider.SetOrganizationStorageLimits(organizationDistinguishedName, issueWarningKB,
                prohibitSendKB, prohibitSendReceiveKB, keepDeletedItemsDays);
        }

        /// <summary>
        /// Returns statistics for all mailboxes under the distinguished name as the provider's
        /// array.
        /// </summary>
        [HttpPost]
        public ExchangeItemStatistics[] GetMailboxesStatistics(string organizationDistinguishedName)
        {
            return Provider.GetMailboxesStatistics(organizationDistinguishedName);
        }


        #endregion

        #region Domain

        /// <summary>
        /// Void. The domain string is forwarded as received.
        /// </summary>
        [HttpPost]
        public void AddAcceptedDomain(string domain)
        {
            Provider.AddAcceptedDomain(domain);
        }

        /// <summary>
        /// domainType is an ExchangeAcceptedDomainType value bound from the request and forwarded
        /// unchanged.
        /// </summary>
        [HttpPost]
        public void ChangeAcceptedDomainType(string domain, ExchangeAcceptedDomainType domainType)
        {
            Provider.ChangeAcceptedDomainType(domain, domainType);
        }

        /// <summary>
        /// Parameterless read returning the provider's string array.
        /// </summary>
        [HttpPost]
        public string[] GetAuthoritativeDomains()
        {
            return Provider.GetAuthoritativeDomains();
        }

        /// <summary>
        /// Void. The domain string is forwarded as received.
        /// </summary>
        [HttpPost]
        public void DeleteAuthoritativeDomain(string domain)
        {
            Provider.DeleteAuthoritativeDomain(domain);
        }
        
        

        #endregion Domain

        #region Mailbox

        /// <summary>
        /// Separate from DisableMailbox below, and each forwards to its own provider method.
        /// Neither returns a body.
        /// </summary>
        [HttpPost]
        public void DeleteMailbox(string accountName)
        {
            Provider.DeleteMailbox(accountName);
        }

        /// <summary>
        /// Void, keyed by account name like DeleteMailbox.
        /// </summary>
        [HttpPost]
        public void DisableMailbox(string accountName)
        {
            Provider.DisableMailbox(accountName);
        }

        /// <summary>
        /// Single-account read. GetMailboxesGeneralSettings below does the same for many accounts
        /// in one call.
        /// </summary>
        [HttpPost]
        public ExchangeMailbox GetMailboxGeneralSettings(string accountName)
        {
            return Provider.GetMailboxGeneralSettings(accountName);
        }

        /// <summary>
        /// Returns the provider's calendar settings object for one account.
        /// </summary>
        [HttpPost]
        public ExchangeMailboxCalendarSettings GetExchangeMailboxCalendarSettings(string accountName)
        {
            return Provider.GetExchangeMailboxCalendarSettings(accountName);
        }
        
        /// <summary>
        /// Sends all names in one request and returns the provider's array.
        /// </summary>
        [HttpPost]
        public ExchangeMailbox[] GetMailboxesGeneralSettings(string[] accountsNames)
        {
            return Provider.GetMailboxesGeneralSettings(accountsNames);
        }

        /// <summary>
        /// Sends the names in one request and returns the string array the provider produces from
        /// them.
        /// </summary>
        [HttpPost]
        public string[] GetExistsMailboxes(string[] accountsNames)
        {
            return Provider.GetExistsMailboxes(accountsNames);
        }

        /// <summary>
        /// hideFromAddressBook and disabled are adjacent bools, so their order here must match the
        /// provider's.
        /// </summary>
        [HttpPost]
        public void SetMailboxGeneralSettings(string accountName, bool hideFromAddressBook, bool disabled)
        {
            Provider.SetMailboxGeneralSettings(accountName, hideFromAddressBook, disabled);
        }

        /// <summary>
        /// The calendar settings travel as one object rather than separate parameters.
        /// </summary>
        [HttpPost]
        public void SetCalendarSettings(string id, ExchangeMailboxCalendarSettings calendarSettings)
        {
            Provider.SetCalendarSettings(id, calendarSettings);
        }

        /// <summary>
        /// Returns an ExchangeMailbox object carrying the mail-flow data rather than a dedicated
        /// type.
        /// </summary>
        [HttpPost]
        public ExchangeMailbox GetMailboxMailFlowSettings(string accountName)
        {
            return Provider.GetMailboxMailFlowSettings(accountName);
        }

        /// <summary>
        /// forwardingAccountName is forwarded whether or not enableForwarding is true. The three
        /// account arrays are passed as sent, including null or empty.
        /// </summary>
        [HttpPost]
        public void SetMailboxMailFlowSettings(string accountName, bool enableForwarding, string forwardingAccountName,
            bool forwardToBoth, string[] sendOnBehalfAccounts, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
        {
            Provider.SetMailboxMailFlowSettings(accountName, enableForwarding, forwardingAccountName, forwardToBoth,
                sendOnBehalfAccounts, acceptAccounts, rejectAccounts, requireSenderAuthentication);
        }

        /// <summary>
        /// Another ExchangeMailbox-returning read, like the general and mail-flow reads.
        /// </summary>
        [HttpPost]
        public ExchangeMailbox GetMailboxAdvancedSettings(string accountName)
        {
            return Provider.GetMailboxAdvancedSettings(accountName);
        }

        /// <summary>
        /// Uses CreateMailEnableUser's protocol, quota and litigation values in the same order,
        /// without hideFromAddressBook and isConsumer and with litigationHoldUrl and
        /// litigationHoldMsg added. Everything is forwarded by position.
        /// </summary>
        [HttpPost]
        public void SetMailboxAdvancedSettings(
                    string organizationId,
                                     string accountName, bool enablePOP, bool enableIMAP, bool enableOWA, bool enableMAPI, bool enableActiveSync,
                                                      long issueWarningKB, long prohibitSendKB, long prohibitSendReceiveKB,
                                                      int keepDeletedItemsDays, int maxRecipients, int maxSendMessageSizeKB,
                                                      int maxReceiveMessageSizeKB, bool enabledLitigationHold,
                                                      long recoverabelItemsSpace, long recoverabelItemsWarning,
                                                      string litigationHoldUrl, string litigationHoldMsg, int litigationHoldDuration)
        {
            Provider.SetMailboxAdvancedSettings(
                              organizationId,
                                                 accountName, enablePOP, enableIMAP, enableOWA, enableMAPI, enableActiveSync,
                                                 issueWarningKB, prohibitSendKB, prohibitSendReceiveKB,
                                                 keepDeletedItemsDays, maxRecipients, maxSendMessageSizeKB,
                                                 maxReceiveMessageSizeKB, enabledLitigationHold,
                                                 recoverabelItemsSpace, recoverabelItemsWarning,
                                                 litigationHoldUrl, litigationHoldMsg, litigationHoldDuration);
        }

        /// <summary>
        /// Returns the provider's address array for one account.
        /// </summary>
        [HttpPost]
        public ExchangeEmailAddress[] GetMailboxEmailAddresses(string accountName)
        {
            return Provider.GetMailboxEmailAddresses(accountName);
        }

        /// <summary>
        /// Sends the whole address array in one call.
        /// </summary>
        [HttpPost]
        public void SetMailboxEmailAddresses(string accountName, string[] emailAddresses)
        {
            Provider.SetMailboxEmailAddresses(accountName, emailAddresses);
        }

        /// <summary>
        /// Sets one primary address. Nothing here checks it against the addresses set above.
        /// </summary>
        [HttpPost]
        public void SetMailboxPrimaryEmailAddress(string accountName, string emailAddress)
        {
            Provider.SetMailboxPrimaryEmailAddress(accountName, emailAddress);
        }
                
        /// <summary>
        /// type is a free-form string, not an enum, so any text reaches the provider.
        /// </summary>
        [HttpPost]
        public void SetMailboxType(string accountName, string type)
        {
            Provider.SetMailboxType(accountName, type);
        }

        /// <summary>
        /// Send-as, full-access and on-behalf permissions are string arrays, while calendar and
        /// contact permissions are ExchangeAccount arrays. Each is forwarded as received.
        /// </summary>
        [HttpPost]
        public void SetMailboxPermissions(string organizationId, string accountName, string[] sendAsAccounts,
            string[] fullAccessAccounts, string[] onBehalfOfAccounts, ExchangeAccount[] calendarAccounts, ExchangeAccount[] contactAccounts)
        {
            Provider.SetMailboxPermissions(organizationId, accountName, sendAsAccounts, fullAccessAccounts, onBehalfOfAccounts, calendarAccounts, contactAccounts);
        }

        /// <summary>
        /// Permissions come back inside an ExchangeMailbox object rather than a dedicated type.
        /// </summary>
        [HttpPost]
        public ExchangeMailbox GetMailboxPermissions(string organizationId, string accountName)
        {
            return Provider.GetMailboxPermissions(organizationId, accountName);
        }

        /// <summary>
        /// Single-account statistics read.
        /// </summary>
        [HttpPost]
        public ExchangeMailboxStatistics GetMailboxStatistics(string accountName)
        {
            return Provider.GetMailboxStatistics(accountName);
        }

        /// <summary>
        /// Batch form of GetMailboxStatistics: one request, one array back.
        /// </summary>
        [HttpPost]
        public ExchangeMailboxStatistics[] GetMailboxesStatisticsForAccounts(string[] accountNames)
        {
            return Provider.GetMailboxesStatisticsForAccounts(accountNames);
        }

        /// <summary>
        /// Returns the provider's ExchangeOOO object for the account.
        /// </summary>
        [HttpPost]
        public ExchangeOOO GetOOO(string accountName)
        {
            return Provider.GetOOO(accountName);
        }

        /// <summary>
        /// Sends the whole ExchangeOOO object for the account in one call.
        /// </summary>
        [HttpPost]
        public void SetOOO(string accountName, ExchangeOOO exchangeOoo)
        {
            Provider.SetOOO(accountName, exchangeOoo);
        }

        #endregion

        #region Journaling

        /// <summary>
        /// Takes the id plus the organization identifiers and returns the provider's string array.
        /// </summary>
        [HttpPost]
        public string[] SetDefaultPublicFolderMailbox(string id, string organizationId, string organizationDistinguishedName)
        {
            return Provider.SetDefaultPublicFolderMailbox(id, organizationId, organizationDistinguishedName);
        }

        /// <summary>
        /// Has the same parameter list as CreateContact below but goes to the provider's
        /// journaling-contact method.
        /// </summary>
        [HttpPost]
        public void CreateJournalingContact(string organizationId, string organizationDistinguishedName,
            string contactDisplayName, string contactAccountName, string contactEmail, string defaultOrganizationDomain)
        {
            Provider.CreateJournalingContact(organizationId, organizationDistinguishedName,
                contactDisplayName, contactAccountName, contactEmail, defaultOrganizationDomain);
        }

        /// <summary>
        /// Parameterless read returning the provider's connector array.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.HostedSolution.Journaling.ExchangeSendConnector[] GetSendConnectors()
        {
            return Provider.GetSendConnectors();
        }

        /// <summary>
        /// Looks up one connector by name.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.HostedSolution.Journaling.ExchangeSendConnector GetSendConnector(string name)
        {
            return Provider.GetSendConnector(name);
        }

        /// <summary>
        /// The whole connector object is sent, and no result comes back.
        /// </summary>
        [HttpPost]
        public void SetSendConnector(TalleRex.Providers.Base.HostedSolution.Journaling.ExchangeSendConnector sendConnector)
        {
            Provider.SetSendConnector(sendConnector);
        }

        /// <summary>
        /// Void, keyed by connector name.
        /// </summary>
        [HttpPost]
        public void RemoveSendConnector(string name)
        {
            Provider.RemoveSendConnector(name);
        }

        /// <summary>
        /// Looks up a rule by email string and returns the provider's object.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.HostedSolution.Journaling.JournalingEmailRule GetJournalingRule(string email)
        {
            return Provider.GetJournalingRule(email);
        }

        /// <summary>
        /// Returns the provider's int. scope is a JournalingRuleScope value bound from the request.
        /// </summary>
        [HttpPost]
        public int AddJournalingRule(string recipientEmail, string journalingEmail, TalleRex.Providers.Base.HostedSolution.Journaling.JournalingRuleScope scope)
        {
            return Provider.AddJournalingRule(recipientEmail, journalingEmail, scope);
        }

        /// <summary>
        /// Void, keyed by the recipient email used in AddJournalingRule.
        /// </summary>
        [HttpPost]
        public void RemoveJournalingRule(string recipientEmail)
        {
            Provider.RemoveJournalingRule(recipientEmail);
        }

        #endregion

        #region Contact

        /// <summary>
        /// Six strings are forwarded in order, and nothing is returned.
        /// </summary>
        [HttpPost]
        public void CreateContact(string organizationId, string organizationDistinguishedName,
            string contactDisplayName, string contactAccountName, string contactEmail, string defaultOrganizationDomain)
        {
            Provider.CreateContact(organizationId, organizationDistinguishedName,
                contactDisplayName, contactAccountName, contactEmail, defaultOrganizationDomain);
        }

        /// <summary>
        /// Void, keyed by account name.
        /// </summary>
        [HttpPost]
        public void DeleteContact(string accountName)
        {
            Provider.DeleteContact(accountName);
        }

        /// <summary>
        /// Returns the provider's ExchangeContact for one account.
        /// </summary>
        [HttpPost]
        public ExchangeContact GetContactGeneralSettings(string accountName)
        {
            return Provider.GetContactGeneralSettings(accountName);
        }

        /// <summary>
        /// All 26 values, 24 of them strings, are forwarded by position, so a misplaced string
        /// would compile unnoticed. useMapiRichTextFormat is an int rather than a bool and is
        /// passed without range checks.
        /// </summary>
        [HttpPost]
        public void SetContactGeneralSettings(string accountName, string displayName, string email,
            bool hideFromAddressBook, string firstName, string initials, string lastName, string address,
            string city, string state, string zip, string country, string jobTitle, string company,
            string department, string office, string managerAccountName, string businessPhone, string fax,
            string homePhone, string mobilePhone, string pager, string webPage, string notes, int useMapiRichTextFormat, string defaultDomain)
        {
            Provider.SetContactGeneralSettings(accountName, displayName, email, hideFromAddressBook, firstName,
                initials, lastName, address, city, state, zip, country, jobTitle, company, department, office,
                managerAccountName, businessPhone, fax, homePhone, mobilePhone, pager, webPage, notes, useMapiRichTextFormat, defaultDomain);
        }

        /// <summary>
        /// Returns an ExchangeContact carrying the mail-flow data.
        /// </summary>
        [HttpPost]
        public ExchangeContact GetContactMailFlowSettings(string accountName)
        {
            return Provider.GetContactMailFlowSettings(accountName);
        }

        /// <summary>
        /// Both account arrays and the bool are forwarded as received.
        /// </summary>
        [HttpPost]
        public void SetContactMailFlowSettings(string accountName, string[] acceptAccounts,
            string[] rejectAccounts, bool requireSenderAuthentication)
        {
            Provider.SetContactMailFlowSettings(accountName, acceptAccounts, rejectAccounts, requireSenderAuthentication);
        }

        #endregion

        #region Distribution list

        /// <summary>
        /// managedBy and addressLists are string arrays and importInfo is an ImportInfo object. All
        /// nine values go to the provider in order.
        /// </summary>
        [HttpPost]
        public void CreateDistributionList(string organizationId, string organizationDistinguishedName,
            string displayName, string accountName, string name, string domain, string[] managedBy, string[] addressLists,
            TalleRex.Providers.Base.Common.ImportInfo importInfo)
        {
            Provider.CreateDistributionList(organizationId, organizationDistinguishedName,
                displayName, accountName, name, domain, managedBy, addressLists, importInfo);
        }

        /// <summary>
        /// Void, keyed by account name.
        /// </summary>
        [HttpPost]
        public void DeleteDistributionList(string accountName)
        {
            Provider.DeleteDistributionList(accountName);
        }

        /// <summary>
        /// Returns the provider's ExchangeDistributionList for one account.
        /// </summary>
        [HttpPost]
        public ExchangeDistributionList GetDistributionListGeneralSettings(string accountName)
        {
            return Provider.GetDistributionListGeneralSettings(accountName);
        }

        /// <summary>
        /// Unlike CreateDistributionList, managedBy and members here are ExchangeAccount arrays
        /// rather than strings.
        /// </summary>
        [HttpPost]
        public void SetDistributionListGeneralSettings(string accountName, string displayName,
            bool hideFromAddressBook, ExchangeAccount[] managedBy, ExchangeAccount[] members, string notes,
            string[] addressLists)
        {
            Provider.SetDistributionListGeneralSettings(accountName, displayName,
                hideFromAddressBook, managedBy, members, notes, addressLists);
        }

        /// <summary>
        /// Returns an ExchangeDistributionList carrying the mail-flow data.
        /// </summary>
        [HttpPost]
        public ExchangeDistributionList GetDistributionListMailFlowSettings(string accountName)
        {
            return Provider.GetDistributionListMailFlowSettings(accountName);
        }

        /// <summary>
        /// addressLists rides along with the mail-flow values, as it does with the address and
        /// permission updates below.
        /// </summary>
        [HttpPost]
        public void SetDistributionListMailFlowSettings(string accountName, string[] acceptAccounts,
            string[] rejectAccounts, bool requireSenderAuthentication, string[] addressLists)
        {
            Provider.SetDistributionListMailFlowSettings(accountName, acceptAccounts, rejectAccounts,
                requireSenderAuthentication, addressLists);
        }

        #endregion

        #region Distribution list addresses

        /// <summary>
        /// Returns the provider's address array for the list.
        /// </summary>
        [HttpPost]
        public ExchangeEmailAddress[] GetDistributionListEmailAddresses(string accountName)
        {
            return Provider.GetDistributionListEmailAddresses(accountName);
        }

        /// <summary>
        /// Sends the full address array together with addressLists in one call.
        /// </summary>
        [HttpPost]
        public void SetDistributionListEmailAddresses(string accountName, string[] emailAddresses, string[] addressLists)
        {
            Provider.SetDistributionListEmailAddresses(accountName, emailAddresses, addressLists);
        }

        /// <summary>
        /// Sets one primary address and passes addressLists along as well.
        /// </summary>
        [HttpPost]
        public void SetDistributionListPrimaryEmailAddress(string accountName, string emailAddress, string[] addressLists)
        {
            Provider.SetDistributionListPrimaryEmailAddress(accountName, emailAddress, addressLists);
        }

        #endregion

        #region Distribution list permissions

        /// <summary>
        /// The two permission arrays and addressLists are forwarded as received.
        /// </summary>
        [HttpPost]
        public void SetDistributionListPermissions(string organizationId, string accountName, string[] sendAsAccounts,
            string[] sendOnBehalfAccounts, string[] addressLists)
        {
            Provider.SetDistributionListPermissions(organizationId, accountName, sendAsAccounts, sendOnBehalfAccounts, addressLists);
        }

        /// <summary>
        /// Permissions come back inside an ExchangeDistributionList object.
        /// </summary>
        [HttpPost]
        public ExchangeDistributionList GetDistributionListPermissions(string organizationId, string accountName)
        {
            return Provider.GetDistributionListPermissions(organizationId, accountName);
        }

        #endregion

        #region Disclaimers

        /// <summary>
        /// Disclaimer actions return the provider's int unchanged; its meaning is defined by the
        /// provider.
        /// </summary>
        [HttpPost]
        public int SetDisclaimer(string organizationDistinguishedName, string name, string text, string organizationId)
        {
            return Provider.SetDisclaimer(organizationDistinguishedName, name, text, organizationId);
        }

        /// <summary>
        /// Takes the disclaimer name and organizationId and returns the provider's int.
        /// </summary>
        [HttpPost]
        public int RemoveDisclaimer(string name, string organizationId)
        {
            return Provider.RemoveDisclaimer(name, organizationId);
        }

        /// <summary>
        /// Adds member under the disclaimer called name within organizationId, returning the
        /// provider's int.
        /// </summary>
        [HttpPost]
        public int AddDisclamerMember(string name, string member, string organizationId)
        {
            return Provider.AddDisclamerMember(name, member, organizationId);
        }

        /// <summary>
        /// Mirrors AddDisclamerMember with the same three strings.
        /// </summary>
        [HttpPost]
        public int RemoveDisclamerMember(string name, string member, string organizationId)
        {
            return Provider.RemoveDisclamerMember(name, member, organizationId);
        }

        /// <summary>
        /// name and newName are adjacent strings, so their order decides which name is replaced.
        /// </summary>
        [HttpPost]
        public int RenameDisclamer(string name, string newName, string organizationId)
        {
            return Provider.RenameDisclamer(name, newName, organizationId);
        }

        #endregion

        #region Public folders

        /// <summary>
        /// The address parts accountName, name and domain are forwarded even when mailEnabled is
        /// false. All nine values go by position.
        /// </summary>
        [HttpPost]
        public void CreatePublicFolder(string organizationDistinguishedName,
            string organizationId, string securityGroup, string parentFolder, string folderName, bool mailEnabled, string accountName, string name, string domain)
        {
            Provider.CreatePublicFolder(organizationDistinguishedName,
                organizationId, securityGroup, parentFolder, folderName, mailEnabled, accountName, name, domain);
        }

        /// <summary>
        /// Void, keyed by organization and folder.
        /// </summary>
        [HttpPost]
        public void DeletePublicFolder(string organizationId, string folder)
        {
            Provider.DeletePublicFolder(organizationId, folder);
        }

        /// <summary>
        /// Takes the same accountName, name and domain trio as CreatePublicFolder.
        /// </summary>
        [HttpPost]
        public void EnableMailPublicFolder(string organizationId, string folder, string accountName, string name, string domain)
        {
            Provider.EnableMailPublicFolder(organizationId, folder, accountName, name, domain);
        }

        /// <summary>
        /// Void, keyed by organization and folder.
        /// </summary>
        [HttpPost]
        public void DisableMailPublicFolder(string organizationId, string folder)
        {
            Provider.DisableMailPublicFolder(organizationId, folder);
        }

        /// <summary>
        /// Returns the provider's ExchangePublicFolder for the folder.
        /// </summary>
        [HttpPost]
        public ExchangePublicFolder GetPublicFolderGeneralSettings(string organizationId, string folder)
        {
            return Provider.GetPublicFolderGeneralSettings(organizationId, folder);
        }

        /// <summary>
        /// newFolderName travels with the other settings, and accounts is an ExchangeAccount array
        /// forwarded as received.
        /// </summary>
        [HttpPost]
        public void SetPublicFolderGeneralSettings(string organizationId, string folder, string newFolderName,
            bool hideFromAddressBook, ExchangeAccount[] accounts)
        {
            Provider.SetPublicFolderGeneralSettings(organizationId, folder, newFolderName, hideFromAddressBook, accounts);
        }

        /// <summary>
        /// Returns an ExchangePublicFolder carrying the mail-flow data.
        /// </summary>
        [HttpPost]
        public ExchangePublicFolder GetPublicFolderMailFlowSettings(string organizationId, string folder)
        {
            return Provider.GetPublicFolderMailFlowSettings(organizationId, folder);
        }

        /// <summary>
        /// Both account arrays and the bool are forwarded as received.
        /// </summary>
        [HttpPost]
        public void SetPublicFolderMailFlowSettings(string organizationId, string folder, string[] acceptAccounts,
            string[] rejectAccounts, bool requireSenderAuthentication)
        {
            Provider.SetPublicFolderMailFlowSettings(organizationId, folder, acceptAccounts, rejectAccounts, requireSenderAuthentication);
        }

        /// <summary>
        /// Returns the provider's address array for the folder, pairing with
        /// SetPublicFolderEmailAddresses at the top of the class.
        /// </summary>
        [HttpPost]
        public ExchangeEmailAddress[] GetPublicFolderEmailAddresses(string organizationId, string folder)
        {
            return Provider.GetPublicFolderEmailAddresses(organizationId, folder);
        }
        #endregion
    }
}
