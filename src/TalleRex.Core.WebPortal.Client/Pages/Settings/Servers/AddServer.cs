/*
 * A routed settings page that collects a server name, URL and password, plus an auto-discovery
 * checkbox, in one model object and submits it through the server controller. The constructor
 * fills the model with localized defaults. The render tree binds each input two-way to that model,
 * and a valid form submit runs AddServerAction. AddServerAction first checks the password, then
 * posts the model, shows a toast and returns to the servers list. The shared _isLoading flag
 * drives both the page spinner and the save button while the call is pending.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers;

/// <summary>
/// Only authorized users can open the page, and it renders inside MainLayout at a fixed route with
/// no parameters.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/servers/add-server")]
public class AddServer : ComponentBase
{
    /// <summary>
    /// True only while AddServerAction is awaiting the controller; it feeds both ShowSpinner and
    /// IsSaveLoading on each render.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// One model instance lives for the page's lifetime: the EditForm validates it, the input
    /// callbacks write into its properties, and AddServerAction sends it as is.
    /// </summary>
    private readonly AddServerEntryUi _model;
    /// <summary>
    /// Set by the component reference capture while PasswordBlock renders, so it stays null! until
    /// the first render; submits can only come from the rendered form, so it is set by the time
    /// AddServerAction reads it.
    /// </summary>
    private PasswordBlock _passwordRef = null!;

    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;
    [Inject] private IServerController ServerController { get; set; } = null!;
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;

    public AddServer()
    {
        // The localized default URL string goes straight into the Uri constructor, so it must be a
        // valid absolute URI or creating the page throws before anything renders.
        _model = new()
        {
            ServerName = LocalizationHelper.Localize<AddServer>(this, "DefaultServerName"),
            ServerUrl = new(LocalizationHelper.Localize<AddServer>(this, "DefaultServerUrl")),
            VirtualServer = false
        };
    }

    /// <summary>
    /// Runs only after EditForm reports a valid submit; adds a password check, posts the model, and
    /// on success leaves the page, while any exception becomes an error toast and the user stays on
    /// the form.
    /// </summary>
    private async Task AddServerAction()
    {
        // Null and empty passwords both stop the submit here before any server call; focus moves
        // to the password block so the user sees which field is missing.
        if (string.IsNullOrEmpty(_model.Password))
        {
            await _passwordRef.FocusAsync();
            return;
        }

        try
        {
            // Set before the first await so the render that follows the callback's first yield
            // already shows the spinner and a busy save button.
            _isLoading = true;

            // If this throws, the success toast and the navigation below are skipped and control
            // goes to the catch.
            await ServerController.AddServer(_model);

            await JsHelper.ToastSuccess(JsRuntime);

            // Navigation happens only after a successful add and toast, so a failed add keeps the
            // user's entered values on screen.
            NavigateToServersListPage();
        }
        catch (Exception ex)
        {
            // Every exception from the add or the toast is shown to the user rather than rethrown,
            // so the page stays usable for another try.
            await ErrorHelper.ToastError(JsRuntime, ex);
        }
        finally
        {
            // Runs on success and failure alike; the callback's receiver is this component, so it
            // re-renders after the handler completes and the spinner clears.
            _isLoading = false;
        }
    }

    /// <summary>
    /// Shared by the success path and the cancel button so both go to the same URL, built from the
    /// Servers_Index control constant.
    /// </summary>
    private void NavigateToServersListPage()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Servers_Index));
    }

    /// <summary>
    /// Builds the page by hand with RenderTreeBuilder; the integer on each call is a sequence
    /// number that Blazor's diff uses to match frames between renders, so numbers must stay unique
    /// and keep increasing in source order.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<PageContainerExt>(0);
        __builder.AddComponentParameter(1, "Control",
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TalleRex.Core.WebPortal.Shared.Consts.Control.Servers_AddServer));
        // Passes _isLoading by value on each render; the container updates only when this
        // component re-renders after a state change.
        __builder.AddComponentParameter(2, "ShowSpinner",
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(_isLoading));
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
            // Typed as object because EditForm accepts any model; validation rules come from the
            // model type itself.
            __builder2.AddComponentParameter(5, "Model",
                Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(_model));
            // Created with this component as receiver, so after AddServerAction finishes Blazor
            // re-renders this page and picks up the reset _isLoading.
            __builder2.AddComponentParameter(6, "OnValidSubmit",
                Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<
                    Microsoft.AspNetCore.Components.EventCallback<
                        Microsoft.AspNetCore.Components.Forms.EditContext>>(
                    Microsoft.AspNetCore.Components.EventCallback.Factory.Create<
                        Microsoft.AspNetCore.Components.Forms.EditContext>(this, AddServerAction)));
            __builder2.AddAttribute(7, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(
                    (context) => (__builder3) =>
                    {
                        __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(8);
                        // The For expression lets the label group find the ServerName property for
                        // its label and validation messages; it reads the model rather than
                        // holding a copy.
                        __builder3.AddComponentParameter(9, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => _model.ServerName));
                        __builder3.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                                {
                                    __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(11);
                                    __builder4.AddComponentParameter(12, "Value", _model.ServerName);
                                    // Two-way binding: the current value is passed for type
                                    // inference, and the lambda writes each change back into
                                    // _model.ServerName.
                                    __builder4.AddComponentParameter(13, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this,
                                                Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers
                                                    .CreateInferredEventCallback(this,
                                                        __value => _model.ServerName = __value, _model.ServerName)));
                                    __builder4.CloseComponent();
                                }));
                        __builder3.CloseComponent();
                        // Whitespace text between form groups only spaces out the markup and
                        // carries no data.
                        __builder3.AddMarkupContent(14, "\r\n        ");
                        __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<System.Uri>>(15);
                        __builder3.AddComponentParameter(16, "For", (System.Linq.Expressions.Expression<System.Func<System.Uri>>)(() => _model.ServerUrl));
                        __builder3.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                                {
                                    __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<System.Uri>>(18);
                                    __builder4.AddComponentParameter(19, "Value", _model.ServerUrl);
                                    // Same binding pattern as the name field, but typed as Uri, so
                                    // the text input must turn typed text into a Uri before this
                                    // setter runs.
                                    __builder4.AddComponentParameter(20, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<
                                                System.Uri>(this,
                                                Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers
                                                    .CreateInferredEventCallback(this,
                                                        __value => _model.ServerUrl = __value, _model.ServerUrl)));
                                    __builder4.CloseComponent();
                                }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(21, "\r\n        ");
                        __builder3.OpenComponent<PasswordBlock>(22);
                        // Password limits passed to the block: at least 6 and at most 128
                        // characters, with at least 1 symbol; AddServerAction itself checks only
                        // for an empty value.
                        __builder3.AddComponentParameter(23, "MinLength",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
                                new System.Nullable<int>(6)));
                        __builder3.AddComponentParameter(24, "MaxLength",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
                                new System.Nullable<int>(128)));
                        __builder3.AddComponentParameter(25, "MinSymbols",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
                                new System.Nullable<int>(1)));
                        __builder3.AddComponentParameter(26, "Value",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                                _model.Password));
                        // Writes each change to _model.Password, which is the value
                        // AddServerAction checks for emptiness before submitting.
                        __builder3.AddComponentParameter(27, "ValueChanged",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<
                                Microsoft.AspNetCore.Components.EventCallback<string>>(
                                Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this,
                                    Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers
                                        .CreateInferredEventCallback(this, __value => _model.Password = __value,
                                            _model.Password))));
                        // Captures the rendered PasswordBlock instance so AddServerAction can call
                        // FocusAsync on it.
                        __builder3.AddComponentReferenceCapture(28, (__value) =>
                        {
                            _passwordRef = (PasswordBlock)__value;
                        });
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(29, "\r\n        ");
                        __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(30);
                        // Only a For expression is passed here, so the checkbox group reaches
                        // AutoDiscovery through that expression rather than through a separate
                        // Value/ValueChanged pair.
                        __builder3.AddComponentParameter(31, "For", (System.Linq.Expressions.Expression<System.Func<bool>>)(() => _model.AutoDiscovery));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(32, "\r\n        ");
                        __builder3.OpenComponent<SubmitButtonsPanel>(33);
                        __builder3.AddComponentParameter(34, "ShowSaveButton",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                        // Uses the same flag as the page spinner, so the save button shows a busy
                        // state during AddServerAction.
                        __builder3.AddComponentParameter(35, "IsSaveLoading",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(_isLoading));
                        __builder3.AddComponentParameter(36, "SaveButtonText",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                                LocalizationHelper.Localize<AddServer>(this, "AddServer")));
                        __builder3.AddComponentParameter(37, "ShowCancelAndExitButton",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                        // Cancel navigates straight to the list without touching the model or the
                        // controller, so unsaved input is dropped.
                        __builder3.AddComponentParameter(38, "OnCancelAndExitClick",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<
                                Microsoft.AspNetCore.Components.EventCallback>(
                                Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this,
                                    NavigateToServersListPage)));
                        __builder3.AddComponentParameter(39, "ClearContainerStyle",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                        __builder3.CloseComponent();
                    }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
