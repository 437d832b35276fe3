/*
 * Defines the portal's query-string parameters as static QueryParam instances, each unscoped or
 * limited to a set of Controls or Pages, and resolves an incoming parameter name to the
 * best-matching instance. Field initializers build each instance through one of three
 * constructors. The Params initializer then gathers every public static QueryParam field by
 * reflection. Parse filters that list by control, the control's Page and name, preferring
 * control-scoped entries over page-scoped ones and those over unscoped ones, and returns a fresh
 * unscoped instance when nothing matches. Equality and hashing are left to NamedConstBase, with ==
 * and != routed through Equals.
 */
using TalleRex.Core.WebPortal.Shared.Common;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq;

namespace TalleRex.Core.WebPortal.Shared.Consts
{
    /// <summary>
    /// Many instances share one name string, so the scope held in Controls or Pages is the only
    /// thing Parse can use to tell them apart.
    /// </summary>
    public class QueryParam : NamedConstBase
    {
        public const string SETTINGS_CONTROL = "settingsControl";
        public const string SETTINGS_NAME = "settingsName";

        /// <summary>
        /// These share SETTINGS_CONTROL and SETTINGS_NAME with the UserAccountPolicySettings
        /// entries further down; only the Control in the scope tells Parse which one applies.
        /// </summary>
        public static readonly QueryParam SpaceSettings_EditSettings_SettingsControl = new QueryParam(SETTINGS_CONTROL, Control.SpaceSettings_EditSettings);
        public static readonly QueryParam SpaceSettings_EditSettings_SettingsName = new QueryParam(SETTINGS_NAME, Control.SpaceSettings_EditSettings);

        public const string SUCCESS_MESSAGE = "success";
        public const string INVITATION_MESSAGE = "invitation";

        /// <summary>
        /// Unscoped: Controls and Pages stay empty, so Parse accepts these under any control,
        /// ranked behind any scoped entry with the same name whose scope also matches.
        /// </summary>
        public static readonly QueryParam Peers_Edit_SuccessMessage = new QueryParam(SUCCESS_MESSAGE);
        public static readonly QueryParam Peers_Edit_InvitationMessage = new QueryParam(INVITATION_MESSAGE);

        public const string PACKAGE_ADDON_ID = "packageAddonId";

        public static readonly QueryParam SpaceAddon_PackageAddonId = new QueryParam(PACKAGE_ADDON_ID, Control.SpaceAddons_Edit);

        /// <summary>
        /// ID and TARGET_ACTION are declared further down, but as constants they are compile-time
        /// values, so using them here never sees null. Example: Parse(Control.HostingPlans_Edit,
        /// "id") returns this entry; HostingAddons_PlanId has the same rank but is filtered out
        /// because its Controls do not contain HostingPlans_Edit.
        /// </summary>
        public static readonly QueryParam HostingPlans_PlanId = new QueryParam(ID, Control.HostingPlans_Edit);
        public static readonly QueryParam HostingPlans_TargetAction = new QueryParam(TARGET_ACTION, Control.HostingPlans_Edit);
        public static readonly QueryParam HostingAddons_PlanId = new QueryParam(ID, Control.HostingAddons_Edit);
        public static readonly QueryParam HostingAddons_TargetAction = new QueryParam(TARGET_ACTION, Control.HostingAddons_Edit);

        public const string REF_ID = "refId";
        /// <summary>
        /// Shared by the hosting plan and addon entries and by the unscoped
        /// ScheduledTasks_TargetAction, which the scoped entries outrank under their own controls.
        /// </summary>
        public const string TARGET_ACTION = "action";

        /// <summary>
        /// The string is stored exactly as written. Parse compares names through EqualsIgnoreCase
        /// rather than ==, as it does for the other capitalised names such as "PlanId", "Addons",
        /// "AccountIds" and "SiteCollectionID".
        /// </summary>
        public const string INTUNE_APP_ID = "IntuneAppId";

        public static readonly QueryParam IntuneApp_Id = new QueryParam(INTUNE_APP_ID);

        public const string PASSWORDCHANGED = "passwordChanged";

        public static readonly QueryParam PasswordChanged = new QueryParam(PASSWORDCHANGED);

        public const string INVITATION_TOKEN = "invitationToken";

        public static readonly QueryParam InvitationToken = new QueryParam(INVITATION_TOKEN);
        /// <summary>
        /// CHECKIN_DATE and DATE both hold "date", so CheckIn_Date, which is unscoped, and
        /// AzureDashboard_ConsumptionReport_Month, which is control-scoped, compete in Parse for
        /// that name; under AzureDashboard_ConsumptionReport the scoped one wins by rank.
        /// </summary>
        public const string CHECKIN_DATE = "date";
        public const string CHECKIN_USER = "user";
        public const string CHECKIN_POINT = "point";
        public const string CHECKIN_FROM = "from";
        public const string CHECKIN_REQUEST_IDS = "ids";

        public static readonly QueryParam CheckIn_Date = new QueryParam(CHECKIN_DATE);
        public static readonly QueryParam CheckIn_User = new QueryParam(CHECKIN_USER);
        public static readonly QueryParam CheckIn_Point = new QueryParam(CHECKIN_POINT);
        public static readonly QueryParam CheckIn_From = new QueryParam(CHECKIN_FROM);

        public const string USER_ID = "userId";
        public const string ORG_ITEM_ID = "orgItemId";
        public const string PACKAGE_ID = "packageId";
        public const string PATH = "path";
        public const string ACCOUNT_ID = "accountId";
        /// <summary>
        /// "id" is the most shared name here: many scoped and unscoped instances use it, which is
        /// why Parse ranks by scope before matching.
        /// </summary>
        public const string ID = "id";
        public const string SERVER_ID = "serverId";
        public const string CONTEXT = "context";
        public const string SERVICE_ID = "serviceId";
        public const string GROUP_ID = "groupId";
        public const string TYPE = "type";
        public const string TAB = "tab";

        /// <summary>
        /// Generic unscoped instances. Scoped entries with the same name, such as
        /// Servers_All_ServerId for "id", take precedence in Parse whenever their scope accepts the
        /// control.
        /// </summary>
        public static readonly QueryParam UserId = new QueryParam(USER_ID);
        public static readonly QueryParam PackageId = new QueryParam(PACKAGE_ID);
        public static readonly QueryParam Path = new QueryParam(PATH);
        public static readonly QueryParam OrgItemId = new QueryParam(ORG_ITEM_ID);
        /// <summary>
        /// Id and ItemId carry the same name and empty scopes, so Parse cannot distinguish them.
        /// Among all unscoped "id" entries it returns whichever comes first in Params.
        /// </summary>
        public static readonly QueryParam Id = new QueryParam(ID);
        public static readonly QueryParam ItemId = new QueryParam(ID);
        public static readonly QueryParam ServerId = new QueryParam(SERVER_ID);
        public static readonly QueryParam ServiceId = new QueryParam(SERVICE_ID);
        public static readonly QueryParam GroupId = new QueryParam(GROUP_ID);
        public static readonly QueryParam Context = new QueryParam(CONTEXT);
        public static readonly QueryParam AccountId = new QueryParam(ACCOUNT_ID);
        public static readonly QueryParam Type = new QueryParam(TYPE);
        public static readonly QueryParam Tab = new QueryParam(TAB);
        public const string CONSENT = "consent";
        public const string CONSENT_ERROR = "consentError";
        public const string CONSENT_CONNECTOR = "consentConnector";

        public static readonly QueryParam Consent = new QueryParam(CONSENT);
        public static readonly QueryParam ConsentError = new QueryParam(CONSENT_ERROR);
        public static readonly QueryParam ConsentConnector = new QueryParam(CONSENT_CONNECTOR);

        public const string START_DATE = "startDate";
        public const string END_DATE = "endDate";
        public const string DATE = "date";
        public const string IS_ADMIN = "isAdmin";
        /// <summary>
        /// CUSTOMER_ID and DOC_CUSTOMER_ID are the same string "customerId". The Azure, Veeam and
        /// privileged-access entries built from either share one name and are separated only by
        /// their Control or Page scope.
        /// </summary>
        public const string CUSTOMER_ID = "customerId";
        public const string METRIC = "metric";
        public const string REPORT_TYPE = "reportType";

        /// <summary>
        /// No other entry uses startDate or endDate, so under any other control Parse returns a
        /// fresh unscoped instance for these names.
        /// </summary>
        public static readonly QueryParam BandwidthReport_Edit_StartDate = new QueryParam(START_DATE, Control.BandwidthReport_Edit);
        public static readonly QueryParam BandwidthReport_Edit_EndDate = new QueryParam(END_DATE, Control.BandwidthReport_Edit);

        /// <summary>
        /// Reads the "date" parameter, which it shares with the unscoped CheckIn_Date.
        /// </summary>
        public static readonly QueryParam AzureDashboard_ConsumptionReport_Month = new QueryParam(DATE, Control.AzureDashboard_ConsumptionReport);
        public static readonly QueryParam AzureDashboard_ConsumptionReport_IsAdmin = new QueryParam(IS_ADMIN, Control.AzureDashboard_ConsumptionReport);

        /// <summary>
        /// Under AzureBackupReport_Event Parse returns this entry for "customerId"; under
        /// VeeamBackupReport_Event it returns the Veeam one.
        /// </summary>
        public static readonly QueryParam AzureBackupsDashboard_CustomerId = new QueryParam(CUSTOMER_ID, Control.AzureBackupReport_Event);

        /// <summary>
        /// The three Veeam entries share one control but have different names, so under that
        /// control each name resolves to its own entry.
        /// </summary>
        public static readonly QueryParam VeeamBackupsDashboard_CustomerId = new QueryParam(CUSTOMER_ID, Control.VeeamBackupReport_Event);
        public static readonly QueryParam VeeamBackupsDashboard_Metric = new QueryParam(METRIC, Control.VeeamBackupReport_Event);
        public static readonly QueryParam VeeamBackupsDashboard_ReportType = new QueryParam(REPORT_TYPE, Control.VeeamBackupReport_Event);

        /// <summary>
        /// Both use ID with no scope, so to Parse they look exactly like Id and ItemId.
        /// </summary>
        public static readonly QueryParam Databases_Id = new QueryParam(ID);
        public static readonly QueryParam Databases_UserId = new QueryParam(ID);

        public const string DOC_PASSWORD_ID = "passwordId";
        public const string DOC_CERTIFICATE_ID = "certificateId";
        public const string DOC_NOTE_ID = "noteId";
        public const string DOC_ID = "docId";
        public const string DOC_TYPE = "docType";
        public const string DOC_ACCESS_USER_ID = "accessUserId";
        public const string DOC_SELECTED_USER_ID = "selectedUserId";
        public const string DOC_ALBUM_ID = "albumId";
        public const string DOC_ACCESS_TOKEN_ID = "accessTokenId";
        public const string DOC_CUSTOMER_ID = "customerId";
        public const string DOC_IS_REVIEW = "isReview";
        public const string DOC_RETURN_USER_ID = "returnUserId";
        public const string DOC_SECTION_ID = "sectionId";
        public const string DOC_CATEGORY_ID = "categoryId";
        public const string DOC_DEVICE_TYPE = "deviceType";
        public const string DOC_REPLACE_ID = "replaceId";
        public const string DOC_COPY_DATA_FROM_ORIGIN = "copyDataFromOrigin";
        public const string DOC_QR_CODE = "qrCode";
        public const string DOC_REFILL_FROM_DEVICE = "refillFromDevice";

        /// <summary>
        /// Asset parameters are unscoped. DocumentationAssets_DeviceId shares "deviceId" with
        /// SpaceExchangeServer_DeviceDetails_DeviceId, which outranks it under that entry's
        /// controls.
        /// </summary>
        public static readonly QueryParam DocumentationAssets_SectionId = new QueryParam(DOC_SECTION_ID);
        public static readonly QueryParam DocumentationAssets_CategoryId = new QueryParam(DOC_CATEGORY_ID);
        public static readonly QueryParam DocumentationAssets_DeviceType = new QueryParam(DOC_DEVICE_TYPE);
        public static readonly QueryParam DocumentationAssets_ReplaceId = new QueryParam(DOC_REPLACE_ID);
        public static readonly QueryParam DocumentationAssets_CopyDataFromOrigin = new QueryParam(DOC_COPY_DATA_FROM_ORIGIN);
        public static readonly QueryParam DocumentationAssets_QrCode = new QueryParam(DOC_QR_CODE);
        public static readonly QueryParam DocumentationAssets_DeviceId = new QueryParam(DEVICE_ID);
        public static readonly QueryParam DocumentationAssets_RefillFromDevice = new QueryParam(DOC_REFILL_FROM_DEVICE);

        /// <summary>
        /// Each LinkedItemId entry shares both name and Page with the id entry beside it, so Parse
        /// cannot choose between the pair; whichever appears first in Params is returned for that
        /// page.
        /// </summary>
        public static readonly QueryParam DocumentationPasswords_LinkedItemId = new QueryParam(DOC_PASSWORD_ID, Page.DocumentationPasswords);
        public static readonly QueryParam DocumentationPasswords_PasswordId = new QueryParam(DOC_PASSWORD_ID, Page.DocumentationPasswords);
        public static readonly QueryParam DocumentationCertificates_LinkedItemId = new QueryParam(DOC_CERTIFICATE_ID, Page.DocumentationCertificates);
        public static readonly QueryParam DocumentationCertificates_CertificateId = new QueryParam(DOC_CERTIFICATE_ID, Page.DocumentationCertificates);
        public static readonly QueryParam DocumentationNotes_LinkedItemId = new QueryParam(DOC_NOTE_ID, Page.DocumentationNotes);
        public static readonly QueryParam DocumentationNotes_NoteId = new QueryParam(DOC_NOTE_ID, Page.DocumentationNotes);
        public static readonly QueryParam DocumentationPhotoGallery_LinkedItemId = new QueryParam(DOC_ALBUM_ID, Page.DocumentationPhotoGallery);

        /// <summary>
        /// Page-scoped: each matches only when the Page of the control passed to Parse is
        /// DocumentationConfirmation.
        /// </summary>
        public static readonly QueryParam DocumentationConfirmation_AccessItemId = new QueryParam(DOC_ID, Page.DocumentationConfirmation);
        public static readonly QueryParam DocumentationConfirmation_RequestAccessUserId = new QueryParam(DOC_ACCESS_USER_ID, Page.DocumentationConfirmation);
        public static readonly QueryParam DocumentationConfirmation_LinkedItemType = new QueryParam(DOC_TYPE, Page.DocumentationConfirmation);
        public static readonly QueryParam DocumentationConfirmation_SelectedUserId = new QueryParam(DOC_SELECTED_USER_ID, Page.DocumentationConfirmation);
        /// <summary>
        /// Reads isReview, the same name as PrivilegedAccessRequestReview_IsReview; the two differ
        /// only by Page.
        /// </summary>
        public static readonly QueryParam DocumentationConfirmation_FromHistory = new QueryParam(DOC_IS_REVIEW, Page.DocumentationConfirmation);
        public static readonly QueryParam DocumentationConfirmation_ReturnUserId = new QueryParam(DOC_RETURN_USER_ID, Page.DocumentationConfirmation);

        public static readonly QueryParam PrivilegedAccessRequestReview_AccessTokenId = new QueryParam(DOC_ACCESS_TOKEN_ID, Page.PrivilegedAccessRequestReview);
        public static readonly QueryParam PrivilegedAccessRequestReview_CustomerId = new QueryParam(DOC_CUSTOMER_ID, Page.PrivilegedAccessRequestReview);
        public static readonly QueryParam PrivilegedAccessRequestReview_IsReview = new QueryParam(DOC_IS_REVIEW, Page.PrivilegedAccessRequestReview);
        public static readonly QueryParam PrivilegedAccessRequestReview_ReturnUserId = new QueryParam(DOC_RETURN_USER_ID, Page.PrivilegedAccessRequestReview);
        /// <summary>
        /// Page-scoped, so for controls of that page it ranks ahead of every unscoped "id" entry
        /// but behind any control-scoped "id" entry that also matches.
        /// </summary>
        public static readonly QueryParam DocumentationPrivilegedAccessManagement_RequestId = new QueryParam(ID, Page.DocumentationPrivilegedAccessManagement);

        /// <summary>
        /// Uses an inline literal rather than a constant, as Domains_SpaceId does; either way the
        /// string is the parameter name.
        /// </summary>
        public static readonly QueryParam Domains_DomainId = new QueryParam(ID);
        public static readonly QueryParam Domains_ItemId = new QueryParam("itemId");
        public static readonly QueryParam Domains_SpaceId = new QueryParam("spaceId");

        public const string PARENT_ID = "parentId";

        /// <summary>
        /// TRANSACTION_DETAILS_RETURN_URL, RUNNING_TASKS_RETURN_URL and RETURN_URL all hold
        /// "returnUrl". The instances built from them differ only by scope.
        /// </summary>
        public const string TRANSACTION_DETAILS_RETURN_URL = "returnUrl";
        public const string CANCELLATION_MODE = "cancellationMode";
        public const string PRICE_ID = "priceId";
        public const string SUBSCRIPTION_ID = "subscriptionId";

        /// <summary>
        /// For controls on the Ecommerce page, "id", "packageId" and "parentId" resolve to these
        /// entries ahead of the unscoped Id and PackageId.
        /// </summary>
        public static readonly QueryParam Ecommerce_All_RecordId = new QueryParam(ID, Page.Ecommerce);
        public static readonly QueryParam Ecommerce_All_PackageId = new QueryParam(PACKAGE_ID, Page.Ecommerce);
        public static readonly QueryParam Ecommerce_All_ParentId = new QueryParam(PARENT_ID, Page.Ecommerce);
        /// <summary>
        /// The params array holds both pages, and Parse accepts the entry when control.Page is
        /// either one.
        /// </summary>
        public static readonly QueryParam Ecommerce_All_SubscriptionId = new QueryParam(SUBSCRIPTION_ID, Page.Ecommerce, Page.SpaceDomainsRegister);
        public static readonly QueryParam Ecommerce_All_Checkout = new QueryParam("checkout", Page.Ecommerce);
        /// <summary>
        /// Under either listed control a "returnUrl" lookup returns this instance;
        /// IPAddresses_ReturnUrl plays the same role for its own two controls.
        /// </summary>
        public static readonly QueryParam Ecommerce_TransactionDetails_ReturnUrl = new QueryParam(TRANSACTION_DETAILS_RETURN_URL, Control.Ecommerce_Transactions, Control.Ecommerce_TransactionDetails);
        public static readonly QueryParam Ecommerce_Subscription_CancellationMode = new QueryParam(CANCELLATION_MODE, Control.Ecommerce_SubscriptionsCancelSummary);
        public static readonly QueryParam Ecommerce_Subscription_PlanId = new QueryParam("PlanId", Page.Ecommerce, Page.SpaceDomainsRegister);
        public static readonly QueryParam Ecommerce_Subscription_PriceId = new QueryParam(PRICE_ID, Control.Ecommerce_SubscriptionsAddSummary);
        public static readonly QueryParam Ecommerce_Subscription_Addons = new QueryParam("Addons", Control.Ecommerce_SubscriptionsAddSummary);

        public const string NAME = "name";
        public const string ACCOUNT_NAME = "accountName";
        public const string DEVICE_ID = "deviceId";
        public const string FOLDER_ID = "folderId";
        public const string REMOTE_AD_USER_ID = "remoteAdUserId";
        public const string COLLECTION_ID = "collectionId";
        public const string COPY_FROM_ID = "copyFromId";
        public const string PACKAGE_ADDRESS_ID = "packageAddressId";
        public const string ADDRESS_VALUE = "addressValue";
        public const string SITE_COLLECTION_ID = "SiteCollectionID";
        public const string USER_ROLE_ID = "userRoleId";
        public const string USER_ROLE_STATUS = "userRoleStatus";

        public static readonly QueryParam SpaceExchangeServer_Users_UserRoleId = new QueryParam(USER_ROLE_ID, Control.SpaceExchangeServer_Users);
        public static readonly QueryParam SpaceExchangeServer_Users_UserRoleStatus = new QueryParam(USER_ROLE_STATUS, Control.SpaceExchangeServer_Users);

        /// <summary>
        /// Under SpaceExchangeServer_DeviceDetails this entry and
        /// SpaceExchangeServer_DeviceDetails_AccountId have the same rank but different names, so
        /// each name resolves to its own entry.
        /// </summary>
        public static readonly QueryParam SpaceExchangeServer_DeviceDetails_DeviceId =
            new QueryParam(DEVICE_ID, Control.SpaceExchangeServer_DeviceDetails, Control.SpaceExchangeServer_EoMailboxMobileDetails);
        /// <summary>
        /// Covers every RDS collection control listed. A control missing from this list gets no
        /// scoped match for "collectionId", and no unscoped entry has that name, so Parse returns a
        /// fresh instance.
        /// </summary>
        public static readonly QueryParam SpaceExchangeServer_RdsEditCollection_CollectionId = new QueryParam(COLLECTION_ID,
            Control.SpaceExchangeServer_RdsCollectionEditUsers,
            Control.SpaceExchangeServer_RdsEditCollection,
            Control.SpaceExchangeServer_RdsEditCollectionSettings,
            Control.SpaceExchangeServer_RdsEditCollectionCustomSettings,
            Control.SpaceExchangeServer_RdsCollectionUserExperience,
            Control.SpaceExchangeServer_RdsCollectionEditApps,
            Control.SpaceExchangeServer_RdsEditCollectionCustomApps,
            Control.SpaceExchangeServer_RdsCollectionUserSessions,
            Control.SpaceExchangeServer_RdsCollectionLocalAdmins,
            Control.SpaceExchangeServer_RdsCollectionProfileDisks,
            Control.SpaceExchangeServer_RdsSetupLetter,
            Control.SpaceExchangeServer_RdsApplicationEditUsers);
        public static readonly QueryParam SpaceExchangeServer_EnterprisestorageFolderSettings_FolderId = new QueryParam(FOLDER_ID, Control.SpaceExchangeServer_EnterpriseStorageFolderSettings);
        public static readonly QueryParam SpaceExchangeServer_SharepointEditSitecollection_SiteCollectionId = new QueryParam(SITE_COLLECTION_ID, Control.SpaceExchangeServer_SharepointEditSitecollection);
        /// <summary>
        /// The enterprise site collection entry reads "id", while the one above reads
        /// "SiteCollectionID".
        /// </summary>
        public static readonly QueryParam SpaceExchangeServer_SharepointEnterpriseEditSitecollection_SiteCollectionId = new QueryParam(ID, Control.SpaceExchangeServer_SharepointEnterpriseEditSitecollection);
        public static readonly QueryParam SpaceExchangeServer_EoMailboxEditFeatures_Name = new QueryParam(NAME, Control.SpaceExchangeServer_EoMailboxEditFeatures);
        public static readonly QueryParam SpaceExchangeServer_EoMailboxEditFeatures_AccountId = new QueryParam(ACCOUNT_ID, Control.SpaceExchangeServer_EoMailboxEditFeatures);
        public static readonly QueryParam SpaceExchangeServer_EoMailboxEditFeatures_Context = new QueryParam(CONTEXT, Control.SpaceExchangeServer_EoMailboxEditFeatures);
        /// <summary>
        /// Same name as the page-scoped SpaceExchangeServer_Name. If control.Page is
        /// SpaceExchangeServer, both match and this control-scoped entry is chosen by rank.
        /// </summary>
        public static readonly QueryParam SpaceExchangeServer_DistributionList_Name = new QueryParam(NAME,
            Control.SpaceExchangeServer_DlistSettings,
            Control.SpaceExchangeServer_DlistAddresses,
            Control.SpaceExchangeServer_DlistMailflow,
            Control.SpaceExchangeServer_DlistPermissions,
            Control.SpaceExchangeServer_DlistMemberof);
        public static readonly QueryParam SpaceExchangeServer_EoDistributionGroup_Name = new QueryParam(NAME,
            Control.SpaceExchangeServer_EoDlistsGeneralSettings,
            Control.SpaceExchangeServer_EoDlistAddresses,
            Control.SpaceExchangeServer_EoDlistMailflow,
            Control.SpaceExchangeServer_EoDlistPermissions,
            Control.SpaceExchangeServer_EoDlistMemberof);
        /// <summary>
        /// Control-scoped entries with the name "accountId", such as
        /// SpaceExchangeServer_EoMailboxEditFeatures_AccountId, outrank this page-scoped one
        /// wherever their controls apply.
        /// </summary>
        public static readonly QueryParam SpaceExchangeServer_All_AccountId = new QueryParam(ACCOUNT_ID, Page.SpaceExchangeServer);
        public static readonly QueryParam SpaceExchangeServer_AccountIds = new QueryParam("AccountIds", Page.SpaceExchangeServer); 
        public static readonly QueryParam SpaceExchangeServer_Name = new QueryParam(NAME, Page.SpaceExchangeServer);
        public static readonly QueryParam SpaceExchangeServer_AccountName = new QueryParam(ACCOUNT_NAME, Page.SpaceExchangeServer);
        /// <summary>
        /// Reads "id", not "accountId".
        /// </summary>
        public static readonly QueryParam SpaceExchangeServer_LocationsDetails_AccountId = new QueryParam(ID, Control.SpaceExchangeServer_LocationsDetails);
        public static readonly QueryParam SpaceExchangeServer_DeviceDetails_AccountId = new QueryParam(ACCOUNT_ID, Control.SpaceExchangeServer_DeviceDetails);
        public static readonly QueryParam SpaceExchangeServer_CreateUser_RemoteAdUserId = new QueryParam(REMOTE_AD_USER_ID, Control.SpaceExchangeServer_CreateUser);
        public static readonly QueryParam SpaceExchangeServer_DevicesSettingsEdit_CopyFromId = new QueryParam(COPY_FROM_ID, Control.SpaceExchangeServer_DevicesSettingsEdit);
        public static readonly QueryParam SpaceExchangeServer_AllLocationsIpAddressesEdit_PackageAddressId = new QueryParam(PACKAGE_ADDRESS_ID, Control.SpaceExchangeServer_AllLocationsIpAddressesEdit);
        public static readonly QueryParam SpaceExchangeServer_AllLocationsUnallocatedIpsComments_AddressValue = new QueryParam(ADDRESS_VALUE, Control.SpaceExchangeServer_AllLocationsUnallocatedIpsComments);
        /// <summary>
        /// M365BACKUP_STATUS and SCHEDULED_TASKS_STATUS both hold "status". Under
        /// M365BackupProtectedItems the scoped backup entry wins; under any other control the
        /// unscoped ScheduledTasks_Status is returned.
        /// </summary>
        public const string M365BACKUP_STATUS = "status";
        public static readonly QueryParam SpaceExchangeServer_M365BackupProtectedItems_Status = new QueryParam(M365BACKUP_STATUS, Control.SpaceExchangeServer_M365BackupProtectedItems);
        public const string ROLE_ASSIGNMENT_TYPE = "RoleAssignmentType";
        public static readonly QueryParam EntraRolesPim_AssignType = new QueryParam(ROLE_ASSIGNMENT_TYPE);
        public static readonly QueryParam SpaceVPS2016_ItemId = new QueryParam(ID, Page.SpaceVPS2016);

        /// <summary>
        /// These names use snake_case, unlike the camelCase names elsewhere; the strings are
        /// matched as written.
        /// </summary>
        public const string CLIENT_ID = "client_id";
        public const string REDIRECT_URI = "redirect_uri";
        public const string SCOPE = "scope";
        public const string STATE = "state";

        public static readonly QueryParam ClientId = new QueryParam(CLIENT_ID);
        public static readonly QueryParam RedirectUri = new QueryParam(REDIRECT_URI);
        public static readonly QueryParam Scope = new QueryParam(SCOPE);
        public static readonly QueryParam State = new QueryParam(STATE);

        public const string PEER_ID = "peerId";
        public const string RUNNING_TASKS_RETURN_URL = "returnUrl";
        public const string USERS_ROLE_ID = "roleId";
        public const string USERS_STATUS_ID = "statusId";
        public const string SCHEDULE_ID = "scheduleId";
        public const string PEER_ROLE_ID = "peerRoleId";
        public const string IS_GLOBAL_MAILBOX_RULE = "isGlobalMailboxRule";
        public const string SCHEDULED_TASKS_STATUS = "status";
        public const string SCHEDULED_TASKS_LAST_RUN_RESULT = "lastRunResult";

        public static readonly QueryParam PeerId = new QueryParam(PEER_ID);

        /// <summary>
        /// Reads "id" scoped by Page.Servers, not the SERVER_ID name that the unscoped ServerId
        /// uses.
        /// </summary>
        public static readonly QueryParam Servers_All_ServerId = new QueryParam(ID, Page.Servers);
        public static readonly QueryParam UserCustomers_All_StatusId = new QueryParam(USERS_STATUS_ID, Page.UserCustomers);
        public static readonly QueryParam UserCustomers_All_RoleId = new QueryParam(USERS_ROLE_ID, Page.UserCustomers);
        public static readonly QueryParam SpaceWebSites_EditItem_ItemId = new QueryParam(ID, Control.SpaceWebSites_EditItem);
        public static readonly QueryParam SpaceDomains_EditItem_ItemId = new QueryParam(ID, Control.SpaceDomains_EditItem);
        /// <summary>
        /// RunningTasks_TaskId and MailboxRuleId join Id, ItemId and the other unscoped "id"
        /// entries that Parse cannot separate.
        /// </summary>
        public static readonly QueryParam RunningTasks_TaskId = new QueryParam(ID);
        public static readonly QueryParam ScheduledTasks_ScheduleId = new QueryParam(SCHEDULE_ID);
        public static readonly QueryParam ScheduledTasks_TargetAction = new QueryParam(TARGET_ACTION);
        public static readonly QueryParam ScheduledTasks_Status = new QueryParam(SCHEDULED_TASKS_STATUS);
        public static readonly QueryParam ScheduledTasks_LastRunResult = new QueryParam(SCHEDULED_TASKS_LAST_RUN_RESULT);
        public static readonly QueryParam PeerRoles_PeerRoleId = new QueryParam(PEER_ROLE_ID);
        public static readonly QueryParam MailboxRuleId = new QueryParam(ID);
        public static readonly QueryParam IsGlobalMailboxRule = new QueryParam(IS_GLOBAL_MAILBOX_RULE);
        /// <summary>
        /// Unscoped counterpart of SpaceExchangeServer_DevicesSettingsEdit_CopyFromId, which wins
        /// under its own control.
        /// </summary>
        public static readonly QueryParam CopyFromId = new QueryParam(COPY_FROM_ID);

        public const string ADDRESSES = "addresses";
        public const string RETURN_URL = "returnUrl";

        /// <summary>
        /// Same names as the SpaceSettings_EditSettings entries; the Control decides which instance
        /// Parse returns.
        /// </summary>
        public static readonly QueryParam UserAccountPolicySettings_SettingsControl = new QueryParam(SETTINGS_CONTROL, Control.UserAccountPolicySettings_EditSettings);
        public static readonly QueryParam UserAccountPolicySettings_SettingsName = new QueryParam(SETTINGS_NAME, Control.UserAccountPolicySettings_EditSettings);
        public static readonly QueryParam UserAccountMailTemplateSettings_SettingsName = new QueryParam(SETTINGS_NAME, Control.UserAccountMailTemplateSettings_EditSettings);

        public static readonly QueryParam IPAddresses_Addresses = new QueryParam(ADDRESSES, Control.IPAddresses_Edit);
        /// <summary>
        /// Scoped to both the edit and add controls, so "returnUrl" resolves here under either one.
        /// </summary>
        public static readonly QueryParam IPAddresses_ReturnUrl = new QueryParam(RETURN_URL, Control.IPAddresses_Edit, Control.IPAddresses_Add);

        public const string POOL_ID = "poolId";

        public const string USER_IDENTIFIER = "userIdentifier";
        public static readonly QueryParam UserIdentifier = new QueryParam(USER_IDENTIFIER);

        public const string APP_FILTER = "filter";
        public static readonly QueryParam AzureAppRegistrations_Filter = new QueryParam(APP_FILTER, Control.AzureAppRegistrations_Index);

        public const string VIR_DIR = "virDir";

        /// <summary>
        /// Unscoped; Websites_Name competes with the control- and page-scoped "name" entries, which
        /// outrank it wherever their scope matches.
        /// </summary>
        public static readonly QueryParam Websites_ItemId = new QueryParam(ID);
        public static readonly QueryParam Websites_Name = new QueryParam(NAME);
        public static readonly QueryParam Websites_VirDir = new QueryParam(VIR_DIR);

        /// <summary>
        /// Empty means no page restriction. Parse reads Length and calls Contains on this array, so
        /// it must not be set to null.
        /// </summary>
        public Page[] Pages { get; set; } = [];

        /// <summary>
        /// Checked before Pages in ranking: an instance with any Controls gets rank 0, even if
        /// Pages is also set.
        /// </summary>
        public Control[] Controls { get; set; } = [];

        /// <summary>
        /// Builds an unscoped instance; Parse also uses it for its fallback. For a one-argument
        /// call, C# prefers this over the params overloads because a normal-form candidate beats an
        /// expanded one, so new QueryParam(name) leaves both arrays empty.
        /// </summary>
        public QueryParam(string name) : base(name)
        {
        }

        /// <summary>
        /// Internal, so only this assembly can create control-scoped parameters. Controls holds the
        /// passed array itself.
        /// </summary>
        internal QueryParam(string name, params Control[] controls) : base(name)
        {
            Controls = controls;
        }

        /// <summary>
        /// Internal page-scoped counterpart; Pages holds the passed array itself.
        /// </summary>
        internal QueryParam(string name, params Page[] pages) : base(name)
        {
            Pages = pages;
        }

        /// <summary>
        /// Built once when the type initializes, from public static fields whose type is
        /// QueryParam; string constants fail the type check. Static initializers run in textual
        /// order, so this must stay below every instance field. A QueryParam field declared after
        /// it would still be null when read here, and Parse would then throw on it. Reflection does
        /// not promise a field order, so ties within a rank in Parse follow whatever order
        /// GetFields returns.
        /// </summary>
        public static QueryParam[] Params { get; } = typeof(QueryParam)
            .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Where(o => o.FieldType == typeof(QueryParam))
            .Select(o => o.GetValue(null))
            .Cast<QueryParam>()
            .ToArray();

        /// <summary>
        /// Sorts by rank: 0 for control-scoped, 1 for page-scoped, 2 for unscoped. It then returns
        /// the first entry whose scope accepts the control and whose name matches. OrderBy is
        /// stable, so Params order decides ties within a rank. Example: for a control whose Page is
        /// Servers and the name "id", HostingPlans_PlanId fails its control check, and
        /// Servers_All_ServerId passes and beats the rank-2 Id. With no match, the result is a new
        /// unscoped instance that is not in Params.
        /// </summary>
        public static QueryParam Parse(Control control, string name) =>
            Params.OrderBy(o => o.Controls.Length > 0 ? 0 : o.Pages.Length > 0 ? 1 : 2)
                .FirstOrDefault(field => 
                    (field.Controls.Length == 0 || field.Controls.Contains(control)) &&
                    (field.Pages.Length == 0 ||
                     field.Pages.Contains(control.Page)) &&
                    field.Name.EqualsIgnoreCase(name)) ?? new QueryParam(name);

        /// <summary>
        /// Two nulls are equal, and a null left side equals nothing else. Otherwise the result is
        /// lhs.Equals, which is the base class's equality.
        /// </summary>
        public static bool operator ==(QueryParam? lhs, QueryParam? rhs)
        {
            if (lhs is null)
                return rhs is null;

            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Defined as the negation of ==, so the two operators always agree.
        /// </summary>
        public static bool operator !=(QueryParam? lhs, QueryParam? rhs) => !(lhs == rhs);

        /// <summary>
        /// C# expects a type that defines == to override Equals and GetHashCode too. Both overrides
        /// keep NamedConstBase's behaviour, so ==, Equals and hashing stay consistent.
        /// </summary>
        public override bool Equals(object? obj) => base.Equals(obj);

        public override int GetHashCode() => base.GetHashCode();
    }
}
