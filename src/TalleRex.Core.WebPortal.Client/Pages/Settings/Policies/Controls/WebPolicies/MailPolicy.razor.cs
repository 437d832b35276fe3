/*
 * Loads the mail policy settings for UserId from the web policies controller, shows them in a form
 * built by hand in BuildRenderTree, and saves them back when the form submits. Rendering is
 * nested: the FormBase wrapper takes RenderForm as its child content, and RenderForm lays out two
 * collapsible sections whose bodies come from RenderGeneralBody and RenderAccountsBody. Every
 * section reads the shared Model, so anything that replaces Model, whether loading, saving or the
 * password repair callback, changes what all sections show on the next render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.WebPolicies;

public class MailPolicy : ControlBase<MailPolicyUi>
{
    [Inject]
    protected IWebPoliciesController Controller { get; set; }

    [Inject] IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }

    [Inject] IJSRuntime JS { get; set; }

    /// <summary>
    /// IsLoading is set before the awaited fetch so FormBase receives the loading flag on the first
    /// render, and the finally block clears it whether the fetch succeeds or throws.
    /// base.OnInitializedAsync runs only after Model is assigned and is skipped when the fetch
    /// fails.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;

        try
        {
            Model = await Controller.GetMailPolicySettings(UserId);

            await base.OnInitializedAsync();
        }
        catch (Exception exc)
        {
            // On failure Model keeps its previous value, which is null on the first load, and the
            // error is shown as a toast instead of escaping the lifecycle method.
            await ErrorHelper.ToastError(JS, exc, Loc["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // Model is replaced with the object the save returns, so the form then shows that result
        // rather than the edited copy. An exception here is not caught in this method.
        Model = await Controller.SaveMailPolicySettings(UserId, Model);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the renderer can match frames between renders,
        // and each one stays tied to its position in the code.
        builder.OpenComponent<FormBase<MailPolicyUi>>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "IsLoading", IsLoading);
        builder.AddComponentParameter(3, "UserId", UserId);
        builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext that FormBase passes in is discarded, because RenderForm reads Model
        // directly.
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderForm));
        builder.CloseComponent();
    }

    private void RenderForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(6);
        builder.AddAttribute(7, "Header", (RenderFragment)(header => header.AddContent(8, LocalizationHelper.Localize(this, "Section_General", null))));
        builder.AddAttribute(9, "Body", (RenderFragment)RenderGeneralBody);
        builder.CloseComponent();
        builder.AddMarkupContent(16, "\r\n\r\n    ");
        builder.OpenComponent<CollapsedPanel>(17);
        builder.AddAttribute(18, "Header", (RenderFragment)(header => header.AddContent(19, LocalizationHelper.Localize(this, "Section_MailAccountsPolicy", null))));
        builder.AddAttribute(20, "Body", (RenderFragment)RenderAccountsBody);
        builder.CloseComponent();
    }

    private void RenderGeneralBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(10);
        builder.AddComponentParameter(11, "For", (Expression<Func<string>>)(() => Model.CatchAllName));
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(13);
            editor.AddComponentParameter(14, "Value", Model.CatchAllName);
            // There is no @bind here, so Value together with this ValueChanged handler gives
            // two-way binding by writing the typed text straight into Model.
            editor.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Model.CatchAllName = value; }));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderAccountsBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Panel>(21);
        builder.AddComponentParameter(22, "Title", LocalizationHelper.Localize(this, "Section_AccountName", null));
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(panel =>
        {
            panel.OpenComponent<UsernamePolicyEditor>(24);
            panel.AddComponentParameter(25, "Model", Model.AccountNamePolicy);
            panel.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(26, "\r\n\r\n            ");
        builder.OpenComponent<Panel>(27);
        builder.AddComponentParameter(28, "Title", LocalizationHelper.Localize(this, "Section_AccountPassword", null));
        builder.AddAttribute(29, "ChildContent", (RenderFragment)(panel =>
        {
            panel.OpenComponent<PasswordPolicyEditor>(30);
            panel.AddComponentParameter(31, "Model", Model.AccounPasswordPolicy);
            // When the password editor reports a repaired policy, initialization runs again. This
            // reloads all of Model from the server and drops unsaved edits in every section.
            panel.AddComponentParameter(32, "OnPolicyRepaired", EventCallback.Factory.Create(this, OnInitializedAsync));
            panel.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
