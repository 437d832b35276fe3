/*
 * Backs the edit page for a single journaling rule. On first initialization it fills in any
 * missing organization and package ids from the menu defaults, then loads the rule named in the
 * query string into the form model. Submitting runs the update as a background action and, if that
 * does not throw, returns to the rules list; cancel goes straight there. IsLoading drives the page
 * spinner and the save button, and the captured submit panel tells the update whether
 * save-and-exit started it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.JournalingRules.Edit;

public partial class Index
{
    /// <summary>
    /// Bound by the render tree and replaced wholesale by the fetched rule, so the bindings read
    /// the new instance on the next render.
    /// </summary>
    private ExchangeOnlineJournalingRuleEditUi _model = new();
    private MenuDefaults? _menuDefaults;

    private SubmitButtonsPanel? _submitButtonsPanel;

    [Inject]
    protected IStringLocalizer<Index> Loc { get; set; } = null!;
    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IconsService Icon { get; set; } = null!;
    [Inject]
    private MenuSingleton Menu { get; set; } = null!;

    [Inject]
    protected IExchangeOnlineJournalingRuleController JournalingRuleController { get; set; } = null!;
    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgItemId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "name")]
    public string? Name { get; set; }

    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = null!;

    private bool _isLoading = false;
    /// <summary>
    /// Setting this property re-renders at once, unlike a write to the backing field, which waits
    /// for the framework's own render after the lifecycle step.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            StateHasChanged();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // The field write plus an explicit StateHasChanged shows the spinner before the awaited
        // calls begin; the order of the two calls matters because the fetch needs the ids that
        // InitDefaultsAsync fills in.
        _isLoading = true;
        StateHasChanged();

        await InitDefaultsAsync();
        await FetchRuleAsync();

        _isLoading = false;
    }

    private async Task InitDefaultsAsync()
    {
        _menuDefaults = await Menu.Defaults.Value;

        // Query-string values win and only absent ids fall back, e.g. ?orgItemId=5 keeps 5 while
        // PackageId takes the menu default.
        OrgItemId ??= _menuDefaults.OrgId;
        PackageId ??= _menuDefaults.PackageId;
    }

    private async Task FetchRuleAsync()
    {
        // Without a name there is nothing to load, and the model stays a blank instance.
        if (Name is null)
        {
            return;
        }

        var response = await JournalingRuleController.Get(OrgItemId!.Value, Name);

        _model = response;
    }

    private async Task Update()
    {
        var title = Loc["UpdateRule"];
        var successMessage = Loc["UpdateRuleSuccess"];

        // The save runs as a background action with its own title and success message; a failed
        // save keeps the user on the page.
        try
        {
            await BackgroundActions.RunActionAsync(UpdateAsync, title, successMessage, "");
        }
        catch (Exception)
        {
            return;
        }

        NavigateToListPage();
    }

    private void Cancel()
    {
        NavigateToListPage();
    }

    private void NavigateToListPage()
    {
        var url = UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_EoJournalingRules,
            userId: null, PackageId, OrgItemId);

        NavigationManager.NavigateTo(url);
    }

    private async Task UpdateAsync()
    {
        // With no organization id this returns normally without calling the controller.
        if (OrgItemId is null)
        {
            return;
        }

        try
        {
            // await using disposes the spinner when the try block exits, including when the update
            // throws.
            await using var spinner = await JsHelper.ShowSpinner(JS);

            // Shows the page spinner only on the save-and-exit path; the null-forgiving access
            // relies on the panel having already been rendered and captured.
            IsLoading = _submitButtonsPanel!.IsSaveAndExitSubmit;

            await JournalingRuleController.Update(OrgItemId!.Value, _model);
        }
        finally
        {
            // Clears loading even when the update fails, so the button state recovers.
            IsLoading = false;
        }
    }

    private void OnSmartHostChanged()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Saving is blocked while loading or when there are no smart hosts; OnSmartHostChanged
    /// re-renders so this is re-checked after the smart host editor changes the list.
    /// </summary>
    private bool IsSaveButtonDisabled()
    {
        return IsLoading
            || _model.SmartHosts.Length == 0;
    }
}
