using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Code.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Controllers
{
    /// <summary>
    /// Controller behind esExchangeOnline: holds the services that esExchangeOnline hands it (in its order)
    /// and passes each call on to the Exchange Online service, with the arguments as given.
    /// </summary>
    public class esExchangeOnlineController
    {
        private readonly IExchangeOnlineController _exchangeOnlineController;
        private readonly IDataProvider _dataProvider;
        private readonly IDbContextFactory _dbContextFactory;
        private readonly SecurityContext _securityContext;

        public esExchangeOnlineController(IExchangeOnlineController exchangeOnlineController, IDataProvider dataProvider, IDbContextFactory dbContextFactory, SecurityContext securityContext)
        {
            _exchangeOnlineController = exchangeOnlineController;
            _dataProvider = dataProvider;
            _dbContextFactory = dbContextFactory;
            _securityContext = securityContext;
        }

        public List<ExchangeOnlineRMSTemplate> GetRMSTemplate(int itemId)
        {
            return _exchangeOnlineController.GetRMSTemplate(itemId);
        }

        public List<ExchangeOnlineOMEConfiguration> GetOMEConfiguration(int itemId)
        {
            return _exchangeOnlineController.GetOMEConfiguration(itemId);
        }

        public List<ExchangeOnlineDataClassification> GetDataClassification(int itemId)
        {
            return _exchangeOnlineController.GetDataClassification(itemId);
        }

        public List<ExchangeAccount> GetExchangeOnlineAccounts(int itemId, string accountTypes)
        {
            return _exchangeOnlineController.GetExchangeOnlineAccounts(itemId, accountTypes);
        }

        public Task<ExchangeOnlineMailboxTableItem[]> GetExchangeOnlineMailboxesFromGraph(int itemId)
        {
            return _exchangeOnlineController.GetExchangeOnlineMailboxesFromGraph(itemId);
        }

        public ExchangeAccount GetAccountById(int itemId, int accountId)
        {
            return _exchangeOnlineController.GetAccountById(itemId, accountId);
        }

        public List<ExchangeAccount> GetAccountsByIds(int itemId, int[] accountIds)
        {
            return _exchangeOnlineController.GetAccountsByIds(itemId, accountIds);
        }

        public ExchangeAccount GetAccountByIdWithOnlineTypes(int itemId, int accountId)
        {
            return _exchangeOnlineController.GetAccountByIdWithOnlineTypes(itemId, accountId);
        }

        public bool IsOrganizationModernAuthenticationEnabled(int itemId)
        {
            return _exchangeOnlineController.IsOrganizationModernAuthenticationEnabled(itemId);
        }

        public void SetOrganizationModernAuthentication(int itemId, bool modernAuthenticationEnabled)
        {
            _exchangeOnlineController.SetOrganizationModernAuthentication(itemId, modernAuthenticationEnabled);
        }

        public ExchangeOnlineMailboxesPaged GetExchangeOnlineMailboxes(int itemId, string accountTypes, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool writeErrorToLog = true, bool populateEmailSecurity = false, bool simpleVariant = false)
        {
            return _exchangeOnlineController.GetExchangeOnlineMailboxes(itemId, accountTypes, filterColumn, filterValue, sortColumn, startRow, maximumRows, writeErrorToLog, populateEmailSecurity, simpleVariant);
        }

        public ExchangeOnlinePublicFoldersPaged GetExchangeOnlinePublicFolders(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _exchangeOnlineController.GetExchangeOnlinePublicFolders(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public ExchangeOnlineMailboxGeneral GetExchangeOnlineMaiboxGeneralData(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetExchangeOnlineMaiboxGeneralData(itemId, mailboxName);
        }

        public ExchangeOnlineMailboxContactInformation GetExchangeOnlineMaiboxContactInformation(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetExchangeOnlineMaiboxContactInformation(itemId, mailboxName);
        }

        public ExchangeOnlineMailboxMailTips GetExchangeOnlineMaiboxMailTip(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetExchangeOnlineMaiboxMailTip(itemId, mailboxName);
        }

        public List<ExchangeOnlineEmailAddress> GetMailboxEmailAddress(int itemId, string identity)
        {
            return _exchangeOnlineController.GetMailboxEmailAddress(itemId, identity);
        }

        public ExchangeOnlineMailboxMailFlow GetMailboxMailFlow(int itemId, string identity)
        {
            return _exchangeOnlineController.GetMailboxMailFlow(itemId, identity);
        }

        public void SetMailboxMailFlow(int itemId, string identity, ExchangeOnlineMailboxMailFlow mailFlow)
        {
            _exchangeOnlineController.SetMailboxMailFlow(itemId, identity, mailFlow);
        }

        public int SetMailboxType(int itemId, string identity, int accountTypeId)
        {
            return _exchangeOnlineController.SetMailboxType(itemId, identity, accountTypeId);
        }

        public ExchangeOnlineMailboxOrganization GetMailboxOrganization(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetMailboxOrganization(itemId, mailboxName);
        }

        public ExchangeOnlineMailboxUsage GetMailboxUsage(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetMailboxUsage(itemId, mailboxName);
        }

        public ExchangeOnlineMailboxUsage GetMailboxUsageWithUsingOwnRunspace(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetMailboxUsageWithUsingOwnRunspace(itemId, mailboxName);
        }

        public string GetMailboxTypeIfExists(int itemId, string userPrincipalName)
        {
            return _exchangeOnlineController.GetMailboxTypeIfExists(itemId, userPrincipalName);
        }

        public ExchangeOnlineMailboxDelegation GetMailboxDelegation(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetMailboxDelegation(itemId, mailboxName);
        }

        public Task<ExchangeOnlineMailboxSendOnBehalfItem[]> GetMailboxSendOnBehalfUsers(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetMailboxSendOnBehalfUsers(itemId, mailboxName);
        }

        public Task<ExchangeOnlineMailboxSendAsItem[]> GetMailboxSendAsUsers(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetMailboxSendAsUsers(itemId, mailboxName);
        }

        public Task<ExchangeOnlineMailboxFullAccessItem[]> GetMailboxFullAccessUsers(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetMailboxFullAccessUsers(itemId, mailboxName);
        }

        public Task<ExchangeOnlineMailboxFolderAccessItem[]> GetMailboxCalendarAccessUsers(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetMailboxCalendarAccessUsers(itemId, mailboxName);
        }

        public Task<ExchangeOnlineMailboxTableItem[]> GetExchangeOnlineMailboxesByItemId(int itemId)
        {
            return _exchangeOnlineController.GetExchangeOnlineMailboxesByItemId(itemId);
        }

        public Task<ExchangeOnlineMailboxFolderAccessItem[]> GetMailboxContactsAccessUsers(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetMailboxContactsAccessUsers(itemId, mailboxName);
        }

        public ExchangeOnlineDistributionGroupsPaged GetExchangeOnlineDistributionGroups(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _exchangeOnlineController.GetExchangeOnlineDistributionGroups(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public ExchangeOnlineDistributionGroupsPaged GetExchangeOnlineMailEnabledSecurityGroups(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _exchangeOnlineController.GetExchangeOnlineMailEnabledSecurityGroups(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public ExchangeOnlineMailboxMemberOf GetMailboxMemberOf(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetMailboxMemberOf(itemId, mailboxName);
        }

        public void SaveExchangeOnlineMailboxGeneralData(int itemId, string mailboxName, ExchangeOnlineMailboxGeneral generalInfo)
        {
            _exchangeOnlineController.SaveExchangeOnlineMailboxGeneralData(itemId, mailboxName, generalInfo);
        }

        public void SaveExchangeOnlineMailboxCustomAttributes(int itemId, string mailboxName, ExchangeOnlineMailBoxCustomAttributes attributes)
        {
            _exchangeOnlineController.SaveExchangeOnlineMailboxCustomAttributes(itemId, mailboxName, attributes);
        }

        public void SaveExchangeOnlineMailboxContactInformation(int itemId, string mailboxName, ExchangeOnlineMailboxContactInformation contact)
        {
            _exchangeOnlineController.SaveExchangeOnlineMailboxContactInformation(itemId, mailboxName, contact);
        }

        public void SaveExchangeOnlineMailboxTip(int itemId, string mailboxName, ExchangeOnlineMailboxMailTips tip)
        {
            _exchangeOnlineController.SaveExchangeOnlineMailboxTip(itemId, mailboxName, tip);
        }

        public void SaveMailBoxAddresses(int itemId, string mailboxName, List<ExchangeOnlineEmailAddress> addresses, int accountId)
        {
            _exchangeOnlineController.SaveMailBoxAddresses(itemId, mailboxName, addresses, accountId);
        }

        public void SaveMailboxOrganization(int itemId, string mailboxName, ExchangeOnlineMailboxOrganizationUpdate organization)
        {
            _exchangeOnlineController.SaveMailboxOrganization(itemId, mailboxName, organization);
        }

        public void SaveMailboxDelegation(int itemId, string mailboxName, ExchangeOnlineMailboxDelegationUpdate delegation)
        {
            _exchangeOnlineController.SaveMailboxDelegation(itemId, mailboxName, delegation);
        }

        public void SetForwardingAddress(int itemId, string accountName, bool enableForwarding, string forwardingAccountName, string forwardingSmtpAddress, bool forwardToBoth)
        {
            _exchangeOnlineController.SetForwardingAddress(itemId, accountName, enableForwarding, forwardingAccountName, forwardingSmtpAddress, forwardToBoth);
        }

        public void SaveMailboxMemberOf(int itemId, string mailboxName, ExchangeOnlineMailboxMemberOfUpdate memberOfList)
        {
            _exchangeOnlineController.SaveMailboxMemberOf(itemId, mailboxName, memberOfList);
        }

        public ExchangeOnlineMailoboxFeatures GetMailboxFeatures(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetMailboxFeatures(itemId, mailboxName);
        }

        public ExchangeOnlineMailoboxFeatures GetMailboxFeaturesWithUsingOwnRunSpace(int itemId, string mailboxName)
        {
            return _exchangeOnlineController.GetMailboxFeaturesWithUsingOwnRunSpace(itemId, mailboxName);
        }

        public void SaveMailboxFeatures(int itemId, string mailboxName, ExchangeOnlineMailoboxFeatures features, int accountId)
        {
            _exchangeOnlineController.SaveMailboxFeatures(itemId, mailboxName, features, accountId);
        }

        public void StartManagedFolderAssistant(int itemId, string mailboxName)
        {
            _exchangeOnlineController.StartManagedFolderAssistant(itemId, mailboxName);
        }

        public void SetMailboxMessageCopyForSentAsEnabled(int itemId, string mailboxName, bool messageCopyForSentAsEnabled)
        {
            _exchangeOnlineController.SetMailboxMessageCopyForSentAsEnabled(itemId, mailboxName, messageCopyForSentAsEnabled);
        }

        public void SetMailboxMessageCopyForSendOnBehalfEnabled(int itemId, string mailboxName, bool messageCopyForSendOnBehalfEnabled)
        {
            _exchangeOnlineController.SetMailboxMessageCopyForSendOnBehalfEnabled(itemId, mailboxName, messageCopyForSendOnBehalfEnabled);
        }

        public bool CheckIfDomainIsAccepted(int itemId, string domain)
        {
            return _exchangeOnlineController.CheckIfDomainIsAccepted(itemId, domain);
        }

        public void CreateDistributionGroup(int itemId, ExchangeOnlineCreateDistributionGroup newGroup)
        {
            _exchangeOnlineController.CreateDistributionGroup(itemId, newGroup);
        }

        public void CreateMailEnabledSecurityGroup(int itemId, ExchangeOnlineCreateDistributionGroup newGroup)
        {
            _exchangeOnlineController.CreateMailEnabledSecurityGroup(itemId, newGroup);
        }

        public void ImportDistributionGroupsFromExchange(int itemId, ExchangeAccount[] groupsForImport)
        {
            _exchangeOnlineController.ImportDistributionGroupsFromExchange(itemId, groupsForImport);
        }

        public void DeleteDistributionGroup(int itemId, string identifier)
        {
            _exchangeOnlineController.DeleteDistributionGroup(itemId, identifier);
        }

        public ExchangeOnlineDistributionGroupGeneralSettings GetDistributionGroupGeneralSettings(int itemId, string identity)
        {
            return _exchangeOnlineController.GetDistributionGroupGeneralSettings(itemId, identity);
        }

        public void SetDistributionGroupGeneralSettings(int itemId, ExchangeOnlineDistributionGroupGeneralSettings newSettings)
        {
            _exchangeOnlineController.SetDistributionGroupGeneralSettings(itemId, newSettings);
        }

        public void AddDistributionGroupMember(int itemId, string groupName, string mailboxPrimaryEmailAddress)
        {
            _exchangeOnlineController.AddDistributionGroupMember(itemId, groupName, mailboxPrimaryEmailAddress);
        }

        public ExchangeOnlineMailbox GetExchangeOnlineMailbox(int itemId, string identity)
        {
            return _exchangeOnlineController.GetExchangeOnlineMailbox(itemId, identity);
        }

        public ExchangeOnlineMailbox GetExchangeOnlineMailboxWithUsingOwnRunSpace(int itemId, string identity)
        {
            return _exchangeOnlineController.GetExchangeOnlineMailboxWithUsingOwnRunSpace(itemId, identity);
        }

        public List<ExchangeOnlineEmailAddress> GetDistributionGroupEmailAdresses(int itemId, string identity)
        {
            return _exchangeOnlineController.GetDistributionGroupEmailAdresses(itemId, identity);
        }

        public void SetDistributionGroupEmailAdresses(int itemId, string identity, List<ExchangeOnlineEmailAddress> addresses)
        {
            _exchangeOnlineController.SetDistributionGroupEmailAdresses(itemId, identity, addresses);
        }

        public bool CheckEmailAdressesAvailability(int itemId, ExchangeOnlineEmailAddress address)
        {
            return _exchangeOnlineController.CheckEmailAdressesAvailability(itemId, address);
        }

        public ExchangeOnlineDistributionGroup GetDistributionGroup(int itemId, string identity)
        {
            return _exchangeOnlineController.GetDistributionGroup(itemId, identity);
        }

        public List<ExchangeOnlineDistributionGroup> GetDistributionGroupMemberOf(int itemId, string identity)
        {
            return _exchangeOnlineController.GetDistributionGroupMemberOf(itemId, identity);
        }

        public void SetDistributionGroupMemberOf(int itemId, string identity, ExchangeOnlineDistributionGroupMemberOfUpdate update)
        {
            _exchangeOnlineController.SetDistributionGroupMemberOf(itemId, identity, update);
        }

        public ExchangeOnlineDistributionGroupPermissions GetDistributionGroupPermissions(int itemId, string identity)
        {
            return _exchangeOnlineController.GetDistributionGroupPermissions(itemId, identity);
        }

        public void SetDistributionGroupPermissions(int itemId, string identity, ExchangeOnlineDistributionGroupPermissions permissions)
        {
            _exchangeOnlineController.SetDistributionGroupPermissions(itemId, identity, permissions);
        }

        public ExchangeOnlineOutOfOffice GetMailboxOofSettings(int itemId, string identity)
        {
            return _exchangeOnlineController.GetMailboxOofSettings(itemId, identity);
        }

        public void SetMailboxOofSettings(int itemId, string identity, ExchangeOnlineOutOfOffice settings)
        {
            _exchangeOnlineController.SetMailboxOofSettings(itemId, identity, settings);
        }

        public ExchangeOnlineDistributionGroupMailFlow GetDistributionGroupMailFlow(int itemId, string identity)
        {
            return _exchangeOnlineController.GetDistributionGroupMailFlow(itemId, identity);
        }

        public void SetDistributionGroupMailFlow(int itemId, string identity, ExchangeOnlineDistributionGroupMailFlow mailFlow)
        {
            _exchangeOnlineController.SetDistributionGroupMailFlow(itemId, identity, mailFlow);
        }

        public int GetAccountIdByEoIdentity(int itemId, string identity)
        {
            return _exchangeOnlineController.GetAccountIdByEoIdentity(itemId, identity);
        }

        public ExchangeOnlineAccount GetAccount(int itemId, string identity)
        {
            return _exchangeOnlineController.GetAccount(itemId, identity);
        }

        public ExchangeOnlineContactsPaged GetMailContactsPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _exchangeOnlineController.GetMailContactsPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public void RemoveContact(int itemId, string identity)
        {
            _exchangeOnlineController.RemoveContact(itemId, identity);
        }

        public void CreateContact(int itemId, ExchangeOnlineCreateContact newContact)
        {
            _exchangeOnlineController.CreateContact(itemId, newContact);
        }

        public ExchangeOnlineContact GetContact(int itemId, string identity)
        {
            return _exchangeOnlineController.GetContact(itemId, identity);
        }

        public void SetContact(int itemId, string identity, ExchangeOnlineContact contact)
        {
            _exchangeOnlineController.SetContact(itemId, identity, contact);
        }

        public ExchangeOnlineContactMailFlow GetContactMailFlow(int itemId, string identity)
        {
            return _exchangeOnlineController.GetContactMailFlow(itemId, identity);
        }

        public void SetContactMailFlow(int itemId, string identity, ExchangeOnlineContactMailFlow flow)
        {
            _exchangeOnlineController.SetContactMailFlow(itemId, identity, flow);
        }

        public ExchangeOnlineRetentionPolicyTagsPaged GetRetentionPolicyTags(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _exchangeOnlineController.GetRetentionPolicyTags(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public ExchangeOnlineRetentionPolicyTag GetRetentionPolicyTag(int itemId, string identity)
        {
            return _exchangeOnlineController.GetRetentionPolicyTag(itemId, identity);
        }

        public Providers.Base.ResultObjects.ResultObject CreateRetentionPolicyTag(int itemId, ExchangeOnlineRetentionPolicyTag tag)
        {
            return _exchangeOnlineController.CreateRetentionPolicyTag(itemId, tag);
        }

        public Providers.Base.ResultObjects.ResultObject UpdateRetentionPolicyTag(int itemId, ExchangeOnlineRetentionPolicyTag tag)
        {
            return _exchangeOnlineController.UpdateRetentionPolicyTag(itemId, tag);
        }

        public void RemoveRetentionPolicyTag(int itemId, string identity)
        {
            _exchangeOnlineController.RemoveRetentionPolicyTag(itemId, identity);
        }

        public ExchangeOnlineRetentionPoliciesPaged GetRetentionPolicies(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _exchangeOnlineController.GetRetentionPolicies(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public ExchangeOnlineRetentionPolicy GetRetentionPolicy(int itemId, string identity)
        {
            return _exchangeOnlineController.GetRetentionPolicy(itemId, identity);
        }

        public void CreateRetentionPolicy(int itemId, ExchangeOnlineRetentionPolicy policy)
        {
            _exchangeOnlineController.CreateRetentionPolicy(itemId, policy);
        }

        public void UpdateRetentionPolicy(int itemId, ExchangeOnlineRetentionPolicy policy)
        {
            _exchangeOnlineController.UpdateRetentionPolicy(itemId, policy);
        }

        public void RemoveRetentionPolicy(int itemId, string identity)
        {
            _exchangeOnlineController.RemoveRetentionPolicy(itemId, identity);
        }

        public ExchangeOnlineTransportConfig GetTransportConfig(int itemId)
        {
            return _exchangeOnlineController.GetTransportConfig(itemId);
        }

        public void SetAlternateJournalingAddress(int itemId, ExchangeOnlineAccount account)
        {
            _exchangeOnlineController.SetAlternateJournalingAddress(itemId, account);
        }

        public ExchangeOnlineJournalingRulesPaged GetJournalingRulesPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _exchangeOnlineController.GetJournalingRulesPaged(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public List<ExchangeOnlineJournalingRule> GetJournalingRules(int itemId)
        {
            return _exchangeOnlineController.GetJournalingRules(itemId);
        }

        public ExchangeOnlineJournalingRule GetJournalingRule(int itemId, string identity)
        {
            return _exchangeOnlineController.GetJournalingRule(itemId, identity);
        }

        public Providers.Base.ResultObjects.ResultObject CreateExchangeOnlineMailbox(int itemId, string mailboxName, string password, ExchangeOnlineMailboxGeneral generalInfo)
        {
            return _exchangeOnlineController.CreateExchangeOnlineMailbox(itemId, mailboxName, password, generalInfo);
        }

        public void CreateJournalingRule(int itemId, ExchangeOnlineJournalingRule rule)
        {
            _exchangeOnlineController.CreateJournalingRule(itemId, rule);
        }

        public void CreateJournalingRuleContact(int itemId, ExchangeOnlineJournalingRuleContact contact)
        {
            _exchangeOnlineController.CreateJournalingRuleContact(itemId, contact);
        }

        public ExchangeOnlineInboundConnector[] GetInboundConnectorList(int itemId, int emailRouteId)
        {
            return _exchangeOnlineController.GetInboundConnectorList(itemId, emailRouteId);
        }

        public ExchangeOnlineInboundConnector GetInboundConnector(int itemId, string identity)
        {
            return _exchangeOnlineController.GetInboundConnector(itemId, identity);
        }

        public void SetInboundConnector(int itemId, int emailRouteId, ExchangeOnlineInboundConnector connector)
        {
            _exchangeOnlineController.SetInboundConnector(itemId, emailRouteId, connector);
        }

        public void UpdateEnhancedFiltersInboundConnector(int itemId, int emailRouteId, ExchangeOnlineInboundConnector connector)
        {
            _exchangeOnlineController.UpdateEnhancedFiltersInboundConnector(itemId, emailRouteId, connector);
        }

        public void AttachToEmailRoute(int emailRouteId, string connectorIdentity)
        {
            _exchangeOnlineController.AttachToEmailRoute(emailRouteId, connectorIdentity);
        }

        public void DeattachToEmailRoute(int emailRouteId, string connectorIdentity)
        {
            _exchangeOnlineController.DeattachToEmailRoute(emailRouteId, connectorIdentity);
        }

        public void SetEnabledInboundConnector(int itemId, string identity, bool enabled)
        {
            _exchangeOnlineController.SetEnabledInboundConnector(itemId, identity, enabled);
        }

        public void RemoveInboundConnector(int itemId, int emailRouteId, string identity)
        {
            _exchangeOnlineController.RemoveInboundConnector(itemId, emailRouteId, identity);
        }

        public List<ExchangeOnlineOutboundConnector> GetOutboundConnectorList(int itemId)
        {
            return _exchangeOnlineController.GetOutboundConnectorList(itemId);
        }

        public ExchangeOnlineOutboundConnector GetOutboundConnector(int itemId, string identity)
        {
            return _exchangeOnlineController.GetOutboundConnector(itemId, identity);
        }

        public void SetOutboundConnector(int itemId, ExchangeOnlineOutboundConnector connector)
        {
            _exchangeOnlineController.SetOutboundConnector(itemId, connector);
        }

        public void UpdateJournalingRule(int itemId, string identity, ExchangeOnlineJournalingRule rule)
        {
            _exchangeOnlineController.UpdateJournalingRule(itemId, identity, rule);
        }

        public void RemoveJournalingRule(int itemId, string identity)
        {
            _exchangeOnlineController.RemoveJournalingRule(itemId, identity);
        }

        public ExchangeOnlineMailboxStatistics GetMailboxStatistics(int itemId, string identity)
        {
            return _exchangeOnlineController.GetMailboxStatistics(itemId, identity);
        }

        public void SetMailboxSignature(int accountId, int emailSignatureId, int itemId)
        {
            _exchangeOnlineController.SetMailboxSignature(accountId, emailSignatureId, itemId);
        }

        public void SetMailBoxSignatureByAccountName(int itemId, string identity, int emailSignatureId)
        {
            _exchangeOnlineController.SetMailBoxSignatureByAccountName(itemId, identity, emailSignatureId);
        }

        public Task SetMailBoxSignaturesByAccountName(int itemId, string identity, int emailSignatureId, int replySignatureId)
        {
            return _exchangeOnlineController.SetMailBoxSignaturesByAccountName(itemId, identity, emailSignatureId, replySignatureId);
        }

        public Task SetMailBoxSignaturesByAccountId(int itemId, int accountId, int emailSignatureId, int replySignatureId)
        {
            return _exchangeOnlineController.SetMailBoxSignaturesByAccountId(itemId, accountId, emailSignatureId, replySignatureId);
        }

        public ExchangeOnlineMobileDevice[] GetMobileDevices(int itemId, string accountName)
        {
            return _exchangeOnlineController.GetMobileDevices(itemId, accountName);
        }

        public ExchangeOnlineMobileDevice GetMobileDevice(int itemId, string deviceId)
        {
            return _exchangeOnlineController.GetMobileDevice(itemId, deviceId);
        }

        public void WipeDataFromDevice(int itemId, string deviceId)
        {
            _exchangeOnlineController.WipeDataFromDevice(itemId, deviceId);
        }

        public void CancelRemoteWipeRequest(int itemId, string deviceId)
        {
            _exchangeOnlineController.CancelRemoteWipeRequest(itemId, deviceId);
        }

        public void RemoveDevice(int itemId, string deviceId)
        {
            _exchangeOnlineController.RemoveDevice(itemId, deviceId);
        }

        public int CalculateExchangeOnlineOrganizationDiskspace(int itemId)
        {
            return _exchangeOnlineController.CalculateExchangeOnlineOrganizationDiskspace(itemId);
        }

        public ExchangeOnlineMailboxStorageUsageDetailed GetMailboxStorageUsageDetailed(int itemId, string identity, string archiveDatabase, bool litigationHoldEnabled)
        {
            return _exchangeOnlineController.GetMailboxStorageUsageDetailed(itemId, identity, archiveDatabase, litigationHoldEnabled);
        }

        public List<ExchangeOnlineMailboxStorageUsageDetailedExtended> GetExchangeMailboxesStatistics(int itemId)
        {
            return _exchangeOnlineController.GetExchangeMailboxesStatistics(itemId);
        }

        public void SetEmailSecurityForMultipleUsers(int itemId, List<string> identities, bool security, bool restoreDailyJournalEmailState)
        {
            _exchangeOnlineController.SetEmailSecurityForMultipleUsers(itemId, identities, security, restoreDailyJournalEmailState);
        }

        public int SetEmailSecurity(int itemId, string identity, bool security, bool restoreDailyJournalEmailState = false)
        {
            return _exchangeOnlineController.SetEmailSecurity(itemId, identity, security, restoreDailyJournalEmailState);
        }

        public bool IsEmailSecurityEnabled(int itemId, string identity)
        {
            return _exchangeOnlineController.IsEmailSecurityEnabled(itemId, identity);
        }

        public void SetDailyJournalEmailForMultipleUsers(int itemId, List<string> identities, bool enabled, Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
        {
            _exchangeOnlineController.SetDailyJournalEmailForMultipleUsers(itemId, identities, enabled, frequency);
        }

        public void EnableArchiveForMultipleMailboxes(int itemId, List<int> accountIds, bool enableAutoExpandingArchive)
        {
            _exchangeOnlineController.EnableArchiveForMultipleMailboxes(itemId, accountIds, enableAutoExpandingArchive);
        }

        public int EnableDailyJournalEmail(int itemId, string identity, Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
        {
            return _exchangeOnlineController.EnableDailyJournalEmail(itemId, identity, frequency);
        }

        public int DisableDailyJournalEmail(int itemId, string identity)
        {
            return _exchangeOnlineController.DisableDailyJournalEmail(itemId, identity);
        }

        public bool IsDailyJournalEmailEnabled(int itemId, string identity, bool dbCheckOnly = false)
        {
            return _exchangeOnlineController.IsDailyJournalEmailEnabled(itemId, identity, dbCheckOnly);
        }

        public Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReport GetRecipientProtectionReport(int itemId, string identity)
        {
            return _exchangeOnlineController.GetRecipientProtectionReport(itemId, identity);
        }

        public List<ExchangeOnlineMailboxRuleInstance> GetExchangeOnlineMailboxAssociatedRules(int accountId)
        {
            return _exchangeOnlineController.GetExchangeOnlineMailboxAssociatedRules(accountId);
        }

        public int AssociateExchangeOnlineMailboxRules(int accountId, List<ExchangeOnlineAssociateMailboxRuleModel> rules)
        {
            return _exchangeOnlineController.AssociateExchangeOnlineMailboxRules(accountId, rules);
        }

        public int DissociateExchangeOnlineMailboxRules(int accountId, string[] rules)
        {
            return _exchangeOnlineController.DissociateExchangeOnlineMailboxRules(accountId, rules);
        }

        public ExchangeOnlineMailboxRule GetExchangeOnlineMailboxRule(int? itemId, int mailboxRuleId, bool isGlobalRule)
        {
            return _exchangeOnlineController.GetExchangeOnlineMailboxRule(itemId, mailboxRuleId, isGlobalRule);
        }

        public int CreateExchangeOnlineMailboxRuleInstance(ExchangeOnlineMailboxRule mailboxRule, int accountId)
        {
            return _exchangeOnlineController.CreateExchangeOnlineMailboxRuleInstance(mailboxRule, accountId);
        }

        public int UpdateExchangeOnlineMailboxRuleInstance(ExchangeOnlineMailboxRule mailboxRule, int accountId, string identity)
        {
            return _exchangeOnlineController.UpdateExchangeOnlineMailboxRuleInstance(mailboxRule, accountId, identity);
        }

        public ExchangeOnlineMailboxRule GetExchangeOnlineMailboxRuleInstance(int accountId, string identity)
        {
            return _exchangeOnlineController.GetExchangeOnlineMailboxRuleInstance(accountId, identity);
        }

        public int MoveExchangeOnlineMailboxRule(int accountId, string identity, bool moveUp)
        {
            return _exchangeOnlineController.MoveExchangeOnlineMailboxRule(accountId, identity, moveUp);
        }

        public ExchangeOnlineMailboxRuleMessageClassification[] GetExchangeOnlineMessageClassification(int itemId)
        {
            return _exchangeOnlineController.GetExchangeOnlineMessageClassification(itemId);
        }

        public bool GetIsMailboxRuleAutomatic(int itemId, int mailboxRuleId)
        {
            return _exchangeOnlineController.GetIsMailboxRuleAutomatic(itemId, mailboxRuleId);
        }

        public void SetIsMailboxRuleAutomatic(int itemId, int mailboxRuleId, bool value)
        {
            _exchangeOnlineController.SetIsMailboxRuleAutomatic(itemId, mailboxRuleId, value);
        }

        public void ExchangeOnlineMailboxRuleApplyToAll(int ruleId, int? itemId, bool isExchangeGlobalRule)
        {
            _exchangeOnlineController.ExchangeOnlineMailboxRuleApplyToAll(ruleId, itemId, isExchangeGlobalRule);
        }

        public void ExchangeOnlineMailboxRuleRemoveFromAll(int ruleId, int? itemId, bool isExchangeGlobalRule)
        {
            _exchangeOnlineController.ExchangeOnlineMailboxRuleRemoveFromAll(ruleId, itemId, isExchangeGlobalRule);
        }

        public bool EnableMailboxRule(int accountId, string identity)
        {
            return _exchangeOnlineController.EnableMailboxRule(accountId, identity);
        }

        public bool DisableMailboxRule(int accountId, string identity)
        {
            return _exchangeOnlineController.DisableMailboxRule(accountId, identity);
        }

        public List<ExchangeOnlineTransportRule> GetTransportRules(int itemId, bool getOnlyBasicInfo = true)
        {
            return _exchangeOnlineController.GetTransportRules(itemId, getOnlyBasicInfo);
        }

        public ExchangeOnlineTransportRule GetTransportRule(int itemId, string identity, bool getOnlyBasicInfo = false)
        {
            return _exchangeOnlineController.GetTransportRule(itemId, identity, getOnlyBasicInfo);
        }

        public string CreateTransportRule(int itemId, ExchangeOnlineTransportRule rule)
        {
            return _exchangeOnlineController.CreateTransportRule(itemId, rule);
        }

        public bool UpdateTransportRule(int itemId, ExchangeOnlineTransportRule rule)
        {
            return _exchangeOnlineController.UpdateTransportRule(itemId, rule);
        }

        public bool RemoveTransportRule(int itemId, string identity)
        {
            return _exchangeOnlineController.RemoveTransportRule(itemId, identity);
        }

        public bool EnableTransportRule(int itemId, string identity)
        {
            return _exchangeOnlineController.EnableTransportRule(itemId, identity);
        }

        public bool DisableTransportRule(int itemId, string identity)
        {
            return _exchangeOnlineController.DisableTransportRule(itemId, identity);
        }

        public bool MoveTransportRule(int itemId, string identity, bool moveDown)
        {
            return _exchangeOnlineController.MoveTransportRule(itemId, identity, moveDown);
        }

        public List<GlobalExchangeOnlineTransportRuleTemplate> GetGlobalTransportRuleTemplates()
        {
            return _exchangeOnlineController.GetGlobalTransportRuleTemplates();
        }

        public List<GlobalExchangeOnlineTransportRuleTemplateForImport> GetGlobalTransportRuleTemplatesForImport(int itemId)
        {
            return _exchangeOnlineController.GetGlobalTransportRuleTemplatesForImport(itemId);
        }

        public GlobalExchangeOnlineTransportRuleTemplate GetGlobalTransportRuleTemplate(int id)
        {
            return _exchangeOnlineController.GetGlobalTransportRuleTemplate(id);
        }

        public int AddGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplate template)
        {
            return _exchangeOnlineController.AddGlobalTransportRuleTemplate(template);
        }

        public void UpdateGlobalTransportRuleTemplate(GlobalExchangeOnlineTransportRuleTemplate template)
        {
            _exchangeOnlineController.UpdateGlobalTransportRuleTemplate(template);
        }

        public void DeleteGlobalTransportRuleTemplate(int id)
        {
            _exchangeOnlineController.DeleteGlobalTransportRuleTemplate(id);
        }

        public List<ImportGlobalExchangeOnlineTransportRuleResultItem> ImportGlobalTransportRuleTemplates(int itemId, int[] templateIds)
        {
            return _exchangeOnlineController.ImportGlobalTransportRuleTemplates(itemId, templateIds);
        }

        public List<ExchangeOnlineDynamicDistributionGroup> GetExchangeOnlineDynamicDistributionGroups(int itemId)
        {
            return _exchangeOnlineController.GetExchangeOnlineDynamicDistributionGroups(itemId);
        }

        public ExchangeOnlineDynamicDistributionGroup GetExchangeOnlineDynamicDistributionGroup(int itemId, string identity)
        {
            return _exchangeOnlineController.GetExchangeOnlineDynamicDistributionGroup(itemId, identity);
        }

        public string CreateExchangeOnlineDynamicDistributionGroup(int itemId, ExchangeOnlineDynamicDistributionGroup group)
        {
            return _exchangeOnlineController.CreateExchangeOnlineDynamicDistributionGroup(itemId, group);
        }

        public bool UpdateExchangeOnlineDynamicDistributionGroup(int itemId, ExchangeOnlineDynamicDistributionGroup group)
        {
            return _exchangeOnlineController.UpdateExchangeOnlineDynamicDistributionGroup(itemId, group);
        }

        public bool RemoveExchangeOnlineDynamicDistributionGroup(int itemId, string identity)
        {
            return _exchangeOnlineController.RemoveExchangeOnlineDynamicDistributionGroup(itemId, identity);
        }

        public ExchangeOnlineDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(int itemId, string identity)
        {
            return _exchangeOnlineController.GetDynamicDistributionGroupMailTip(itemId, identity);
        }

        public bool UpdateDynamicDistributionGroupMailTip(int itemId, ExchangeOnlineDynamicDistributionGroupMailTip group)
        {
            return _exchangeOnlineController.UpdateDynamicDistributionGroupMailTip(itemId, group);
        }

        public ExchangeOnlineDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(int itemId, string identity)
        {
            return _exchangeOnlineController.GetDynamicDistributionGroupDeliveryManagement(itemId, identity);
        }

        public bool UpdateDynamicDistributionGroupDeliveryManagement(int itemId, ExchangeOnlineDynamicDistributionGroupDeliveryManagement group)
        {
            return _exchangeOnlineController.UpdateDynamicDistributionGroupDeliveryManagement(itemId, group);
        }

        public ExchangeOnlineDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(int itemId, string identity)
        {
            return _exchangeOnlineController.GetDynamicDistributionGroupDelegation(itemId, identity);
        }

        public bool UpdateDynamicDistributionGroupDelegation(int itemId, ExchangeOnlineDynamicDistributionGroupDelegation group)
        {
            return _exchangeOnlineController.UpdateDynamicDistributionGroupDelegation(itemId, group);
        }

        public ExchangeOnlineDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(int itemId, string identity)
        {
            return _exchangeOnlineController.GetDynamicDistributionGroupMessageApproval(itemId, identity);
        }

        public bool UpdateDynamicDistributionGroupMessageApproval(int itemId, ExchangeOnlineDynamicDistributionGroupMessageApproval group)
        {
            return _exchangeOnlineController.UpdateDynamicDistributionGroupMessageApproval(itemId, group);
        }

        public ExchangeOnlineDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(int itemId, string identity)
        {
            return _exchangeOnlineController.GetDynamicDistributionGroupEmailOptions(itemId, identity);
        }

        public bool UpdateDynamicDistributionGroupEmailOptions(int itemId, ExchangeOnlineDynamicDistributionGroupEmailOptions group)
        {
            return _exchangeOnlineController.UpdateDynamicDistributionGroupEmailOptions(itemId, group);
        }

        public List<DynamicDistributionGroupRecipient> GetDynamicDistributionGroupRecipients(int itemId, string identity)
        {
            return _exchangeOnlineController.GetDynamicDistributionGroupRecipients(itemId, identity);
        }

        public bool IsExchangeOnlineExists(int packageId)
        {
            return _exchangeOnlineController.IsExchangeOnlineExists(packageId);
        }

        public void ClearExpiredItemsOfCache()
        {
            _exchangeOnlineController.ClearExpiredItemsOfCache();
        }

        public int CountOfCachedRunspaceItems()
        {
            return _exchangeOnlineController.CountOfCachedRunspaceItems();
        }

        public bool Microsoft365SecuritySafeLinksSettingsIsConfigured(int itemId, string[] domains, string[] doNotRewriteUrls)
        {
            return _exchangeOnlineController.Microsoft365SecuritySafeLinksSettingsIsConfigured(itemId, domains, doNotRewriteUrls);
        }

        public void Microsoft365SecuritySafeLinksSettingsConfigure(int itemId, string[] domains, string[] doNotRewriteUrls)
        {
            _exchangeOnlineController.Microsoft365SecuritySafeLinksSettingsConfigure(itemId, domains, doNotRewriteUrls);
        }

        public bool Microsoft365SecuritySafeLinksLicenseExists(int packageId)
        {
            return _exchangeOnlineController.Microsoft365SecuritySafeLinksLicenseExists(packageId);
        }

        public bool Microsoft365SecuritySpamFilteringSettingsIsConfigured(int itemId, TalleRex.EnterpriseServer.Base.HostedSolution.EsEoSpamFilteringConfigs esEoSpamFilteringConfigs)
        {
            return _exchangeOnlineController.Microsoft365SecuritySpamFilteringSettingsIsConfigured(itemId, esEoSpamFilteringConfigs);
        }

        public void Microsoft365SecuritySpamFilteringSettingsConfigure(int itemId, TalleRex.EnterpriseServer.Base.HostedSolution.EsEoSpamFilteringConfigs esEoSpamFilteringConfigs)
        {
            _exchangeOnlineController.Microsoft365SecuritySpamFilteringSettingsConfigure(itemId, esEoSpamFilteringConfigs);
        }

        public bool AddMailboxPermissionFullAccess(int itemId, string accessForIdentity, string accessByIdentity, bool automapping)
        {
            return _exchangeOnlineController.AddMailboxPermissionFullAccess(itemId, accessForIdentity, accessByIdentity, automapping);
        }

        public Task HideMailboxFromAddressLists(int itemId, string identity)
        {
            return _exchangeOnlineController.HideMailboxFromAddressLists(itemId, identity);
        }

        public Task SetDisclaimer(int orgItemId, ExchangeDisclaimer disclaimer, bool create)
        {
            return _exchangeOnlineController.SetDisclaimer(orgItemId, disclaimer, create);
        }

        public Task AddDisclaimerMember(int orgItemId, int accountId, int disclaimerId)
        {
            return _exchangeOnlineController.AddDisclaimerMember(orgItemId, accountId, disclaimerId);
        }

        public Task RemoveDisclaimerMember(int orgItemId, int accountId, int disclaimerId)
        {
            return _exchangeOnlineController.RemoveDisclaimerMember(orgItemId, accountId, disclaimerId);
        }

        public Task RemoveDisclaimer(int orgItemId, int disclaimerId)
        {
            return _exchangeOnlineController.RemoveDisclaimer(orgItemId, disclaimerId);
        }

        public Task UpdateOrganizationEmailDisclaimerSettings(int itemId, ExchangeDisclaimerSettings settings, bool updateAccountsWithoutDisclaimer)
        {
            return _exchangeOnlineController.UpdateOrganizationEmailDisclaimerSettings(itemId, settings, updateAccountsWithoutDisclaimer);
        }

        public bool Microsoft365SecurityStandardProtectionSettingsIsConfigured(int itemId, TalleRex.EnterpriseServer.Base.HostedSolution.EsEoStandardProtectionPolicyConfigs configs)
        {
            return _exchangeOnlineController.Microsoft365SecurityStandardProtectionSettingsIsConfigured(itemId, configs);
        }

        public void Microsoft365SecurityStandardProtectionSettingsConfigure(int itemId, TalleRex.EnterpriseServer.Base.HostedSolution.EsEoStandardProtectionPolicyConfigs configs)
        {
            _exchangeOnlineController.Microsoft365SecurityStandardProtectionSettingsConfigure(itemId, configs);
        }

        public bool Microsoft365SecurityStandardProtectionPolicyLicenseExists(int packageId)
        {
            return _exchangeOnlineController.Microsoft365SecurityStandardProtectionPolicyLicenseExists(packageId);
        }

        public bool Microsoft365SecurityStandardProtectionPolicyInitialized(int itemId)
        {
            return _exchangeOnlineController.Microsoft365SecurityStandardProtectionPolicyInitialized(itemId);
        }
    }
}
