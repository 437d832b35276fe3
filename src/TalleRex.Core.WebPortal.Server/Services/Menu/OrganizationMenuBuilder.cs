/*
 * Builds the organization section of the portal navigation menu for a selected user, package and
 * organization. Build calls GetMenuItems, which loads the package context. When an organization is
 * selected it starts thirteen section builders together and keeps the non-null sections in a fixed
 * order; with no organization it offers only a create-organization entry. Each builder checks
 * package groups and quotas, and some also check tenant data, user licenses or remote flags, then
 * adds entries through AddMenuItemIfAllowed and returns null when nothing was added. Microsoft 365
 * tenant information is fetched lazily at most once per call and shared by the builders that need
 * it, so a failed fetch reaches them as null.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MenuItem = TalleRex.Core.WebPortal.Dto.Menu.MenuItem;

namespace TalleRex.Core.WebPortal.Server.Services.Menu;
using Consts = TalleRex.Core.WebPortal.Shared.Consts.Control;


/// <summary>
/// Each section builder below follows the same pattern: it checks the package context, creates a
/// keyed MenuItem with an empty Items list, adds candidate entries in display order and returns the
/// item only when Items ended up non-empty, so empty sections never reach the menu.
/// </summary>
public class OrganizationMenuBuilder : MenuBuilderBase, IScopedService
{
    /// <summary>
    /// Supplies the cached package context whose groups and quotas decide which sections and
    /// entries appear.
    /// </summary>
    private readonly PackageContextService _packageContextService;
    /// <summary>
    /// Resolves the effective signed-in user; only the Exchange section reads it, to decide the
    /// consumer restriction.
    /// </summary>
    private readonly AuthorizedUserProvider _authorizedUser;
    /// <summary>
    /// Gives the Microsoft 365 resource groups licensed to an organization's users, which
    /// CheckUsersLicenses searches.
    /// </summary>
    private readonly UserOffice365LicensesService _licensesService;

    /// <summary>
    /// The localizer, role service, HTTP context accessor and proxy provider go to the base class,
    /// from which Loc, PeerRoleService and ProxyProvider are used below; the remaining three
    /// dependencies are kept in this class.
    /// </summary>
    public OrganizationMenuBuilder(
        Microsoft.Extensions.Localization.IStringLocalizer<OrganizationMenuBuilder> loc,
        PeerRoleService peerRoleService,
        Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessors,
        IProxyProvider proxyProvider,
        PackageContextService packageContextService,
        AuthorizedUserProvider authorizedUser,
        UserOffice365LicensesService licensesService
        ) : base(loc, peerRoleService, httpContextAccessors, proxyProvider)
    {
        _packageContextService = packageContextService;
        _authorizedUser = authorizedUser;
        _licensesService = licensesService;
    }

    /// <summary>
    /// Returns an empty list when there is no package id or context, when the selected user is a
    /// reseller or consultative user, or when the package lacks the Hosted Organizations group.
    /// Otherwise the result is either the organization sections or a single create-organization
    /// entry, depending on whether orgId is set.
    /// </summary>
    private async Task<List<MenuItem>> GetMenuItems(UserInfo currentUser, ITinyUser selectedUser, int? packageId, int? orgId)
    {
        var result = new List<MenuItem>();
        // With a null packageId the cache is never consulted and cntx stays null, which fails the
        // check below.
        var cntx = packageId == null ? null : await _packageContextService.GetCachedPackageContext(packageId.Value, true);
        // The role checks use selectedUser, the user whose menu is being shown, not currentUser.
        if (cntx != null
            && packageId != null
            && selectedUser.Role != UserRole.Reseller
            && selectedUser.Role != UserRole.Consultative
            && PackageContextHelper.HasGroup(cntx, "Hosted Organizations"))
        {

            // Teams, SharePoint Online and Exchange Online dereference orgId with the
            // null-forgiving operator, which holds because they are only invoked on this branch.
            if (orgId != null)
            {
                // Lazy with the default thread-safety mode runs the factory once, so concurrent
                // builders reading Value share one task and one remote call, and no call is made
                // if no builder reads Value. Any exception is swallowed and turned into null, so
                // every consumer must treat null as having no tenant.
                var tenantInfo = new Lazy<Task<OrganizationO365TenantInfo>>(async () =>
                {
                    try
                    {
                        return await ProxyProvider.Organizations.GetOrganizationO365TenantInfoAsync(orgId.Value);
                    }
                    catch
                    {
                        return null;
                    }
                });
                // Each builder starts running when it is called, so the thirteen run concurrently
                // between their awaits. WhenAll returns results in argument order, which fixes the
                // section order whatever the completion order. An exception from any builder, such
                // as the UnauthorizedAccessException in GetExchangeMenu, faults WhenAll and
                // propagates out of Build.
                var items = await Task.WhenAll(
                    GetOrgMenu(currentUser, selectedUser, packageId, cntx, orgId),
                    GetAzureMenu(currentUser, selectedUser, packageId, cntx, orgId, tenantInfo),
                    GetMicrosoft365Menu(currentUser, selectedUser, packageId, cntx, orgId, tenantInfo),
                    GetExchangeMenu(currentUser, selectedUser, packageId, cntx, orgId),
                    GetExchangeOnlineMenu(currentUser, selectedUser, packageId, cntx, orgId, tenantInfo),
                    GetSharePointMenu(currentUser, selectedUser, packageId, cntx, orgId),
                    GetShareSharepointEnterpriseMenu(currentUser, selectedUser, packageId, cntx, orgId),
                    GetShareSharepointOnlineMenu(currentUser, selectedUser, packageId, cntx, orgId, tenantInfo),
                    GetTeamsMenu(currentUser, selectedUser, packageId, cntx, orgId, tenantInfo),
                    GetCloudFoldersMenu(currentUser, selectedUser, packageId, cntx, orgId),
                    GetRdsMenu(currentUser, selectedUser, packageId, cntx, orgId),
                    GetDevicesMenu(currentUser, selectedUser, packageId, cntx, orgId, tenantInfo),
                    GetBackupsMenu(currentUser, selectedUser, packageId, cntx, orgId, tenantInfo)
                );
                // Builders return null for sections with nothing to show; the null-forgiving
                // operator only silences the nullable warning after the filter.
                result.AddRange(items.Where(item => item != null)!);
            }
            else
            {
                // With a qualifying package but no selected organization, the only entry is the
                // create-organization page. It is built directly through CreateMenuItem, not
                // through AddMenuItemIfAllowed, and is passed the null orgId.
                result.Add(CreateMenuItem(Consts.SpaceExchangeServer_CreateOrganization, selectedUser.UserId, packageId, orgId, HomeIconType.Organization));
            }
        }
        return result;
    }

    /// <summary>
    /// Collects up to three sub-nodes: device backups, Azure backups and the Microsoft 365 backup
    /// node. Each sub-node is attached only when it holds at least one entry, and the section
    /// itself is dropped when none are attached.
    /// </summary>
    private async Task<MenuItem?> GetBackupsMenu(UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId, Lazy<Task<OrganizationO365TenantInfo>> tenantInfo)
    {
        if (!PackageContextHelper.HasGroup(cntx, "Hosted Organizations"))
        {
            return null;
        }

        var result = new MenuItem
        {
            Key = MenuItemKey.Backups,
            Title = Loc["Backups"],
            Items = new List<MenuItem>()
        };

        // Both quotas are required; for example, a package with HostedSolution.Devices but without
        // DeviceBackupReportEnabled gets no device backup sub-node.
        if (PackageContextHelper.HasQuota(cntx, "HostedSolution.Devices")
            && PackageContextHelper.HasQuota(cntx, "HostedSolution.DeviceBackupReportEnabled"))
        {
            var veeam = new MenuItem
            {
                Title = Loc["VeeamBackups"],
                Icon = IconUi.Device,
                Items = new List<MenuItem>()
            };
            await AddMenuItemIfAllowed(veeam.Items, currentUser, Consts.SpaceExchangeServer_VeeamBackupReport, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            
            // The settings entry also needs the override quota, so a package can see the report
            // without the settings page.
            if (PackageContextHelper.HasQuota(cntx, "HostedSolution.DeviceBackupSettingsOverride"))
            {
                await AddMenuItemIfAllowed(veeam.Items, currentUser, Consts.SpaceExchangeServer_VeeamBackupSettings, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            }
            // The report entry may be withheld by AddMenuItemIfAllowed, so the sub-node can end up
            // empty and is then skipped.
            if (veeam.Items.Count > 0)
            {
                result.Items.Add(veeam);
            }
        }
        
        // The Azure backup sub-node mirrors the device one, using the Mos.AzureBackupReportEnabled
        // and Mos.AzureBackupSettingsOverride quotas.
        if (PackageContextHelper.HasQuota(cntx, "Mos.AzureBackupReportEnabled"))
        {
            var veeam = new MenuItem
            {
                Title = Loc["AzureBackups"],
                Icon = IconUi.Console,
                Items = new List<MenuItem>()
            };
            await AddMenuItemIfAllowed(veeam.Items, currentUser, Consts.SpaceExchangeServer_AzureBackupReport, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            
            if (PackageContextHelper.HasQuota(cntx, "Mos.AzureBackupSettingsOverride"))
            {
                await AddMenuItemIfAllowed(veeam.Items, currentUser, Consts.SpaceExchangeServer_AzureBackupSettings, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            }
            if (veeam.Items.Count > 0)
            {
                result.Items.Add(veeam);
            }
        }
        
        // This node reads the shared tenant info, so this step may wait on the tenant fetch
        // started by another builder.
        var m365Node = await BuildMicrosoft365BackupNode(currentUser, selectedUser, packageId, cntx, orgId, tenantInfo);
        if (m365Node is not null)
        {
            result.Items.Add(m365Node);
        }

        if (result.Items.Count > 0)
        {
            return result;
        }
        return null;
    }
    
    /// <summary>
    /// Every entry needs the HostedSolution.Devices quota. The unmanaged-devices entry also needs a
    /// tenant with a TenantId and a non-empty TenantApplicationClientId; a failed tenant fetch
    /// yields null and only omits that entry.
    /// </summary>
    private async Task<MenuItem> GetDevicesMenu(UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId, Lazy<Task<OrganizationO365TenantInfo>> tenantInfo)
    {
        if (!PackageContextHelper.HasGroup(cntx, "Hosted Organizations"))
        {
            return null;
        }

        var result = new MenuItem
        {
            Key = MenuItemKey.Devices,
            Title = Loc["Devices"],
            Items = new List<MenuItem>()
        };
        if (PackageContextHelper.HasQuota(cntx, "HostedSolution.Devices"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Devices, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_DevicesMap, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Applications, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_DevicesSettings, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            // The shared tenant fetch is awaited only after the first four entries have been
            // processed; a null result from the Lazy factory is handled by the ?. check.
            var tenantInfo1 = await tenantInfo.Value;
            if (tenantInfo1?.TenantId != null && !string.IsNullOrEmpty(tenantInfo1.TenantApplicationClientId))
            {
                await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_UnmanagedDevices, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            }
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_WindowsAutopilotProfiles, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EspProfiles, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (result.Items.Count > 0)
        {
            return result;
        }
        return null;
    }
    
    /// <summary>
    /// The collections entry is always attempted. The servers entry needs both the RDS.Servers
    /// quota and a currentUser whose role is not UserRole.User, so plain users see at most the
    /// collections entry.
    /// </summary>
    private async Task<MenuItem?> GetRdsMenu(UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId)
    {
        if (!PackageContextHelper.HasGroup(cntx, "RDS"))
        {
            return null;
        }

        var result = new MenuItem
        {
            Key = MenuItemKey.Rds,
            Title = Loc["RDS"],
            Items = new List<MenuItem>()
        };
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_RdsCollections, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        if (PackageContextHelper.HasQuota(cntx, "RDS.Servers") && currentUser.Role != UserRole.User)
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_RdsServers, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (result.Items.Count > 0)
        {
            return result;
        }

        return null;
    }

    /// <summary>
    /// Three folder entries are attempted whenever the CynedexCloudFolders group is present; drive
    /// maps also need the EnterpriseStorage.DriveMaps quota.
    /// </summary>
    private async Task<MenuItem?> GetCloudFoldersMenu(UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId)
    {
        if (!PackageContextHelper.HasGroup(cntx, "CynedexCloudFolders"))
        {
            return null;
        }

        var result = new MenuItem
        {
            Key = MenuItemKey.CloudFolders,
            Title = Loc["CloudFolders"],
            Items = new List<MenuItem>()
        };
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EnterpriseStorageFolders, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EnterpriseStoragePersonalFolders, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EnterprisestorageDashboard, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

        if (PackageContextHelper.HasQuota(cntx, "EnterpriseStorage.DriveMaps"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EnterprisestorageDriveMaps, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (result.Items.Count > 0)
        {
            return result;
        }

        return null;
    }
    /// <summary>
    /// Shown only when all of these hold, checked in this order: the MicrosoftOnlineServices group,
    /// a tenant with a TenantId and an application client id, at least one user licensed for Teams,
    /// and tenant permissions that are not read-only.
    /// </summary>
    private async Task<MenuItem?> GetTeamsMenu(UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId, Lazy<Task<OrganizationO365TenantInfo>> tenantInfo)
    {
        if (!PackageContextHelper.HasGroup(cntx, "MicrosoftOnlineServices"))
        {
            return null;
        }

        // Awaiting the tenant before the license lookup means an organization with no linked
        // tenant costs no license call.
        var tenantInfo1 = await tenantInfo.Value;
        if (tenantInfo1?.TenantId == null || string.IsNullOrEmpty(tenantInfo1.TenantApplicationClientId))
        {
            return null;
        }

        // orgId is non-null because GetMenuItems only calls the builders when it is set.
        var usersLicense = await CheckUsersLicenses(orgId!.Value, O365ResourceGroups.Teams);
        if (!usersLicense)
        {
            return null;
        }

        // Read-only app permissions hide the whole Teams section, even when users are licensed.
        if (tenantInfo1 is { AppPermissionsReadOnly: true })
        {
            return null;
        }

        var result = new MenuItem
        {
            Key = MenuItemKey.Teams,
            Title = Loc["MicrosoftTeams"],
            Items = new List<MenuItem>()
        };
        
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_TeamsUsers, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_TeamsUserPlans, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
      


        if (result.Items.Count > 0)
        {
            return result;
        }

        return null;
    }
    
    private async Task<bool> CheckMosOfferResourceGroup(PackageContext cntx, Lazy<Task<OrganizationO365Settings>> settings, string resourceGroup)
    {
        var o365Settings = await settings.Value;
        if (o365Settings?.TenantId != null && !string.IsNullOrEmpty(o365Settings.TenantApplicationClientId))
        {
            var quotasArray = cntx.Quotas
                .Where(x => x.Value.QuotaUsedValue != 0 && x.Value.QuotaName.StartsWith("Mos.O."))
                .Select(x => x.Value.QuotaName.Replace("Mos.O.", string.Empty))
                .ToArray();

            return
                await ProxyProvider.MicrosoftOnline.CheckMosOfferResourceGroupAsync(resourceGroup, quotasArray);
        }

        return false;
    }

    /// <summary>
    /// Returns true when any resource group licensed to the organization's users has a Name equal
    /// to the enum member's name; for O365ResourceGroups.Teams it looks for a group named Teams.
    /// </summary>
    private async Task<bool> CheckUsersLicenses(int orgItemId, O365ResourceGroups resourceGroup)
    {
        var orgUsersResourceGroups = await _licensesService.GetOrgUsersO365ResourceGroups(orgItemId);
        return orgUsersResourceGroups.Any(r => r.Name == resourceGroup.ToString());
    }

    /// <summary>
    /// Checks the users' SharePoint Online license before reading tenant info, the reverse of the
    /// Teams order, and hides the section for read-only tenants. A null tenant info passes the
    /// read-only test but then fails the TenantId test, so the section ends up empty and is
    /// dropped.
    /// </summary>
    private async Task<MenuItem> GetShareSharepointOnlineMenu(UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId, Lazy<Task<OrganizationO365TenantInfo>> tenantInfo)
    {
        if (!PackageContextHelper.HasGroup(cntx, "MicrosoftOnlineServices"))
        {
            return null;
        }

        var usersLicense = await CheckUsersLicenses(orgId!.Value, O365ResourceGroups.SharepointOnline);
        if (!usersLicense)
        {
            return null;
        }

        var tenantInfo1 = await tenantInfo.Value;
        if (tenantInfo1 is { AppPermissionsReadOnly: true })
        {
            return null;
        }


        var result = new MenuItem
        {
            Key = MenuItemKey.ShareSharepointOnline,
            Title = Loc["SharePointOnline"],
            Items = new List<MenuItem>()
        };


        // Reads the same Lazy task again; it has already completed, so this returns the same
        // tenant info without another remote call.
        var o365Settings2 = await tenantInfo.Value;
        if (o365Settings2?.TenantId != null)
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_SharepointOnlineSitecollections, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_SharepointOnlineStorageUsage, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_SharepointOnlineOneDriveShortcuts, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (result.Items.Count > 0)
        {
            return result;
        }

        return null;
    }
    /// <summary>
    /// Three entries that depend only on the Sharepoint Enterprise Server group; the section is
    /// dropped if AddMenuItemIfAllowed adds none of them.
    /// </summary>
    private async Task<MenuItem?> GetShareSharepointEnterpriseMenu(UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId)
    {
        if (!PackageContextHelper.HasGroup(cntx, "Sharepoint Enterprise Server"))
        {
            return null;
        }

        var result = new MenuItem
        {
            Key = MenuItemKey.ShareSharepointEnterprise,
            Title = Loc["SharepointEnterprise"],
            Items = new List<MenuItem>()
        };


        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_SharepointEnterpriseSitecollections, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_SharepointEnterpriseStorageUsage, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_SharepointEnterpriseStorageSettings, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);


        if (result.Items.Count > 0)
        {
            return result;
        }

        return null;
    }
    
    
    /// <summary>
    /// Same shape as the Enterprise builder, with its own package group and its own three entries.
    /// </summary>
    private async Task<MenuItem?> GetSharePointMenu(UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId)
    {
        if (!PackageContextHelper.HasGroup(cntx, "Sharepoint  Server"))
        {
            return null;
        }

        var result = new MenuItem
        {
            Key = MenuItemKey.ShareSharepoint,
            Title = Loc["SharePoint"],
            Items = new List<MenuItem>()
        };


        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_SharepointSitecollections, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_SharepointStorageUsage, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_SharepointStorageSettings, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);


        if (result.Items.Count > 0)
        {
            return result;
        }

        return null;
    }

    /// <summary>
    /// Requires the MicrosoftOnlineServices group and at least one user licensed for Exchange
    /// Online. Read-only tenants are hidden unless they also allow user management, and then only
    /// the email signature entry is attempted. Example: AppPermissionsReadOnly true with
    /// AppPermissionsAllowUserManagement true gives a section with at most one entry;
    /// AppPermissionsReadOnly false, or null tenant info, attempts all thirteen entries.
    /// </summary>
    private async Task<MenuItem?> GetExchangeOnlineMenu(
        UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId,
        Lazy<Task<OrganizationO365TenantInfo>> orgO365TenantInfo)
    {
        if (!PackageContextHelper.HasGroup(cntx, "MicrosoftOnlineServices"))
        {
            return null;
        }

        var usersLicense = await CheckUsersLicenses(orgId!.Value, O365ResourceGroups.ExchangeOnline);
        if (!usersLicense)
        {
            return null;
        }

        var tenantInfo = await orgO365TenantInfo.Value;
        // A null tenant info counts as not read-only, because the property pattern does not match
        // null.
        var appPermissionsReadOnly = tenantInfo is { AppPermissionsReadOnly: true };
        if (appPermissionsReadOnly && tenantInfo is not { AppPermissionsAllowUserManagement: true })
        {
            return null;
        }

        var result = new MenuItem
        {
            Key = MenuItemKey.ExchangeOnline,
            Title = Loc["ExchangeOnline"],
            Items = new List<MenuItem>()
        };

        if (!appPermissionsReadOnly)
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EoMailboxes, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EoContacts, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EoDlists, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EoDynamicDistributionLists, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EoMailEnabledSecurityGroups, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EoJournalingRules, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_ExchangeOnlineMailboxRules, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EoTransportRules, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EoRetentionPolicy, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EoRetentionPolicyTags, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EoStorageUsage, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeOnline_Disclaimers, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        // Email signature management sits outside the read-only check, so it is the one entry
        // offered to read-only tenants that allow user management.
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeOnline_EmailSignatureManagement, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

        if (result.Items.Count > 0)
        {
            return result;
        }

        return null;
    }

    /// <summary>
    /// Each entry depends on its own Exchange2007 or Exchange2013 quota. The first six depend only
    /// on their quota; the rest are also hidden for consumer users.
    /// </summary>
    private async Task<MenuItem?> GetExchangeMenu(UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId)
    {
        if (!PackageContextHelper.HasGroup(cntx, "Exchange"))
        {
            return null;
        }

        // Uses the effective user from AuthorizedUserProvider rather than the currentUser
        // argument. With no such user the exception faults the whole WhenAll in GetMenuItems and
        // the menu build fails.
        var user = await _authorizedUser.GetEffectiveUserOrNull() ?? throw new UnauthorizedAccessException();
        // Consumer mode applies only to UserRole.User together with the Exchange2007.IsConsumer
        // quota; an administrator on the same package still sees every management entry.
        var isConsumer = user.Role == UserRole.User && PackageContextHelper.HasQuota(cntx, "Exchange2007.IsConsumer");

        var result = new MenuItem
        {
            Key = MenuItemKey.Exchange,
            Title = Loc["Exchange"],
            Items = new List<MenuItem>()
        };

        if (PackageContextHelper.HasQuota(cntx, "Exchange2007.Mailboxes"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Mailboxes, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (PackageContextHelper.HasQuota(cntx, "Exchange2007.Contacts"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Contacts, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (PackageContextHelper.HasQuota(cntx, "Exchange2007.DistributionLists"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Dlists, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (PackageContextHelper.HasQuota(cntx, "Exchange2013.DynamicDistributionLists"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_DynamicDistributionLists, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (PackageContextHelper.HasQuota(cntx, "Exchange2013.JournalingRulesUsers"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Jrules, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (PackageContextHelper.HasQuota(cntx, "Exchange2007.PublicFolders"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_PublicFolders, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (!isConsumer && PackageContextHelper.HasQuota(cntx, "Exchange2007.ActiveSyncAllowed"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_ActivesyncPolicy, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        // Exchange2007.Mailboxes gates four entries: the mailboxes entry above for everyone, and
        // mailbox plans, storage usage and signatures for non-consumers only.
        if (!isConsumer && PackageContextHelper.HasQuota(cntx, "Exchange2007.Mailboxes"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Mailboxplans, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (!isConsumer && PackageContextHelper.HasQuota(cntx, "Exchange2013.MailboxRulesCount"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Exchangemailboxrules, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (!isConsumer && PackageContextHelper.HasQuota(cntx, "Exchange2013.TransportRules"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_TransportRules, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        // Exchange2013.AllowRetentionPolicy gates both the policy entry and the policy-tag entry
        // below.
        if (!isConsumer && PackageContextHelper.HasQuota(cntx, "Exchange2013.AllowRetentionPolicy"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Retentionpolicy, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (!isConsumer && PackageContextHelper.HasQuota(cntx, "Exchange2013.AllowRetentionPolicy"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Retentionpolicytag, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }
        if (!isConsumer && PackageContextHelper.HasQuota(cntx, "Exchange2007.Mailboxes"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_StorageUsage, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (!isConsumer && PackageContextHelper.HasQuota(cntx, "Exchange2007.DisclaimersAllowed"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Disclaimers, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (!isConsumer && PackageContextHelper.HasQuota(cntx, "Exchange2007.Mailboxes"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EmailSignatureManagement, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (result.Items.Count > 0)
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// The subscription dashboards need only a TenantId; the four management entries also need an
    /// application client id. The service health and groups entries are passed a null package id
    /// instead of packageId.
    /// </summary>
    private async Task<MenuItem?> GetMicrosoft365Menu(UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId, Lazy<Task<OrganizationO365TenantInfo>> tenantInfo)
    {
        if (!PackageContextHelper.HasGroup(cntx, "MicrosoftOnlineServices") || orgId == null)
        {
            return null;
        }

        var result = new MenuItem
        {
            Key = MenuItemKey.Microsoft365,
            Title = Loc["Microsoft365"],
            Items = new List<MenuItem>()
        };

        // With null tenant info both tenantId and applicationId become null, so nothing is added
        // and the section is dropped.
        var o365TenantInfo = await tenantInfo.Value;
        var tenantId = o365TenantInfo?.TenantId;
        var applicationId = o365TenantInfo?.TenantApplicationClientId;
        

        if (tenantId != null)
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_O365SubscriptionDashboard, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_O365SoftwareSubscriptionDashboard, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (tenantId != null && !string.IsNullOrEmpty(applicationId))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Microsoft365_ServiceHealth, selectedUser.UserId, null, orgId, HomeIconType.Organization);
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_OnedriveUsage, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Microsoft365_Groups, selectedUser.UserId, null, orgId, HomeIconType.Organization);
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Microsoft365_SecuritySettings, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        if (result.Items.Count > 0)
        {
            return result;
        }

        return null;
    }

    /// <summary>
    /// The O365 settings entry is attempted even without a tenant, so this section can appear for
    /// an organization with no linked tenant. The entries after it need a TenantId, most also need
    /// an application client id, and some also need an Azure plan id and the
    /// Mos.EnableAzureSubscriptions quota.
    /// </summary>
    private async Task<MenuItem?> GetAzureMenu(
        UserInfo currentUser, ITinyUser selectedUser, int? packageId,
        PackageContext cntx, int? orgId,
        Lazy<Task<OrganizationO365TenantInfo>> tenantInfo)
    {
        if (!PackageContextHelper.HasGroup(cntx, "MicrosoftOnlineServices") || orgId == null)
        {
            return null;
        }

        var result = new MenuItem
        {
            Key = MenuItemKey.Azure,
            Title = Loc["Azure"],
            Items = new List<MenuItem>()
        };

        var o365TenantInfo = await tenantInfo.Value;
        var tenantId = o365TenantInfo?.TenantId;
        var azurePlanId = o365TenantInfo?.AzurePlanId;
        var applicationId = o365TenantInfo?.TenantApplicationClientId;

        var isAzurePlanExists = !string.IsNullOrEmpty(azurePlanId);

        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_OrganizationSettingsO365Settings, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        if (tenantId != null)
        {
            if (!string.IsNullOrEmpty(applicationId))
            {
                var isAzureSubscriptionsEnabled = PackageContextHelper.HasQuota(cntx, "Mos.EnableAzureSubscriptions");
                if (isAzureSubscriptionsEnabled)
                {
                    // The Azure subscriptions and domain service entries pass null instead of the
                    // selected user's id.
                    await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_AzureSubscriptions, null,  packageId, orgId, HomeIconType.Organization);
                }
                await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_AzureSecuritySettings, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
                await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_AzureAppRegistrations, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
                // Example: with an Azure plan but without the subscriptions quota, only the alerts
                // entry is attempted from this block.
                if (isAzurePlanExists)
                {
                    if (isAzureSubscriptionsEnabled)
                    {
                        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_AzureDomainService, null, packageId, orgId, HomeIconType.Organization);
                        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_OrganizationAzureDashboard, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
                    }
                    await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_EditSettingsAzureAlerts, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
                }
                
                await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_OrganizationAzureGuestUsers, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

                // The && chain short-circuits, so the remote Log Analytics policy call is made
                // only when a plan exists and subscriptions are enabled. A failure of that call is
                // not caught here and propagates out of Build.
                if (isAzurePlanExists && isAzureSubscriptionsEnabled && await ProxyProvider.WindowsAgent.IsLogAnalyticsPolicyEnabledAsync())
                {
                    await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_LogAnalyticsWorkspaces, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
                }
            }
            // o365TenantInfo is non-null here because tenantId, read through ?., is non-null.
            // Delegated admin relationships need only a tenant that is not external; no
            // application id is required.
            if (!o365TenantInfo.IsExternalTenantBool)
            {
                await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_DelegatedAdminRelationships, selectedUser.UserId, null, orgId, HomeIconType.Organization);
            }
        }

       
        if (result.Items.Count > 0)
        {
            return result;
        }

        return null;
    }

    /// <summary>
    /// Requires the MicrosoftOnlineServices group, an orgId and a tenant with both a TenantId and
    /// an application client id. The node is returned only if at least one of its entries was
    /// added.
    /// </summary>
    private async Task<MenuItem?> BuildMicrosoft365BackupNode(UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId, Lazy<Task<OrganizationO365TenantInfo>> tenantInfo)
    {
        if (!PackageContextHelper.HasGroup(cntx, "MicrosoftOnlineServices") || orgId is null)
            return null;

        var o365TenantInfo = await tenantInfo.Value;
        if (o365TenantInfo is null 
            || o365TenantInfo.TenantId is null 
            || string.IsNullOrEmpty(o365TenantInfo.TenantApplicationClientId))
        {
            return null;
        }

        var node = new MenuItem
        {
            Key = MenuItemKey.Microsoft365Backup,   
            Title = Loc["Microsoft365Backup"] ,
            Icon = IconUi.Microsoft, 
            Items = new List<MenuItem>()
        };
        
        // Entries appear in the fixed order overview, protected items, policies, restore, history,
        // settings, minus any the helper leaves out.
        await AddMenuItemIfAllowed(node.Items, currentUser, Consts.SpaceExchangeServer_M365BackupOverview, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(node.Items, currentUser, Consts.SpaceExchangeServer_M365BackupProtectedItems, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(node.Items, currentUser, Consts.SpaceExchangeServer_M365BackupPolicies, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(node.Items, currentUser, Consts.SpaceExchangeServer_M365BackupRestore, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(node.Items, currentUser, Consts.SpaceExchangeServer_M365BackupHistory, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(node.Items, currentUser, Consts.SpaceExchangeServer_M365BackupSettings, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        
        return node.Items.Count > 0 ? node : null;
    }
       
    

    /// <summary>
    /// Depends on the HostedSolution.Organizations quota rather than a package group. The remote
    /// lookups for pending user requests and AD sync devices are wrapped, so their failures are
    /// written to the audit log and drop only the related entry instead of failing the menu.
    /// </summary>
    private async Task<MenuItem?> GetOrgMenu(UserInfo currentUser, ITinyUser selectedUser, int? packageId, PackageContext cntx, int? orgId)
    {
        if (!PackageContextHelper.HasQuota(cntx, "HostedSolution.Organizations"))
        {
            return null;
        }

        var result = new MenuItem
        {
            Key = MenuItemKey.Organization,
            Title = Loc["Organization"],
            Items = new List<MenuItem>()
        };

        if (PackageContextHelper.HasQuota(cntx, "HostedSolution.Users"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Users, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            try
            {
                // The call takes no organization argument, so the pending-requests entry depends
                // on a flag that does not vary by orgId.
                var hasPendingRequests = await ProxyProvider.Organizations.IsPendingActiveUserRequestsEnabledAsync();
                if (hasPendingRequests)
                {
                    await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_ActiveUserRequests, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
                }
            }
            catch (Exception ex)
            {
                // The audit entry records orgId as text; the users entry added above is kept.
                await ProxyProvider.Auth.WriteAuditLogAsync(
                    AuditLogSeverity.Error,
                    AuditLogSource.WspWebPortal,
                    "IsPendingActiveUserRequestsEnabled",
                    orgId.ToString(),
                    ex.ToString());
            }
        }

        if (PackageContextHelper.HasQuota(cntx, "HostedSolution.DeletedUsers"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_DeletedUsers, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }
        // These four organization entries are attempted for every package that has the
        // Organizations quota.
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Organizations, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_OrganizationSettingsGeneralSettings, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_UserRoleDefinitions, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_OrganizationHome, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

        if (PackageContextHelper.HasQuota(cntx, "HostedSolution.Users"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_UsersReport, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        // orgId.HasValue always holds on the GetMenuItems path, and it also guards the .Value used
        // below.
        if (PackageContextHelper.HasQuota(cntx, "HostedSolution.AdSyncUsers") && orgId.HasValue)
        {
            try
            {
                // Permission is checked before the remote device call, so users without
                // OrganizationADSyncView never trigger that call.
                var hasPerm = await PeerRoleService.HasPerm(currentUser, PeerPerm.OrganizationADSyncView, RoleAccessTypeUi.Organization, false);
                if (hasPerm)
                {
                    // WaitAsync stops waiting after five seconds and throws
                    // OperationCanceledException. The token does not cancel the underlying proxy
                    // call, which may still finish in the background.
                    using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
                    var devices = await ProxyProvider.WindowsAgent.GetAdSyncEnabledDevicesAsync(orgId.Value).WaitAsync(cts.Token);
                    // A null or empty device array leaves the remote-users entry out.
                    if (devices != null && devices.Length > 0)
                    {
                        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_DevicesRemoteUsers, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // OperationCanceledException must be caught before the general Exception clause; a
                // timeout is logged as a warning and any other failure as an error, and both only
                // skip the remote-users entry.
                await ProxyProvider.Auth.WriteAuditLogAsync(
                    AuditLogSeverity.Warning,
                    AuditLogSource.WspWebPortal,
                    "GetAdSyncEnabledDevices",
                    orgId.ToString(),
                    "Timed out after 5s — DevicesRemoteUsers skipped.");
            }
            catch (Exception ex)
            {
                await ProxyProvider.Auth.WriteAuditLogAsync(
                    AuditLogSeverity.Error,
                    AuditLogSource.WspWebPortal,
                    "GetAdSyncEnabledDevices",
                    orgId.ToString(),
                    ex.ToString());
            }
        }

        if (PackageContextHelper.HasQuota(cntx, "HostedSolution.SecurityGroups"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_SecurGroups, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        // Password settings are attempted whatever the package quotas.
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_OrganizationSettingsPasswordSettings, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);

        if (PackageContextHelper.HasQuota(cntx, "HostedSolution.Locations"))
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Locations, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_AllLocationsIpAddresses, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        // Packages without Exchange mailboxes get the organization domains entry only if they have
        // HostedSolution.Domains. Packages with mailboxes get the Exchange domains entry instead,
        // with no domains quota check.
        if (!PackageContextHelper.HasQuota(cntx, "Exchange2007.Mailboxes"))
        {
            if (PackageContextHelper.HasQuota(cntx, "HostedSolution.Domains"))
            {
                await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_OrgDomains, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
            }
        }
        else
        {
            await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_Domains, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);
        }

        // Integrations are attempted whatever the package quotas, as the last organization entry.
        await AddMenuItemIfAllowed(result.Items, currentUser, Consts.SpaceExchangeServer_OrganizationIntegrations, selectedUser.UserId, packageId, orgId, HomeIconType.Organization);


        if (result.Items.Count > 0)
        {
            return result;
        }
        return null;

    }

    /// <summary>
    /// Returns null when GetMenuItems produced nothing, so callers must handle a missing
    /// Organizations node. Otherwise every section becomes a child of one Organizations root with
    /// the workspace icon.
    /// </summary>
    public async Task<MenuItem?> Build(UserInfo currentUser, ITinyUser selectedUser, int? packageId, int? orgId)
    {
        var result = await GetMenuItems(currentUser, selectedUser, packageId, orgId);
        if (result.Count > 0)
        {
            return new MenuItem
            {
                Key = MenuItemKey.Organizations,
                Title = Loc["Organizations"],
                Icon = IconUi.Workspace,
                Items = result
            };
        }
        return null;
    }
}
