/*
 * Exposes Azure role, alert and resource operations, SharePoint Online site management, customer
 * agreement and attestation calls, file and PST mailbox-export steps, guest users, and Exchange
 * Online mailbox rules, transport rules and dynamic distribution groups as HTTP POST actions.
 * Every action forwards its arguments unchanged and in the same order to the matching Provider
 * method, returns the result as is, and lets any exception propagate to the request pipeline. The
 * only extra behaviour is a null-safe array conversion in GetAllTenantUsers and a one-second pause
 * after two of the PST export writes. The using aliases bind the alert and metric type names to
 * the AzureMonitor namespace, so same-named types in the other imported namespaces do not make
 * those names ambiguous.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.SharePointOnlineServices;
using ActivityLogAlertTemplate=TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.ActivityLogAlertTemplate;
using AlertCategory = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.AlertCategory;
using AlertEventLevel = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.AlertEventLevel;
using AlertStatus = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.AlertStatus;
using MetricCriteria = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.MetricCriteria;
using MetricDefinition = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.MetricDefinition;

namespace TalleRex.Core.Server.Controllers.Providers
{
    public partial class MicrosoftOnlineServicesController : ApiControllerBase
    {
        /// <summary>
        /// Removes a role from a user by forwarding the settings, user principal name, object id,
        /// role name and subscription id. If the request omits subscriptionId it stays null and is
        /// passed on as null, so the provider decides the subscription. As a void action it answers
        /// with an empty success response unless the provider throws.
        /// </summary>
        [HttpPost]
        public void DeleteAzureRoleFromUser(
                                            OrganizationO365Settings o365Settings,
                                            string userPrincipalName,
                                            string objectId,
                                            string roleName,
                                            string subscriptionId = null)
        {
            Provider.DeleteAzureRoleFromUser(o365Settings, userPrincipalName, objectId, roleName, subscriptionId);
        }

        /// <summary>
        /// Lists role definitions for the tenant in the given settings. A missing subscriptionId is
        /// forwarded as null.
        /// </summary>
        [HttpPost]
        public AzureRoleDefinition[] GetAzureRoleDefinitions(OrganizationO365Settings o365Settings, 
                                            string subscriptionId = null)
        {
            return Provider.GetAzureRoleDefinitions(o365Settings, subscriptionId);
        }

        /// <summary>
        /// Lists the users' role assignments. The result array comes straight from the provider, so
        /// a null or empty result reaches the caller as is.
        /// </summary>
        [HttpPost]
        public AzureUserRoleAssignment[] GetAzureUserRoleAssignments(
                                                            OrganizationO365Settings o365Settings,
                                                            string subscriptionId = null)
        {
            return Provider.GetAzureUserRoleAssignments(o365Settings, subscriptionId);
        }

        /// <summary>
        /// Creates or updates an email action group inside resourceGroup.
        /// locationForNewResourceGroup is passed along with it, and the returned ActionGroupObject
        /// is whatever the provider produced, not the request object.
        /// </summary>
        [HttpPost]
        public ActionGroupObject CreateOrUpdateAzureEmailActionGroup(OrganizationO365Settings o365Settings,
                                                                     string resourceGroup,
                                                                     string locationForNewResourceGroup,
                                                                     ActionGroupObject actionGroup)
        {
                        return Provider.CreateOrUpdateAzureEmailActionGroup(o365Settings,
                                                          resourceGroup,
                                                          locationForNewResourceGroup,
                                                          actionGroup);
        }

        /// <summary>
        /// Creates or updates an activity log alert from fifteen positional arguments. Many
        /// adjacent parameters are strings (name, description, resourceId, operationName,
        /// savedSearchName, savedSearchQuery, caller, actionGroupId), so reordering them here or in
        /// the provider call would still compile but silently swap values.
        /// </summary>
        [HttpPost]
        public ActivityLogAlertTemplate CreateOrUpdateAzureActivityLogAlert(OrganizationO365Settings o365Settings, 
                                                                            string resourceGroup,
                                                                            string locationForNewResourceGroup,
                                                                            string name, 
                                                                            string description, 
                                                                            string resourceId, 
                                                                            AlertCategory category,
                                                                            string operationName,
                                                                            string savedSearchName,
                                                                            string savedSearchQuery,
                                                                            AlertEventLevel[] eventLevels,
                                                                            AlertStatus[] statuses, 
                                                                            string caller, 
                                                                            string actionGroupId,
                                                                            bool enabled)
        {
                        // The forwarding order must match the action's parameter list exactly.
                        // Category, event levels and statuses use the AzureMonitor types pinned by
                        // the aliases.
                        return Provider.CreateOrUpdateAzureActivityLogAlert(o365Settings, 
                                                                  resourceGroup,
                                                                  locationForNewResourceGroup,
                                                                  name, 
                                                                  description, 
                                                                  resourceId, 
                                                                  category,
                                                                  operationName,
                                                                  savedSearchName,
                                                                  savedSearchQuery,
                                                                  eventLevels,
                                                                  statuses, 
                                                                  caller, 
                                                                  actionGroupId,
                                                                  enabled);
        }

        /// <summary>
        /// Deletes an activity log alert located by resource group, template name and resource
        /// type. The three strings are adjacent and order-sensitive, and nothing is returned.
        /// </summary>
        [HttpPost]
        public void DeleteAzureActivityLogAlert(OrganizationO365Settings o365Settings,
                                                     string resourceGroup,
                                                     string templateName,
                                                     string resourceType)
        {
                        Provider.DeleteAzureActivityLogAlert(o365Settings, resourceGroup, templateName, resourceType);
        }

        /// <summary>
        /// Creates or updates a metric alert from fourteen arguments. Unlike the activity log
        /// alert, actionGroupId and enabled come right after resourceId here, followed by severity
        /// and the search, frequency, window and criteria values.
        /// </summary>
        [HttpPost]
        public MetricAlertTemplate CreateOrUpdateAzureMetricAlert(OrganizationO365Settings o365Settings,
                                                                         string resourceGroup,
                                                                         string locationForNewResourceGroup,
                                                                         string name, 
                                                                         string description, 
                                                                         string resourceId, 
                                                                         string actionGroupId,
                                                                         bool enabled,
                                                                         int severity,
                                                                         string savedSearchName,
                                                                         string savedSearchQuery,
                                                                         string evaluationFrequency,
                                                                         string windowSize,
                                                                         MetricCriteria[] metricCriterias)
        {
                        // evaluationFrequency and windowSize travel as raw strings, so their
                        // format is not checked at this layer. metricCriterias is passed through
                        // even when null or empty.
                        return Provider.CreateOrUpdateAzureMetricAlert(o365Settings, 
                                                                  resourceGroup,
                                                                  locationForNewResourceGroup,
                                                                  name, 
                                                                  description, 
                                                                  resourceId, 
                                                                  actionGroupId,
                                                                  enabled,
                                                                  severity,
                                                                  savedSearchName,
                                                                  savedSearchQuery,
                                                                  evaluationFrequency,
                                                                  windowSize,
                                                                  metricCriterias);
        }

        /// <summary>
        /// Deletes a metric alert using the same resource group, template name and resource type
        /// triple as the activity log delete, and forwards to the provider method of the same name.
        /// </summary>
        [HttpPost]
        public void DeleteAzureMetrisAlert(OrganizationO365Settings o365Settings,
                                                     string resourceGroup,
                                                     string templateName,
                                                     string resourceType)
        {
                        Provider.DeleteAzureMetrisAlert(o365Settings, resourceGroup, templateName, resourceType);
        }

        /// <summary>
        /// Fetches one activity log alert by resource group and name, returning whatever the
        /// provider returns for a name that does not exist.
        /// </summary>
        [HttpPost]
        public ActivityLogAlertTemplate GetAzureActivityLogAlert(OrganizationO365Settings o365Settings,
                                                                 string resourceGroup,
                                                                 string name)
        {
                        return Provider.GetAzureActivityLogAlert(o365Settings, 
                                                 resourceGroup,
                                                 name);
        }

        /// <summary>
        /// Returns every alert rule reachable with the given settings. There are no filter or
        /// paging parameters, so the whole list comes back in one response.
        /// </summary>
        [HttpPost]
        public AlertTemplate[] GetAzureAlertRules(OrganizationO365Settings o365Settings)
        {
                        return Provider.GetAzureAlertRules(o365Settings);
        }

        /// <summary>
        /// Same scope as GetAzureAlertRules, but returns AzureAlertRuleDetails items instead of
        /// AlertTemplate items.
        /// </summary>
        [HttpPost]
        public AzureAlertRuleDetails[] GetAzureAlertRulesWithDetails(OrganizationO365Settings o365Settings)
        {
                        return Provider.GetAzureAlertRulesWithDetails(o365Settings);
        }

        /// <summary>
        /// Returns all Azure resources in one array. GetAzureResourcesPage below is the paged
        /// alternative.
        /// </summary>
        [HttpPost]
        public AzureResource[] GetAzureResources(OrganizationO365Settings o365Settings)
        {
                        return Provider.GetAzureResources(o365Settings);
        }

        /// <summary>
        /// pageSize and pageIndex are forwarded unchecked, so zero, negative or out-of-range values
        /// are handled only by the provider.
        /// </summary>
        [HttpPost]
        public AzureResourcesPage GetAzureResourcesPage(OrganizationO365Settings o365Settings, int pageSize, int pageIndex)
        {
                        return Provider.GetAzureResourcesPage(o365Settings, pageSize, pageIndex);
        }

        /// <summary>
        /// Lists the activity log operations available for a resource type. These feed the
        /// operationName used when creating an activity log alert.
        /// </summary>
        [HttpPost]
        public ActivityLogOperation[] GetAzureActivityLogOperations(OrganizationO365Settings o365Settings, 
                                                                    string resourceType)
        {
                        return Provider.GetAzureActivityLogOperations(o365Settings, resourceType);
        }

        /// <summary>
        /// Lists the metric definitions for a resource type. These are the metrics that
        /// MetricCriteria entries in CreateOrUpdateAzureMetricAlert can refer to.
        /// </summary>
        [HttpPost]
        public MetricDefinition[] GetAzureMetricDefinitions(OrganizationO365Settings o365Settings, 
                                                            string resourceType)
        {
                        return Provider.GetAzureMetricDefinitions(o365Settings, resourceType);
        }

        /// <summary>
        /// Lists the saved searches of the workspace identified by workspaceResourceId.
        /// </summary>
        [HttpPost]
        public SavedSearch[] GetAzureSavedSearches(OrganizationO365Settings o365Settings, 
                                                   string workspaceResourceId)
        {
                        return Provider.GetAzureSavedSearches(o365Settings, workspaceResourceId);
        }

        /// <summary>
        /// Creates or updates a log alert action from a single request object, rather than the long
        /// positional lists the other alert actions use.
        /// </summary>
        [HttpPost]
        public LogAlertActionTemplate CreateOrUpdateAzureLogAlertAction(OrganizationO365Settings o365Settings, 
                                                                        LogAlertRuleRequest request)
        {
                        return Provider.CreateOrUpdateAzureLogAlertAction(o365Settings, request);
        }

        /// <summary>
        /// Deletes a log alert action by template name only. Unlike the other alert deletes, it
        /// takes no resource group or resource type.
        /// </summary>
        [HttpPost]
        public void DeleteAzureAzureLogAlertAction(OrganizationO365Settings o365Settings,
                                                     string templateName)
        {
                        Provider.DeleteAzureAzureLogAlertAction(o365Settings, templateName);
        }


        /// <summary>
        /// Returns the provider's availability check for the SharePoint Online site under these
        /// settings.
        /// </summary>
        [HttpPost]
        public bool VerifySharePointOnlineSiteAvailability(OrganizationO365Settings o365Settings)
        {
            return Provider.VerifySharePointOnlineSiteAvailability(o365Settings);

        }


        /// <summary>
        /// withDetails is forwarded as is. Whether each collection carries extra detail depends on
        /// the provider.
        /// </summary>
        [HttpPost]
        public SharePointOnlineSiteCollection[] GetAllSharePointOnlineSiteCollections(OrganizationO365Settings o365Settings, bool withDetails)
        {
            return Provider.GetAllSharePointOnlineSiteCollections(o365Settings, withDetails);
        }

        /// <summary>
        /// Returns the supported languages as an array of integers.
        /// </summary>
        [HttpPost]
        public int[] GetSharePointOnlineSupportedLanguages(OrganizationO365Settings o365Settings)
        {
            return Provider.GetSharePointOnlineSupportedLanguages(o365Settings);
        }

        /// <summary>
        /// The site properties come first and the settings second here and in the next two actions,
        /// the reverse of most actions in this class.
        /// </summary>
        [HttpPost]
        public void CreateSharePointOnlineSiteCollection(SharePointOnlineSiteCollection siteProps, OrganizationO365Settings settings)
        {
            this.Provider.CreateSharePointOnlineSiteCollection(siteProps, settings);
        }

        /// <summary>
        /// Deletes the site collection described by siteProps. As a void action, success is
        /// signalled only by the absence of an exception.
        /// </summary>
        [HttpPost]
        public void DeleteSharePointOnlineSiteCollection(SharePointOnlineSiteCollection siteProps, OrganizationO365Settings settings)
        {
            this.Provider.DeleteSharePointOnlineSiteCollection(siteProps, settings);
        }

        /// <summary>
        /// Applies the storage quota values carried in siteProps. The quota fields to set are read
        /// from that object by the provider.
        /// </summary>
        [HttpPost]
        public void UpdateSharePointOnlineStorageQuotas(SharePointOnlineSiteCollection siteProps, OrganizationO365Settings settings)
        {
            this.Provider.UpdateSharePointOnlineStorageQuotas(siteProps, settings);
        }

        /// <summary>
        /// Returns disk space figures per site for the tenant in settings.
        /// </summary>
        [HttpPost]
        public SharePointOnlineSiteDiskSpace[] GetSharePointOnlineSitesDiskSpaces(OrganizationO365Settings settings)
        {
            return this.Provider.GetSharePointOnlineSitesDiskSpaces(settings);
        }

        /// <summary>
        /// Looks up a site collection by its integer id within the given settings.
        /// </summary>
        [HttpPost]
        public SharePointOnlineSiteCollection GetSiteCollection(int siteId, OrganizationO365Settings settings)
        {
            return Provider.GetSiteCollection(siteId, settings);
        }

        /// <summary>
        /// Takes the site address as a Uri, so request binding must produce a valid absolute or
        /// relative Uri before the provider is reached.
        /// </summary>
        [HttpPost]
        public string GetSiteOwnerTitle(Uri siteUrl, OrganizationO365Settings settings)
        {
            return Provider.GetSiteOwnerTitle(siteUrl, settings);
        }

        /// <summary>
        /// Returns the available usage as a double exactly as the provider computes it. No unit
        /// conversion happens here.
        /// </summary>
        [HttpPost]
        public double GetAvailableUsage(OrganizationO365Settings settings)
        {
            return Provider.GetAvailableUsage(settings);
        }

        /// <summary>
        /// Returns the tenant storage quota as a double, unconverted.
        /// </summary>
        [HttpPost]
        public double GetTenantStorageQuota(OrganizationO365Settings settings)
        {
            return Provider.GetTenantStorageQuota(settings);
        }


        /// <summary>
        /// Lists the company administrators as SpoUser entries for the given settings.
        /// </summary>
        [HttpPost]
        public SpoUser[] GetCompanyAdministrators(OrganizationO365Settings settings)
        {
            return Provider.GetCompanyAdministrators(settings);
        }

        /// <summary>
        /// Unlike the tenant actions above, the agreement and attestation actions take only plain
        /// identifiers and no settings object. Awaiting the provider makes a faulted task surface
        /// as an exception from this action.
        /// </summary>
        [HttpPost]
        public async Task<bool> CheckCustomerAgreementsExistanse(string customerId)
        {
            return await Provider.CheckCustomerAgreementsExistanse(customerId);
        }

        /// <summary>
        /// dateAgreedUtc is bound and forwarded without conversion, so any time zone normalisation
        /// is left to the provider. attestationId is a nullable Guid that defaults to null when not
        /// supplied.
        /// </summary>
        [HttpPost]
        public async Task CreateCustomerAgreement(
            string customerId,
            string firstName,
            string lastName,
            string email,
            string phoneNumber,
            DateTime dateAgreedUtc,
            Guid? attestationId = null)
        {
            await Provider.CreateCustomerAgreement(customerId, firstName, lastName, email, phoneNumber, dateAgreedUtc, attestationId);
        }

        /// <summary>
        /// Returns the agreements for customerId as an array, awaited from the provider.
        /// </summary>
        [HttpPost]
        public async Task<MSCloudAgreement[]> GetCustomerAgreements(string customerId)
        {
            return await Provider.GetCustomerAgreements(customerId);
        }

        /// <summary>
        /// Returns the Guid of the new attestation. That Guid is the type taken by
        /// GetEnhancedAttestationStatus and by the optional attestationId of
        /// CreateCustomerAgreement, so the caller can pass it on to both.
        /// </summary>
        [HttpPost]
        public async Task<Guid> CreateEnhancedAttestation(
            string country,
            string language,
            string companyName,
            string firstName,
            string lastName,
            string email,
            string phoneNumber)
        {
            return await Provider.CreateEnhancedAttestation(country, language, companyName, firstName, lastName, email, phoneNumber);
        }

        /// <summary>
        /// Returns the attestation status as a raw string for the given attestation id.
        /// </summary>
        [HttpPost]
        public async Task<string> GetEnhancedAttestationStatus(Guid attestationId)
        {
            return await Provider.GetEnhancedAttestationStatus(attestationId);
        }

        /// <summary>
        /// The only action that reshapes a provider result.
        /// </summary>
        [HttpPost]
        public async Task<string[]> GetAllTenantUsers(string tenantId)
        {
            var result = await Provider.GetAllTenantUsers(tenantId);
            // The null-conditional operator makes a null provider result come back as null instead
            // of throwing. Otherwise the users are returned as a string array.
            return result?.ToArray();
        }

        /// <summary>
        /// Checks a single path wrapped in a FileNameContainer. The pattern-based actions below
        /// take bare folder and pattern strings instead.
        /// </summary>
        [HttpPost]
        public bool FileExists(FileNameContainer filePath)
        {
            return Provider.FileExists(filePath);
        }

        /// <summary>
        /// Reports whether any file in folderName matches pattern, as evaluated by the provider.
        /// </summary>
        [HttpPost]
        public bool FilesExists(string folderName, string pattern)
        {
            return Provider.FilesExists(folderName, pattern);
        }

        /// <summary>
        /// Creates the file named by the container and returns nothing.
        /// </summary>
        [HttpPost]
        public void FileCreate(FileNameContainer filePath)
        {
            Provider.FileCreate(filePath);
        }

        /// <summary>
        /// Deletes the file named by the container. The outcome for a missing file is up to the
        /// provider.
        /// </summary>
        [HttpPost]
        public void FileDelete(FileNameContainer filePath)
        {
            Provider.FileDelete(filePath);
        }

        /// <summary>
        /// Returns the names of files in folderName that match pattern.
        /// </summary>
        [HttpPost]
        public string[] GetFiles(string folderName, string pattern)
        {
            return Provider.GetFiles(folderName, pattern);
        }

        /// <summary>
        /// Attempts to open the PST file. Because nothing is returned, a failure can show up only
        /// as an exception.
        /// </summary>
        [HttpPost]
        public void PersonalStorageTryOpen(FileNameContainer pstFile)
        {
            Provider.PersonalStorageTryOpen(pstFile);
        }

        /// <summary>
        /// Takes no input and returns nothing, so the only observable outcome of the license check
        /// is success or an exception.
        /// </summary>
        [HttpPost]
        public void CheckAsposeEmailLicense()
        {
            Provider.CheckAsposeEmailLicense();
        }

        /// <summary>
        /// Returns a set of strings read from the process info file for the given numeric state.
        /// Its counterpart, WriteExportMailboxProcessItem, records items in such a file.
        /// </summary>
        [HttpPost]
        public System.Collections.Generic.HashSet<string> GetExportMailboxProcessStateHash(string processInfoFilePath, int processState)
        {
            return Provider.GetExportMailboxProcessStateHash(processInfoFilePath, processState);
        }

        /// <summary>
        /// Creates the PST file named by the container. The PST actions that follow identify the
        /// file by a plain string name.
        /// </summary>
        [HttpPost]
        public void PersonalStorageCreate(FileNameContainer pstFile)
        {
            Provider.PersonalStorageCreate(pstFile);
        }

        /// <summary>
        /// Adds a subfolder under the PST root folder. Here the file is identified by a bare string
        /// rather than a FileNameContainer.
        /// </summary>
        [HttpPost]
        public void PersonalStorageRootFolderAddSubFolder(string pstFile, string folder)
        {
            Provider.PersonalStorageRootFolderAddSubFolder(pstFile, folder);
        }

        /// <summary>
        /// Creates the given folders in the PST, taking the folder changes and the primary mailbox
        /// folder name into account.
        /// </summary>
        [HttpPost]
        public void CreateFoldersInPst(string pstFileName, EwsFolder[] folders, EwsFolderChange[] foldersChanges, string primaryPstMailboxFolder)
        {
            Provider.CreateFoldersInPst(pstFileName, folders, foldersChanges, primaryPstMailboxFolder);
        }

        /// <summary>
        /// Returns a folder id string for fcFolder. The Add*ToPstFolder, ChangePstFolderClass and
        /// GetPstFolderItemsCount actions take an id of this kind as folderIdFromPst.
        /// </summary>
        [HttpPost]
        public string GetFolderIdFromPst(string pstFileName, string primaryPstMailboxFolder, EwsFolderChange[] foldersChanges, EwsFolder fcFolder)
        {
            return Provider.GetFolderIdFromPst(pstFileName, primaryPstMailboxFolder, foldersChanges, fcFolder);
        }

        /// <summary>
        /// Adds one message, given as raw bytes, to the folder with the given id and class. The
        /// calendar, contact and task actions below have the same shape.
        /// </summary>
        [HttpPost]
        public void AddMessageToPstFolder(string pstFileName, string folderIdFromPst, string folderClass, byte[] mapiMessage)
        {
            Provider.AddMessageToPstFolder(pstFileName, folderIdFromPst, folderClass, mapiMessage);
        }

        /// <summary>
        /// Adds a single calendar item given as bytes to the PST folder.
        /// </summary>
        [HttpPost]
        public void AddCalendarToPstFolder(string pstFileName, string folderIdFromPst, string folderClass, byte[] calendar)
        {
            Provider.AddCalendarToPstFolder(pstFileName, folderIdFromPst, folderClass, calendar);
        }

        /// <summary>
        /// Adds a single contact given as bytes to the PST folder.
        /// </summary>
        [HttpPost]
        public void AddContactToPstFolder(string pstFileName, string folderIdFromPst, string folderClass, byte[] contact)
        {
            Provider.AddContactToPstFolder(pstFileName, folderIdFromPst, folderClass, contact);
        }

        /// <summary>
        /// Adds a single task given as bytes to the PST folder.
        /// </summary>
        [HttpPost]
        public void AddTaskToPstFolder(string pstFileName, string folderIdFromPst, string folderClass, byte[] task)
        {
            Provider.AddTaskToPstFolder(pstFileName, folderIdFromPst, folderClass, task);
        }

        /// <summary>
        /// Adds a batch of MessageForSavingToPst items in one call instead of one item per request.
        /// </summary>
        [HttpPost]
        public void AddItemsToPst(string pstFileName, MessageForSavingToPst[] mapiMessages)
        {
            Provider.AddItemsToPst(pstFileName, mapiMessages);
            // Thread.Sleep blocks the request thread for 1000 ms after the provider returns, so
            // each batch call takes at least one second longer and back-to-back callers are spaced
            // at least a second apart.
            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// Records uidOfItem in the process info file named by the container.
        /// </summary>
        [HttpPost]
        public void WriteExportMailboxProcessItem(FileNameContainer processInfoFile, string uidOfItem)
        {
            Provider.WriteExportMailboxProcessItem(processInfoFile, uidOfItem);
            // Like AddItemsToPst, this holds the response for one second after the write by
            // blocking the thread, adding that delay to every recorded item.
            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// Sets a new folder class on the PST folder with the given id.
        /// </summary>
        [HttpPost]
        public void ChangePstFolderClass(string pstFileName, string folderIdFromPst, string folderClass)
        {
            Provider.ChangePstFolderClass(pstFileName, folderIdFromPst, folderClass);
        }

        /// <summary>
        /// Returns the item count of the PST folder with the given id.
        /// </summary>
        [HttpPost]
        public int GetPstFolderItemsCount(string pstFileName, string folderIdFromPst)
        {
            return Provider.GetPstFolderItemsCount(pstFileName, folderIdFromPst);
        }

        /// <summary>
        /// Lists guest users for the settings.
        /// </summary>
        [HttpPost]
        public GuestUser[] GetGuestUsers(OrganizationO365Settings o365Settings)
        {
            return Provider.GetGuestUsers(o365Settings);
        }

        /// <summary>
        /// Returns GuestUser items from a separate provider method. Which fields it fills beyond
        /// GetGuestUsers is decided by the provider.
        /// </summary>
        [HttpPost]
        public GuestUser[] GetGuestUsersExt(OrganizationO365Settings settings)
        {
            return Provider.GetGuestUsersExt(settings);
        }

        /// <summary>
        /// Fetches one guest user by object id.
        /// </summary>
        [HttpPost]
        public GuestUser GetGuestUser(OrganizationO365Settings o365Settings, string objectId)
        {
            return Provider.GetGuestUser(o365Settings, objectId);
        }

        /// <summary>
        /// Awaits the provider's update, so a faulted task is rethrown to the request pipeline.
        /// </summary>
        [HttpPost]
        public async Task SetGuestUserDisplayName(OrganizationO365Settings settings, string objectId, string displayName)
        {
            await Provider.SetGuestUserDisplayName(settings, objectId, displayName);
        }

        /// <summary>
        /// Removes the guest user with the given object id and returns nothing.
        /// </summary>
        [HttpPost]
        public void RemoveGuestUser(OrganizationO365Settings o365Settings, string objectId)
        {
            Provider.RemoveGuestUser(o365Settings, objectId);
        }

        /// <summary>
        /// Sends an invitation and returns the provider's string result. All four strings are
        /// positional and share the same type.
        /// </summary>
        [HttpPost]
        public string InviteGuestUser(OrganizationO365Settings o365Settings, string email, string inviteMessage, string redirectUrl, string displayName)
        {
            return Provider.InviteGuestUser(o365Settings, email, inviteMessage, redirectUrl, displayName);
        }

        /// <summary>
        /// Checks MFA using only the user principal name, with no tenant settings passed.
        /// </summary>
        [HttpPost]
        public bool IsMfaEnabled(string userPrincipalName)
        {
            return Provider.IsMfaEnabled(userPrincipalName);
        }

        /// <summary>
        /// The mailbox rule actions authenticate with ExchangeOnlineCredentials rather than
        /// OrganizationO365Settings. Remove, update and move return a ResultObject instead of
        /// throwing on a business failure, as far as the provider reports it that way.
        /// </summary>
        [HttpPost]
        public ResultObject RemoveMailboxRule(ExchangeOnlineCredentials credentials,
                                    string organizationId,
                                    string accountName,
                                    string identity)
        {
            return Provider.RemoveMailboxRule(credentials, organizationId, accountName, identity);
        }

        /// <summary>
        /// Updates the rule identified by identity with the values in rule. The rule object comes
        /// before identity here, unlike in RemoveMailboxRule.
        /// </summary>
        [HttpPost]
        public ResultObject UpdateMailboxRule(ExchangeOnlineCredentials credentials, 
                                    string organizationId,
                                    string accountName,
                                    ExchangeOnlineMailboxRule rule,
                                    string identity)
        {
            return Provider.UpdateMailboxRule(credentials, organizationId, accountName, rule, identity);
        }

        /// <summary>
        /// moveUp picks the direction, true for up and false for down, and the rule's position is
        /// changed by the provider.
        /// </summary>
        [HttpPost]
        public ResultObject MoveMailboxRule(ExchangeOnlineCredentials credentials,
                                    string organizationId,
                                    string accountName,
                                    string identity,
                                    bool moveUp)
        {
            return Provider.MoveMailboxRule(credentials, organizationId, accountName, identity, moveUp);
        }

        /// <summary>
        /// Creates a rule and returns a string from the provider, unlike the other mailbox rule
        /// writes, which return a ResultObject.
        /// </summary>
        [HttpPost]
        public string CreateMailboxRule(ExchangeOnlineCredentials credentials, 
                                    string organizationId,
                                    string accountName, 
                                    ExchangeOnlineMailboxRule rule)
        {
            return Provider.CreateMailboxRule(credentials, organizationId, accountName, rule);
        }

        /// <summary>
        /// Lists message classifications, which need only the credentials.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineMailboxRuleMessageClassification[] GetMessageClassification(ExchangeOnlineCredentials credentials)
        {
            return Provider.GetMessageClassification(credentials);
        }

        /// <summary>
        /// Lists mailbox rules. The organization id parameter is forwarded unchanged under the same
        /// position.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineMailboxRuleInstance[] GetMailboxRules(ExchangeOnlineCredentials credentials, 
                                    string organizationid, 
                                    string accountName, 
                                    string identity)
        {
            return Provider.GetMailboxRules(credentials, organizationid, accountName, identity);
        }

        /// <summary>
        /// Enable and disable take no organization id, only the account name and rule identity, and
        /// return a bool.
        /// </summary>
        [HttpPost]
        public bool EnableMailboxRule(ExchangeOnlineCredentials credentials, 
                                    string accountName, 
                                    string identity)
        {
            return Provider.EnableMailboxRule(credentials, accountName, identity);
        }

        /// <summary>
        /// Mirror of EnableMailboxRule, with the same arguments and a bool result.
        /// </summary>
        [HttpPost]
        public bool DisableMailboxRule(ExchangeOnlineCredentials credentials,
                                    string accountName,
                                    string identity)
        {
            return Provider.DisableMailboxRule(credentials, accountName, identity);
        }


        /// <summary>
        /// getOnlyBasicInfo defaults to false when omitted, so full rule data is requested unless
        /// the caller asks otherwise.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineTransportRule[] GetTransportRules(ExchangeOnlineCredentials credentials,
                                   string identity,
                                   bool getOnlyBasicInfo = false)
        {
            return Provider.GetTransportRules(credentials, identity, getOnlyBasicInfo);
        }

        /// <summary>
        /// Creates a transport rule and returns the provider's string result.
        /// </summary>
        [HttpPost]
        public string CreateTransportRule(ExchangeOnlineCredentials credentials,
                                          ExchangeOnlineTransportRule rule)
        {
            return Provider.CreateTransportRule(credentials, rule);
        }

        /// <summary>
        /// Updates the transport rule described by rule and returns the provider's bool.
        /// </summary>
        [HttpPost]
        public bool UpdateTransportRule(ExchangeOnlineCredentials credentials, ExchangeOnlineTransportRule rule)
        {
            return Provider.UpdateTransportRule(credentials, rule);
        }

        /// <summary>
        /// Removes a transport rule by identity, returning a bool rather than throwing for a normal
        /// failure.
        /// </summary>
        [HttpPost]
        public bool RemoveTransportRule(ExchangeOnlineCredentials credentials, string identity)
        {
            return Provider.RemoveTransportRule(credentials, identity);
        }

        /// <summary>
        /// Enables the transport rule by identity.
        /// </summary>
        [HttpPost]
        public bool EnableTransportRule(ExchangeOnlineCredentials credentials, string identity)
        {
            return Provider.EnableTransportRule(credentials, identity);
        }

        /// <summary>
        /// Disables the transport rule by identity.
        /// </summary>
        [HttpPost]
        public bool DisableTransportRule(ExchangeOnlineCredentials credentials, string identity)
        {
            return Provider.DisableTransportRule(credentials, identity);
        }

        /// <summary>
        /// Forwards the priority integer unchecked, so range handling belongs to the provider.
        /// </summary>
        [HttpPost]
        public bool UpdateTransportRulePriority(ExchangeOnlineCredentials credentials, string identity, int priority)
        {
            return Provider.UpdateTransportRulePriority(credentials, identity, priority);
        }

        /// <summary>
        /// Lists dynamic distribution groups for the given identity.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineDynamicDistributionGroup[] GetExchangeOnlineDynamicDistributionGroups(ExchangeOnlineCredentials credentials, 
                                                                                                   string identity)
        {
            return Provider.GetExchangeOnlineDynamicDistributionGroups(credentials, identity);
        }
        
        /// <summary>
        /// Creates a dynamic distribution group and returns the provider's string result.
        /// </summary>
        [HttpPost]
        public string CreateExchangeOnlineDynamicDistributionGroup(ExchangeOnlineCredentials credentials, 
                                                                   ExchangeOnlineDynamicDistributionGroup group)
        {
            return Provider.CreateExchangeOnlineDynamicDistributionGroup(credentials, group);
        }
        
        /// <summary>
        /// Updates the group described by the object and returns a bool, matching the transport
        /// rule update pattern.
        /// </summary>
        [HttpPost]
        public bool UpdateExchangeOnlineDynamicDistributionGroup(ExchangeOnlineCredentials credentials, 
                                                                 ExchangeOnlineDynamicDistributionGroup group)
        {
            return Provider.UpdateExchangeOnlineDynamicDistributionGroup(credentials, group);
        }
    }
}
