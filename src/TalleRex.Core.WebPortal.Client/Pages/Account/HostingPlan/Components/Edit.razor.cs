/*
 * Code-behind for the Blazor page that creates, edits, copies, imports and deletes a user's
 * hosting plan. On initialization it loads the user and the reseller-template setting, then fills
 * the server dropdown for administrators or the space dropdown for everyone else. After that it
 * binds the model from the source plan according to Action, and finally loads any linked ecommerce
 * product. Saving goes through HandleSubmit, which either reports exceeded quotas or navigates
 * away. The flags _isUpdating, _isDeleting and _isRedirecting stop saves, deletes and navigation
 * from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Controllers.Shared.Quotas;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingPlan.Components;

public partial class EditComponent : ComponentBase
{
    [Inject] public required IJSRuntime Js { get; set; }
    [Inject] public required IPackageController PackageController { get; set; }
    [Inject] public required IPackageQuotasController PackageQuotasController { get; set; }
    [Inject] public required MenuSingleton Menu { get; set; }
    [Inject] public required NavigationManager NavigationManager { get; set; }
    [Inject] public required IUsersController UsersController { get; set; }
    [Inject] public required ISystemController SystemController { get; set; }
    [Inject] public required IEcommerceController EcommerceController { get; set; }
    [Inject] public required IconsService IconsService { get; set; }
    [Inject] public required CommonJS CommonJs { get; set; }
    [Inject] public required IQuotaViewerController QuotaViewerController { get; set; }

    /// <summary>
    /// The source plan. Null or non-positive means a brand-new plan, and any positive value is read
    /// together with Action.
    /// </summary>
    [Parameter] public int? Id { get; set; }
    [Parameter] public int UserId { get; set; }
    /// <summary>
    /// Compared case-insensitively against "Copy" and "Import". Any other value with a positive Id
    /// means editing that plan in place.
    /// </summary>
    [Parameter] public string? Action { get; set; }

    private HostingPlanEditModel _model = new();
    private bool _ecommerceProductEnabled = false;
    private DropdownSelectorItem<int>[] _servers = Array.Empty<DropdownSelectorItem<int>>();
    private DropdownSelectorItem<int>[] _spaces = Array.Empty<DropdownSelectorItem<int>>();
    private bool? _isAllowResellerToEditTemplates;
    private bool _isDomain;
    private bool _isEcommerceOwner;
    private string? _errorMessage;
    private string? _loadingError;
    private bool _isLoading;
    private bool _isRedirecting;
    private bool _isDeleting;
    private OverrideQuotas? _overrideQuota;
    private UserUi? _selectedUser;
    private bool _isUpdating;
    private bool IsBusy => _isUpdating || _isDeleting || _isRedirecting;
    private bool? SelectedUserIsAdmin => _selectedUser == null ? null : _selectedUser.Role == UserRoleUi.Administrator;
    private bool HasSourceHostingPlan => Id != null && Id > 0;
    private bool IsCopyAction => string.Equals(Action, "Copy", StringComparison.OrdinalIgnoreCase);
    private bool IsImportAction => string.Equals(Action, "Import", StringComparison.OrdinalIgnoreCase);
    private bool IsSourceAction => IsCopyAction || IsImportAction;
    private bool ShouldCopyCurrentHostingPlan => HasSourceHostingPlan && IsCopyAction;
    private bool ShouldImportInheritedHostingPlan => HasSourceHostingPlan && IsImportAction;
    /// <summary>
    /// Example: Id=5 with Action="copy" makes HasSourceHostingPlan and IsCopyAction true, so the
    /// plan counts as new, CanDelete is false and both access levels are Add. Id=5 with no Action
    /// is an edit, with Read access to the page and Update access to save.
    /// </summary>
    private bool IsNewHostingPlan => !HasSourceHostingPlan || IsSourceAction;
    private bool CanDelete => HasSourceHostingPlan && !IsSourceAction;
    private AuthAccessType PageAccess => IsNewHostingPlan
        ? AuthAccessType.Add
        : AuthAccessType.Read;

    private AuthAccessType SaveAccess => IsNewHostingPlan
        ? AuthAccessType.Add
        : AuthAccessType.Update;

    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _editForm;
    private SubmitButtonsPanel? _buttonsPanel;
    private bool? _compactSaveAndExit;

    /// <summary>
    /// Copy and import use fixed localized titles. Otherwise title is a format string that receives
    /// the plan name at {0}, and a null name becomes empty.
    /// </summary>
    private string GetTitle(string  title)
    {
        if (ShouldCopyCurrentHostingPlan)
        {
            return this.Localize("CopyPageTitle");
        }

        if (ShouldImportInheritedHostingPlan)
        {
            return this.Localize("ImportPageTitle");
        }

        return string.Format(CultureInfo.InvariantCulture, title, _model.PlanName ?? string.Empty);
    }

    private string GetEditorDescription()
    {
        return this.Localize(IsNewHostingPlan ? "CreateDescription" : "EditDescription");
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadEditorAsync();
    }

    /// <summary>
    /// Resets every flag and error first, so RetryLoading can run it again. The user must be loaded
    /// before SelectedUserIsAdmin is read. When BindPlan returns false a redirect has already
    /// started, so the ecommerce step is skipped, while finally still clears _isLoading.
    /// </summary>
    private async Task LoadEditorAsync()
    {
        _isLoading = true;
        _isRedirecting = false;
        _loadingError = null;
        _errorMessage = null;

        try
        {
            _selectedUser = await UsersController.GetUserInfo(UserId);
            _isAllowResellerToEditTemplates = await SystemController.GetIsAllowResellerToEditTemplates();

            // When the user info is null, SelectedUserIsAdmin is null and the user is treated as a
            // non-administrator, so the spaces list is loaded.
            if (SelectedUserIsAdmin == true)
            {
                await GetServersDropDown();
            }
            else
            {
                await GetSpacesDropDown();
            }

            if (!await BindPlan())
            {
                return;
            }

            await BindEcommerce();
        }
        catch (Exception ex)
        {
            _loadingError = this.Localize("LoadingError");
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private Task RetryLoading()
    {
        return LoadEditorAsync();
    }

    /// <summary>
    /// Returns false only after starting navigation back to the plan list. New plans and copies are
    /// allowed for administrators, or when the reseller custom-plan setting is true or null; only
    /// an explicit false blocks them.
    /// </summary>
    private async Task<bool> BindPlan()
    {
        if (!HasSourceHostingPlan)
        {
            _model = new HostingPlanEditModel { UserId = UserId };
            if (SelectedUserIsAdmin == true || await SystemController.GetIsAllowResellerToCreateCustomPlans() != false)
            {
                return true;
            }

            RedirectBack();
            return false;
        }

        var hostingPlan = await PackageController.GetHostingPlan(Id!.Value);
        if (hostingPlan == null)
        {
            RedirectBack();
            return false;
        }

        _model = hostingPlan;
        // The plan is always saved under the page's user, whichever user owned the source plan.
        _model.UserId = UserId;

        if (ShouldCopyCurrentHostingPlan)
        {
            if (SelectedUserIsAdmin != true &&
                await SystemController.GetIsAllowResellerToCreateCustomPlans() == false)
            {
                RedirectBack();
                return false;
            }

            // PlanId 0 makes the save create a new plan, and the name is wrapped with the
            // localized CopyOf format.
            _model.PlanId = 0;
            _model.PlanName = string.Format(CultureInfo.CurrentCulture, this.Localize("CopyOf"), _model.PlanName);
        }

        if (ShouldImportInheritedHostingPlan)
        {
            // Import is allowed only for plans marked inheritable by resellers.
            if (!_model.InheritableByReseller)
            {
                RedirectBack();
                return false;
            }

            // ParentPlanId must be taken before PlanId is cleared, so that the new plan keeps its
            // link to the inherited one.
            _model.ParentPlanId = _model.PlanId;
            _model.PlanId = 0;
        }

        return true;
    }

    private async Task GetServersDropDown()
    {
        var servers = await PackageController.GetRawAllServers();
        // Server names that are null are shown as empty labels.
        _servers = servers
            .Select(x => new DropdownSelectorItem<int>(x.ServerId, x.ServerName ?? string.Empty))
            .ToArray();
    }

    private async Task GetSpacesDropDown()
    {
        var spaces = await PackageController.GetMyPackages(UserId);
        _spaces = spaces
            .Select(x => new DropdownSelectorItem<int>(x.PackageId, x.PackageName ?? string.Empty))
            .ToArray();
    }

    /// <summary>
    /// Setting _isRedirecting makes IsBusy and the submit and delete guards ignore further actions
    /// while navigation is underway.
    /// </summary>
    private void RedirectBack()
    {
        _isRedirecting = true;
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.HostingPlans_Index, UserId));
    }

    /// <summary>
    /// Errors are only toasted, not rethrown, so a failure here leaves the editor usable and does
    /// not set _loadingError.
    /// </summary>
    private async Task BindEcommerce()
    {
        try
        {
            _isEcommerceOwner = await EcommerceController.IsEcommerceOwner(UserId);

            // HasSourceHostingPlan is also true for copy and import, so the source plan's product
            // is loaded into the new plan's model as well.
            if (_isEcommerceOwner && HasSourceHostingPlan)
            {
                var product = await EcommerceController.GetEcProduct(Id!.Value);
                if (product != null)
                {
                    _ecommerceProductEnabled = true;
                    _model.Product = product;
                }
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private async Task DeletePlan()
    {
        // CanDelete already excludes copy and import, so only an existing plan opened for editing
        // can be deleted.
        if (!CanDelete || _isDeleting || _isUpdating || _isRedirecting)
        {
            return;
        }

        var confirmed = await JsHelper.Confirm(
            Js,
            string.Format(CultureInfo.CurrentCulture, this.Localize("ConfirmDelete"), _model.PlanName),
            IconsService.Class(IconUi.HostingPlans, IconSize.Medium));

        if (!confirmed)
        {
            return;
        }

        try
        {
            _isDeleting = true;

            await PackageController.DeleteHostingPlan(Id!.Value);
            // The menu is refreshed before the redirect, so the deleted plan no longer shows up in
            // it.
            Menu.UpdateMenuItems();
            await JsHelper.ToastSuccess(Js, this.Localize("HostingPlanDeletedSuccessfully"));
            RedirectBack();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // Only _isDeleting is cleared here; after a successful delete, _isRedirecting stays
            // true.
            _isDeleting = false;
        }
    }

    /// <summary>
    /// Validation runs before anything is saved. _compactSaveAndExit overrides the button panel's
    /// choice for this one submit and is reset in finally, even if the save throws.
    /// </summary>
    private async Task CompactSaveAsync(bool saveAndExit)
    {
        if (IsBusy || !await _editForm!.Validate())
        {
            return;
        }

        _compactSaveAndExit = saveAndExit;
        try
        {
            await HandleSubmit();
        }
        finally
        {
            _compactSaveAndExit = null;
        }
    }

    private async Task HandleSubmit()
    {
        if (_isUpdating || _isDeleting || _isRedirecting)
        {
            return;
        }

        try
        {
            _isUpdating = true;
            _errorMessage = null;
            // The spinner is disposed when the try block exits, whether it succeeds or fails.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            var result = await PackageController.SaveHostingPlan(
                _model,
                ShouldCopyCurrentHostingPlan,
                ShouldImportInheritedHostingPlan);
            // A non-empty ErrorName means the save was rejected. The editor stays open and shows
            // the quota details.
            if (!string.IsNullOrEmpty(result.ErrorName))
            {
                await GetExceedingQuotasErrorAsync(result);
            }
            else
            {
                // Copy and import reset PlanId to 0, so on this path only edits of an existing
                // plan refresh the menu.
                if (_model.PlanId > 0)
                {
                    Menu.UpdateMenuItems();
                }

                await JsHelper.ToastSuccess(Js, this.Localize("HostingPlanSavedSuccessfully"));
                // A null _compactSaveAndExit falls back to the panel's flag. If both are missing
                // the result is false, and the page reloads as the editor of the saved plan.
                if (_compactSaveAndExit ?? _buttonsPanel?.IsSaveAndExitSubmit == true)
                {
                    RedirectBack();
                }
                else
                {
                    // result.Result is used as the saved plan's id in the edit URL.
                    _isRedirecting = true;
                    NavigationManager.RedirectTo(UrlInfo.BuildUrl(
                        Control.HostingPlans_Edit,
                        UserId,
                        null,
                        null,
                        new QueryParams
                        {
                            { QueryParam.HostingPlans_PlanId, result.Result.ToString(CultureInfo.InvariantCulture) }
                        }));
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private Control GetControl()
    {
        return IsNewHostingPlan ? Control.HostingPlans_Add : Control.HostingPlans_Edit;
    }

    private async Task ServerChanged(int serverId)
    {
        _model.ServerId = serverId;

        if (_overrideQuota != null)
        {
            await _overrideQuota.RefreshAsync();
        }
    }

    private async Task PackageChanged(int packageId)
    {
        _model.PackageId = packageId;

        if (_overrideQuota != null)
        {
            await _overrideQuota.RefreshAsync();
        }
    }

    private async Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotas()
    {
        // A PackageId of 0 is sent as -1. Id ?? 0 passes the source plan id, including for copy
        // and import.
        var options = await PackageQuotasController.GetHostingPlanQuotasWithoutOffers(
            _model.PackageId == 0 ? -1 : _model.PackageId,
            Id ?? 0,
            _model.ServerId);

        _isDomain = false;
        return options;
    }

    /// <summary>
    /// Enabling attaches a blank ProductEditModel. Disabling removes the product, so no product is
    /// submitted with the plan.
    /// </summary>
    private void EcommerceProductEnabledChanged(bool ecommerceProductEnabled)
    {
        _ecommerceProductEnabled = ecommerceProductEnabled;
        _model.Product = ecommerceProductEnabled ? new ProductEditModel() : null;
    }

    /// <summary>
    /// The error is always toasted. If the first table is missing or has no rows, the message is
    /// just ErrorName. Otherwise each row becomes "title (value)", so a quota titled T with
    /// QuotaValue 10 gives "T (10)". The entries are joined with commas after the localized
    /// ExceedingQuotas text.
    /// </summary>
    private async Task GetExceedingQuotasErrorAsync(HostingPlanResultUi result)
    {
        await JsHelper.ToastError(CommonJs, result.ErrorName!);

        var dataSet = result.ExceedingQuotas;
        var table = dataSet is { Tables.Count: > 0 } ? dataSet.Tables[0] : null;
        if (table is null or { Rows.Count: 0 })
        {
            _errorMessage = result.ErrorName;
            return;
        }

        var quotas = new List<string>();
        foreach (DataRow row in table.Rows)
        {
            // Every row is expected to have a non-null QuotaName, which is resolved to a display
            // title one row at a time.
            var title = await QuotaViewerController.GetQuotaTitle(row["QuotaName"].ToString()!, string.Empty);
            quotas.Add(string.Format(CultureInfo.CurrentCulture, "{0} ({1})", title, row["QuotaValue"]));
        }

        _errorMessage = this.Localize("ExceedingQuotas") + string.Join(", ", quotas);
    }
}
