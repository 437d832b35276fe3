/*
 * Renders a page for editing one Exchange Online transport rule, chosen by an org item id and a
 * rule name taken from the query string. On initialization it fills missing ids from the menu
 * defaults, then loads the rule and the organization's allowed priority range through the
 * transport rule controller, converting the rule's activation and expiry dates to UTC. While
 * loading, or before the rule arrives, it shows a spinner; once the rule is loaded it shows an
 * edit form holding the rule editor and a submit button panel. A valid submit sends the rule back,
 * then either returns to the rule list or reloads this page, depending on which save button the
 * panel reports.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
 using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Edit;

/// <summary>
/// The route has no path segments, so orgItemId, packageId and name reach the page only as query
/// parameters.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/transport-rules/edit")]
public class Index:ComponentBase
{ 
    [Inject] protected IStringLocalizer<Index> Loc { get; set; } = null!;
    [Inject] protected IJSRuntime JS { get; set; } = null!;
    [Inject] private IconsService Icon { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] protected IExchangeOnlineTransportRuleController TransportRuleController { get; set; } = null!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;
    
    [SupplyParameterFromQuery(Name = "orgItemId")]
    [Parameter] public int? OrgItemId { get; set; }

    [SupplyParameterFromQuery(Name = "packageId")]
    [Parameter] public int? PackageId { get; set; }

    [SupplyParameterFromQuery(Name = "name")]
    [Parameter] public string? Name { get; set; }
    
    [CascadingParameter] private BackgroundActions BackgroundActions { get; set; } = null!;
    
    #region private properties

    private ExchangeOnlineTransportRuleUi? _model;
    private int _minPriority;
    private int _maxPriority;

    private MenuDefaults? _menuDefaults = null;
    private SubmitButtonsPanel? _submitButtonsPanel;

    private bool _isLoading = false;

    /// <summary>
    /// The setter calls StateHasChanged, so each change re-renders at once; for example, the
    /// spinner shows before the awaited loads finish.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set {
            _isLoading = value;
            StateHasChanged();
        }
    }

    #endregion

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        // Defaults must be applied first, because LoadAsync reads OrgItemId.Value, which may only
        // be filled from the menu defaults.
        await InitDefaultsAsync();
        await LoadAsync();
        IsLoading = false;

        await base.OnInitializedAsync();
    }

    private async Task LoadAsync()
    {
        // Name is passed exactly as received from the query, including when it is null.
        _model = await TransportRuleController.GetRule(OrgItemId!.Value, Name);
        if (_model.ActivationDate.HasValue)
        {
            _model.ActivationDate = _model.ActivationDate.Value.ToUniversalTime();
        }
        if (_model.ExpiryDate.HasValue)
        {
            _model.ExpiryDate = _model.ExpiryDate.Value.ToUniversalTime();
        }
        // These bounds are handed to the editor as its MinPriority and MaxPriority parameters.
        var priority = await TransportRuleController.GetMinMaxPriority(OrgItemId!.Value);
        _maxPriority = priority.MaxPriority;
        _minPriority = priority.MinPriority;
    }

    private async Task InitDefaultsAsync()
    {
        _menuDefaults = await Menu.Defaults.Value;

        // The ??= assignments keep any id given in the query and fall back to the menu defaults
        // only when it is absent.
        OrgItemId ??= _menuDefaults.OrgId;
        PackageId ??= _menuDefaults.PackageId;
    }

    /// <summary>
    /// Runs as the form's OnValidSubmit handler, so it is reached only after data-annotation
    /// validation passes.
    /// </summary>
    private async Task Update()
    {
        // UpdateAsync catches errors and shows them as a toast instead of throwing, so the
        // navigation below runs whether or not the save succeeded.
        await UpdateAsync();
        // The panel reference is captured when the form renders, which happens before any submit
        // can occur.
        if (_submitButtonsPanel!.IsSaveAndExitSubmit)
        {
            NavigateToListPage();
        }
        else
        {
            Reload();
        }
    }

    private async Task UpdateAsync()
    {
        if (!OrgItemId.HasValue) return;
        if (_model == null) return;
        try
        {
            // The await using disposes the spinner when the try block exits, before the finally
            // block runs.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            // Only the save-and-exit path sets the loading flag, which also puts both save buttons
            // into their loading state.
            IsLoading = _submitButtonsPanel!.IsSaveAndExitSubmit;
            await TransportRuleController.Update(OrgItemId.Value, _model);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Clears the flag in every case, including after a failed update.
            IsLoading = false;
        }
    }

    private void NavigateToListPage()
    {
        // Passes the same package and org ids, so the list opens for the same organization.
        var url = UrlInfo.BuildUrl(
            Consts.Control.SpaceExchangeServer_EoTransportRules,
            packageId: PackageId,
            orgItemId: OrgItemId
        );
        NavigationManager.NavigateTo(url);
    }

    private void Reload()
    {
        // Name goes back into the query, or an empty string when it is null, so the page reloads
        // the same rule. Reloading is done by navigation rather than by calling LoadAsync
        // directly.
        var queryParams = new QueryParams
        {
            { QueryParam.SpaceExchangeServer_Name, Name ?? "" }
        };

        var url = UrlInfo.BuildUrl(
            Consts.Control.SpaceExchangeServer_EoTransportRulesEdit,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: queryParams
        );
        NavigationManager.NavigateTo(url);
    }

    private void Cancel()
    {
        NavigateToListPage();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The title shows the localized "Title" text followed by the rule name.
        var title = $"{Loc["Title"]} - {Name}";

        builder.OpenComponent<PageContainer>(0);
        builder.AddComponentParameter(1, "Title", title);
        builder.AddComponentParameter(2, "ContainerClass", "container-fluid");
        // Sequence numbers are fixed literals, so Blazor's diff can match frames across renders.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            // This check is separate from the one below. During a save-and-exit, IsLoading is true
            // while _model is set, so the spinner and the form render together.
            if (IsLoading || _model == null)
            {
                content.OpenComponent<Spinner>(4);
                content.CloseComponent();
            }

            if (_model != null)
            {
                content.OpenComponent<EditForm>(5);
                content.AddComponentParameter(6, "Model", (object)_model);
                content.AddComponentParameter(7, "ValidationType", FormValidationType.DataAnnotations);
                content.AddComponentParameter(8, "OnValidSubmit",
                    EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, Update));
                content.AddAttribute(9, "ChildContent",
                    (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => form =>
                    {
                        form.OpenComponent<TransportRuleEditor>(10);
                        form.AddComponentParameter(11, "OrgItemId", OrgItemId!.Value);
                        form.AddComponentParameter(12, "Model", _model);
                        form.AddComponentParameter(13, "MinPriority", _minPriority);
                        form.AddComponentParameter(14, "MaxPriority", _maxPriority);
                        form.CloseComponent();
                        form.AddMarkupContent(15, "\r\n            ");
                        form.OpenComponent<SubmitButtonsPanel>(16);
                        form.AddComponentParameter(17, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
                        // Both button loading flags take the same IsLoading value.
                        form.AddComponentParameter(18, "IsSaveAndExitLoading", IsLoading);
                        form.AddComponentParameter(19, "IsSaveLoading", IsLoading);
                        form.AddComponentParameter(20, "ShowSaveButton", true);
                        form.AddComponentParameter(21, "ShowSaveAndExitButton", true);
                        form.AddComponentParameter(22, "ShowCancelAndExitButton", true);
                        form.AddComponentParameter(23, "ClearContainerStyle", true);
                        form.AddComponentParameter(24, "OnCancelAndExitClick", EventCallback.Factory.Create(this, Cancel));
                        // Stores the panel instance so Update can ask which save button triggered
                        // the submit.
                        form.AddComponentReferenceCapture(25, value => _submitButtonsPanel = (SubmitButtonsPanel)value);
                        form.CloseComponent();
                    }));
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
