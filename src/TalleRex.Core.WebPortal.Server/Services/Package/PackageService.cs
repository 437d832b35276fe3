/*
 * Saves hosting plans and add-ons, with their optional e-commerce products, through the proxy
 * provider's package and e-commerce services, and imports a user's inheritable plans and add-ons
 * as copies. Each save maps the edit model to a HostingPlanInfo and keeps only enabled quota
 * groups and their quotas. It then either adds a new record or updates an existing one. On update,
 * it reads the plan context first and compares the online services group's quotas after the save,
 * so a changed allocation starts a full quota task for the package. The import methods rebuild
 * groups and quotas from two data tables and add each source as a new record whose ParentPlanId
 * points back to it.
 */
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Services.Package;

public class PackageService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;
    private readonly AuthorizedUserProvider _authorizedUser;

    public PackageService(IProxyProvider proxyProvider, AuthorizedUserProvider authorizedUser)
    {
        _proxyProvider = proxyProvider;
        _authorizedUser = authorizedUser;
    }

    /// <summary>
    /// Overwrites availability, add-on flag and pricing on the mapped model whatever the edit model
    /// held, so prices are only carried by the e-commerce product saved afterwards.
    /// </summary>
    public async Task<HostingPlanResultUi> SaveHostingPlan(HostingPlanEditModel model,
        bool shouldCopyCurrentHostingPlan, bool shouldImportInheritedHostingPlan)
    {
        var mappedModel = model.ToHostingPlanInfo();

        mappedModel.Available = true;
        mappedModel.IsAddon = false;

        mappedModel.SetupPrice = decimal.Zero;
        mappedModel.RecurringPrice = decimal.Zero;
        mappedModel.RecurrenceLength = 1; // every plan should have TWO prices in it - per month and per year, but while reseller doesn't have this option in UI, lets leave it like that.
        mappedModel.RecurrenceUnit = 2;

        var resultUi = new HostingPlanResultUi();

        // Non-administrators get the server taken from the plan's package; an administrator keeps
        // the mapped ServerId, and a missing package leaves it unchanged as well.
        var user = await _authorizedUser.GetEffectiveUser();

        if (user.Role != UserRole.Administrator)
        {
            var package = await _proxyProvider.Packages.GetPackageAsync(mappedModel.PackageId);

            if (package != null)
            {
                mappedModel.ServerId = package.ServerId;
            }
        }

        // Disabled groups are dropped entirely; a null QuotaGroups leaves both Groups and Quotas
        // null.
        mappedModel.Groups = model.QuotaGroups?.Where(x => x.Enabled).Select(x =>
            new HostingPlanGroupInfo()
            {
                GroupId = x.GroupId,
                GroupName = x.GroupName,
                Enabled = x.Enabled,
                CalculateBandwidth = x.CalculateBandwidth,
                CalculateDiskSpace = x.CalculateDiskSpace
            }
        ).ToArray();

        // Only quotas of groups that survived the enabled filter are kept, and a group with null
        // Quotas contributes nothing. PlanId comes from the edit model, so it is 0 for a new plan.
        mappedModel.Quotas = model.QuotaGroups?.Where(x =>
            mappedModel.Groups?.Any(y => y.GroupId == x.GroupId) == true
        ).SelectMany(x =>
            x.Quotas ?? new List<DataSetQuotaValueUi>()
        ).Select(x =>
        {
            // This check runs when ToArray materialises the sequence, before any server call and
            // outside the try blocks, so it escapes as InvalidOperationException. Example: parent
            // 30, allocated 15 throws; allocated 60 passes; a parent of -1 skips the check.
            if (x.QuotaName == "OS.MinimumTaskInterval" && x.ParentQuotaValue != -1 && x.QuotaAllocatedValue < x.ParentQuotaValue)
            {
                throw new InvalidOperationException(
                    $"Quota {x.QuotaName} Allocated Value ({x.QuotaAllocatedValue}) must be greater or equal to Parent Quota Value ({x.ParentQuotaValue}).");
            }

            return new HostingPlanQuotaInfo()
            {
                PlanId = model.PlanId,
                QuotaId = x.QuotaId,
                QuotaValue = x.QuotaAllocatedValue
            };
        }).ToArray();

        // A new plan, a copy or an inherited import is added as a new record; anything else
        // updates the plan with the given PlanId.
        if (mappedModel.PlanId == 0 || // creating new plan
            shouldCopyCurrentHostingPlan ||
            shouldImportInheritedHostingPlan
        )
        {
            try
            {
                if (shouldImportInheritedHostingPlan)
                {
                    // An imported copy is marked as not inheritable by resellers.
                    mappedModel.InheritableByReseller = false;
                }

                var result = await _proxyProvider.Packages.AddHostingPlanAsync(mappedModel);

                // An error result from the add is turned into an exception, which the outer catch
                // wraps as ADDON_ADD_PLAN.
                if (result.IsError())
                {
                    throw result.CreateApiException();
                }

                try
                {
                    if (model.Product != null)
                    {
                        // The product receives the new plan id before it is saved, so it binds to
                        // the record just created.
                        model.Product.PlanId = result;
                        await SaveProduct(result, model.UserId, model.Product);
                    }
                }
                catch (Exception ex)
                {
                    // clean operations so server has no more junky prices, even the plan is not saved???
                    await _proxyProvider.Packages.DeleteHostingPlanAsync(result);
                    // Reached only after the new plan was deleted, so no plan is left without its
                    // product. The outer catch wraps this too, so the caller sees ADDON_ADD_PLAN
                    // with this as its inner exception.
                    throw new ApiException("REQUEST_COMPLETE", ex);
                }

                resultUi.Result = result;
                return resultUi;
            }
            catch (Exception ex)
            {
                // Every failure on the add path ends up here, including the REQUEST_COMPLETE
                // exception, so callers always see ADDON_ADD_PLAN.
                throw new ApiException("ADDON_ADD_PLAN", ex);
            }
        }
        else
        {
            try
            {
                // The problem is that when quota group is changed from enabled to disabled all quotas set in this group
                // were reseted to default value.
                // This is current workaround to stay with available controls in HP edit form.

                if (mappedModel.Groups?.Any(x => x.GroupName == "MicrosoftOnlineServices") == true)
                {
                    // Quotas already on the plan are read for the same package, plan and server,
                    // so they can be added back below and kept.
                    var offer = await _proxyProvider.Packages.GetSelectedHostingPlanOffersAsync(
                        mappedModel.PackageId, mappedModel.PlanId, mappedModel.ServerId);

                    var newGroupList = mappedModel.Quotas?.ToList() ?? new List<HostingPlanQuotaInfo>();

                    // Merges by QuotaId, keeping the edited value when both hold the quota.
                    // Example: edited quotas {10}, offer {10, 11} gives {10, 11}, with 10 taken
                    // from the form.
                    foreach (var quota in offer)
                    {
                        if (!newGroupList.Any(x => x.QuotaId == quota.QuotaId))
                        {
                            newGroupList.Add(quota);
                        }
                    }

                    mappedModel.Quotas = newGroupList.ToArray();
                }

                // Read before the update, so the comparison below sees the quotas as they were.
                var context = await GetCachedHostingPlanContext(mappedModel.PlanId);

                var updResult = await _proxyProvider.Packages.UpdateHostingPlanAsync(mappedModel);

                resultUi.Result = updResult.Result;

                // Plan update errors are returned to the caller with a localized name and the
                // exceeding quotas rather than thrown, unlike the add-on path.
                if (updResult.Result.IsError())
                {
                    resultUi.Result = updResult.Result;
                    resultUi.ErrorName = BusinessErrorCodes.Localize(resultUi.Result);
                    resultUi.ExceedingQuotas = updResult.ExceedingQuotas;
                    return resultUi;
                }

                try
                {
                    if (model.Product != null)
                    {
                        // The product is saved under the existing plan id; a failure here leaves
                        // the plan update in place.
                        await SaveProduct(model.PlanId, model.UserId, model.Product);
                    }
                }
                catch (Exception ex)
                {
                    throw new ApiException("REQUEST_COMPLETE", ex);
                }

                // The context read before the update holds the old values for the comparison below.

                if (context.Groups.TryGetValue("MicrosoftOnlineServices", out var onlineServices))
                {
                    // Compares each old quota of the online services group with its new value by
                    // QuotaId. Example: old allocation 25, new 50 starts the full quota task for
                    // the package; equal values start nothing.
                    var groupId = onlineServices.GroupId;
                    var oldQuotas = context.QuotasArray.Where(q => q.GroupId == groupId);
                    var newContext = await _proxyProvider.Packages.GetHostingPlanContextAsync(mappedModel.PlanId);
                    var newQuotas = newContext.QuotasArray.Where(q => q.GroupId == groupId);
                    if (oldQuotas.Any(q => newQuotas.First(n => n.QuotaId == q.QuotaId).QuotaAllocatedValue != q.QuotaAllocatedValue))
                    {
                        await _proxyProvider.MicrosoftOnline.StartSetFullQuotaTaskAsync(mappedModel.PackageId);
                    }
                }

                // Returns the plan id on success, not the value from the update result.
                resultUi.Result = mappedModel.PlanId;
                return resultUi;
            }
            catch (Exception ex)
            {
                // Any exception after the quota mapping, including REQUEST_COMPLETE, is wrapped as
                // PLAN_UPDATE_PLAN.
                throw new ApiException("PLAN_UPDATE_PLAN", ex);
            }
        }
    }

    /// <summary>
    /// Follows the same steps as SaveHostingPlan with IsAddon set to true. There is no role-based
    /// server lookup, no minimum task interval check and no merge of existing quotas. Update errors
    /// are thrown rather than returned, and the result is the bare add-on id.
    /// </summary>
    public async Task<int> SaveHostingAddon(HostingAddonEditModel model, bool shouldCopyCurrentHostingAddon,
        bool shouldImportInheritedHostingAddon)
    {
        var mappedModel = model.ToHostingPlanInfo();

        mappedModel.Available = true;
        mappedModel.IsAddon = true;

        mappedModel.SetupPrice = decimal.Zero;
        mappedModel.RecurringPrice = decimal.Zero;
        mappedModel.RecurrenceLength = 1; // every plan should have TWO prices in it - per month and per year, but while reseller doesn't have this option in UI, lets leave it like that.
        mappedModel.RecurrenceUnit = 2;

        mappedModel.Groups = model.QuotaGroups?.Where(x => x.Enabled).Select(x =>
            new HostingPlanGroupInfo()
            {
                GroupId = x.GroupId,
                GroupName = x.GroupName,
                Enabled = x.Enabled,
                CalculateBandwidth = x.CalculateBandwidth,
                CalculateDiskSpace = x.CalculateDiskSpace
            }
        ).ToArray();

        mappedModel.Quotas = model.QuotaGroups?.Where(x =>
            mappedModel.Groups?.Any(y => y.GroupId == x.GroupId) == true
        ).SelectMany(x =>
            x.Quotas ?? new List<DataSetQuotaValueUi>()
        ).Select(x =>
            new HostingPlanQuotaInfo()
            {
                PlanId = model.PlanId,
                QuotaId = x.QuotaId,
                QuotaValue = x.QuotaAllocatedValue
            }).ToArray();

        if (mappedModel.PlanId == 0 || // creating new plan
            shouldCopyCurrentHostingAddon ||
            shouldImportInheritedHostingAddon
        )
        {
            try
            {
                if (shouldImportInheritedHostingAddon)
                {
                    mappedModel.InheritableByReseller = false;
                    // Prices bound to a parent price or parent plan are removed before the
                    // imported add-on and its product are saved.
                    DropInheritedParentPriceBindings(model.Product);
                }

                var result = await _proxyProvider.Packages.AddHostingAddonAsync(mappedModel);

                if (result.IsError())
                {
                    throw result.CreateApiException();
                }

                try
                {
                    if (model.Product != null)
                    {
                        model.Product.PlanId = result;
                        await SaveProduct(result, model.UserId, model.Product);
                    }
                }
                catch (Exception ex)
                {
                    // clean operations so server has no more junky prices, even the plan is not saved???
                    await _proxyProvider.Packages.DeleteHostingAddonAsync(result);
                    throw new ApiException("REQUEST_COMPLETE", ex);
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new ApiException("ADDON_ADD_ADDON", ex);
            }
        }
        else
        {
            try
            {
                // Read before the update, so the quota comparison further down sees the old
                // values.
                var context = await GetCachedHostingPlanContext(mappedModel.PlanId);

                var updResult = await _proxyProvider.Packages.UpdateHostingAddonAsync(mappedModel);

                // Unlike the plan path, an add-on update error is thrown and reaches the caller
                // wrapped as ADDON_UPDATE_ADDON.
                if (updResult.Result.IsError())
                {
                    throw updResult.Result.CreateApiException();
                }

                try
                {
                    if (model.Product != null)
                    {
                        await SaveProduct(model.PlanId, model.UserId, model.Product);
                    }
                }
                catch (Exception ex)
                {
                    throw new ApiException("REQUEST_COMPLETE", ex);
                }

                // Same check as in SaveHostingPlan: a changed allocation in the online services
                // group starts the full quota task for the package.
                if (context.Groups.TryGetValue("MicrosoftOnlineServices", out var onlineServices))
                {
                    var groupId = onlineServices.GroupId;
                    var oldQuotas = context.QuotasArray.Where(q => q.GroupId == groupId);
                    var newContext = await _proxyProvider.Packages.GetHostingPlanContextAsync(mappedModel.PlanId);
                    var newQuotas = newContext.QuotasArray.Where(q => q.GroupId == groupId);
                    if (oldQuotas.Any(q => newQuotas.First(n => n.QuotaId == q.QuotaId).QuotaAllocatedValue != q.QuotaAllocatedValue))
                    {
                        await _proxyProvider.MicrosoftOnline.StartSetFullQuotaTaskAsync(mappedModel.PackageId);
                    }
                }

                return mappedModel.PlanId;
            }
            catch (Exception ex)
            {
                throw new ApiException("ADDON_UPDATE_ADDON", ex);
            }
        }
    }

    /// <summary>
    /// Does nothing when the product or its price list is null. Example: a price with ParentPriceId
    /// 7 or ParentPlanId 3 is removed; a price with neither is kept.
    /// </summary>
    static void DropInheritedParentPriceBindings(ProductEditModel product)
    {
        product?.Prices?.RemoveAll(price => price.ParentPriceId.HasValue || price.ParentPlanId.HasValue);
    }

    /// <summary>
    /// Creates, updates or deletes the plan's product depending on whether the user owns e-commerce
    /// and whether any prices were sent.
    /// </summary>
    private async Task SaveProduct(int planId, int userId, ProductEditModel model)
    {
        var isEcommerceOwner = await _proxyProvider.Ecommerce.IsEcommerceOwnerAsync(userId);
        var hasPrices = model.Prices != null && model.Prices.Count > 0;

        // For a known plan, an owner with prices updates an existing product or creates a missing
        // one. In every other case an existing product is deleted.
        if (planId != 0)
        {
            var product = await _proxyProvider.Ecommerce.GetEcProductAsync(planId);

            if (isEcommerceOwner & hasPrices)
            {
                model.PlanId = planId; // Only for safety during develop
                if (product != null)
                {
                    await _proxyProvider.Ecommerce.UpdateEcProductAsync(model.ToProduct());
                }
                else
                {
                    await _proxyProvider.Ecommerce.CreateEcProductAsync(model.ToProduct());
                }
            }
            else
            {
                if (product != null)
                {
                    await _proxyProvider.Ecommerce.DeleteEcProductAsync(planId);
                }
            }
        }
        else
        {
            // With plan id 0, nothing exists to update or delete, so the only possible action is
            // to create the product.
            if (isEcommerceOwner & hasPrices)
            {
                await _proxyProvider.Ecommerce.CreateEcProductAsync(model.ToProduct());
            }
        }
    }

    // Not sure if we need this method. This way we will detect if value for onlineServices group is changed from last values.
    // But this cause extra data size.
    public async Task<HostingPlanContext> GetCachedHostingPlanContext(int planId)
    {
        // Fetches the plan context and fills its Groups lookup by GroupName and its Quotas lookup
        // by QuotaName from the arrays; the save methods read these lookups through
        // Groups.TryGetValue. A null context becomes an empty one.
        var context = await _proxyProvider.Packages.GetHostingPlanContextAsync(planId);

        if (context != null)
        {
            foreach (var group in context.GroupsArray)
            {
                context.Groups.Add(group.GroupName, @group);
            }

            foreach (var quota in context.QuotasArray)
            {
                context.Quotas.Add(quota.QuotaName, quota);
            }
        }
        else
        {
            context = new HostingPlanContext();
        }

        return context;
    }

    /// <summary>
    /// Copies each plan returned for the user into a new plan owned by that user. Groups come from
    /// table 0 of the quota data set and quotas from table 1.
    /// </summary>
    public async Task ImportHostingPlans(int userId)
    {
        var plansArray = await _proxyProvider.Packages.GetHostingPlansArrayAsync(userId, true, true);

        foreach (var hostingPlan in plansArray)
        {
            // Passes -1 for the first and third arguments and the source plan id in the middle.
            var planContext = await _proxyProvider.Packages.GetHostingPlanQuotasAsync(-1, hostingPlan.PlanId, -1);

            hostingPlan.Groups = GetGroups(planContext.Tables[0].Rows).ToArray();
            // Groups are built first, because the quota filter needs the enabled group ids.
            hostingPlan.Quotas = GetQuotas(planContext.Tables[1].Rows, hostingPlan.Groups).ToArray();

            hostingPlan.UserId = userId;
            hostingPlan.InheritableByReseller = false;
            hostingPlan.ParentPlanId = hostingPlan.PlanId; // potrebujeme si zapamatovat id z ktereho jsme plan pouzili
            // ParentPlanId has to be taken from PlanId before PlanId is reset to 0, which makes
            // the add create a new record.
            hostingPlan.PlanId = 0;

            // A failing plan stops the import with the error returned by the server.
            var result = await _proxyProvider.Packages.AddHostingPlanAsync(hostingPlan);

            // Plans added in earlier iterations are kept when a later one fails.
            if (result.IsError())
            {
                throw result.CreateApiException();
            }
        }
    }

    /// <summary>
    /// Copies each add-on returned for the user. Each one is reloaded by its id to get the full
    /// record, and an id that returns no plan is skipped without error.
    /// </summary>
    public async Task ImportHostingAddons(int userId)
    {
        var addonsArray = await _proxyProvider.Packages.GetHostingAddonsArrayAsync(userId, true, true);

        foreach (var hostingPlanAddon in addonsArray)
        {
            var planId = hostingPlanAddon.PlanId;
            var hostingPlan = await _proxyProvider.Packages.GetHostingPlanAsync(planId);

            if (hostingPlan != null)
            {
                var planContext = await _proxyProvider.Packages.GetHostingPlanQuotasAsync(-1, planId, -1);

                hostingPlan.Groups = GetGroups(planContext.Tables[0].Rows).ToArray();
                hostingPlan.Quotas = GetQuotas(planContext.Tables[1].Rows, hostingPlan.Groups).ToArray();

                hostingPlan.UserId = userId;
                hostingPlan.InheritableByReseller = false;
                // The source id was saved in planId before PlanId is cleared, so the copy still
                // points back to it.
                hostingPlan.ParentPlanId = planId; // potrebujeme si zapamatovat id z ktereho jsme plan pouzili
                hostingPlan.PlanId = 0;

                var result = await _proxyProvider.Packages.AddHostingAddonAsync(hostingPlan);

                if (result.IsError())
                {
                    // As with plans, add-ons already added stay when a later one fails.
                    throw result.CreateApiException();
                }
            }
        }
    }

    /// <summary>
    /// Runs lazily, so rows are read only when the caller calls ToArray. Example: enabled groups
    /// {2, 5} keep rows of group 2 or 5; a row of group 3 is skipped.
    /// </summary>
    private static IEnumerable<HostingPlanQuotaInfo> GetQuotas(System.Data.DataRowCollection rows,
        HostingPlanGroupInfo[] groups)
    {
        foreach (System.Data.DataRow row in rows)
        {
            var groupId = (int)row["GroupId"];

            if (Array.Exists(groups, g => g.GroupId == groupId))
            {
                var hostingPlanQuotaInfo = new HostingPlanQuotaInfo
                {
                    QuotaId = (int)row["QuotaId"],
                    QuotaValue = (int)row["QuotaValue"]
                };
                yield return hostingPlanQuotaInfo;
            }
        }
    }

    /// <summary>
    /// Returns only rows flagged Enabled, so the add receives only active groups. GroupName is not
    /// set on these records.
    /// </summary>
    private static IEnumerable<HostingPlanGroupInfo> GetGroups(System.Data.DataRowCollection rows)
    {
        foreach (System.Data.DataRow row in rows)
        {
            var isEnabled = (bool)row["Enabled"];

            if (isEnabled)
            {
                var info = new HostingPlanGroupInfo
                {
                    GroupId = (int)row["GroupID"],
                    Enabled = isEnabled,
                    CalculateBandwidth = (bool)row["CalculateBandwidth"],
                    CalculateDiskSpace = (bool)row["CalculateDiskSpace"]
                };
                yield return info;
            }
        }
    }
}
