/*
 * Exposes hosting-space (package), hosting plan and add-on operations to the web portal as POST
 * endpoints. Each endpoint forwards to the enterprise server proxies or to the injected package
 * services, then maps the result into UI models through WebMapper. Several endpoints trim what the
 * caller sees: server names and reseller inheritance flags are cleared unless the caller is an
 * administrator or holds the server permission, and e-commerce flags are cleared unless the user
 * owns e-commerce. The delete, detach, send and settings-update calls turn a failing integer
 * status into an API exception, while the package result endpoints return the code with a
 * localized error name instead. Creating a space can be followed by creating a hosted
 * organization, whose id comes from the user's exchange policy through a truncate-and-number
 * routine at the end of the class.
 */
using TalleRex.Base.Access;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Server.Mapper;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Base;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Package;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Packages.SpaceSettings;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.MailTemplate;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Database;
using TalleRex.Providers.Base.Mail;
using TalleRex.Providers.Base.Statistics;
using TalleRex.Providers.Base.Web;
using System;
using System.Globalization;
using System.Data;

namespace TalleRex.Core.WebPortal.Server.Controllers.Packages;

/// <summary>
/// Every action requires an authenticated caller and answers only POST; the [controller] token
/// resolves to "Package", so routes read api/Packages/Package/{action}.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Packages/[controller]/[action]")]
public class PackageController : ControllerBaseExt, IPackageController
{
    /// <summary>
    /// Supplies a cached package context, so repeated context requests need not call the enterprise
    /// server each time.
    /// </summary>
    private readonly PackageContextService packageContextService;
    /// <summary>
    /// Holds the multi-step hosting plan and add-on save and import logic, plus the cached hosting
    /// plan context used when configuring a new space.
    /// </summary>
    private readonly PackageService packageService;
    /// <summary>
    /// Answers permission checks for the current caller; GetPackageDetails uses it to decide
    /// whether plan and server details are shown.
    /// </summary>
    private readonly PeerRoleService peerRoleService;

    public PackageController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        PackageContextService packageContextService,
        PackageService packageService,
        PeerRoleService peerRoleService)
          : base(proxies, authorizedUser)
    {
        this.packageContextService = packageContextService;
        this.packageService = packageService;
        this.peerRoleService = peerRoleService;
    }

    [HttpPost]
    public async Task<PackageContextUi> GetPackageContext(int packageId)
    {
        // A null context, such as for a package the cache could not resolve, yields a context with
        // an empty group list rather than null, so the client can always enumerate Groups.
        EnterpriseServer.Base.Packages.PackageContext cntx = await packageContextService.GetCachedPackageContext(packageId);
        if (cntx == null)
        {
            return new PackageContextUi { Groups = new List<ResourceGroupsUi>() };
        }
        PackageContextUi packageContext = WebMapper.ToPackageContextUi(cntx);

        if (cntx.GroupsArray != null)
        {
            // Group names are converted to the UI enum one by one; names with no enum value map to
            // null and are dropped, and a name that repeats is added only once.
            foreach (var group in cntx.GroupsArray.Where(x => !string.IsNullOrEmpty(x.GroupName)))
            {
                var resourceGroup = WebMapper.ToResourceGroupsUi(group.GroupName);
                if (resourceGroup != null)
                {
                    var restoredResourceGroup = resourceGroup.Value;
                    if (!packageContext.Groups.Contains(restoredResourceGroup))
                    {
                        packageContext.Groups.Add(restoredResourceGroup);
                    }
                }
            }
        }

        return packageContext;
    }

    [HttpPost]
    public async Task<PackageDetailsUi> GetPackageDetails(int packageId)
    {
        EnterpriseServer.Base.Packages.PackageInfo package = await Proxies.Packages.GetPackageAsync(packageId);

        // Callers without the server permission get the package with an empty plan summary, so no
        // plan, server or quota details from the summary reach them.
        bool isAdmin = await peerRoleService.HasPerm(PeerPerm.Server);
        if (!isAdmin)
        {
            return WebMapper.ToPackageDetailsUi((package, new EnterpriseServer.Base.Packages.PackagePlanSummary()));
        }

        var summary = await Proxies.Packages.GetPackagePlanSummaryAsync(packageId);
        // A missing summary is replaced by an empty one, so the mapping below never receives null
        // and ServerId reads as zero, which skips the server lookup.
        var planSummary = summary ?? new EnterpriseServer.Base.Packages.PackagePlanSummary();

        // The server name is filled in only when the package lacks one, the package id is above 1
        // and the plan points at a real server; for example, package 5 on server 3 with no
        // ServerName triggers a lookup of server 3.
        if (string.IsNullOrEmpty(package.ServerName) && packageId > 1 && planSummary.ServerId > 0)
        {
            try
            {
                var serverDetails = await Proxies.Servers.GetServerShortDetailsAsync(planSummary.ServerId);
                package.ServerName = serverDetails.ServerName;
            }
            catch (BusinessErrorException ex)
            {
                // Lacking rights to read the server is not an error here: the details are still
                // returned, just without a server name.
                if (BusinessErrorCodes.HasAnyAccessDeniedCode(ex))
                {
                    package.ServerName = null;
                }
                else
                {
                    // Any other business error propagates to the caller unchanged.
                    throw;
                }
            }
        }

        return WebMapper.ToPackageDetailsUi((package, planSummary));
    }

    [HttpPost]
    public async Task<int> GetPackageOwner(int packageId)
    {
        int ownerId = await Proxies.Packages.GetPackageOwnerIdAsync(packageId);

        return ownerId;
    }

    [HttpPost]
    public async Task<PackageResultUi> UpdatePackageDetails(PackageDetailsUi packageDetails)
    {
        // The stored package is loaded first, so that only the fields edited in the portal are
        // overwritten and everything else is sent back as stored.
        var package = await Proxies.Packages.GetPackageAsync(packageDetails.PackageId);

        package.PackageName = packageDetails.PackageName;
        package.PackageComments = packageDetails.PackageComments;
        package.PurchaseDate = packageDetails.PurchaseDate!.Value;
        package.PlanId = packageDetails.PlanId;
        package.OverrideQuotas = packageDetails.OverrideQuotas;

        // Group and quota lists are replaced only when the package overrides its plan's quotas;
        // otherwise the stored lists are left untouched. A null list from the client passes
        // through as a null array.
        if (package.OverrideQuotas)
        {
            package.Groups = WebMapper.ToArray(packageDetails.Groups?.ToArray(), WebMapper.ToHostingPlanGroupInfo);
            package.Quotas = WebMapper.ToArray(packageDetails.Quotas?.ToArray(), WebMapper.ToHostingPlanQuotaInfo);
        }

        var result = await Proxies.Packages.UpdatePackageAsync(package);
        PackageResultUi mappedResult = WebMapper.ToPackageResultUi(result);

        // A negative result code marks a failure, and the code is translated into a readable name
        // for the client while the result is still returned normally.
        if (mappedResult.Code < 0)
        {
            mappedResult.ErrorName = BusinessErrorCodes.Localize(mappedResult.Code);
        }

        return mappedResult;
    }

    [HttpPost]
    public async Task SetDefaultTopPackage(int selectedUserId, int packageId)
    {
        await Proxies.Packages.SetDefaultTopPackageAsync(selectedUserId, packageId);
    }

    [HttpPost]
    public async Task ChangePackageStatus(int packageId, PackageStatusUi status)
    {
        // The UI status enum is cast straight to the server enum, so both must keep the same
        // numeric values.
        await Proxies.Packages.ChangePackageStatusAsync(packageId, (TalleRex.EnterpriseServer.Base.Packages.PackageStatus)status);
    }

    [HttpPost]
    public async Task<TablePagedDataUi<ServiceItemRow>> GetPackageServiceItemsPaged(ServiceItemsTablePagedFilter filter)
    {
        // A null filter throws ArgumentNullException before any proxy call is made.
        ArgumentNullException.ThrowIfNull(filter, nameof(filter));

        Type? type = null;

        // An explicit provider item type always wins; the group name only selects a default type
        // when no item type is given.
        if (filter.ServiceProviderItemType.HasValue)
        {
            type = ServiceProviderItemHelper.GetType(filter.ServiceProviderItemType.Value);
        }
        else
        {
            switch (filter.GroupName)
            {
                // SharePoint and Web groups both list shared SSL folders.
                case ResourceGroupsUi.SharePoint:
                case ResourceGroupsUi.Web:
                    type = typeof(SharedSSLFolder);
                    break;
                case ResourceGroupsUi.Dns:
                    type = typeof(TalleRex.Providers.Base.DNS.DnsZone);
                    break;
                // Every SQL and MySQL group lists either databases or database users, chosen by
                // the filter's IsDatabase flag.
                case ResourceGroupsUi.MsSqlServer:
                case ResourceGroupsUi.MsSqlServerLinux:
                case ResourceGroupsUi.MsSql2016:
                case ResourceGroupsUi.MsSql2022:
                case ResourceGroupsUi.MySQL:
                case ResourceGroupsUi.MySQLLinux:
                    type = filter.IsDatabase ? typeof(SqlDatabase) : typeof(SqlUser);
                    break;
                case ResourceGroupsUi.Mail:
                    type = typeof(MailDomain);
                    break;
                case ResourceGroupsUi.Statistics:
                    type = typeof(StatsSite);
                    break;
                // Other groups keep a null type, so no type filter is applied.
                default:
                    break;
            }
        }

        var groupName = WebMapper.ToStringValue(filter.GroupName);

        // The type is passed as "FullName, AssemblyName" so the server can resolve it by name; with
        // no type the server lists the group's items of every type.
        var typeName = type == null ? null : $"{type.FullName}, {type.Assembly.GetName().Name}";
       
        // PageIndex is zero-based: page index 2 with a page size of 20 gives startRow 40, meaning
        // rows 41 to 60 are requested.
        int startRow = filter.PageIndex * filter.PageSize;

        DataSet itemsDataset;

        // A non-zero service id selects the filtered proxy call, which also narrows items to that
        // service; zero means any service.
        if (filter.ServiceId != 0)
        {
            itemsDataset = await Proxies.Packages.GetRawPackageItemsPagedFilteredAsync(filter.PackageId, groupName, typeName, filter.ServerId, filter.ServiceId, filter.Recursive,
             filter.FilterColumn, filter.FilterValue, filter.OrderBy?.ToUpper(), startRow, filter.PageSize);
        }
        else
        {
            itemsDataset = await Proxies.Packages.GetRawPackageItemsPagedAsync(filter.PackageId, groupName, typeName, filter.ServerId, filter.Recursive,
            filter.FilterColumn, filter.FilterValue, filter.OrderBy?.ToUpper(), startRow, filter.PageSize);
        }

        var items = new List<ServiceItemRow>();
        DataRow dbDataRow;

        // The dataset carries the total row count in the first table and the page rows in the
        // second table; only the second is turned into rows here.
        foreach (DataRow itemDataRow in itemsDataset.Tables[1].Rows)
        {
            dbDataRow = itemDataRow;

            SqlDatabase dbItem = null;

            // For databases, each row triggers a separate proxy call to read the database's
            // external server name, so a page costs one extra call per item.
            if (filter.IsDatabase)
            {
                try
                {
                    dbItem = await Proxies.DatabaseServers.GetSqlDatabaseAsync((int)dbDataRow["ItemID"]);
                }
                catch
                {
                    // Any failure reading a database is ignored, and that row is still listed,
                    // only without a host name.
                    dbItem = null;
                }
            }

            items.Add(new ServiceItemRow
            {
                ItemId = dbDataRow.GetValue<int>("ItemID"),
                ItemName = dbDataRow.GetValue<string>("ItemName"),
                ItemHostName = dbItem?.ExternalServerName,
                PackageId = dbDataRow.GetValue<int>("PackageID"),
                PackageName = dbDataRow.GetValue<string>("PackageName"),
                UserId = dbDataRow.GetValue<int>("UserID"),
                Username = dbDataRow.GetValue<string>("Username"),
                ServerId = dbDataRow.GetValue<int>("ServerID"),
                ServerName = dbDataRow.GetValue<string>("ServerName")

            });
        }

        // The total is read from the first cell of the first table and is the count across all
        // pages, not the number of rows returned.
        TablePagedDataUi<ServiceItemRow> result = new()
        {
            Total = (int)itemsDataset.Tables[0].Rows[0][0],
            Data = items.ToArray()
        };

        return result;
    }

    [HttpPost]
    public async Task DetachPackageItem(int itemId)
    {
        int result = await Proxies.Packages.DetachPackageItemAsync(itemId);
        // A failing status code is raised as an API exception; success returns nothing.
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<HostingPlanInfoRow[]> GetHostingPlansArray(int userId, bool? inheritableByReseller, bool importAll)
    {
        // The administrator check uses the effective user's role, and it controls both server
        // names and the reseller flag below.
        var effectiveUser = await AuthorizedUser.GetEffectiveUser();
        var isAdmin = effectiveUser.Role == UserRole.Administrator;

        var result = await Proxies.Packages.GetHostingPlansArrayAsync(userId, inheritableByReseller, importAll);
        foreach (var hostingPlanInfo in result)
        {
            // For administrators a non-null server name is refreshed from the server record,
            // costing one proxy call per plan; everyone else receives no server name.
            hostingPlanInfo.ServerName = hostingPlanInfo.ServerName != null && isAdmin
            ? (await Proxies.Servers.GetServerShortDetailsAsync(hostingPlanInfo.ServerId)).ServerName
            : null;
        }

        var mappedResult = WebMapper.ToArray(result, WebMapper.ToHostingPlanInfoRow);
        // E-commerce ownership is checked for the requested user, not for the caller.
        var isEcommerceOwner = await Proxies.Ecommerce.IsEcommerceOwnerAsync(userId);

        foreach (var hostingPlanInfoRow in mappedResult)
        {
            // The e-commerce flag survives only for e-commerce owners, and reseller inheritance
            // only for administrators; otherwise each is reset to its default.
            hostingPlanInfoRow.EcommerceEnabled = isEcommerceOwner
                ? hostingPlanInfoRow.EcommerceEnabled
                : default;
            hostingPlanInfoRow.InheritableByReseller = isAdmin
                ? hostingPlanInfoRow.InheritableByReseller
                : default;
        }

        return mappedResult;
    }

    [HttpPost]
    public async Task<PackageDetailsUi[]> GetMyPackages(int userId)
    {
        var effectiveUser = await AuthorizedUser.GetEffectiveUser();
        var hostingPlanInfo = await Proxies.Packages.GetMyPackagesAsync(userId);

        var result = WebMapper.ToArray(hostingPlanInfo, WebMapper.ToPackageDetailsUi);

        // Administrators get the packages as mapped; for everyone else the server name of each
        // package is cleared before returning.
        if (effectiveUser.Role == UserRole.Administrator)
        {
            return result;
        }

        foreach (var item in result)
        {
            item.ServerName = null;
        }

        return result;
    }

    [HttpPost]
    public async Task<HostingPlanEditModel> GetHostingPlan(int planId)
    {
        var result = await Proxies.Packages.GetHostingPlanAsync(planId);
        // Plans and add-ons are fetched through the same proxy call and differ only in the edit
        // model they are mapped to.
        return WebMapper.ToHostingPlanEditModel(result);
    }

    [HttpPost]
    public async Task<HostingAddonEditModel> GetHostingAddon(int planId)
    {
        var result = await Proxies.Packages.GetHostingPlanAsync(planId);
        return WebMapper.ToHostingAddonEditModel(result);
    }

    [HttpPost]
    public async Task<ServerShortInfoUi[]> GetRawAllServers()
    {
        var result = await Proxies.Servers.GetAllServersAsync();
        return WebMapper.ToArray(result, WebMapper.ToServerShortInfoUi);
    }

    [HttpPost]
    public async Task<HostingAddonInfoUi[]> GetHostingAddonsArray(int userId, bool? inheritableByReseller, bool importAl)
    {
        var result = await Proxies.Packages.GetHostingAddonsArrayAsync(userId, inheritableByReseller, importAl);
        var mappedResult = WebMapper.ToArray(result, WebMapper.ToHostingAddonInfoUi);

        var isEcommerceOwner = await Proxies.Ecommerce.IsEcommerceOwnerAsync(userId);
        var effectiveUser = await AuthorizedUser.GetEffectiveUser();
        var isAdmin = effectiveUser.Role == UserRole.Administrator;

        // The same visibility rules as for hosting plans apply to add-ons: the e-commerce flag
        // only for e-commerce owners and the reseller flag only for administrators.
        foreach (var item in mappedResult)
        {
            item.EcommerceEnabled = isEcommerceOwner
                ? item.EcommerceEnabled
                : default;
            item.InheritableByReseller = isAdmin
                ? item.InheritableByReseller
                : default;
        }

        return mappedResult;
    }

    [HttpPost]
    public async Task<bool> HasAvailableInheritableAddons(int userId)
    {
        var result = await Proxies.Packages.HasAvailableInheritableAddonsAsync(userId);
        return result;
    }

    [HttpPost]
    public async Task<HostingAddOnCustomerUi[]> GetHostingAddOnCustomers(int planId)
    {
        var result = await Proxies.Packages.GetHostingAddOnCustomersAsync(planId);
        return WebMapper.ToArray(result, WebMapper.ToHostingAddOnCustomerUi);

    }

    [HttpPost]
    public async Task<HostingPlanCustomerUi[]> GetHostingPlanCustomers(int planId)
    {
        var result = await Proxies.Packages.GetHostingPlanCustomersAsync(planId);
        return WebMapper.ToArray(result, WebMapper.ToHostingPlanCustomerUi);
    }

    [HttpPost]
    public async Task DeleteHostingPlan(int planId)
    {
        int result = await Proxies.Packages.DeleteHostingPlanAsync(planId);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task DeleteHostingAddon(int addonId)
    {
        int result = await Proxies.Packages.DeleteHostingAddonAsync(addonId);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<HostingPlanResultUi> SaveHostingPlan(
        HostingPlanEditModel model,
        bool shouldCopyCurrentHostingPlan,
        bool shouldImportInheritedHostingPlan)
    {
        // Copying and importing are decided entirely by the package service; this action only
        // passes the two flags through.
        var result = await packageService.SaveHostingPlan(model, shouldCopyCurrentHostingPlan, shouldImportInheritedHostingPlan);

        return result;
    }

    [HttpPost]
    public async Task ImportHostingPlans(int userId)
    {
        await packageService.ImportHostingPlans(userId);
    }

    [HttpPost]
    public async Task<int> SaveHostingAddon(
        HostingAddonEditModel model,
        bool shouldCopyCurrentHostingAddon,
        bool shouldImportInheritedHostingAddon)
    {
        // The returned integer is passed to the client without an error check, so the caller must
        // interpret negative values itself.
        int result = await packageService.SaveHostingAddon(model, shouldCopyCurrentHostingAddon, shouldImportInheritedHostingAddon);
        return result;
    }

    [HttpPost]
    public async Task ImportHostingAddons(int userId)
    {
        await packageService.ImportHostingAddons(userId);
    }

    [HttpPost]
    public async Task<PackageIPAddressUi[]> GetPackageUnassignedIPAddresses(int packageId, int orgItemId, IPAddressPoolUi ipAddressPool)
    {
        var result = await Proxies.Servers.GetPackageUnassignedIPAddressesAsync(packageId, orgItemId, ipAddressPool);
        return WebMapper.ToArray(result, WebMapper.ToPackageIPAddressUi);
    }

    [HttpPost]
    public async Task<ProviderInfoUi> GetPackageServiceProvider(int packageId, ResourceGroupsUi resourceGroupUi)
    {
        var groupName = WebMapper.ToStringValue(resourceGroupUi);
        var providerInfo = await Proxies.Servers.GetPackageServiceProviderAsync(packageId, groupName);
        return WebMapper.ToProviderInfoUi(providerInfo);
    }

    [HttpPost]
    public async Task<int> GetPackageServiceId(int packageId, ResourceGroupsUi resourceGroupUi)
    {
        var groupName = WebMapper.ToStringValue(resourceGroupUi);
        var packageServiceId = await Proxies.Packages.GetPackageServiceIdAsync(packageId, groupName);
        return packageServiceId;
    }

    [HttpPost]
    public async Task<string> GetResourceGroupString(ResourceGroupsUi resourceGroupUi)
    {
        // The method is synchronous work behind an async signature; the completed task only keeps
        // the interface's Task return shape.
        await Task.CompletedTask;
        return WebMapper.ToStringValue(resourceGroupUi);
    }

    [HttpPost]
    public async Task<PackageAddonInfoUi> GetPackageAddon(int packageAddonId)
    {
        EnterpriseServer.Base.Packages.PackageAddonInfo result = await Proxies.Packages.GetPackageAddonAsync(packageAddonId);
        return WebMapper.ToPackageAddonInfoUi(result);
    }

    [HttpPost]
    public async Task<PackageDetailsUi> GetPackage(int packageId)
    {
        var result = await Proxies.Packages.GetPackageAsync(packageId);

        return WebMapper.ToPackageDetailsUi(result);
    }

    [HttpPost]
    public async Task SendAccountSummaryLetter(int userId, string to, string cc)
    {
        // Both addresses are trimmed before sending, so neither may be null; the package summary
        // letter below passes its addresses untrimmed.
        int result = await Proxies.Packages.SendAccountSummaryLetterAsync(userId, to.Trim(), cc.Trim());
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<string> GetEvaluatedAccountTemplateBody(int userId)
    {
        var result = await Proxies.Packages.GetEvaluatedAccountTemplateBodyAsync(userId);
        return result;
    }

    [HttpPost]
    public async Task<string> GetEvaluatedPackageTemplateBody(int packageId)
    {
        var result = await Proxies.Packages.GetEvaluatedPackageTemplateBodyAsync(packageId);
        return result;
    }

    [HttpPost]
    public async Task SendPackageSummaryLetter(int packageId, string to, string cc)
    {
        int result = await Proxies.Packages.SendPackageSummaryLetterAsync(packageId, to, cc);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<SpaceSummaryLetterUi> GetPackageSummaryLetter(int userId)
    {
        // The Cc list merges the template's CC with the user's secondary email and skips nulls; a
        // template CC of "" and a secondary email B gives ",B", which the trim reduces to "B".
        var mailTemplate = await Proxies.Users.GetMailTemplateAsync(userId, "PackageSummaryLetter");
        var user = await Proxies.Users.GetUserByIdAsync(userId);
        SpaceSummaryLetterUi letter = new()
        {
            To = user.Email,
            Cc = string.Join(",", new string[] { mailTemplate?.CC, user.SecondaryEmail }.Where(x => x != null)).Trim(',')
        };

        return letter;
    }

    [HttpPost]
    public async Task<PackageSettingModel> GetPackageSettings(int packageId, string settingsName)
    {
        PackageSettings result = await Proxies.Packages.GetPackageSettingsAsync(packageId, settingsName);
        return result.ToPackageSettingModel();
    }

    [HttpPost]
    public async Task UpdatePackageSettings(PackageSettingModel settings)
    {
        int result = await Proxies.Packages.UpdatePackageSettingsAsync(settings.ToPackageSettings());
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<PackageDetailsUi> GetPackageByResellerId(int? userId)
    {
        // A missing user id returns null instead of an error.
        if (!userId.HasValue)
        {
            return null!;
        }

        // Reuses GetMyPackages, so the first package follows the same rule of hiding server names
        // from non-administrators.
        var packages = await GetMyPackages(userId.Value);

        return packages.FirstOrDefault()!;
    }

    [HttpPost]
    public async Task<PackageResultUi> AddPackageWithResources(int userId, HostingSpaceCreateUi hostingSpaceUi)
    {
        // A null request returns a default result without calling the server.
        if (hostingSpaceUi == null)
        {
            return new PackageResultUi();
        }

        // The domain name is lower-cased before any use, and a null DomainName throws here.
        string domainName = hostingSpaceUi.DomainName.ToLower(CultureInfo.CurrentCulture);

        if (hostingSpaceUi.CreateHostedOrganization && !string.IsNullOrEmpty(domainName))
        {
            // The service level check runs before the space is created, so a bad level stops the
            // whole request without creating anything.
            OrganizationServiceLevel[] serviceLevels = await Proxies.Organizations.GetOrganizationServiceLevelsAsync();

            // An explicit level id wins; otherwise the level marked as default is used, and with
            // neither the id stays null.
            int? serviceLevelId = hostingSpaceUi.OrganizationServiceLevelId ?? serviceLevels.FirstOrDefault(x => x.IsDefault)?.Id;

            // No resolvable level gives the first error code; a level id absent from the server's
            // list gives the second; a listed id gives zero and continues.
            int errorCode = !serviceLevelId.HasValue
                ? -5352 :
                serviceLevels.Any(x => x.Id == serviceLevelId) ? 0 : -5353;

            if (errorCode < 0)
            {
                return new PackageResultUi
                {
                    Code = errorCode,
                    ErrorName = BusinessErrorCodes.Localize(errorCode)
                };
            }

            // The resolved id is written back onto the request so the later organization creation
            // uses the same level.
            hostingSpaceUi.OrganizationServiceLevelId = serviceLevelId;
        }

        var result = await Proxies.Packages.AddPackageWithResourcesAsync(userId,
            planId: hostingSpaceUi.PlanId.GetValueOrDefault(), planName: hostingSpaceUi.SelectedPlanName,
        statusId: (int)hostingSpaceUi.StatusId, sendLetter: hostingSpaceUi.SendHostingPlanSummaryLetter,
        createDefaultResources: hostingSpaceUi.CreateSpaceResources,
        domainName: domainName, createNewWebSite: hostingSpaceUi.CreateWebSite,
        hostWebSite: false, siteName: null, createFullSite: false, hostHeader: hostingSpaceUi.HostName);

        // The organization is created only after the space exists, because it needs the new
        // package id from result.Result; a space that failed (a negative code) gets none. Its
        // failure throws after the space is already created.
        if (hostingSpaceUi.CreateHostedOrganization && !string.IsNullOrEmpty(domainName) && result.Result > 0)
        {
            // The new package id in result.Result is what the organization is attached to.
            await CreateHostedOrganization(result.Result, userId, domainName, hostingSpaceUi.OrganizationServiceLevelId);
        }

        // As in UpdatePackageDetails, a negative code is returned with its localized name rather
        // than thrown.
        PackageResultUi mappedResult = WebMapper.ToPackageResultUi(result);
        if (mappedResult.Code < 0)
        {
            mappedResult.ErrorName = BusinessErrorCodes.Localize(mappedResult.Code);
        }

        return mappedResult;
    }

    [HttpPost]
    public async Task<HostingSpaceCreateConfigureInfoUi> HostingSpaceCreateConfigureInfo(int userId, int planId)
    {
        HostingSpaceCreateConfigureInfoUi result = new();
        // Without a plan context every flag keeps its default, so nothing optional is offered for
        // the new space.
        var cntx = await packageService.GetCachedHostingPlanContext(planId);

        if (cntx != null)
        {
            result.SystemEnabled = cntx.Groups.ContainsKey("OS");
            result.WebEnalbed = cntx.Groups.ContainsKey("Web");

            // Host name support depends on the plan's quota; when enabled, the user's web policy
            // supplies a default host name, or an empty string if none is set.
            if (CheckQouta("Web.EnableHostNameSupport", cntx))
            {
                result.HostNameVisible = true;
                var userSettings = await Proxies.Users.GetUserSettingsAsync(userId, UserSettings.WEB_POLICY);
                result.HostName = userSettings["HostName"] ?? "";
            }

            // Creating an organization is offered only when the plan has the hosted-domains quota
            // enabled.
            result.CreateHostedOrganizationEnabled = CheckQouta("HostedSolution.Domains", cntx);
        }

        return result;
    }

    [HttpPost]
    public async Task<List<PackageItemUi>> GetPackageItems(int packageId)
    {
        List<PackageItemUi> result = new();
        DataSet itemsDataset = await Proxies.Packages.GetRawPackageItemsAsync(packageId);
        DataSet ds = itemsDataset;
        // Only the first table is read; rows with an empty name or display name are skipped, which
        // includes database nulls because they convert to empty strings.
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            string itemName = row["ItemName"].ToString();
            string itemType = row["DisplayName"].ToString();
            if (!string.IsNullOrEmpty(itemName) && !string.IsNullOrEmpty(itemType))
            {
                result.Add(new PackageItemUi
                {
                    ItemName = itemName,
                    ItemType = itemType
                });
            }
        }
        return result;
    }

    [HttpPost]
    public async Task<List<string>> GetPackagePackagesNames(int packageId)
    {
        var packages = await Proxies.Packages.GetPackagePackagesAsync(packageId);

        return packages.Select(x => x.PackageName)
            .ToList();
    }

    [HttpPost]
    public async Task DeletePackage(int packageId, List<int> organizationIds, bool deleteSpaceDirectory)
    {
        // A null organization id list throws before the proxy call; the helper turns a failing
        // status into an API exception.
        int result = await Proxies.Packages.DeletePackageAsync(packageId, organizationIds.ToArray(), deleteSpaceDirectory);

        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    [HttpPost]
    public async Task<HostingPlanQuotaInfoUi[]> GetSelectedPackageOffers(int packageId)
    {
        var offers = await Proxies.Packages.GetSelectedPackageOffersAsync(packageId);
        return WebMapper.ToArray(offers, WebMapper.ToHostingPlanQuotaInfoUi);
    }

    /// <summary>
    /// Reports whether a plan quota counts as enabled; a key absent from the plan is always
    /// disabled.
    /// </summary>
    private static bool CheckQouta(string key, EnterpriseServer.Base.Packages.HostingPlanContext cntx)
    {
        if (!cntx.Quotas.ContainsKey(key))
        {
            return false;
        }

        // Quota type 1 is enabled only with an allocated value of exactly 1; any other type is
        // enabled when the value is positive or exactly -1, so a type-2 quota with value 0 is
        // disabled.
        bool isBooleanQuotas = cntx.Quotas[key].QuotaAllocatedValue == 1 && cntx.Quotas[key].QuotaTypeId == 1;
        bool isOtherQuotas = cntx.Quotas[key].QuotaTypeId != 1 && (cntx.Quotas[key].QuotaAllocatedValue > 0 || cntx.Quotas[key].QuotaAllocatedValue == -1);

        return isBooleanQuotas || isOtherQuotas;
    }

    private async Task CreateHostedOrganization(int packageId, int userId, string domainName, int? orgServiceLevelId)
    {
        UserInfo user = await Proxies.Users.GetUserByIdAsync(userId);
        // Organizations are created only for users found with a role other than User; otherwise
        // the call silently does nothing.
        if (user != null && user.Role != UserRole.User)
        {
            var exchangeSettings = await Proxies.Users.GetUserSettingsAsync(userId, UserSettings.EXCHANGE_POLICY);

            // The domain name is the default organization id, and the exchange policy can only
            // shorten it.
            string orgId = domainName;
            if (exchangeSettings != null && exchangeSettings["OrgIdPolicy"] != null)
            {
                // The policy is read as a semicolon list, with an enabled flag first and a maximum
                // length second.
                orgId = await GetOrgIdAsync(exchangeSettings["OrgIdPolicy"], domainName);
            }

            int result = await Proxies.Organizations.CreateOrganizationAsync(packageId, orgId, domainName, domainName, orgServiceLevelId);
            if (ApiExceptionHelper.IsError(result))
            {
                // This runs after the space is already created, so a failure here reaches the
                // client even though the space remains.
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }
    }

    private async Task<string> GetOrgIdAsync(string orgIdPolicy, string domainName)
    {
        string[] tokens = orgIdPolicy.Split(';');
        // Truncation applies only with at least two tokens and a true first token; the first token
        // must parse as a boolean or Convert throws outside the try block.
        if (tokens.Length > 1 && Convert.ToBoolean(tokens[0], CultureInfo.InvariantCulture))
        {
            try
            {
                // With a policy of "True;10", a 15-character domain is cut to its first 10
                // characters and then checked for uniqueness.
                int maxLength = Convert.ToInt32(tokens[1], CultureInfo.InvariantCulture);
                if (domainName.Length > maxLength)
                {
                    domainName = domainName[..maxLength];
                    string text = await GetOrgIdIfExistsAsync(domainName, maxLength);
                    return text;
                }
            }
            catch (Exception)
            {
            }
        }

        // Names within the limit are returned unchanged; when parsing or the uniqueness check
        // throws, the swallowed exception leads here with domainName possibly already truncated.
        return domainName;
    }

    /// <summary>
    /// Finds a free organization id by replacing the last three characters with a three-digit
    /// counter until the server reports the id unused.
    /// </summary>
    private async Task<string> GetOrgIdIfExistsAsync(string domainName, int maxLength)
    {
        string orgId = domainName;
        int counter = 0;
        while (await Proxies.Organizations.CheckOrgIdExistsAsync(orgId))
        {
            counter++;
            // Each attempt trims the previous suffix, so the length stays at maxLength: with
            // maxLength 8, "contosoc" becomes "conto001", then "conto002". At a maxLength of 3 or
            // less the id is the counter alone, such as "001".
            orgId = ((maxLength > 3) ? (orgId[..^3] + counter.ToString("d3", CultureInfo.InvariantCulture)) : counter.ToString("d3", CultureInfo.InvariantCulture));
        }

        return orgId;
    }
}
