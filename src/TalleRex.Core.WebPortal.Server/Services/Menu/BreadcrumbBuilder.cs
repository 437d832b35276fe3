/*
 * Builds the portal's breadcrumb trail and its package/organization picker from the current URL,
 * the acting user and backend lookups made through the proxy provider. GetBreadcrumbs first lists
 * the selected user's parent accounts. It then adds either fixed PAM crumbs or crumbs taken from
 * the URL path, then a crumb for the page's default control, and last one page-specific block
 * whose helpers fetch entity names for Exchange, servers, policies, asset manager and ecommerce
 * records. The helpers append through AddBreadcrumb, which drops blank titles and titles already
 * present, so an earlier crumb wins over a later one with the same text. Peer role permission
 * checks gate the lookups that read other users' data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Services.Menu;

/// <summary>
/// Holds no mutable fields; within one call, all state lives in the breadcrumb list passed from
/// method to method.
/// </summary>
public class BreadcrumbBuilder(
    IStringLocalizer<BreadcrumbBuilder> loc,
    IProxyProvider proxyProvider,
    PackageContextService packageContextService,
    PeerRoleService peerRoleService,
    IAuthController authController,
    MailTemplatesService mailTemplatesService,
    PoliciesService policiesService)
    : IScopedService
{
    /// <summary>
    /// Produces a flat list in which each package of the selected user is followed by its
    /// organizations, with at most one entry marked active. Returns an empty list when the selected
    /// user cannot be resolved, and null when that user is an Admin or Administrator.
    /// </summary>
    public async Task<IEnumerable<DropDownItem>> GetPackageOrgSelectorItems(UserInfo authorizedEffectiveUser, int selectedUserId, int? packageId, int? orgId)
    {
        List<DropDownItem> result = [];

        // Null means either that the caller lacks user-account read permission or that the user
        // was not found; both give an empty list.
        var selectedUser = await GetSelectedTinyUserAsync(authorizedEffectiveUser, selectedUserId);
        if (selectedUser == null)
        {
            return result;
        }

        IEnumerable<DataRow> dataRows;
        switch (selectedUser.Role)
        {
            // These roles get null rather than an empty list, so the result tells "no picker"
            // apart from "no items".
            case UserRole.Admin:
            case UserRole.Administrator:
                return null;
            default:
                var packages = await proxyProvider.Packages.GetRawMyPackagesAsync(selectedUserId);
                // Only the first table of the returned DataSet is read; each row must carry
                // PackageID and PackageName columns or the casts below throw.
                dataRows = packages.Tables[0].Rows.Cast<DataRow>();
                break;
        }

        // Once one entry is flagged, later entries with matching ids stay inactive.
        var activeSet = false;

        foreach (var packageRow in dataRows)
        {
            var pckId = (int)packageRow["PackageID"];
            var pckName = (string)packageRow["PackageName"];

            // One organization lookup is made per package, so backend calls grow with the number
            // of packages.
            var pckOrgs = await proxyProvider.Organizations.GetOrganizationsAsync(pckId, false);

            var organizations = pckOrgs;

            // The package item links to the selected user's home page scoped to this package;
            // organization items below also pass the organization id.
            var pckItem = new DropDownItem
            {
                Icon = IconUi.Layers,
                Text = pckName,
                Url = UrlInfo.BuildUrl(Consts.Control.Home_Index, selectedUser.UserId, pckId)
            };

            // Check Package is active:
            // No organization => this package is active
            // Organization specified => this package (without organizations) is NOT active
            if (!activeSet && !orgId.HasValue
                           && (organizations == null || organizations.Length == 0)
                           && packageId == pckId)
            {
                pckItem.IsActive = true;
                activeSet = true;
            }

            // The package is added before its organizations, so each package is listed directly
            // above them.
            result.Add(pckItem);

            // A null array means no organization items follow; an empty array simply loops zero
            // times.
            if (organizations == null)
            {
                continue;
            }

            foreach (var organization in organizations)
            {
                var org = new DropDownItem
                {
                    Icon = IconUi.Users,
                    Text = organization.Name,
                    Url = UrlInfo.BuildUrl(Consts.Control.Home_Index, selectedUser.UserId, pckId, organization.Id)
                };
                // With orgId = 7 and package 3 holding organizations 5 and 7, the package item
                // stays inactive because orgId is set, and organization 7 is flagged.
                if (!activeSet && organization.Id == orgId)
                {
                    org.IsActive = true;
                    activeSet = true;
                }

                result.Add(org);
            }
        }

        return result;
    }

    /// <summary>
    /// Assembles the trail in a fixed order: account hierarchy, PAM or path crumbs, the page's
    /// default control, then one page-specific block chosen by pageId. Because AddBreadcrumb skips
    /// titles already present, a later crumb whose text matches an earlier one is dropped.
    /// </summary>
    public async Task<BreadcrumbItem[]> GetBreadcrumbs(UserInfo authorizedEffectiveUser, UserInfo currentUser, int? selectedUserId, int? packageId, int? orgId, UrlInfo url)
    {
        // Empty when the current user lacks user-account read permission, when the selected id is
        // missing or not positive, or when access to that user is denied; then no hierarchy crumbs
        // appear.
        var parents = await GetUserParentsAsync(currentUser, selectedUserId);
        var result = new List<BreadcrumbItem>();
        // The two global Exchange rule pages are handled as the user account policy settings page,
        // so they get that page's default-control crumb and the policy branch below.
        var pageId = url.Control?.Page == Consts.Page.GlobalExchangeMailboxRules || url.Control?.Page == Consts.Page.GlobalExchangeOnlineTransportRules
            ? Consts.Page.UserAccountPolicySettings
            : url.Control?.Page;

        var control = url.Control;

        for (var i = 0; i < parents.Length; i++)
        {
            var parent = parents[i];
            // True only for the last parent when there are at least two, and only if the effective
            // user is Admin or Administrator with user-account read permission. The permission
            // call runs only after the cheaper checks pass. For parents [A, B, C], at i = 2 a
            // customers-list crumb for B is inserted before C.
            var isCurrentUserOrAdmin = i == parents.Length - 1 && parents.Length > 1 &&
                                       authorizedEffectiveUser.Role is UserRole.Admin or UserRole.Administrator &&
                                       await peerRoleService.HasPerm(authorizedEffectiveUser, PeerPerm.UserAccounts, RoleAccessTypeUi.Read, false);

            if (isCurrentUserOrAdmin)
            {
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = Consts.Control.UserCustomers_Index.Title,
                    Url = UrlInfo.BuildUrl(Consts.Control.UserCustomers_Index, parents[i - 1].UserId)
                });
            }

            var item = new BreadcrumbItem
            {
                Title = parent.UserName,
                Url = UrlInfo.BuildUrl(Consts.Control.Home_Index, parent.UserId),
                Icon = parent.UserId == selectedUserId && parent.UserId != authorizedEffectiveUser.UserId ? IconUi.Users : null
            };

            // Added directly rather than through AddBreadcrumb, so parent accounts with equal
            // names all appear, and any later crumb with a matching title is the one skipped.
            result.Add(item);
        }

        // PAM pages get their fixed trail and skip path-derived crumbs; every other page falls
        // back to crumbs built from the URL path.
        if (!BuildPamBreadcrumbs(result, pageId, control, selectedUserId))
        {
            BuildPathBasedBreadcrumbs(url, result, selectedUserId);
        }

        if (pageId != null)
        {
            // The page's default control supplies the title and link of the page-level crumb.
            var pageTitle = Consts.Control.GetDefault(pageId);

            // When the device mapping index or one of its child controls is shown, that index
            // replaces the default control in the page-level crumb.
            if (control == Consts.Control.UserAccountPolicySettings_AssetManagerDeviceMappingIndex ||
                control?.Parent == Consts.Control.UserAccountPolicySettings_AssetManagerDeviceMappingIndex)
            {
                pageTitle = Consts.Control.UserAccountPolicySettings_AssetManagerDeviceMappingIndex;
            }

            // On the Exchange server page, the page-level crumb is left out when its default
            // control is the organizations list.
            var hideExchangeOrganizationsBreadcrumbItem = pageId == Consts.Page.SpaceExchangeServer &&
                                                          pageTitle == Consts.Control.SpaceExchangeServer_Organizations;
            if (!hideExchangeOrganizationsBreadcrumbItem)
            {
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = pageTitle.Title,
                    Url = UrlInfo.BuildUrl(pageTitle, selectedUserId, packageId)
                });
            }
        }

        // Only a positive organization id triggers the name lookup; null or zero skips the whole
        // Exchange block.
        if (pageId == Consts.Page.SpaceExchangeServer && orgId is > 0)
        {
            // Get organization name for Exchange Server pages with orgId
            var orgName = await proxyProvider.Organizations.GetOrganizationNameAsync(orgId.Value);
            // The organization-name crumb links to the organization home and comes before the
            // control crumb.
            AddBreadcrumb(result, new BreadcrumbItem
            {
                Title = orgName,
                Url = UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_OrganizationHome, selectedUserId, packageId, orgId)
            });

            // Prefers the control's parent, so a child screen shows its parent section as the
            // crumb.
            var controlToAdd = control?.Parent ?? control;
            if (controlToAdd == Consts.Control.SpaceExchangeServer_O365DomainSettings ||
                controlToAdd == Consts.Control.SpaceExchangeServer_O365DomainVerification)
            {
                // Check if organization has Exchange quota to determine which breadcrumb to show
                if (packageId is > 0)
                {
                    // The cached package context is checked for the mailbox quota: with it, the
                    // O365 domain screens show the Domains crumb; without it, the OrgDomains
                    // crumb. When packageId is missing or not positive, the O365 control itself is
                    // kept.
                    var package = await packageContextService.GetCachedPackageContext(packageId.Value, true);
                    controlToAdd = PackageContextHelper.HasQuota(package, "Exchange2007.Mailboxes")
                        ? Consts.Control.SpaceExchangeServer_Domains
                        : Consts.Control.SpaceExchangeServer_OrgDomains;
                }
            }

            // A control flagged as default adds nothing here; the link carries the user, package
            // and organization ids.
            if (controlToAdd != null && !controlToAdd.IsDefault)
            {
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = controlToAdd.Title,
                    Url = UrlInfo.BuildUrl(controlToAdd, selectedUserId, packageId, orgId)
                });
            }
        }
        else if (pageId == Consts.Page.Ecommerce)
        {
            // The crumbs depend on the ecommerce control and its query parameters; a control not
            // handled there adds nothing.
            await BuildEcommerce(authorizedEffectiveUser, selectedUserId, url, result);
        }
        else if (pageId == Consts.Page.Servers && !string.IsNullOrEmpty(url.Query[QueryParam.Servers_All_ServerId]))
        {
            //Server info
            var serverInfo = await GetServerInfoAsync(authorizedEffectiveUser, url);
            // GetServerInfoAsync returns null without user-account read permission, and then no
            // server crumb is added.
            if (serverInfo != null)
            {
                // The server crumb links to the server edit screen with only the server id, and no
                // user or package.
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = serverInfo.ServerName,
                    Url = UrlInfo.BuildUrl(Consts.Control.Servers_EditServer,
                        queryParams: new()
                        {
                            { QueryParam.Servers_All_ServerId, $"{serverInfo.ServerId}" }
                        })
                });
            }
        }
        else if (pageId == Consts.Page.UserAccountPolicySettings)
        {
            // On category and asset type screens, section and category crumbs go before the
            // control crumb, so the trail reads section, category, then the screen.
            await BuildAssets(url, result);

            // The parent crumb is added only for a distinct, non-default parent, so a control that
            // names itself as parent does not produce a second crumb.
            if (control?.Parent != null && !control.Parent.IsDefault && control.Parent != control)
            {
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = control.Parent.Title,
                    Url = UrlInfo.BuildUrl(control.Parent, selectedUserId, packageId, orgId)
                });
            }

            if (control != null && !control.IsDefault)
            {
                var controlTitle = control.Title;
                // The policy lookup runs for the selected user, or for the effective user when
                // none is selected; a null or empty result keeps the control's own title.
                var mailTemplateTitle = await GetPolicyTitleAsync(url, selectedUserId ?? authorizedEffectiveUser.UserId);
                if (!string.IsNullOrEmpty(mailTemplateTitle))
                {
                    controlTitle = mailTemplateTitle;
                }

                // Only the settings control, settings name and id parameters present in the
                // current URL are copied, so the crumb link reopens the same settings item.
                var queryParams = new QueryParams();
                var settingType = url.Query[QueryParam.UserAccountPolicySettings_SettingsControl];
                var settingName = url.Query[QueryParam.UserAccountPolicySettings_SettingsName];
                if (!string.IsNullOrEmpty(settingType))
                {
                    queryParams.Add(QueryParam.UserAccountPolicySettings_SettingsControl, settingType);
                }

                if (!string.IsNullOrEmpty(settingName))
                {
                    queryParams.Add(QueryParam.UserAccountPolicySettings_SettingsName, settingName);
                }
                
                var paramId = url.Query[QueryParam.Id];
                if (!string.IsNullOrEmpty(paramId))
                {
                    queryParams.Add(QueryParam.Id, paramId);
                }
                
                // The URL keeps user, package and organization ids together with the copied
                // parameters.
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = controlTitle,
                    Url = UrlInfo.BuildUrl(control, selectedUserId, packageId, orgId, queryParams)
                });
            }
        }
        else if (pageId == Consts.Page.DocumentationSettingsAssetManager)
        {
            await BuildAssets(url, result);

            if (control != null && !control.IsDefault)
            {
                var controlTitle = control.Title;

                var idParam = url.Query[QueryParam.Id];
                // The id is parsed once and used for whichever entity the control edits. A
                // non-numeric id, or any other control, keeps the control title.
                if (!string.IsNullOrEmpty(idParam) && int.TryParse(idParam, out var categoryId))
                {
                    if (control == Consts.Control.UserAccountPolicySettings_AssetManagerAssetTypesEdit)
                    {
                        var assetType = await proxyProvider.AssetManager.GetAssetTypeAsync(categoryId);
                        controlTitle = assetType.Name;
                    }
                    else if (control == Consts.Control.UserAccountPolicySettings_AssetManagerCategoriesEdit)
                    {
                        var category = await proxyProvider.AssetManager.GetCategoryAsync(categoryId);
                        controlTitle = category.Name;
                    }
                    else if (control == Consts.Control.UserAccountPolicySettings_AssetManagerSectionsEdit)
                    {
                        var category = await proxyProvider.AssetManager.GetSectionAsync(categoryId);
                        controlTitle = category.Name;
                    }
                }

                // This crumb has no URL and only carries the screen or entity name.
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = controlTitle
                });
            }
        }
        else if (pageId == Consts.Page.DocumentationAssetManagerAssets)
        {
            if (control != null && !control.IsDefault)
            {
                var assetTitle = control.Title;

                var idParam = url.Query[QueryParam.Id];
                // When the id parses, the asset's own name replaces the control title.
                if (!string.IsNullOrEmpty(idParam) && int.TryParse(idParam, out var assetId))
                {
                    var asset = await proxyProvider.AssetManager.GetAssetAsync(assetId);
                    assetTitle = asset.Name;
                }

                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = assetTitle
                });
            }
        }
        else if (pageId == Consts.Page.SchedulingGroupsSettings && control != null && !control.IsDefault)
        {
            // The title comes from the localizer rather than from the control.
            AddBreadcrumb(result, new BreadcrumbItem
            {
                Title = loc["Breadcrumb.SchedulingGroupsSettings"],
                Url = UrlInfo.BuildUrl(control, selectedUserId, packageId, orgId)
            });
        }
        else if (pageId == Consts.Page.UserAccountMailTemplateSettings && control != null && !control.IsDefault)
        {
            // With no settings name in the query the control title is used; otherwise the mail
            // template lookup supplies the title, falling back to the raw name.
            var settingsName = url.Query[QueryParam.UserAccountMailTemplateSettings_SettingsName];
            var mailTemplateTitle = !string.IsNullOrEmpty(settingsName)
                ? GetMailTemplateTitle(settingsName, selectedUserId ?? authorizedEffectiveUser.UserId)
                : control.Title;

            AddBreadcrumb(result, new BreadcrumbItem
            {
                Title = mailTemplateTitle,
                Url = UrlInfo.BuildUrl(control, selectedUserId, packageId, orgId)
            });
        }

        return result.ToArray();
    }

    /// <summary>
    /// Acts only for the four category and asset type add/edit controls: all four get a section
    /// crumb, and the asset type ones also get a category crumb. Any other control adds nothing.
    /// </summary>
    private async Task BuildAssets(UrlInfo url, List<BreadcrumbItem> result)
    {
        var control = url.Control;
        var isCategories = control == Consts.Control.UserAccountPolicySettings_AssetManagerCategoriesEdit ||
                           control == Consts.Control.UserAccountPolicySettings_AssetManagerCategoriesAdd;
        var isTypesManagement = control == Consts.Control.UserAccountPolicySettings_AssetManagerAssetTypesEdit ||
                                control == Consts.Control.UserAccountPolicySettings_AssetManagerAssetTypesAdd;

        if (isCategories || isTypesManagement)
        {
            await BuildAssetSection(url, result, control);
        }

        // Runs after the section crumb, so the category crumb sits between the section and the
        // screen.
        if (isTypesManagement)
        {
            await BuildAssetCategory(url, result, control);
        }
    }

    /// <summary>
    /// Finds the category that owns the current asset type screen. When adding, it comes from the
    /// category id query parameter; when editing, from the edited asset type. A missing parameter
    /// falls back to "0", and a non-numeric value makes int.Parse throw.
    /// </summary>
    private async Task BuildAssetCategory(UrlInfo url, List<BreadcrumbItem> result, Consts.Control control)
    {
        var categoryId = 0;
        if (control == Consts.Control.UserAccountPolicySettings_AssetManagerAssetTypesAdd)
        {
            categoryId = int.Parse(url.Query[QueryParam.DocumentationAssets_CategoryId] ?? "0");
        }
        else if (control == Consts.Control.UserAccountPolicySettings_AssetManagerAssetTypesEdit)
        {
            var item = await proxyProvider.AssetManager.GetAssetTypeAsync(int.Parse(url.Query[QueryParam.Id] ?? "0"));
            categoryId = item.CategoryId;
        }

        // The category name is fetched for the resolved id, and the crumb links to the category
        // edit screen with only that id.
        AddBreadcrumb(result, new BreadcrumbItem
        {
            Title = (await proxyProvider.AssetManager.GetCategoryAsync(categoryId)).Name,
            Url = UrlInfo.BuildUrl(Consts.Control.UserAccountPolicySettings_AssetManagerCategoriesEdit,
                queryParams: new()
                {
                    { QueryParam.Id, categoryId.ToString() }
                })
        });
    }

    /// <summary>
    /// Resolves the section for the current screen by walking up the hierarchy. Category add reads
    /// the section id from the query. Category edit reads it from the category. Asset type add
    /// reads it from the category named in the query. Any other control is taken as asset type
    /// edit: asset type, then category, then section.
    /// </summary>
    private async Task BuildAssetSection(UrlInfo url, List<BreadcrumbItem> result, Consts.Control control)
    {
        int sectionId = 0;
        if (control == Consts.Control.UserAccountPolicySettings_AssetManagerCategoriesAdd)
        {
            sectionId = int.Parse(url.Query[QueryParam.DocumentationAssets_SectionId] ?? "0");
        }
        else if (control == Consts.Control.UserAccountPolicySettings_AssetManagerCategoriesEdit)
        {
            var item = await proxyProvider.AssetManager.GetCategoryAsync(int.Parse(url.Query[QueryParam.Id] ?? "0"));
            sectionId = item.SectionId;
        }
        else if (control == Consts.Control.UserAccountPolicySettings_AssetManagerAssetTypesAdd)
        {
            var item = await proxyProvider.AssetManager.GetCategoryAsync(int.Parse(url.Query[QueryParam.DocumentationAssets_CategoryId] ?? "0"));
            sectionId = item.SectionId;
        }
        else
        {
            // Two backend calls: the asset type yields its category, and the category yields its
            // section. BuildAssets calls this method for only four controls, so only asset type
            // edit reaches this branch.
            var item = await proxyProvider.AssetManager.GetAssetTypeAsync(int.Parse(url.Query[QueryParam.Id] ?? "0"));
            sectionId = (await proxyProvider.AssetManager.GetCategoryAsync(item.CategoryId)).SectionId;
        }

        // The section crumb links to the section edit screen with only the section id.
        AddBreadcrumb(result, new BreadcrumbItem
        {
            Title = (await proxyProvider.AssetManager.GetSectionAsync(sectionId)).Name,
            Url = UrlInfo.BuildUrl(Consts.Control.UserAccountPolicySettings_AssetManagerSectionsEdit,
                queryParams: new()
                {
                    { QueryParam.Id, sectionId.ToString() }
                })
        });
    }

    /// <summary>
    /// Adds crumbs for subscription, payment profile, purchase and transaction screens. Record and
    /// parent ids come from the query string, and subscription captions come from
    /// GetEcSubscriptionCaptionAsync.
    /// </summary>
    private async Task BuildEcommerce(UserInfo currentUser, int? selectedUserId, UrlInfo url, List<BreadcrumbItem> result)
    {
        var control = url.Control;

        if (control == Consts.Control.Ecommerce_SubscriptionsEdit ||
            control == Consts.Control.Ecommerce_SubscriptionsTransactions ||
            control == Consts.Control.Ecommerce_SubscriptionsAddons)
        {
            var recordId = url.Query[QueryParam.Ecommerce_All_RecordId];
            // Without a record id nothing is added, since there is no subscription to name.
            if (string.IsNullOrEmpty(recordId))
            {
                return;
            }

            var parentId = url.Query[QueryParam.Ecommerce_All_ParentId];
            // The record counts as a top-level subscription only when the parent parameter is
            // absent; otherwise three crumbs trace the parent, its add-ons tab and the add-on. If
            // the add-on caption equals the parent caption, AddBreadcrumb drops the add-on crumb.
            if (parentId == null)
            {
                //Subscriptions
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = await GetEcSubscriptionCaptionAsync(currentUser, selectedUserId, recordId),
                    Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_SubscriptionsEdit, selectedUserId,
                        queryParams: new()
                        {
                            { QueryParam.Ecommerce_All_RecordId, recordId }
                        })
                });
            }
            else
            {
                //Parent
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = await GetEcSubscriptionCaptionAsync(currentUser, selectedUserId, parentId),
                    Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_SubscriptionsEdit, selectedUserId,
                        queryParams: new()
                        {
                            { QueryParam.Ecommerce_All_RecordId, parentId }
                        })
                });

                //Addons
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = Consts.Control.Ecommerce_SubscriptionsAddons.Title,
                    Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_SubscriptionsEdit, selectedUserId,
                        queryParams: new()
                        {
                            { QueryParam.Ecommerce_All_RecordId, parentId },
                            { QueryParam.Tab, "AddOns" }
                        })
                });

                //Addon
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = await GetEcSubscriptionCaptionAsync(currentUser, selectedUserId, recordId),
                    Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_SubscriptionsEdit, selectedUserId,
                        queryParams: new()
                        {
                            { QueryParam.Ecommerce_All_RecordId, recordId },
                            { QueryParam.Ecommerce_All_ParentId, parentId },
                        })
                });
            }
        }
        else if (control == Consts.Control.Ecommerce_PaymentProfilesEdit)
        {
            // The tab value is the enum's numeric value written as a plain decimal string, so the
            // link opens the subscriptions screen on the payment profiles tab.
            AddBreadcrumb(result, new BreadcrumbItem
            {
                Title = Consts.Control.Ecommerce_PaymentProfiles.Title,
                Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_Subscriptions, selectedUserId,
                    queryParams: new QueryParams
                    {
                        { QueryParam.Tab, ((int)EcommerceViewTab.PaymentProfiles).ToString("D") }
                    })
            });
        }
        else if (control == Consts.Control.Ecommerce_SubscriptionsBuy)
        {
            // When buying an add-on, the parent and its add-ons tab start the trail; a purchase
            // with no parent parameter adds nothing.
            var parentId = url.Query[QueryParam.Ecommerce_All_ParentId];
            if (parentId != null)
            {
                //Parent
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = await GetEcSubscriptionCaptionAsync(currentUser, selectedUserId, parentId),
                    Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_SubscriptionsEdit, selectedUserId,
                        queryParams: new()
                        {
                            { QueryParam.Ecommerce_All_RecordId, parentId }
                        })
                });

                //Addons
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = Consts.Control.Ecommerce_SubscriptionsAddons.Title,
                    Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_SubscriptionsEdit, selectedUserId,
                        queryParams: new()
                        {
                            { QueryParam.Ecommerce_All_RecordId, parentId },
                            { QueryParam.Tab, "AddOns" }
                        })
                });
            }
        }
        else if (control == Consts.Control.Ecommerce_SubscriptionsTransactionsEdit)
        {
            // Transaction edit screens need the subscription id, and without it nothing is added.
            // With a parent, the trail is parent, subscription, transactions; without one, it is
            // subscription, transactions. The transactions link carries the parent id when there
            // is one.
            var queryId = url.Query[QueryParam.Ecommerce_All_SubscriptionId];
            if (!string.IsNullOrEmpty(queryId))
            {
                var parentId = url.Query[QueryParam.Ecommerce_All_ParentId];
                if (parentId == null)
                {
                    //Subscriptions
                    AddBreadcrumb(result, new BreadcrumbItem
                    {
                        Title = await GetEcSubscriptionCaptionAsync(currentUser, selectedUserId, queryId),
                        Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_SubscriptionsEdit, selectedUserId,
                            queryParams: new()
                            {
                                { QueryParam.Ecommerce_All_RecordId, queryId }
                            })
                    });

                    //Transactions
                    AddBreadcrumb(result, new BreadcrumbItem
                    {
                        Title =  Consts.Control.Ecommerce_SubscriptionsTransactions.Title,
                        Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_SubscriptionsTransactions, selectedUserId,
                            queryParams: new()
                            {
                                { QueryParam.Ecommerce_All_RecordId, queryId }
                            })
                    });
                }
                else
                {
                    //Parent
                    AddBreadcrumb(result, new BreadcrumbItem
                    {
                        Title = await GetEcSubscriptionCaptionAsync(currentUser, selectedUserId, parentId),
                        Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_SubscriptionsEdit, selectedUserId,
                            queryParams: new()
                            {
                                { QueryParam.Ecommerce_All_RecordId, parentId }
                            })
                    });

                    //Subscriptions
                    AddBreadcrumb(result, new BreadcrumbItem
                    {
                        Title = await GetEcSubscriptionCaptionAsync(currentUser, selectedUserId, queryId),
                        Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_SubscriptionsEdit, selectedUserId,
                            queryParams: new()
                            {
                                { QueryParam.Ecommerce_All_RecordId, queryId }
                            })
                    });

                    //Transactions
                    AddBreadcrumb(result, new BreadcrumbItem
                    {
                        Title = loc["Ecommerce.Transactions"],
                        Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_SubscriptionsTransactions, selectedUserId,
                            queryParams: new()
                            {
                                { QueryParam.Ecommerce_All_RecordId, queryId },
                                { QueryParam.Ecommerce_All_ParentId, parentId },
                            })
                    });
                }
            }
        }
        else if (control == Consts.Control.Ecommerce_TransactionsEdit)
        {
            // The standalone transaction edit screen links back to the selected user's
            // transactions list.
            AddBreadcrumb(result, new BreadcrumbItem
            {
                Title = loc["Ecommerce.Transactions"],
                Url = UrlInfo.BuildUrl(Consts.Control.Ecommerce_Transactions, selectedUserId),
            });
        }

    }

    /// <summary>
    /// Returns false for non-PAM pages so the caller builds path crumbs. Returns true for the three
    /// PAM pages even when it adds nothing, as on the PAM page with no control or a default
    /// control.
    /// </summary>
    private bool BuildPamBreadcrumbs(List<BreadcrumbItem> result, Page pageId, Consts.Control control, int? selectedUserId)
    {
        var isPamRelatedPage = pageId == Page.DocumentationPrivilegedAccessManagement ||
                               pageId == Consts.Page.DocumentationPAMRequestHistory ||
                               pageId == Consts.Page.PrivilegedAccessRequestReview;
        if (!isPamRelatedPage)
        {
            return false;
        }

        var isDefaultPamPage = pageId == Consts.Page.DocumentationPrivilegedAccessManagement &&
                               (control == null || control.IsDefault);

        if (!isDefaultPamPage)
        {
            // Every other PAM screen starts with the PAM index crumb.
            AddBreadcrumb(result, new BreadcrumbItem
            {
                Title = Consts.Control.DocumentationPrivilegedAccessManagement_Index.Title,
                Url = UrlInfo.BuildUrl(control: Consts.Control.DocumentationPrivilegedAccessManagement_Index, userId: selectedUserId)
            });

            // The request review page adds the request history crumb, and other PAM management
            // screens add their own control crumb. The request history page gets only the index
            // crumb here.
            if (pageId == Consts.Page.PrivilegedAccessRequestReview)
            {
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = Consts.Control.DocumentationPAMRequestHistory_Index.Title,
                    Url = UrlInfo.BuildUrl(control: Consts.Control.DocumentationPAMRequestHistory_Index, userId: selectedUserId)
                });
            }
            else if (pageId == Consts.Page.DocumentationPrivilegedAccessManagement && control != null)
            {
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = control.Title,
                    Url = UrlInfo.BuildUrl(control: control, userId: selectedUserId)
                });
            }
        }

        return true;
    }

    /// <summary>
    /// Turns URL path segments into crumbs, leaving out the last two segments and any path under
    /// "organizations". Example: "/documentation/settings/asset-manager/categories/edit" keeps
    /// documentation, settings and asset-manager, skips asset-manager, and adds localized
    /// Documentation and Settings crumbs.
    /// </summary>
    private void BuildPathBasedBreadcrumbs(UrlInfo url, List<BreadcrumbItem> result, int? selectedUserId)
    {
        if (url.OriginUrl == null)
        {
            return;
        }

        // Resolving against a fixed absolute base lets a relative origin URL be parsed; only
        // LocalPath is used, so query string and fragment are ignored.
        var uri = new Uri(new Uri("http://localhost/"), url.OriginUrl);
        var pathParts = uri.LocalPath.Split('/', StringSplitOptions.RemoveEmptyEntries);

        // Paths with two or fewer segments, and paths starting with "organizations", produce no
        // path crumbs.
        if (pathParts.Length <= 2 || pathParts[0] == "organizations")
        {
            return;
        }

        // The last two segments are never turned into crumbs.
        var pathPartsToProcess = pathParts.Take(pathParts.Length - 2).ToArray();

        for (int i = 0; i < pathPartsToProcess.Length; i++)
        {
            var pathPart = pathPartsToProcess[i];

            if (pathPart == "asset-manager")
            {
                continue;
            }

            // A segment whose title matches any crumb already present, ignoring case, is skipped.
            var title = GetPathPartTitle(pathPart);
            
            var alreadyExists = result.Any(breadcrumb => 
                breadcrumb.Title?.Equals(title, StringComparison.OrdinalIgnoreCase) ?? false);
            
            if (!alreadyExists)
            {
                // Most segments get no URL from GetPathPartUrl, so their crumbs carry only a
                // title.
                AddBreadcrumb(result, new BreadcrumbItem
                {
                    Title = title,
                    Url = GetPathPartUrl(pathPart, selectedUserId)
                });
            }
        }
    }

    /// <summary>
    /// Known segments map to localized strings. Any other segment is title-cased after hyphens and
    /// underscores become spaces; for example "access_log-view" becomes "Access Log View".
    /// </summary>
    private string GetPathPartTitle(string pathPart)
    {
        return pathPart switch
        {
            "ecommerce" => loc["Breadcrumb.Subscriptions"],
            "documentation" => loc["Breadcrumb.Documentation"],
            "settings" => loc["Breadcrumb.Settings"],
            "policies" => loc["Breadcrumb.Policies"],
            "notes" => loc["Breadcrumb.Notes"],
            "passwords" => loc["Breadcrumb.Passwords"],
            "certificates" => loc["Breadcrumb.Certificates"],
            "photo-gallery" => loc["Breadcrumb.PhotoGallery"],
            "pam-access-history" => loc["Breadcrumb.PamAccessHistory"],
            "privileged-access-management" => loc["Breadcrumb.PrivilegedAccessManagement"],
            "privileged-access-request-review" => loc["Breadcrumb.PrivilegedAccessRequestReview"],
            "organizations" => loc["Breadcrumb.Organizations"],
            "organization" => loc["Breadcrumb.Organization"],
            _ => string.Join(" ", pathPart.Replace("-", " ").Replace("_", " ").Split(' ')
                .Select(word => char.ToUpper(word[0]) + word.Substring(1).ToLower()))
        };
    }

    /// <summary>
    /// Only "policies" and "assets" get links: the policies link has no user id, while the assets
    /// link carries the selected user. Every other segment returns null.
    /// </summary>
    private string? GetPathPartUrl(string pathPart, int? selectedUserId)
    {
        return pathPart switch
        {
            "policies" => UrlInfo.BuildUrl(Consts.Control.UserAccountPolicySettings_Index),
            "assets" => UrlInfo.BuildUrl(Consts.Control.DocumentationAssetManager_AssetIndex, selectedUserId),
            _ => null
        };
    }

    /// <summary>
    /// When the ids match, returns the effective user without any backend call. For another user it
    /// requires user-account read permission, fetches the user and copies the four fields into a
    /// new TinyUser. Returns null when permission is missing or the user is unknown.
    /// </summary>
    private async Task<TinyUser> GetSelectedTinyUserAsync(UserInfo authorizedEffectiveUser, int selectedUserId)
    {
        if (selectedUserId == authorizedEffectiveUser.UserId)
        {
            return new TinyUser
            {
                UserId = authorizedEffectiveUser.UserId,
                Role = authorizedEffectiveUser.Role,
                UserName = authorizedEffectiveUser.UserName,
                IsPeer = authorizedEffectiveUser.IsPeer
            };
        }

        if (!await peerRoleService.HasPerm(authorizedEffectiveUser, PeerPerm.UserAccounts, RoleAccessTypeUi.Read, false))
        {
            return null;
        }

        var result = await proxyProvider.Users.GetTinyUserAsync(selectedUserId);

        return result is null
            ? null
            : new TinyUser
            {
                UserId = result.UserId,
                Role = result.Role,
                UserName = result.UserName,
                IsPeer = result.IsPeer
            };
    }

    /// <summary>
    /// Falls back to the generic subscriptions title when ecommerce read permission is missing or
    /// no positive selected user id is given. Otherwise it fetches the caption for the parsed
    /// record id, and a non-numeric id makes int.Parse throw.
    /// </summary>
    private async Task<string> GetEcSubscriptionCaptionAsync(UserInfo currentUser, int? selectedUserId, string id)
    {
        if (!await peerRoleService.HasPerm(currentUser, PeerPerm.Ecommerce, RoleAccessTypeUi.Read, true)
            || !selectedUserId.HasValue || selectedUserId.GetValueOrDefault() <= 0)
        {
            return Consts.Control.Ecommerce_Subscriptions.Title;
        }

        return await proxyProvider.Ecommerce.GetEcSubscriptionCaptionAsync(selectedUserId.Value, int.Parse(id));
    }

    /// <summary>
    /// Returns an empty array unless the current user has user-account read permission, the
    /// selected id is positive and the backend confirms access to that user. The access check runs
    /// before any parents are loaded.
    /// </summary>
    private async Task<TinyUser[]> GetUserParentsAsync(UserInfo currentUser, int? selectedUserId)
    {
        if (!await peerRoleService.HasPerm(currentUser, PeerPerm.UserAccounts, RoleAccessTypeUi.Read, false)
            || !selectedUserId.HasValue || selectedUserId.GetValueOrDefault() <= 0)
        {
            return [];
        }

        bool hasAccess = await proxyProvider.Users.HasAccessToUserAsync(selectedUserId.Value);
        if (!hasAccess)
        {
            return [];
        }

        return await proxyProvider.Users.GetUserParentsAsync(selectedUserId.Value);
    }

    /// <summary>
    /// Requires user-account read permission. GetBreadcrumbs calls this only when the server id
    /// parameter is non-empty, so the "" fallback does not reach int.Parse from there; a
    /// non-numeric value still throws.
    /// </summary>
    private async Task<ServerInfo> GetServerInfoAsync(UserInfo authorizedEffectiveUser, UrlInfo url)
    {
        if (!await peerRoleService.HasPerm(authorizedEffectiveUser, PeerPerm.UserAccounts, RoleAccessTypeUi.Read, false))
        {
            return null;
        }

        var serverInfo =
            await proxyProvider.Servers.GetServerShortDetailsAsync(int.Parse(url.Query[QueryParam.Servers_All_ServerId] ?? ""));

        return serverInfo;
    }

    /// <summary>
    /// Central append rule: blank or whitespace titles are dropped, and so is a title equal to an
    /// existing one when case is ignored. The first crumb with a given text stays; adding
    /// "Settings" after "settings" leaves the list unchanged.
    /// </summary>
    internal static void AddBreadcrumb(List<BreadcrumbItem> result, BreadcrumbItem item)
    {
        if (string.IsNullOrWhiteSpace(item.Title))
        {
            return;
        }

        // Existing crumbs with null titles never match.
        var exists = result.Any(b => b.Title?.Equals(item.Title, StringComparison.OrdinalIgnoreCase) ?? false);
        if (!exists)
        {
            result.Add(item);
        }
    }

    /// <summary>
    /// Scans the user's mail template groups in order and returns the first item whose URL contains
    /// "settingsName=" followed by the name, ignoring case. Returns that item's Name, or the raw
    /// settings name when Name is null or nothing matches. Because the test is a substring search,
    /// the order of groups and items decides which match wins.
    /// </summary>
    private string GetMailTemplateTitle(string settingsName, int userId)
    {
        if (string.IsNullOrEmpty(settingsName))
        {
            return string.Empty;
        }

        var mailTemplateGroups = mailTemplatesService.GetMailTemplates(userId);

        foreach (var group in mailTemplateGroups)
        {
            // Groups with null item lists and items with null URLs are passed over.
            var mailTemplate = group.MailTemplateItems?.FirstOrDefault(x => x.Url?.Contains($"settingsName={settingsName}", StringComparison.OrdinalIgnoreCase) == true);

            if (mailTemplate != null)
            {
                return mailTemplate.Name ?? settingsName;
            }
        }

        return settingsName;
    }

    /// <summary>
    /// Looks up a display title for a policy settings screen in the user's policy list, then, for
    /// device settings edit and add screens, in the agent settings. Any exception is swallowed and
    /// null is returned, so the caller keeps the control title.
    /// </summary>
    private async Task<string> GetPolicyTitleAsync(UrlInfo url, int userId)
    {
        try
        {
            var policiesSettings = await policiesService.GetPolicies(userId);

            var settingsName = url.Query[QueryParam.UserAccountPolicySettings_SettingsName];
            var settingsControl = url.Query[QueryParam.UserAccountPolicySettings_SettingsControl];

            foreach (var group in policiesSettings)
            {
                foreach (var item in group.PolicyItems)
                {
                    if (string.IsNullOrEmpty(item.Url))
                    {
                        continue;
                    }

                    // On the edit settings screen, an item matches only if its URL contains each
                    // of settingsName and settingsControl that the query supplies; with neither
                    // supplied, nothing matches. Example: settingsName "Foo" alone needs
                    // "settingsName=Foo" in the URL.
                    if (url.Control == Consts.Control.UserAccountPolicySettings_EditSettings)
                    {
                        bool isMatch = true;
                        if (!string.IsNullOrEmpty(settingsName) &&
                            !item.Url.Contains($"settingsName={settingsName}", StringComparison.OrdinalIgnoreCase))
                        {
                            isMatch = false;
                        }

                        if (!string.IsNullOrEmpty(settingsControl) &&
                            !item.Url.Contains($"settingsControl={settingsControl}", StringComparison.OrdinalIgnoreCase))
                        {
                            isMatch = false;
                        }

                        if (isMatch && (!string.IsNullOrEmpty(settingsName) || !string.IsNullOrEmpty(settingsControl)))
                        {
                            return item.Name;
                        }
                    }
                    else if (url.Control?.Name != null &&
                             item.Url.Contains($"/{url.Control.Name}", StringComparison.OrdinalIgnoreCase))
                    {
                        // For other controls, the first item whose URL contains "/" followed by
                        // the control name, ignoring case, supplies the title.
                        return item.Name;
                    }
                }
            }

            // Handle DevicesSettings Edit/Add
            if (url.Control == Consts.Control.Settings_DevicesSettings_Edit ||
                url.Control == Consts.Control.Settings_DevicesSettings_Add)
            {
                // A missing id becomes 0 and skips the lookup; otherwise the control title is used
                // as a format string with the settings name as its argument.
                var settingsId = int.Parse(url.Query[QueryParam.Id] ?? "0");
                if (settingsId > 0)
                {
                    var dynamicSettings = await proxyProvider.WindowsAgent.GetWinAgentSettingsAsync(settingsId);
                    if (dynamicSettings != null)
                    {
                        return string.Format(url.Control.Title, dynamicSettings.Name);
                    }
                }
            }
        }
        catch
        {
            // Ignore errors if policies service is not available or other issues
        }

        // Reached when nothing matched or an exception was caught.
        return null;
    }
}
