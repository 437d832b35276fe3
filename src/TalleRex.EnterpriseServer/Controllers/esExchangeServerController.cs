using System;
using System.Linq;
using TalleRex.EnterpriseServer.Code.ExchangeServer;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Background;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.Journaling;
using TalleRex.Providers.Base.ResultObjects;
using System.Data;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Base.Defer;
using TalleRex.EnterpriseServer.Code.Common;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esExchangeServerController
    {
        private readonly IExchangeServerController _exchangeServerController;
        private readonly ITaskManager _taskManager;
        private readonly IDataProvider _dataProvider;
        private readonly Defer<IBackgroundController> _backgroundController;
        private readonly SecurityContext _securityContext;

        public esExchangeServerController(IExchangeServerController exchangeServerController, ITaskManager taskManager, IDataProvider dataProvider, Defer<IBackgroundController> backgroundController, SecurityContext securityContext)
        {
            _exchangeServerController = exchangeServerController;
            _taskManager = taskManager;
            _dataProvider = dataProvider;
            _backgroundController = backgroundController;
            _securityContext = securityContext;
        }

        public List<ExchangeRMSTemplate> GetRMSTemplate(int itemId)
        {
            return _exchangeServerController.GetRMSTemplate(itemId);
        }

        public List<ExchangeOMEConfiguration> GetOMEConfiguration(int itemId)
        {
            return _exchangeServerController.GetOMEConfiguration(itemId);
        }

        public List<ExchangeDataClassification> GetDataClassification(int itemId)
        {
            return _exchangeServerController.GetDataClassification(itemId);
        }

        public List<ExchangeOutboundConnector> GetOutboundConnector(int itemId)
        {
            return _exchangeServerController.GetOutboundConnector(itemId);
        }

        public DataSet GetRawExchangeOrganizationsPaged(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _exchangeServerController.GetRawExchangeOrganizationsPaged(packageId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public OrganizationsPaged GetExchangeOrganizationsPaged(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _exchangeServerController.GetExchangeOrganizationsPaged(packageId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public List<Organization> GetExchangeOrganizations(int packageId, bool recursive)
        {
            return _exchangeServerController.GetExchangeOrganizations(packageId, recursive);
        }

        public Organization GetOrganization(int itemId)
        {
            return _exchangeServerController.GetOrganization(itemId);
        }

        public Organization GetOrganizationByLogin(string login)
        {
            return _exchangeServerController.GetOrganizationByLogin(login);
        }

        public Organization GetOrganizationByDeviceGuid(Guid deviceGuid)
        {
            return _exchangeServerController.GetOrganizationByDeviceGuid(deviceGuid);
        }

        public OrganizationStatistics GetOrganizationStatistics(int itemId)
        {
            return _exchangeServerController.GetOrganizationStatistics(itemId);
        }

        public OrganizationStatistics GetOrganizationStatisticsByOrganization(int itemId)
        {
            return _exchangeServerController.GetOrganizationStatisticsByOrganization(itemId);
        }

        public int DeleteOrganization(int itemId)
        {
            return _exchangeServerController.DeleteOrganization(itemId);
        }

        public Organization GetOrganizationStorageLimits(int itemId)
        {
            return _exchangeServerController.GetOrganizationStorageLimits(itemId);
        }

        public int SetOrganizationStorageLimits(int itemId, int issueWarningKB, int prohibitSendKB, int prohibitSendReceiveKB, int keepDeletedItemsDays, bool applyToMailboxes)
        {
            return _exchangeServerController.SetOrganizationStorageLimits(itemId, issueWarningKB, prohibitSendKB, prohibitSendReceiveKB, keepDeletedItemsDays, applyToMailboxes);
        }

        public ExchangeItemStatistics[] GetMailboxesStatistics(int itemId)
        {
            return _exchangeServerController.GetMailboxesStatistics(itemId);
        }

        public ExchangeMailboxStatistics GetMailboxStatistics(int itemId, int accountId)
        {
            return _exchangeServerController.GetMailboxStatistics(itemId, accountId);
        }

        public int CalculateOrganizationDiskspace(int itemId)
        {
            return _exchangeServerController.CalculateOrganizationDiskspace(itemId);
        }

        public ExchangeActiveSyncPolicy GetActiveSyncPolicy(int itemId)
        {
            return _exchangeServerController.GetActiveSyncPolicy(itemId);
        }

        public int SetActiveSyncPolicy(int itemId, bool allowNonProvisionableDevices, bool attachmentsEnabled, int maxAttachmentSizeKB, bool uncAccessEnabled, bool wssAccessEnabled, bool devicePasswordEnabled, bool alphanumericPasswordRequired, bool passwordRecoveryEnabled, bool deviceEncryptionEnabled, bool allowSimplePassword, int maxPasswordFailedAttempts, int minPasswordLength, int inactivityLockMin, int passwordExpirationDays, int passwordHistory, int refreshInteval)
        {
            return _exchangeServerController.SetActiveSyncPolicy(itemId, allowNonProvisionableDevices, attachmentsEnabled, maxAttachmentSizeKB, uncAccessEnabled, wssAccessEnabled, devicePasswordEnabled, alphanumericPasswordRequired, passwordRecoveryEnabled, deviceEncryptionEnabled, allowSimplePassword, maxPasswordFailedAttempts, minPasswordLength, inactivityLockMin, passwordExpirationDays, passwordHistory, refreshInteval);
        }

        public List<ExchangeOrganizationExt> GetAllExchangeOrganizations()
        {
            return _exchangeServerController.GetAllExchangeOrganizations();
        }

        public int AddAcceptedDomain(int itemId, int domainId)
        {
            return _exchangeServerController.AddAcceptedDomain(itemId, domainId);
        }

        public string GetAutodiscoverRedirectServerFqdn(int itemId)
        {
            return _exchangeServerController.GetAutodiscoverRedirectServerFqdn(itemId);
        }

        public ServerInfo GetServerInfo(int itemId)
        {
            return _exchangeServerController.GetServerInfo(itemId);
        }

        public int DeleteAuthoritativeDomain(int itemId, int domainId)
        {
            return _exchangeServerController.DeleteAuthoritativeDomain(itemId, domainId);
        }

        public ExchangeAccountsPaged GetAccountsPaged(int itemId, string accountTypes, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool archiving, int organizationLocationId, bool populateEmailSecurity = false)
        {
            return _exchangeServerController.GetAccountsPaged(itemId, accountTypes, filterColumn, filterValue, sortColumn, startRow, maximumRows, archiving, organizationLocationId, populateEmailSecurity);
        }

        public List<ExchangeAccount> GetAccounts(int itemId, ExchangeAccountType accountType)
        {
            return _exchangeServerController.GetAccounts(itemId, accountType);
        }

        public List<ExchangeAccount> GetExchangeAccountByMailboxPlanId(int itemId, int mailboxPlanId)
        {
            return _exchangeServerController.GetExchangeAccountByMailboxPlanId(itemId, mailboxPlanId);
        }

        public List<ExchangeAccount> SearchAccounts(int itemId, int userId, bool includeMailboxes, bool includeSharedMailboxes, bool includeContacts, bool includeDistributionLists, bool includeRooms, bool includeEquipment, bool includeSecurityGroups, string filterColumn, string filterValue, string sortColumn)
        {
            return _exchangeServerController.SearchAccounts(itemId, userId, includeMailboxes, includeSharedMailboxes, includeContacts, includeDistributionLists, includeRooms, includeEquipment, includeSecurityGroups, filterColumn, filterValue, sortColumn);
        }

        public List<ExchangeAccount> SearchAccountsByTypes(int itemId, ExchangeAccountType[] types, string filterColumn, string filterValue, string sortColumn)
        {
            return _exchangeServerController.SearchAccountsByTypes(itemId, types, filterColumn, filterValue, sortColumn);
        }

        public ExchangeAccount GetAccount(int itemId, int accountId)
        {
            return _exchangeServerController.GetAccount(itemId, accountId);
        }

        public void UpdateAccountStatus(string userPrincipalName, ExchangeAccountStatus status)
        {
            _exchangeServerController.UpdateAccountStatus(userPrincipalName, status);
        }

        public ExchangeAccount GetAccountByAccountNameWithoutItemId(string accountName)
        {
            return _exchangeServerController.GetAccountByAccountNameWithoutItemId(accountName);
        }

        public FullExchangeAccount GetUserByAccountName(string accountName)
        {
            return _exchangeServerController.GetUserByAccountName(accountName);
        }

        public ExchangeAccount[] GetAccountsByAccountName(string userPrincipalName)
        {
            return _exchangeServerController.GetAccountsByAccountName(userPrincipalName);
        }

        public SimpleExchangeAccount GetSharedFoldersUserByAccountName(string accountName)
        {
            return _exchangeServerController.GetSharedFoldersUserByAccountName(accountName);
        }

        public ExchangeAccount SearchAccount(ExchangeAccountType accountType, string primaryEmailAddress)
        {
            return _exchangeServerController.SearchAccount(accountType, primaryEmailAddress);
        }

        public bool CheckAccountCredentials(int itemId, string email, string password)
        {
            return _exchangeServerController.CheckAccountCredentials(itemId, email, password);
        }

        public void GenerateDistributionListReport(int itemId, string accountTypes, int packageID, string directory, string file)
        {
            _exchangeServerController.GenerateDistributionListReport(itemId, accountTypes, packageID, directory, file);
        }

        public int GetAccountsCount(int itemId, ExchangeAccountType? accountType = default)
        {
            return _exchangeServerController.GetAccountsCount(itemId, accountType);
        }

        public int CreateMailbox(int itemId, int accountId, ExchangeAccountType accountType, string accountName, string displayName, string name, string domain, string password, string alternateEmailAddress, bool sendSetupInstructions, string setupInstructionMailAddress, int mailboxPlanId, int archivedPlanId, string subscriberNumber, bool EnableArchiving, bool isO365Account, bool sendWelcomeNewUserLetter, string emailWelcomeNewUserLetter, string twoFactorProvider, int? deviceProfileOverride)
        {
            return _exchangeServerController.CreateMailbox(itemId, accountId, accountType, accountName, displayName, name, domain, password, alternateEmailAddress, sendSetupInstructions, setupInstructionMailAddress, mailboxPlanId, archivedPlanId, subscriberNumber, EnableArchiving, isO365Account, sendWelcomeNewUserLetter, emailWelcomeNewUserLetter, twoFactorProvider, deviceProfileOverride);
        }

        public int CreateMailboxTask(TalleRex.EnterpriseServer.Base.Scheduling.Models.CreateUserTaskExecuteDataModel arg)
        {
            return _exchangeServerController.CreateMailboxTask(arg);
        }

        public int DeleteMailbox(int itemId, int accountId)
        {
            return _exchangeServerController.DeleteMailbox(itemId, accountId);
        }

        public int DisableMailbox(int itemId, int accountId, List<ExchangeMailForwarding> forwardings, bool export)
        {
            return _exchangeServerController.DisableMailbox(itemId, accountId, forwardings, export);
        }

        public ExchangeMailbox GetMailboxAdvancedSettings(int itemId, int accountId)
        {
            return _exchangeServerController.GetMailboxAdvancedSettings(itemId, accountId);
        }

        public ExchangeMailbox[] GetMailboxAdvancedSettingsByIds(int itemId, int[] accountIds)
        {
            return _exchangeServerController.GetMailboxAdvancedSettingsByIds(itemId, accountIds);
        }

        public ExchangeMailbox GetMailboxGeneralSettings(int itemId, int accountId)
        {
            return _exchangeServerController.GetMailboxGeneralSettings(itemId, accountId);
        }

        public void SetCalendarSettings(int itemId, string id, ExchangeMailboxCalendarSettings calendarSettings)
        {
            _exchangeServerController.SetCalendarSettings(itemId, id, calendarSettings);
        }

        public int SetMailboxGeneralSettings(int itemId, int accountId, bool hideAddressBook, bool disabled)
        {
            return _exchangeServerController.SetMailboxGeneralSettings(itemId, accountId, hideAddressBook, disabled);
        }

        public ExchangeMailboxCalendarSettings GetExchangeMailboxCalendarSettings(int itemId, string accountName)
        {
            return _exchangeServerController.GetExchangeMailboxCalendarSettings(itemId, accountName);
        }

        public ExchangeEmailAddress[] GetMailboxEmailAddresses(int itemId, int accountId)
        {
            return _exchangeServerController.GetMailboxEmailAddresses(itemId, accountId);
        }

        public int AddMailboxEmailAddress(int itemId, int accountId, string emailAddress)
        {
            return _exchangeServerController.AddMailboxEmailAddress(itemId, accountId, emailAddress);
        }

        public int SetMailboxPrimaryEmailAddress(int itemId, int accountId, string emailAddress)
        {
            return _exchangeServerController.SetMailboxPrimaryEmailAddress(itemId, accountId, emailAddress);
        }

        public int DeleteMailboxEmailAddresses(int itemId, int accountId, string[] emailAddresses)
        {
            return _exchangeServerController.DeleteMailboxEmailAddresses(itemId, accountId, emailAddresses);
        }

        public ExchangeMailbox GetMailboxMailFlowSettings(int itemId, int accountId)
        {
            return _exchangeServerController.GetMailboxMailFlowSettings(itemId, accountId);
        }

        public int SetMailboxMailFlowSettings(int itemId, int accountId, bool enableForwarding, string forwardingAccountName, bool forwardToBoth, string[] sendOnBehalfAccounts, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
        {
            return _exchangeServerController.SetMailboxMailFlowSettings(itemId, accountId, enableForwarding, forwardingAccountName, forwardToBoth, sendOnBehalfAccounts, acceptAccounts, rejectAccounts, requireSenderAuthentication);
        }

        public int SetExchangeMailboxPlan(int itemId, int accountId, int mailboxPlanId, int archivePlanId, bool EnableArchiving)
        {
            return _exchangeServerController.SetExchangeMailboxPlan(itemId, accountId, mailboxPlanId, archivePlanId, EnableArchiving);
        }

        public string GetMailboxSetupInstructions(int itemId, int accountId, bool pmm, bool emailMode, bool signup, string passwordResetUrl)
        {
            return _exchangeServerController.GetMailboxSetupInstructions(itemId, accountId, pmm, emailMode, signup, passwordResetUrl);
        }

        public int SendMailboxSetupInstructions(int itemId, int accountId, bool signup, string to, string cc)
        {
            return _exchangeServerController.SendMailboxSetupInstructions(itemId, accountId, signup, to, cc);
        }

        public int SetMailboxManagerSettings(int itemId, int accountId, bool pmmAllowed, MailboxManagerActions maction)
        {
            return _exchangeServerController.SetMailboxManagerSettings(itemId, accountId, pmmAllowed, maction);
        }

        public ExchangeMailbox GetMailboxPermissions(int itemId, int accountId)
        {
            return _exchangeServerController.GetMailboxPermissions(itemId, accountId);
        }

        public int SetMailboxPermissions(int itemId, int accountId, string[] sendAsaccounts, string[] fullAccessAcounts, string[] onBehalfOfAccounts, ExchangeAccount[] calendarAccounts, ExchangeAccount[] contactAccounts)
        {
            return _exchangeServerController.SetMailboxPermissions(itemId, accountId, sendAsaccounts, fullAccessAcounts, onBehalfOfAccounts, calendarAccounts, contactAccounts);
        }

        public int ExportMailBox(int itemId, int accountId, string path)
        {
            return _exchangeServerController.ExportMailBox(itemId, accountId, path);
        }

        public int SetDeletedMailbox(int itemId, int accountId)
        {
            return _exchangeServerController.SetDeletedMailbox(itemId, accountId);
        }

        public ExchangeOOO GetMailboxOutOfOffice(int itemId, int accountId)
        {
            return _exchangeServerController.GetMailboxOutOfOffice(itemId, accountId);
        }

        public int SetMailboxOutOfOffice(int itemId, int accountId, ExchangeOOO outOfOffice)
        {
            return _exchangeServerController.SetMailboxOutOfOffice(itemId, accountId, outOfOffice);
        }

        public int SetMailboxType(int itemId, int accountId, int accountTypeId)
        {
            return _exchangeServerController.SetMailboxType(itemId, accountId, accountTypeId);
        }

        public int CreateJournalingContact(int itemId, string displayName)
        {
            return _exchangeServerController.CreateJournalingContact(itemId, displayName);
        }

        public int DeleteJournalingContact(int itemId, int accountId)
        {
            return _exchangeServerController.DeleteJournalingContact(itemId, accountId);
        }

        public ExchangeSendConnector GetSendConnector(int itemId, int accountId)
        {
            return _exchangeServerController.GetSendConnector(itemId, accountId);
        }

        public int SetSendConnector(int itemId, int accountId, string[] smartHosts, long maxMessageSize)
        {
            return _exchangeServerController.SetSendConnector(itemId, accountId, smartHosts, maxMessageSize);
        }

        public int SetExchangeAccountJournalingRuleId(int itemId, int accountId, int newExchangeJournalingRuleId, JournalingRuleScope scope)
        {
            return _exchangeServerController.SetExchangeAccountJournalingRuleId(itemId, accountId, newExchangeJournalingRuleId, scope);
        }

        public int GetExchangeAccountJournalingRuleId(int itemId, int accountId)
        {
            return _exchangeServerController.GetExchangeAccountJournalingRuleId(itemId, accountId);
        }

        public JournalingEmailRule GetExchangeAccountJournalingRule(int itemId, int accountId)
        {
            return _exchangeServerController.GetExchangeAccountJournalingRule(itemId, accountId);
        }

        public EmailSignatureSettings GetExchangeAccountEmailSignatureSettings(int accountId, int itemId)
        {
            return _exchangeServerController.GetExchangeAccountEmailSignatureSettings(accountId, itemId);
        }

        public ExchangeAccountSignatureIds GetExchangeAccountSignatureIds(int accountId, int itemId)
        {
            return _exchangeServerController.GetExchangeAccountSignatureIds(accountId, itemId);
        }

        public void SetExchangeAccountEmailSignature(int accountId, int emailSignatureId, int itemId)
        {
            _exchangeServerController.SetExchangeAccountEmailSignature(accountId, emailSignatureId, itemId);
        }

        public string GetExchangeAccountEmailSignatureHtml(int accountId, int itemId, int signatureId)
        {
            return _exchangeServerController.GetExchangeAccountEmailSignatureHtml(accountId, itemId, signatureId);
        }

        public string GetExchangeAccountEmailSignatureText(int accountId, int itemId, int signatureId)
        {
            return _exchangeServerController.GetExchangeAccountEmailSignatureText(accountId, itemId, signatureId);
        }

        public void SetExchangeAccountReplySignature(int accountId, int? replySignatureId, int itemId)
        {
            _exchangeServerController.SetExchangeAccountReplySignature(accountId, replySignatureId, itemId);
        }

        public Task SetExchangeAccountDefaultSignature(int accountId, int? signatureId, int itemId)
        {
            return _exchangeServerController.SetExchangeAccountDefaultSignature(accountId, signatureId, itemId);
        }

        public int CreateContact(int itemId, string displayName, string email)
        {
            return _exchangeServerController.CreateContact(itemId, displayName, email);
        }

        public int DeleteContact(int itemId, int accountId)
        {
            return _exchangeServerController.DeleteContact(itemId, accountId);
        }

        public ExchangeContact GetContactGeneralSettings(int itemId, int accountId)
        {
            return _exchangeServerController.GetContactGeneralSettings(itemId, accountId);
        }

        public int SetContactGeneralSettings(int itemId, int accountId, string displayName, string emailAddress, bool hideAddressBook, string firstName, string initials, string lastName, string address, string city, string state, string zip, string country, string jobTitle, string company, string department, string office, string managerAccountName, string businessPhone, string fax, string homePhone, string mobilePhone, string pager, string webPage, string notes, int useMapiRichTextFormat)
        {
            return _exchangeServerController.SetContactGeneralSettings(itemId, accountId, displayName, emailAddress, hideAddressBook, firstName, initials, lastName, address, city, state, zip, country, jobTitle, company, department, office, managerAccountName, businessPhone, fax, homePhone, mobilePhone, pager, webPage, notes, useMapiRichTextFormat);
        }

        public ExchangeContact GetContactMailFlowSettings(int itemId, int accountId)
        {
            return _exchangeServerController.GetContactMailFlowSettings(itemId, accountId);
        }

        public int SetContactMailFlowSettings(int itemId, int accountId, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
        {
            return _exchangeServerController.SetContactMailFlowSettings(itemId, accountId, acceptAccounts, rejectAccounts, requireSenderAuthentication);
        }

        public int CreateDistributionList(int itemId, string displayName, string name, string domain, int[] managerId)
        {
            return _exchangeServerController.CreateDistributionList(itemId, displayName, name, domain, managerId);
        }

        public int DeleteDistributionList(int itemId, int accountId)
        {
            return _exchangeServerController.DeleteDistributionList(itemId, accountId);
        }

        public ExchangeDistributionList GetDistributionListGeneralSettings(int itemId, int accountId)
        {
            return _exchangeServerController.GetDistributionListGeneralSettings(itemId, accountId);
        }

        public int SetDistributionListGeneralSettings(int itemId, int accountId, string displayName, bool hideAddressBook, string[] managerAccount, string[] memberAccounts, string notes, int organizationLocationId)
        {
            return _exchangeServerController.SetDistributionListGeneralSettings(itemId, accountId, displayName, hideAddressBook, managerAccount, memberAccounts, notes, organizationLocationId);
        }

        public ExchangeDistributionList GetDistributionListMailFlowSettings(int itemId, int accountId)
        {
            return _exchangeServerController.GetDistributionListMailFlowSettings(itemId, accountId);
        }

        public int SetDistributionListMailFlowSettings(int itemId, int accountId, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
        {
            return _exchangeServerController.SetDistributionListMailFlowSettings(itemId, accountId, acceptAccounts, rejectAccounts, requireSenderAuthentication);
        }

        public ExchangeEmailAddress[] GetDistributionListEmailAddresses(int itemId, int accountId)
        {
            return _exchangeServerController.GetDistributionListEmailAddresses(itemId, accountId);
        }

        public int AddDistributionListEmailAddress(int itemId, int accountId, string emailAddress)
        {
            return _exchangeServerController.AddDistributionListEmailAddress(itemId, accountId, emailAddress);
        }

        public int SetDistributionListPrimaryEmailAddress(int itemId, int accountId, string emailAddress)
        {
            return _exchangeServerController.SetDistributionListPrimaryEmailAddress(itemId, accountId, emailAddress);
        }

        public int DeleteDistributionListEmailAddresses(int itemId, int accountId, string[] emailAddresses)
        {
            return _exchangeServerController.DeleteDistributionListEmailAddresses(itemId, accountId, emailAddresses);
        }

        public ResultObject SetDistributionListPermissions(int itemId, int accountId, string[] sendAsAccounts, string[] sendOnBehalfAccounts)
        {
            return _exchangeServerController.SetDistributionListPermissions(itemId, accountId, sendAsAccounts, sendOnBehalfAccounts);
        }

        public ExchangeDistributionListResult GetDistributionListPermissions(int itemId, int accountId)
        {
            return _exchangeServerController.GetDistributionListPermissions(itemId, accountId);
        }

        public ExchangeAccount[] GetDistributionListsByMember(int itemId, int accountId)
        {
            return _exchangeServerController.GetDistributionListsByMember(itemId, accountId);
        }

        public int AddDistributionListMember(int itemId, string distributionListName, int memberId)
        {
            return _exchangeServerController.AddDistributionListMember(itemId, distributionListName, memberId);
        }

        public int DeleteDistributionListMember(int itemId, string distributionListName, int memberId)
        {
            return _exchangeServerController.DeleteDistributionListMember(itemId, distributionListName, memberId);
        }

        public ExchangeMobileDevice[] GetMobileDevices(int itemId, int accountId)
        {
            return _exchangeServerController.GetMobileDevices(itemId, accountId);
        }

        public ExchangeMobileDevice GetMobileDevice(int itemId, string deviceId)
        {
            return _exchangeServerController.GetMobileDevice(itemId, deviceId);
        }

        public void WipeDataFromDevice(int itemId, string deviceId)
        {
            _exchangeServerController.WipeDataFromDevice(itemId, deviceId);
        }

        public void CancelRemoteWipeRequest(int itemId, string deviceId)
        {
            _exchangeServerController.CancelRemoteWipeRequest(itemId, deviceId);
        }

        public void RemoveDevice(int itemId, string deviceId)
        {
            _exchangeServerController.RemoveDevice(itemId, deviceId);
        }

        public List<ExchangeMailboxPlan> GetExchangeMailboxPlans(int itemId, bool archiving)
        {
            return _exchangeServerController.GetExchangeMailboxPlans(itemId, archiving);
        }

        public ExchangeMailboxPlan GetExchangeMailboxPlan(int itemId, int mailboxPlanId)
        {
            return _exchangeServerController.GetExchangeMailboxPlan(itemId, mailboxPlanId);
        }

        public int AddExchangeMailboxPlan(int itemId, ExchangeMailboxPlan exchangeMailboxPlan)
        {
            return _exchangeServerController.AddExchangeMailboxPlan(itemId, exchangeMailboxPlan);
        }

        public int UpdateExchangeMailboxPlan(int itemId, ExchangeMailboxPlan exchangeMailboxPlan)
        {
            return _exchangeServerController.UpdateExchangeMailboxPlan(itemId, exchangeMailboxPlan);
        }

        public int DeleteExchangeMailboxPlan(int itemId, int mailboxPlanId)
        {
            return _exchangeServerController.DeleteExchangeMailboxPlan(itemId, mailboxPlanId);
        }

        public int AddExchangeRetentionPolicy(int itemId, ExchangeMailboxPlan exchangeMailboxPlan)
        {
            return _exchangeServerController.AddExchangeRetentionPolicy(itemId, exchangeMailboxPlan);
        }

        public int UpdateExchangeRetentionPolicy(int itemId, ExchangeMailboxPlan exchangeMailboxPlan)
        {
            return _exchangeServerController.UpdateExchangeRetentionPolicy(itemId, exchangeMailboxPlan);
        }

        public int DeleteExchangeRetentionPolicy(int itemId, int mailboxPlanId)
        {
            return _exchangeServerController.DeleteExchangeRetentionPolicy(itemId, mailboxPlanId);
        }

        public void SetOrganizationDefaultExchangeMailboxPlan(int itemId, int mailboxPlanId)
        {
            _exchangeServerController.SetOrganizationDefaultExchangeMailboxPlan(itemId, mailboxPlanId);
        }

        public void RestampMailboxes(int sourceMailboxPlanId, int destinationMailboxPlanId)
        {
            _exchangeServerController.RestampMailboxes(sourceMailboxPlanId, destinationMailboxPlanId);
        }

        public List<ExchangeMailboxRule> GetExchangeMailboxRules(int? itemId)
        {
            return _exchangeServerController.GetExchangeMailboxRules(itemId);
        }

        public int GetExchangeMailboxGlobalRulesCount()
        {
            return _exchangeServerController.GetExchangeMailboxGlobalRulesCount();
        }

        public int GetExchangeMailboxOrgRulesCount(int? itemId)
        {
            return _exchangeServerController.GetExchangeMailboxOrgRulesCount(itemId);
        }

        public List<ExchangeMailboxRuleInstance> GetExchangeMailboxAssociatedRules(int accountId)
        {
            return _exchangeServerController.GetExchangeMailboxAssociatedRules(accountId);
        }

        public int AssociateExchangeMailboxRules(int accountId, int[] ruleIds)
        {
            return _exchangeServerController.AssociateExchangeMailboxRules(accountId, ruleIds);
        }

        public int DissociateExchangeMailboxRules(int accountId, string[] ruleIdenities)
        {
            return _exchangeServerController.DissociateExchangeMailboxRules(accountId, ruleIdenities);
        }

        public ExchangeMailboxRule GetExchangeMailboxRule(int? itemId, int mailboxRuleId)
        {
            return _exchangeServerController.GetExchangeMailboxRule(itemId, mailboxRuleId);
        }

        public ExchangeMailboxRule GetExchangeMailboxRuleInstance(int accountId, string identity)
        {
            return _exchangeServerController.GetExchangeMailboxRuleInstance(accountId, identity);
        }

        public int CreateExchangeMailboxRuleInstance(ExchangeMailboxRule mailboxRule, int accountId)
        {
            return _exchangeServerController.CreateExchangeMailboxRuleInstance(mailboxRule, accountId);
        }

        public int UpdateExchangeMailboxRuleInstance(ExchangeMailboxRule mailboxRule, int accountId, string identity)
        {
            return _exchangeServerController.UpdateExchangeMailboxRuleInstance(mailboxRule, accountId, identity);
        }

        public int AddExchangeMailboxRule(ExchangeMailboxRule mailboxRule)
        {
            return _exchangeServerController.AddExchangeMailboxRule(mailboxRule);
        }

        public int UpdateExchangeMailboxRule(ExchangeMailboxRule mailboxRule)
        {
            return _exchangeServerController.UpdateExchangeMailboxRule(mailboxRule);
        }

        public int DeleteExchangeMailboxRule(int mailboxRuleId)
        {
            return _exchangeServerController.DeleteExchangeMailboxRule(mailboxRuleId);
        }

        public int MoveExchangeMailboxRule(int accountId, string identity, bool moveUp)
        {
            return _exchangeServerController.MoveExchangeMailboxRule(accountId, identity, moveUp);
        }

        public MailboxrRuleMessageClassification[] GetMessageClassification(int itemId)
        {
            return _exchangeServerController.GetMessageClassification(itemId);
        }

        public void SetIsMailboxRuleAutomatic(int itemId, int mailboxRuleId, bool value)
        {
            _exchangeServerController.SetIsMailboxRuleAutomatic(itemId, mailboxRuleId, value);
        }

        public void MailboxRuleApplyToAll(int ruleId, int? itemId)
        {
            _exchangeServerController.MailboxRuleApplyToAll(ruleId, itemId);
        }

        public void MailboxRuleRemoveFromAll(int ruleId, int? itemId)
        {
            _exchangeServerController.MailboxRuleRemoveFromAll(ruleId, itemId);
        }

        public bool EnableMailboxRule(int accountId, string identity)
        {
            return _exchangeServerController.EnableMailboxRule(accountId, identity);
        }

        public bool DisableMailboxRule(int accountId, string identity)
        {
            return _exchangeServerController.DisableMailboxRule(accountId, identity);
        }

        public List<ExchangeRetentionPolicyTag> GetExchangeRetentionPolicyTags(int itemId)
        {
            return _exchangeServerController.GetExchangeRetentionPolicyTags(itemId);
        }

        public ExchangeRetentionPolicyTag GetExchangeRetentionPolicyTag(int itemId, int tagId)
        {
            return _exchangeServerController.GetExchangeRetentionPolicyTag(itemId, tagId);
        }

        public IntResult AddExchangeRetentionPolicyTag(int itemId, ExchangeRetentionPolicyTag tag)
        {
            return _exchangeServerController.AddExchangeRetentionPolicyTag(itemId, tag);
        }

        public ResultObject UpdateExchangeRetentionPolicyTag(int itemId, ExchangeRetentionPolicyTag tag)
        {
            return _exchangeServerController.UpdateExchangeRetentionPolicyTag(itemId, tag);
        }

        public ResultObject DeleteExchangeRetentionPolicyTag(int itemId, int tagId)
        {
            return _exchangeServerController.DeleteExchangeRetentionPolicyTag(itemId, tagId);
        }

        public List<ExchangeMailboxPlanRetentionPolicyTag> GetExchangeMailboxPlanRetentionPolicyTags(int itemId, int policyId)
        {
            return _exchangeServerController.GetExchangeMailboxPlanRetentionPolicyTags(itemId, policyId);
        }

        public IntResult AddExchangeMailboxPlanRetentionPolicyTag(int itemId, ExchangeMailboxPlanRetentionPolicyTag planTag)
        {
            return _exchangeServerController.AddExchangeMailboxPlanRetentionPolicyTag(itemId, planTag);
        }

        public ResultObject DeleteExchangeMailboxPlanRetentionPolicyTag(int itemID, int policyId, int planTagId)
        {
            return _exchangeServerController.DeleteExchangeMailboxPlanRetentionPolicyTag(itemID, policyId, planTagId);
        }

        public int CreatePublicFolder(int itemId, string parentFolder, string folderName, bool mailEnabled, string accountName, string domain)
        {
            return _exchangeServerController.CreatePublicFolder(itemId, parentFolder, folderName, mailEnabled, accountName, domain);
        }

        public int DeletePublicFolders(int itemId, int[] accountIds)
        {
            return _exchangeServerController.DeletePublicFolders(itemId, accountIds);
        }

        public int DeletePublicFolder(int itemId, int accountId)
        {
            return _exchangeServerController.DeletePublicFolder(itemId, accountId);
        }

        public int EnableMailPublicFolder(int itemId, int accountId, string name, string domain)
        {
            return _exchangeServerController.EnableMailPublicFolder(itemId, accountId, name, domain);
        }

        public int DisableMailPublicFolder(int itemId, int accountId)
        {
            return _exchangeServerController.DisableMailPublicFolder(itemId, accountId);
        }

        public ExchangePublicFolder GetPublicFolderGeneralSettings(int itemId, int accountId)
        {
            return _exchangeServerController.GetPublicFolderGeneralSettings(itemId, accountId);
        }

        public int SetPublicFolderGeneralSettings(int itemId, int accountId, string newName, bool hideAddressBook, ExchangeAccount[] accounts)
        {
            return _exchangeServerController.SetPublicFolderGeneralSettings(itemId, accountId, newName, hideAddressBook, accounts);
        }

        public ExchangePublicFolder GetPublicFolderMailFlowSettings(int itemId, int accountId)
        {
            return _exchangeServerController.GetPublicFolderMailFlowSettings(itemId, accountId);
        }

        public int SetPublicFolderMailFlowSettings(int itemId, int accountId, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
        {
            return _exchangeServerController.SetPublicFolderMailFlowSettings(itemId, accountId, acceptAccounts, rejectAccounts, requireSenderAuthentication);
        }

        public ExchangeEmailAddress[] GetPublicFolderEmailAddresses(int itemId, int accountId)
        {
            return _exchangeServerController.GetPublicFolderEmailAddresses(itemId, accountId);
        }

        public int AddPublicFolderEmailAddress(int itemId, int accountId, string emailAddress)
        {
            return _exchangeServerController.AddPublicFolderEmailAddress(itemId, accountId, emailAddress);
        }

        public int SetPublicFolderPrimaryEmailAddress(int itemId, int accountId, string emailAddress)
        {
            return _exchangeServerController.SetPublicFolderPrimaryEmailAddress(itemId, accountId, emailAddress);
        }

        public int DeletePublicFolderEmailAddresses(int itemId, int accountId, string[] emailAddresses)
        {
            return _exchangeServerController.DeletePublicFolderEmailAddresses(itemId, accountId, emailAddresses);
        }

        public string SetDefaultPublicFolderMailbox(int itemId)
        {
            return _exchangeServerController.SetDefaultPublicFolderMailbox(itemId);
        }

        public int AddExchangeDisclaimer(int itemId, ExchangeDisclaimer disclaimer)
        {
            return _exchangeServerController.AddExchangeDisclaimer(itemId, disclaimer);
        }

        public void UpdateExchangeDisclaimer(int itemId, ExchangeDisclaimer disclaimer)
        {
            _exchangeServerController.UpdateExchangeDisclaimer(itemId, disclaimer);
        }

        public Task UpdateExchangeServerDisclaimer(int orgItemId, ExchangeDisclaimer disclaimer)
        {
            return _exchangeServerController.UpdateExchangeServerDisclaimer(orgItemId, disclaimer);
        }

        public Task AddExchangeServerDisclaimer(int orgItemId, ExchangeDisclaimer disclaimer)
        {
            return _exchangeServerController.AddExchangeServerDisclaimer(orgItemId, disclaimer);
        }

        public void DeleteExchangeDisclaimer(int itemId, int exchangeDisclaimerId)
        {
            _exchangeServerController.DeleteExchangeDisclaimer(itemId, exchangeDisclaimerId);
        }

        public ExchangeDisclaimer GetExchangeDisclaimer(int itemId, int exchangeDisclaimerId)
        {
            return _exchangeServerController.GetExchangeDisclaimer(itemId, exchangeDisclaimerId);
        }

        public List<ExchangeDisclaimer> GetExchangeDisclaimers(int itemId)
        {
            return _exchangeServerController.GetExchangeDisclaimers(itemId);
        }

        public int SetExchangeAccountDisclaimerId(int itemId, int AccountID, int ExchangeDisclaimerId)
        {
            return _exchangeServerController.SetExchangeAccountDisclaimerId(itemId, AccountID, ExchangeDisclaimerId);
        }

        public int GetExchangeAccountDisclaimerId(int itemId, int AccountID)
        {
            return _exchangeServerController.GetExchangeAccountDisclaimerId(itemId, AccountID);
        }

        public ResultObject SetPicture(int itemId, int accountId, byte[] picture)
        {
            return _exchangeServerController.SetPicture(itemId, accountId, picture);
        }

        public BytesResult GetPicture(int itemId, int accountId)
        {
            return _exchangeServerController.GetPicture(itemId, accountId);
        }

        public SenderBasedRoute GetRouteForDomain(int domainId)
        {
            return _exchangeServerController.GetRouteForDomain(domainId);
        }

        public int SetRouteForDomain(int domainId, int routeId)
        {
            return _exchangeServerController.SetRouteForDomain(domainId, routeId);
        }

        public void DeleteRouteFromDomain(int itemId, int domainId)
        {
            _exchangeServerController.DeleteRouteFromDomain(itemId, domainId);
        }

        public bool IsSbrInstalled(int exchangeServiceId)
        {
            return _exchangeServerController.IsSbrInstalled(exchangeServiceId);
        }

        public void InstallSbrDll(int exchangeServiceId, string esUrl, string apiKey, int logLevel, int refreshInterval)
        {
            _exchangeServerController.InstallSbrDll(exchangeServiceId, esUrl, apiKey, logLevel, refreshInterval);
        }

        public void UninstallSbrDll(int exchangeServiceId)
        {
            _exchangeServerController.UninstallSbrDll(exchangeServiceId);
        }

        public void UpdateSbrsOfEmailRoute(int packageId, int routeId)
        {
            _exchangeServerController.UpdateSbrsOfEmailRoute(packageId, routeId);
        }

        public string GetExternalLoginIdentity(ExternalLoginType type, int accountId)
        {
            return _exchangeServerController.GetExternalLoginIdentity(type, accountId);
        }

        public void AssociateExternalLogin(ExternalLoginType type, int accountId, string identity)
        {
            _exchangeServerController.AssociateExternalLogin(type, accountId, identity);
        }

        public void DissociateExternalLogin(ExternalLoginType type, int accountId)
        {
            _exchangeServerController.DissociateExternalLogin(type, accountId);
        }

        public FullExchangeAccount GetExchangeAccountByExternalIdentity(ExternalLoginType type, string identity)
        {
            return _exchangeServerController.GetExchangeAccountByExternalIdentity(type, identity);
        }

        public bool CheckRecipientExist(int itemId, string identity)
        {
            return _exchangeServerController.CheckRecipientExist(itemId, identity);
        }

        public List<ExchangeDynamicDistributionGroup> GetDynamicDistributionGroups(int itemId)
        {
            return _exchangeServerController.GetDynamicDistributionGroups(itemId);
        }

        public string CreateDynamicDistributionGroup(int itemId, ExchangeDynamicDistributionGroup group)
        {
            return _exchangeServerController.CreateDynamicDistributionGroup(itemId, group);
        }

        public bool UpdateDynamicDistributionGroup(int itemId, ExchangeDynamicDistributionGroup group)
        {
            return _exchangeServerController.UpdateDynamicDistributionGroup(itemId, group);
        }

        public ExchangeDynamicDistributionGroup GetDynamicDistributionGroup(int itemId, string identity)
        {
            return _exchangeServerController.GetDynamicDistributionGroup(itemId, identity);
        }

        public bool RemoveDynamicDistributionGroup(int itemId, string identity)
        {
            return _exchangeServerController.RemoveDynamicDistributionGroup(itemId, identity);
        }

        public ExchangeDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(int itemId, string identity)
        {
            return _exchangeServerController.GetDynamicDistributionGroupMailTip(itemId, identity);
        }

        public bool UpdateDynamicDistributionGroupMailTip(int itemId, ExchangeDynamicDistributionGroupMailTip group)
        {
            return _exchangeServerController.UpdateDynamicDistributionGroupMailTip(itemId, group);
        }

        public ExchangeDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(int itemId, string identity)
        {
            return _exchangeServerController.GetDynamicDistributionGroupDeliveryManagement(itemId, identity);
        }

        public bool UpdateDynamicDistributionGroupDeliveryManagement(int itemId, ExchangeDynamicDistributionGroupDeliveryManagement group)
        {
            return _exchangeServerController.UpdateDynamicDistributionGroupDeliveryManagement(itemId, group);
        }

        public ExchangeDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(int itemId, string identity)
        {
            return _exchangeServerController.GetDynamicDistributionGroupDelegation(itemId, identity);
        }

        public bool UpdateDynamicDistributionGroupDelegation(int itemId, ExchangeDynamicDistributionGroupDelegation group)
        {
            return _exchangeServerController.UpdateDynamicDistributionGroupDelegation(itemId, group);
        }

        public ExchangeDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(int itemId, string identity)
        {
            return _exchangeServerController.GetDynamicDistributionGroupMessageApproval(itemId, identity);
        }

        public bool UpdateDynamicDistributionGroupMessageApproval(int itemId, ExchangeDynamicDistributionGroupMessageApproval group)
        {
            return _exchangeServerController.UpdateDynamicDistributionGroupMessageApproval(itemId, group);
        }

        public ExchangeDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(int itemId, string identity)
        {
            return _exchangeServerController.GetDynamicDistributionGroupEmailOptions(itemId, identity);
        }

        public bool UpdateDynamicDistributionGroupEmailOptions(int itemId, ExchangeDynamicDistributionGroupEmailOptions group)
        {
            return _exchangeServerController.UpdateDynamicDistributionGroupEmailOptions(itemId, group);
        }

        public ExchangeTransportRuleMinMaxPriorityModel GetTransportRulesMinMaxPriority(int itemId, bool isO365)
        {
            return _exchangeServerController.GetTransportRulesMinMaxPriority(itemId, isO365);
        }

        public List<ExchangeTransportRule> GetTransportRules(int itemId, bool getOnlyBasicInfo = true)
        {
            return _exchangeServerController.GetTransportRules(itemId, getOnlyBasicInfo);
        }

        public ExchangeTransportRule GetTransportRule(int itemId, string identity, bool getOnlyBasicInfo = false)
        {
            return _exchangeServerController.GetTransportRule(itemId, identity, getOnlyBasicInfo);
        }

        public string CreateTransportRule(int itemId, ExchangeTransportRule rule)
        {
            return _exchangeServerController.CreateTransportRule(itemId, rule);
        }

        public bool UpdateTransportRule(int itemId, ExchangeTransportRule rule)
        {
            return _exchangeServerController.UpdateTransportRule(itemId, rule);
        }

        public bool RemoveTransportRule(int itemId, string identity)
        {
            return _exchangeServerController.RemoveTransportRule(itemId, identity);
        }

        public bool EnableTransportRule(int itemId, string identity)
        {
            return _exchangeServerController.EnableTransportRule(itemId, identity);
        }

        public bool DisableTransportRule(int itemId, string identity)
        {
            return _exchangeServerController.DisableTransportRule(itemId, identity);
        }

        public bool MoveTransportRule(int itemId, string identity, bool moveDown)
        {
            return _exchangeServerController.MoveTransportRule(itemId, identity, moveDown);
        }

        public void SetEmailSecurityForMultipleUsers(int itemId, List<int> accountIds, bool security, bool restoreDailyJournalEmailState)
        {
            _exchangeServerController.SetEmailSecurityForMultipleUsers(itemId, accountIds, security, restoreDailyJournalEmailState);
        }

        public int SetEmailSecurity(int itemId, int accountId, bool security, bool restoreDailyJournalEmailState = false)
        {
            return _exchangeServerController.SetEmailSecurity(itemId, accountId, security, restoreDailyJournalEmailState);
        }

        public bool IsEmailSecurityEnabled(int itemId, int accountId)
        {
            return _exchangeServerController.IsEmailSecurityEnabled(itemId, accountId);
        }

        public void SetDailyJournalEmailForMultipleUsers(int itemId, List<int> accountIds, bool enabled, TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
        {
            _exchangeServerController.SetDailyJournalEmailForMultipleUsers(itemId, accountIds, enabled, frequency);
        }

        public int EnableDailyJournalEmail(int itemId, int accountId, TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
        {
            return _exchangeServerController.EnableDailyJournalEmail(itemId, accountId, frequency);
        }

        public int DisableDailyJournalEmail(int itemId, int accountId)
        {
            return _exchangeServerController.DisableDailyJournalEmail(itemId, accountId);
        }

        public bool IsDailyJournalEmailEnabled(int itemId, int accountId, bool dbCheckOnly = false)
        {
            return _exchangeServerController.IsDailyJournalEmailEnabled(itemId, accountId, dbCheckOnly);
        }

        public TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReport GetRecipientProtectionReport(int itemId, int accountId)
        {
            return _exchangeServerController.GetRecipientProtectionReport(itemId, accountId);
        }

        public ExchangeMailboxUsageLimitOnly GetExchangeMailboxUsageAndLimitOnly(int itemId, int accountId)
        {
            return _exchangeServerController.GetExchangeMailboxUsageAndLimitOnly(itemId, accountId);
        }

        public void SetSignatureBlockLocal(int itemId, int accountId, bool blockLocal)
        {
            _exchangeServerController.SetSignatureBlockLocal(itemId, accountId, blockLocal);
        }

        public Task UpdateOrganizationEmailDisclaimerSettings(int itemId, ExchangeDisclaimerSettings settings, bool updateAccountsWithoutDisclaimer)
        {
            return _exchangeServerController.UpdateOrganizationEmailDisclaimerSettings(itemId, settings, updateAccountsWithoutDisclaimer);
        }

        public Task AddDisclaimerMember(int orgItemId, int accountId, int disclaimerId)
        {
            return _exchangeServerController.AddDisclaimerMember(orgItemId, accountId, disclaimerId);
        }

        public Task RemoveDisclaimerMember(int orgItemId, int accountId, int disclaimerId)
        {
            return _exchangeServerController.RemoveDisclaimerMember(orgItemId, accountId, disclaimerId);
        }

        public SimpleExchangeAccount GetNotDeletedSimpleExchangeAccount(string login)
        {
            return _exchangeServerController.GetNotDeletedSimpleExchangeAccount(login);
        }

        public SimpleExchangeAccountLite GetNotDeletedSimpleExchangeAccountLite(string login)
        {
            return _exchangeServerController.GetNotDeletedSimpleExchangeAccountLite(login);
        }

        public EmailSignatureSettings GetEmailSignatureSettings(int accountId)
        {
            return _exchangeServerController.GetEmailSignatureSettings(accountId);
        }

        public SimpleExchangeAccountLite GetSimpleExchangeAccountLite(string userPrincipalName)
        {
            return _exchangeServerController.GetSimpleExchangeAccountLite(userPrincipalName);
        }
    }
}
