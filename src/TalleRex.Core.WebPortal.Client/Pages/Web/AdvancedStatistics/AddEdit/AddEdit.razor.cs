/*
 * Creates, edits or deletes one website's advanced-statistics entry for a package, picked by the
 * "id" and "packageId" query values. Each new pair of values starts a load that fetches, in
 * parallel, the package's web service provider plus either the existing site or, when id is 0, a
 * blank model and the package's websites. The provider's editor control type is then found by name
 * in this assembly's Controls namespace. A version counter, raised by each load and by Dispose,
 * lets every async step drop its results once the page has moved on or gone. Save and delete share
 * busy flags that block overlapping actions, ask for confirmation, call the statistics controller,
 * show a toast and return to the index.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Pages.Web.AdvancedStatistics.AddEdit.Controls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.AdvancedStatistics.AddEdit;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/web/advanced-statistics/add-edit")]
public partial class AddEdit : ComponentBase, IDisposable
{
    /// <summary>
    /// A value of 0 means create mode: it picks the blank model, loads the website list, sends
    /// Create access to the editor and uses the create texts.
    /// </summary>
    [Parameter] [SupplyParameterFromQuery(Name = "id")] public int WebsiteId { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

    [Inject] private IPackageController PackageController { get; set; } = null!;
    [Inject] private IStatisticsController StatisticsController { get; set; } = null!;
    [Inject] private IWebsiteController WebsiteController { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private NavigationManager Nav { get; set; } = null!;
    [Inject] private IconsService Icons { get; set; } = null!;
    [Inject] private IStringLocalizer<AddEdit> Loc { get; set; } = null!;

    private StatsSiteUi _statsSite = new();
    private DropdownSelectorItem<string>[] _websites = Array.Empty<DropdownSelectorItem<string>>();
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _form;
    private DynamicComponent? _dcRef;

    private bool _isLoading = true;
    /// <summary>
    /// Nullable, so the first parameter set always differs from it and triggers a load, even when
    /// both ids are 0.
    /// </summary>
    private (int WebsiteId, int PackageId)? _requestedContext;
    /// <summary>
    /// Async work captures this value and checks it through IsCurrent after each await.
    /// </summary>
    private int _contextVersion;
    private Type? _controlType;
    private bool _hasLoadError;
    private bool _isSaving;
    private bool _isDeleting;
    private bool IsBusy => _isSaving || _isDeleting;
    private bool _disposed;

    protected override Task OnParametersSetAsync()
    {
        // Blazor can set parameters again with the same query values, for example after a parent
        // re-render; this skips a needless reload.
        if (_requestedContext == (WebsiteId, PackageId))
            return Task.CompletedTask;

        _requestedContext = (WebsiteId, PackageId);
        return LoadAsync();
    }

    private async Task LoadAsync()
    {
        // The ids are captured here so that a parameter change during the awaits cannot mix two
        // contexts in one load.
        var version = ++_contextVersion;
        var websiteId = WebsiteId;
        var packageId = PackageId;
        _isLoading = true;
        _hasLoadError = false;
        _isSaving = false;
        _isDeleting = false;
        // Clearing the editor reference and type removes the old editor while loading, so a save
        // cannot reach a stale instance.
        _dcRef = null;
        _controlType = null;

        try
        {
            var statsTask = websiteId == 0
                ? Task.FromResult(new StatsSiteUi { PackageId = packageId })
                : StatisticsController.GetSite(websiteId);
            var websitesTask = websiteId == 0
                ? WebsiteController.GetWebsites(packageId, false)
                : Task.FromResult(Array.Empty<WebsiteUi>());
            var providerTask = PackageController.GetPackageServiceProvider(
                packageId,
                ResourceGroupsUi.Web);

            // Branches that are not needed are already-completed tasks, so the wait covers only
            // real calls.
            await Task.WhenAll(statsTask, websitesTask, providerTask);
            if (!IsCurrent(version))
                return;

            var editorControl = (await providerTask)?.EditorControl;
            Type? controlType = null;
            // With no editor name, controlType stays null and the page saves only the name. An
            // unknown name also gives null, while a type that does not implement the editor
            // interface throws.
            if (!string.IsNullOrWhiteSpace(editorControl))
            {
                // For an editor name X this looks up the type named by this page's namespace plus
                // ".Controls.X".
                controlType = typeof(AddEdit).Assembly.GetType(
                    typeof(AddEdit).Namespace + ".Controls." + editorControl);
                if (controlType != null && !typeof(IWebsiteStatsEditControl).IsAssignableFrom(controlType))
                    throw new InvalidOperationException(Loc["ProviderUnavailable"]);
            }

            var statsSite = await statsTask;
            _statsSite = statsSite ?? throw new InvalidOperationException(Loc["LoadError"]);

            var websites = await websitesTask;
            // Names are sorted, and a null name becomes an empty string used as both the value and
            // the text of the item.
            _websites = websites
                .OrderBy(site => site.Name)
                .Select(site => new DropdownSelectorItem<string>(
                    site.Name ?? string.Empty,
                    site.Name ?? string.Empty,
                    false))
                .ToArray();

            // Set last, so the editor is shown only after every other result has been stored.
            _controlType = controlType;
        }
        catch (Exception ex)
        {
            // Errors from a load that is no longer current are dropped without a toast.
            if (IsCurrent(version))
            {
                _hasLoadError = true;
                await ErrorHelper.ToastError(JS, ex);
            }
        }
        finally
        {
            if (IsCurrent(version))
                _isLoading = false;
        }
    }

    /// <summary>
    /// Gives the website selector the invalid style whenever the form's edit context holds
    /// validation messages for Name.
    /// </summary>
    private string WebsiteSelectorClass =>
        _form?.EditContext?.GetValidationMessages(FieldIdentifier.Create(() => _statsSite.Name)).Any() == true
            ? "styled-as-input invalid"
            : "styled-as-input";

    /// <summary>
    /// Disabled follows IsBusy, so the editor is locked while a save or delete runs.
    /// </summary>
    private IDictionary<string, object> GetProviderParameters() => new Dictionary<string, object>
    {
        ["Stats"] = _statsSite,
        ["Disabled"] = IsBusy,
        ["EditorAccess"] = GetAccessType()
    };
    private bool IsCurrent(int version) => !_disposed && version == _contextVersion;
    /// <summary>
    /// The version argument ties the call to one loaded context, and the guard ignores the call
    /// during loading, after a load error or while another action runs.
    /// </summary>
    private async Task SaveAsync(int editorVersion)
    {
        if (!IsCurrent(editorVersion) || _isLoading || _hasLoadError || IsBusy)
            return;

        _isSaving = true;
        var websiteId = WebsiteId;
        var packageId = PackageId;
        try
        {
            // A new model is built from the ids and name; the editor adds its own fields through
            // SaveStats.
            var model = new StatsSiteUi
            {
                Id = websiteId,
                PackageId = packageId,
                Name = _statsSite.Name
            };

            if (_controlType != null)
            {
                // A missing editor instance or failed validation returns without saving, and the
                // finally block still clears _isSaving.
                if (_dcRef?.Instance is not IWebsiteStatsEditControl provider || !await provider.ValidStats())
                    return;
                provider.SaveStats(model);
            }

            // The version is checked before and after the dialog, because the page can change or
            // be disposed while the user decides.
            if (!IsCurrent(editorVersion) || !await JsHelper.ConfirmYesNo(JS,
                    Loc[websiteId == 0 ? "CreateConfirm" : "SaveConfirm"],
                    Icons.Class(websiteId == 0 ? IconUi.Add : IconUi.Save, IconSize.Large))
                || !IsCurrent(editorVersion))
                return;

            if (websiteId == 0)
                await StatisticsController.AddSite(model);
            else
                await StatisticsController.UpdateSite(model);

            // If the context changed during the call, the toast and redirect are skipped.
            if (!IsCurrent(editorVersion))
                return;

            await JsHelper.ToastSuccess(JS, Loc[websiteId == 0 ? "AddStatsSuccess" : "UpdateStatsSuccess"]);
            RedirectBack();
        }
        catch (Exception ex)
        {
            if (IsCurrent(editorVersion))
                await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            if (IsCurrent(editorVersion))
                _isSaving = false;
        }
    }

    private async Task DeleteAsync(int editorVersion)
    {
        // WebsiteId <= 0 stops delete in create mode, where no site exists yet.
        if (!IsCurrent(editorVersion) || WebsiteId <= 0 || _isLoading || _hasLoadError || IsBusy)
            return;

        _isDeleting = true;
        var websiteId = WebsiteId;
        try
        {
            if (!await JsHelper.ConfirmYesNo(JS, Loc["DeleteStatsConfirm"],
                    Icons.Class(IconUi.TrashCan, IconSize.Large)) || !IsCurrent(editorVersion))
                return;

            await StatisticsController.DeleteSite(websiteId);
            if (!IsCurrent(editorVersion))
                return;
            await JsHelper.ToastSuccess(JS, Loc["DeleteStatsSuccess"]);
            RedirectBack();
        }
        catch (Exception ex)
        {
            if (IsCurrent(editorVersion))
                await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            if (IsCurrent(editorVersion))
                _isDeleting = false;
        }
    }
    private AuthAccessType GetAccessType() => WebsiteId == 0 ? AuthAccessType.Create : AuthAccessType.Update;
    private void RedirectBack() => NavigationManagerHelper.RedirectTo(Nav,
        UrlInfo.BuildUrl(Control.SpaceAdvancedStatistics_Index, packageId: PackageId));
    /// <summary>
    /// Raising the version makes every pending IsCurrent check fail, so no async step updates state
    /// after disposal.
    /// </summary>
    public void Dispose()
    {
        _disposed = true;
        _contextVersion++;
    }
}
