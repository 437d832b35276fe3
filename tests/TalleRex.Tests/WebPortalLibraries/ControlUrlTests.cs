using System.Collections.Specialized;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalLibraries;

public class ControlUrlTests
{
    [Fact]
    public void BuildUrl_ThenParse_GivesBackTheRegisteredControlIdsAndQuery()
    {
        var url = UrlInfo.BuildUrl(Control.ScheduledTasks_Edit, packageId: 5, orgItemId: 0,
            queryParams: new QueryParams { { QueryParam.PasswordChanged, "True" } });

        var info = UrlInfo.Parse(url);

        Assert.StartsWith("account/scheduled-tasks/add-edit?", url);
        Assert.Same(Control.ScheduledTasks_Edit, info.Control);
        Assert.Equal(5, info.PackageId);
        Assert.Null(info.OrgId);
        Assert.Equal("True", info.Query[QueryParam.PasswordChanged]);
    }

    [Fact]
    public void A_views_address_is_the_route_of_its_page()
    {
        // The group's Page field and the action with dashes, as the pages' routes are written.
        var routes = typeof(TalleRex.Core.WebPortal.Client.Pages.Index).Assembly.GetTypes()
            .SelectMany(t => t.GetCustomAttributes(typeof(Microsoft.AspNetCore.Components.RouteAttribute), false))
            .Select(r => ((Microsoft.AspNetCore.Components.RouteAttribute)r).Template.TrimStart('/'))
            .ToHashSet(StringComparer.OrdinalIgnoreCase);
        Assert.Contains(UrlInfo.BuildUrl(Control.SpaceSettings_EditSettings), routes);
        Assert.Contains(UrlInfo.BuildUrl(Control.SpaceDomains_Index), routes);
        // Signing out leads to the sign-in page.
        Assert.Contains(UrlInfo.BuildUrl(Control.Login), routes);
        // The asset types list's create button and edit links lead to the asset type pages.
        Assert.Contains(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AssetManagerAssetTypesAdd), routes);
        Assert.Contains(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AssetManagerAssetTypesEdit), routes);

        // The home page's domains widget looks for the menu link whose page is the domains page.
        Assert.Equal(Page.SpaceDomains, UrlInfo.Parse("/" + UrlInfo.BuildUrl(Control.SpaceDomains_Index, packageId: 3)).Control.Page);

        // Two groups' views under one page group: each takes the route of its own page.
        Assert.Equal("web/websites/index", UrlInfo.BuildUrl(Control.SpaceWebSites_Index));
        Assert.Equal("web/websites/ip-addresses", UrlInfo.BuildUrl(Control.SpaceWebIPAddresses_Index));
        Assert.Contains(Control.SpaceWebIPAddresses_Index, Control.Controls);
    }

    [Fact]
    public void Mended_control_links_lead_to_their_pages()
    {
        var routes = typeof(TalleRex.Core.WebPortal.Client.Pages.Index).Assembly.GetTypes()
            .SelectMany(t => t.GetCustomAttributes(typeof(Microsoft.AspNetCore.Components.RouteAttribute), false))
            .Select(r => ((Microsoft.AspNetCore.Components.RouteAttribute)r).Template.TrimStart('/'))
            .ToHashSet(StringComparer.OrdinalIgnoreCase);

        // Each went to an older address ("spaceexchangeserver/mailboxplans", "useraccountpolicysettings/...") that no
        // page answers: a saved mailbox plan returns to the plans list, the lists' buttons open their create, edit and
        // delete pages, the service level page's save and exit return to its list, a user's cloud folders tab sends a
        // space with no users domain to the shared folders list, whose Add folder button and rows open the folder's create
        // and details pages, the server list opens the server edit page, the plan and
        // add-on lists their create and inherited pages.
        Assert.All(new[] { Control.SpaceExchangeServer_Mailboxplans, Control.SpaceExchangeServer_EditMailboxPlan, Control.SpaceExchangeServer_Mailboxes,
                Control.SpaceExchangeServer_CreateMailbox, Control.SpaceExchangeServer_MailboxDelete, Control.SpaceExchangeServer_Dlists, Control.SpaceExchangeServer_CreateDlist,
                Control.UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicy, Control.UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicyAdd,
                Control.UserAccountPolicySettings_HostedOrganizationServiceLevelsPolicyEdit, Control.SpaceExchangeServer_EnterpriseStorageFolders,
                Control.SpaceExchangeServer_CreateEnterpriseStorageFolder, Control.SpaceExchangeServer_EnterpriseStorageFolderSettings,
                Control.Servers_EditServer, Control.HostingPlans_Add, Control.HostingPlans_InheritedPlans, Control.HostingAddons_Add, Control.HostingAddons_InheritedPlans,
                // The organization's users list and a user's edit page and tabs (the tabs' links come from the portal server).
                Control.SpaceExchangeServer_Users, Control.SpaceExchangeServer_EditUser, Control.SpaceExchangeServer_OrganizationUserSetup, Control.SpaceExchangeServer_UserMemberof,
                Control.SpaceExchangeServer_ActiveUserAuditLog, Control.SpaceExchangeServer_UserViewNotes, Control.SpaceExchangeServer_UserViewPhotos, Control.SpaceExchangeServer_UserViewPasswords,
                Control.SpaceExchangeServer_UserViewDocuments, Control.SpaceExchangeServer_UserRoles, Control.SpaceExchangeServer_UserRdsCollections, Control.SpaceExchangeServer_BotSettings,
                Control.SpaceExchangeServer_UserArchives, Control.SpaceExchangeServer_UserOneDrive, Control.SpaceExchangeServer_UserVoice, Control.SpaceExchangeServer_UserPersonalFolder,
                Control.SpaceExchangeServer_ActiveUserEntraAuth, Control.SpaceExchangeServer_ActiveUserRiskHistory, Control.SpaceExchangeServer_EntraRoles,
                Control.SpaceExchangeServer_EntraRolesPim, Control.SpaceExchangeServer_UserO365,
                // The running tasks list (menu, home widgets) and a task's details page.
                Control.UserTasks_Index, Control.UserTask_Details,
                // The users list's delete link opens the delete-user page.
                Control.SpaceExchangeServer_OrganizationUserDelete,
                // A saved asset returns to the assets list, whose Add button and rows open the asset's create and edit pages.
                Control.DocumentationAssetManager_AssetIndex, Control.DocumentationAssetManager_AssetAdd, Control.DocumentationAssetManager_AssetEditGeneral,
                // The asset manager's settings: its tabs, the sections and categories lists' create buttons and edit links.
                Control.UserAccountPolicySettings_AssetManager, Control.UserAccountPolicySettings_AssetManagerCategoriesIndex, Control.UserAccountPolicySettings_AssetManagerSectionsIndex,
                Control.UserAccountPolicySettings_AssetManagerSectionsAdd, Control.UserAccountPolicySettings_AssetManagerSectionsEdit,
                Control.UserAccountPolicySettings_AssetManagerCategoriesAdd, Control.UserAccountPolicySettings_AssetManagerCategoriesEdit,
                // The integrations list's add button and edit links open the connection's page, which returns to the list.
                Control.SpaceExchangeServer_OrganizationIntegrations, Control.SpaceExchangeServer_OrganizationIntegrationEdit,
                // The distribution lists' edit links and the list's tabs (its members on the general tab).
                Control.SpaceExchangeServer_DlistSettings, Control.SpaceExchangeServer_DlistAddresses, Control.SpaceExchangeServer_DlistMailflow,
                Control.SpaceExchangeServer_DlistMemberof, Control.SpaceExchangeServer_DlistPermissions,
                // The Exchange Online mailboxes list's links and a mailbox's tabs, the distribution lists' create button.
                Control.SpaceExchangeServer_EoMailboxes, Control.SpaceExchangeServer_EoMailboxEditFeatures, Control.SpaceExchangeServer_EoMailboxEditGeneral,
                Control.SpaceExchangeServer_EoMailboxEditMailtip, Control.SpaceExchangeServer_EoMailboxEditMemberof, Control.SpaceExchangeServer_EoMailboxEditEmailaddresses,
                Control.SpaceExchangeServer_EoMailboxEditOrganization, Control.SpaceExchangeServer_EoMailboxEditDelegation, Control.SpaceExchangeServer_EoMailboxEditUsage,
                Control.SpaceExchangeServer_EoMailboxMailflow, Control.SpaceExchangeServer_EoMailboxMobile, Control.SpaceExchangeServer_EoMailboxOutofoffice,
                Control.SpaceExchangeServer_EoMailboxRules, Control.SpaceExchangeServer_EoMailboxSignatures, Control.SpaceExchangeServer_EoDlists, Control.SpaceExchangeServer_EoDlistsCreate,
                // The menu's Teams plans list, where a saved Teams plan returns.
                Control.SpaceExchangeServer_TeamsUserPlans, Control.SpaceExchangeServer_TeamsUsers, Control.SpaceExchangeServer_EditTeamsUser, Control.SpaceExchangeServer_AddTeamsUserPlan,
                // The FTP accounts list's add button and edit links.
                Control.SpaceFtpAccounts_Add, Control.SpaceFtpAccounts_EditItem,
                // The domains list's and web sites list's edit links, the site's virtual directory add and edit links.
                Control.SpaceDomains_EditItem, Control.SpaceWebSites_EditItem, Control.SpaceWebSites_AddVirDir, Control.SpaceWebSites_EditVirDir,
                // A virtual machine's tabs (the machines list's links, the create wizard's return address).
                Control.SpaceVPS2016_VpcGeneral, Control.SpaceVPS2016_VpcDvd, Control.SpaceVPS2016_VpcEditConfig, Control.SpaceVPS2016_VpcSnapshots,
                Control.SpaceVPS2016_VpcNetwork, Control.SpaceVPS2016_VpcReplication, Control.SpaceVPS2016_VpcAuditLog,
                // The policies list's links.
                Control.PolicySettings_CustomFields, Control.UserAccountPolicySettings_AgentModelsPolicy, Control.UserAccountPolicySettings_BoardRoutingPolicy,
                Control.UserAccountPolicySettings_EditSettings, Control.UserAccountPolicySettings_EditSettingsAzureAlerts, Control.UserAccountPolicySettings_EditSettingsProducts,
                Control.UserAccountPolicySettings_ExchangePolicy, Control.UserAccountPolicySettings_GlobalExchangeMailboxPlans, Control.UserAccountPolicySettings_GlobalExchangeMailboxRules,
                Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRules, Control.UserAccountPolicySettings_GlobalRetentionPolicy, Control.UserAccountPolicySettings_GlobalRetentionPolicyTags,
                Control.UserAccountPolicySettings_InvoiceTerms, Control.UserAccountPolicySettings_MicrosoftTeamsUserplanPolicy, Control.UserAccountPolicySettings_ProductCategories,
                Control.UserAccountPolicySettings_SchedulingInvitationsPolicy, Control.UserAccountPolicySettings_ServiceLevels, Control.UserAccountPolicySettings_SkillsetDefinitionsPolicy,
                // Menu entries of the Account and Settings menus, and the device policies' list, add and edit links.
                Control.PeersInvitations_Admin_Index, Control.VirtualServers_Index, Control.Settings_DevicesSettings, Control.Settings_DevicesSettings_Add,
                Control.Settings_DevicesSettings_Edit, Control.PolicySettings_IntuneDeviceTemplates, Control.PolicySettings_IntuneDeviceTemplateEdit,
                Control.IntuneComplianceTemplates, Control.IntuneEspTemplates, Control.AzureGdap_DelegatedAdminRelationships, Control.SystemSettings_Security,
                Control.UserAccountMailTemplateSettings_Index },
            c => Assert.Contains(UrlInfo.BuildUrl(c).Split('?')[0], routes));

        // The server edit page's texts are read from its own (empty) resource set: the page renders.
        var editServer = typeof(TalleRex.Core.WebPortal.Client.Pages.Index).Assembly.GetType("TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer")!;
        Assert.Equal("ServerName", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(editServer, "ServerName"));
    }

    [Fact]
    public void Parse_UnregisteredView_GetsANewControl_AndGetDefaultPrefersIndex()
    {
        var unknown = Control.Parse("account/notification-groups", "nosuchview");

        Assert.DoesNotContain(unknown, Control.Controls);
        Assert.Equal("account/notification-groups/nosuchview", unknown.BlazorUrl);
        Assert.Same(Control.NotificationGroups_Index, Control.GetDefault(Control.NotificationGroups_Edit.Page));
        Assert.Same(Control.NotificationGroups_Index, Control.Parse("account/notification-groups", null));
    }

    [Fact]
    public void QueryParams_Parse_TakesTheControlScopedParamOnlyOnItsControl()
    {
        var query = new NameValueCollection { { "addons", "1,2" } };

        var onSummary = QueryParams.Parse(Control.Ecommerce_SubscriptionsAddSummary, query);
        var elsewhere = QueryParams.Parse(Control.Home_Index, query);

        Assert.Same(QueryParam.Ecommerce_Subscription_Addons, onSummary.Keys.Single());
        Assert.NotSame(QueryParam.Ecommerce_Subscription_Addons, elsewhere.Keys.Single());
        Assert.Null(elsewhere[QueryParam.PackageId]);
    }

    [Fact]
    public void BuildUrl_ThenParse_GivesBackAnEscapedReturnAddressWithItsOwnQuery()
    {
        var returnUrl = "servers/editserver?Id=5&Tab=ip addresses";
        var url = UrlInfo.BuildUrl(Control.IPAddresses_Edit,
            queryParams: new QueryParams { { QueryParam.IPAddresses_ReturnUrl, Uri.EscapeDataString(returnUrl) } });

        var info = UrlInfo.Parse(url);

        Assert.Equal(returnUrl, info.Query[QueryParam.IPAddresses_ReturnUrl]);
        Assert.Single(info.Query);
    }

    [Fact]
    public void The_server_and_workstation_device_mapping_views_each_have_their_own_address()
    {
        Assert.Same(Control.UserAccountPolicySettings_AssetManagerDeviceMappingServer,
            UrlInfo.Parse(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AssetManagerDeviceMappingServer)).Control);
        Assert.Same(Control.UserAccountPolicySettings_AssetManagerDeviceMappingWorkstation,
            UrlInfo.Parse(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AssetManagerDeviceMappingWorkstation)).Control);
    }
}
