using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Add;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/transport-rules/add")]
public partial class Index : ComponentBase
{
    #region Local members

    /// <summary>
    /// Model.
    /// </summary>
    private ExchangeOnlineTransportRuleUi _model = default!;

    /// <summary>
    /// Priorities.
    /// </summary>
    private int _minPriority;
    /// <summary>
    /// For a new rule this is one past the highest existing priority, or 0 when the organisation
    /// has no rules yet.
    /// </summary>
    private int _maxPriority;

    /// <summary>
    /// Menu defaults.
    /// </summary>
    private MenuDefaults _menuDefaults = null!;
    private SubmitButtonsPanel _submitButtonsPanel = null!;
    private bool _isLoading;
    #endregion

    #region Service injections

    /// <summary>
    /// Localizer.
    /// </summary>
    [Inject]
    protected IStringLocalizer<Index> Loc { get; set; } = default!;

    /// <summary>
    /// JS Runtime.
    /// </summary>
    [Inject]
    protected IJSRuntime JS { get; set; } = default!;

    /// <summary>
    /// Icon service.
    /// </summary>
    [Inject]
    private IconsService Icon { get; set; } = default!;

    /// <summary>
    /// Menu singleton.
    /// </summary>
    [Inject]
    private MenuSingleton Menu { get; set; } = default!;

    /// <summary>
    /// Transport rule api.
    /// </summary>
    [Inject]
    protected IExchangeOnlineTransportRuleController TransportRuleController { get; set; } = default!;

    /// <summary>
    /// Navigation manager.
    /// </summary>
    [Inject]
    protected NavigationManager NavigationManager { get; set; } = default!;

    /// <summary>
    /// Contoso Space Organization ID.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgItemId { get; set; }

    /// <summary>
    /// Contoso Space Package ID.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }
    #endregion

    #region Cascading values

    /// <summary>
    /// Notify background actions.
    /// </summary>
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = default!;

    #endregion

    #region Component lifecycle

    /// <summary>
    /// Every assignment forces a re-render, so the spinner and button state update even in the
    /// middle of an async method.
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
        
    /// <summary>
    /// Defaults from the menu must be in place before loading, because LoadAsync reads OrgItemId.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        await InitDefaultsAsync();
        await LoadAsync();
        IsLoading = false;

        await base.OnInitializedAsync();
    }

    #endregion

    #region Private methods
    
    /// <summary>
    /// Loads the data to be used by this component.
    /// </summary>
    private async Task LoadAsync()
    {
        _model = new ExchangeOnlineTransportRuleUi();

        // OrgItemId is taken as non-null here; it comes from the query string or from the menu
        // defaults.
        var priorityRes = await TransportRuleController.GetMinMaxPriority(OrgItemId!.Value);

        // Example: existing priorities 0 to 4 give MaxPriority 4, so the new rule gets 5 and goes
        // after them. With no rules the count check yields 0 regardless of the returned maximum.
        _maxPriority = priorityRes.TransportRulesCount == 0 ? 0 : priorityRes.MaxPriority + 1;
        _minPriority = priorityRes.MinPriority;

        // New rules start at the lowest priority, which is the highest number, so they never push
        // ahead of existing rules.
        _model.Priority = _maxPriority;
        _model.SetAuditSeverity = ExchangeOnlineTransportRuleSetAuditSeverity.DoNotAudit;
        _model.Mode = ExchangeOnlineTransportRuleMode.Enforce;
        _model.SenderAddressLocation = ExchangeOnlineTransportRuleSenderAddressLocation.Header;
    }
    
    /// <summary>
    /// Loads the default values by using the available menu arguments. Partial values are admitted.
    /// </summary>
    private async Task InitDefaultsAsync()
    {
        _menuDefaults = await Menu.Defaults.Value;
        // ??= keeps values supplied in the query string and only fills gaps, so one query value
        // may be combined with the menu default for the other.
        OrgItemId ??= _menuDefaults.OrgId;
        PackageId ??= _menuDefaults.PackageId;
    }
    
    /// <summary>
    /// Navigates to transport rules list page.
    /// </summary>
    private void NavigateToListPage()
    {
        string navUrl = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoTransportRules, packageId: PackageId,
            orgItemId: OrgItemId);
        NavigationManager.NavigateTo(navUrl);
    }

    /// <summary>
    /// Creates the controller action.
    /// </summary>
    private async Task Create()
    {
        var msg = Loc["CreateRule"];
        var msgSuccess = Loc["CreateRuleSuccess"];
        // The empty string is passed as the last argument to RunActionAsync.
        try
        {
            await BackgroundActions.RunActionAsync(CreateAsync,
                msg, msgSuccess, "");
        }
        catch (Exception)
        {
            return;
        }
            
        // Navigation happens only when creation succeeded: a failed rule returns above, and without
        // an organisation nothing was sent, so the form stays.
        if (OrgItemId.HasValue)
        {
            NavigateToListPage();
        }
    }

    /// <summary>
    /// Cancels if user decides to exit the form.
    /// </summary>
    private void Cancel()
    {
        NavigateToListPage();
    }

    private async Task CreateAsync()
    {
        // Without an organisation nothing is sent.
        if (!OrgItemId.HasValue)
        {
            return;
        }

        try
        {
            // The spinner is disposed when the try block exits, including when Create throws.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            // The save-and-exit button shows loading only when that button triggered the submit.
            IsLoading = _submitButtonsPanel.IsSaveAndExitSubmit;
            await TransportRuleController.Create(OrgItemId!.Value!,_model!);
        }
        finally
        {
            // Reset in finally so a failed request never leaves the page stuck in the loading
            // state.
            IsLoading = false;
        }
    }

    #endregion
}
