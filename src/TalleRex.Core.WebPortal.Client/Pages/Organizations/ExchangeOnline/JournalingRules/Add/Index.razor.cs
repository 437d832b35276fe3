/*
 * Renders a form for creating a journaling rule and saves it through the injected controller,
 * building the render tree by hand instead of from markup. On initialization the organization and
 * package ids from the query string are kept, and any that are missing are filled from the menu
 * defaults. A valid submit goes from the EditForm to Create, then through the BackgroundActions
 * runner to CreateAsync, which calls the controller; only when no exception comes back does the
 * page navigate to the journaling rules list. The save button stays disabled while saving or while
 * the model has no smart hosts, and the smart host editor's change callback re-renders the page so
 * that check is run again.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.JournalingRules.Add;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/journaling-rules/add")]
public class Index : ComponentBase
{
    #region Properties

    [Inject] protected IStringLocalizer<Index> Loc { get; set; }
    [Inject] protected IJSRuntime JS { get; set; }
    [Inject] private IconsService Icon { get; set; }
    [Inject] private MenuSingleton Menu { get; set; }
    [Inject] protected IExchangeOnlineJournalingRuleController JournalingRuleController { get; set; }
    [Inject] protected NavigationManager NavigationManager { get; set; }
    /// <summary>
    /// Read from the "orgItemId" query parameter and null when it is absent; InitDefaultsAsync then
    /// fills it, and it is both the target organization of the create call and part of the list
    /// URL.
    /// </summary>
    [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")] public int? OrgItemId { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int? PackageId { get; set; }
    [CascadingParameter] private BackgroundActions BackgroundActions { get; set; }

    /// <summary>
    /// Stays null until InitDefaultsAsync has awaited the menu defaults.
    /// </summary>
    private MenuDefaults? _menuDefaults;
    /// <summary>
    /// One model instance backs every input and is the object sent to the controller; being
    /// readonly, the EditForm always receives the same reference on each render.
    /// </summary>
    private readonly ExchangeOnlineJournalingRuleEditUi _model = new();
    /// <summary>
    /// Assigned by the reference capture in RenderFormContent, so it is null before the first
    /// render; CreateAsync runs only after a submit, when the panel has already rendered.
    /// </summary>
    private SubmitButtonsPanel _submitButtonsPanel;

    private bool _isLoading;

    /// <summary>
    /// The setter calls StateHasChanged so the container spinner and the save button update at
    /// once, even in the middle of an awaited call.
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

    #endregion

    #region Initialization

    protected override async Task OnInitializedAsync()
    {
        await InitDefaultsAsync();
    }

    private async Task InitDefaultsAsync()
    {
        _menuDefaults = await Menu.Defaults.Value;

        // The ??= keeps query-string values, so with ?orgItemId=7 and a default org of 3 the id
        // stays 7; if both are null the id stays null and CreateAsync does nothing.
        OrgItemId ??= _menuDefaults.OrgId;
        PackageId ??= _menuDefaults.PackageId;
    }

    #endregion

    #region Methods

    private void NavigateToListPage()
    {
        // Carries the same package and organization ids, so the list page opens for the
        // organization this rule was created in.
        var url = UrlInfo.BuildUrl(control: Control.SpaceExchangeServer_EoJournalingRules, userId: null,
            packageId: PackageId, orgItemId: OrgItemId);
        NavigationManager.NavigateTo(url);
    }

    #endregion

    #region Events

    /// <summary>
    /// Runs as the EditForm's OnValidSubmit handler, so it is only reached after data-annotation
    /// validation has passed.
    /// </summary>
    private async Task Create()
    {
        var actionName = Loc["CreateRule"];
        var successMessage = Loc["CreateRuleSuccess"];
        // The background action must finish before navigating. It toasts and rethrows the errors of
        // CreateAsync, so a failed create stays on the form.
        try
        {
            await BackgroundActions.RunActionAsync(CreateAsync, actionName, successMessage);
        }
        catch (Exception)
        {
            // The exception is dropped here, so the entered values stay on the form and the user
            // can correct them and submit again.
            return;
        }
        NavigateToListPage();
    }

    /// <summary>
    /// Leaves without saving; the model is simply discarded when the page navigates away.
    /// </summary>
    private void Cancel()
    {
        NavigateToListPage();
    }

    private async Task CreateAsync()
    {
        // Returns normally rather than throwing, so Create still navigates to the list page even
        // though nothing was saved.
        if (OrgItemId == null)
            return;

        try
        {
            // The await using disposes the spinner when the try block ends, which is before the
            // finally block clears the loading flag.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            // Only a "save and exit" submit turns on the page-wide loading state, which disables
            // the save button and shows the container spinner. The finally block always clears the
            // flag, on success or on error.
            IsLoading = _submitButtonsPanel.IsSaveAndExitSubmit;

            await JournalingRuleController.Create(OrgItemId.Value, _model);
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// SmartHostEditor changes _model.SmartHosts itself, so this re-render is what lets
    /// IsSaveButtonDisabled see the new count.
    /// </summary>
    private void OnSmartHostChanged()
    {
        StateHasChanged();
    }

    #endregion

    #region Other

    private bool IsSaveButtonDisabled()
    {
        // For example, a model with zero smart hosts keeps the button disabled even when nothing
        // is loading.
        return IsLoading || _model.SmartHosts.Length == 0;
    }

    #endregion

    #region Rendering

    /// <summary>
    /// Sequence numbers are fixed literals in each builder block, because Blazor's diffing matches
    /// frames by these numbers between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_EoJournalingRuleCreate);
        builder.AddComponentParameter(2, "ShowSpinner", IsLoading);
        builder.AddComponentParameter(3, "AccessControl", Control.SpaceExchangeServer_EoJournalingRules);
        // Read access is enough to view the page, while the submit panel asks for Full access
        // before saving.
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderForm);
        builder.CloseComponent();
    }

    private void RenderForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", (object)_model);
        builder.AddComponentParameter(2, "ValidationType", FormValidationType.DataAnnotations);
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Create));
        // The EditContext argument is ignored; the content reads _model directly.
        builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(_ => RenderFormContent));
        builder.CloseComponent();
    }

    private void RenderFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => _model.Name));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)RenderNameInput);
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(3);
        builder.AddComponentParameter(4, "For", (Expression<Func<bool>>)(() => _model.TlsAuthEnabled));
        // Value is bound by hand; because the callback is created with this as receiver, a change
        // re-renders the page and so enables or disables the TLS level radios.
        builder.AddComponentParameter(5, "Value", _model.TlsAuthEnabled);
        builder.AddComponentParameter(6, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, value => _model.TlsAuthEnabled = value));
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(7);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderTlsAuthLevel);
        builder.CloseComponent();

        builder.OpenComponent<SmartHostEditor>(9);
        builder.AddComponentParameter(10, "Model", _model);
        builder.AddComponentParameter(11, "OnChange", EventCallback.Factory.Create(this, OnSmartHostChanged));
        builder.CloseComponent();

        builder.OpenComponent<SubmitButtonsPanel>(12);
        builder.AddComponentParameter(13, "SaveAccess", (AuthAccessType?)AuthAccessType.Full);
        builder.AddComponentParameter(14, "ShowSaveButton", false);
        // The disabled check goes in as the panel's loading flag, so having no smart hosts looks
        // the same to the panel as a save in progress.
        builder.AddComponentParameter(15, "IsSaveAndExitLoading", IsSaveButtonDisabled());
        builder.AddComponentParameter(16, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(17, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(18, "ClearContainerStyle", true);
        builder.AddComponentParameter(19, "OnCancelAndExitClick", EventCallback.Factory.Create(this, Cancel));
        // Keeps a reference to the panel so CreateAsync can ask which submit button was used.
        builder.AddComponentReferenceCapture(20, panel => _submitButtonsPanel = (SubmitButtonsPanel)panel);
        builder.CloseComponent();
    }

    private void RenderNameInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TrailingIconWrapper>(0);
        builder.AddComponentParameter(1, "IconClass", Icon.Class(IconUi.Edit, IconSize.Md));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<TextInput<string>>(0);
            inner.AddComponentParameter(1, "Value", _model.Name);
            inner.AddComponentParameter(2, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => _model.Name = value));
            inner.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderTlsAuthLevel(RenderTreeBuilder builder)
    {
        // ValueExpression is passed along with Value and ValueChanged so the radio group can bind
        // to the model field within the surrounding EditContext.
        builder.OpenComponent<InputRadioGroup<TlsAuthLevelUi>>(0);
        builder.AddComponentParameter(1, "Value", _model.TlsAuthLevel);
        builder.AddComponentParameter(2, "ValueChanged",
            EventCallback.Factory.Create<TlsAuthLevelUi>(this, value => _model.TlsAuthLevel = value));
        builder.AddComponentParameter(3, "ValueExpression",
            (Expression<Func<TlsAuthLevelUi>>)(() => _model.TlsAuthLevel));
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<InputRadio<TlsAuthLevelUi>>(0);
            inner.AddComponentParameter(1, "Value", TlsAuthLevelUi.EncryptionOnly);
            inner.AddAttribute(2, "class", "mr-3 w-auto");
            // The radios are only disabled while TLS authentication is off; the level already
            // chosen stays in the model and is still sent on create.
            inner.AddAttribute(3, "disabled", !_model.TlsAuthEnabled);
            inner.CloseComponent();
            inner.AddMarkupContent(4, " ");
            inner.AddContent(5, Loc["EncryptionOnly"].Value);
            inner.AddMarkupContent(6, "<br>");

            inner.OpenComponent<InputRadio<TlsAuthLevelUi>>(7);
            inner.AddComponentParameter(8, "Value", TlsAuthLevelUi.CertificateValidation);
            inner.AddAttribute(9, "class", "mr-3 w-auto");
            inner.AddAttribute(10, "disabled", !_model.TlsAuthEnabled);
            inner.CloseComponent();
            inner.AddMarkupContent(11, " ");
            inner.AddContent(12, Loc["CertificateValidation"].Value);
            inner.AddMarkupContent(13, "<br>");
        }));
        builder.CloseComponent();
    }

    #endregion
}
