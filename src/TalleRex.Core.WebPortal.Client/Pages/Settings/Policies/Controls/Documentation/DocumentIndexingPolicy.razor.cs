/*
 * Loads a user's document indexing policy settings, shows them in a form inside a collapsible
 * panel, and saves them back. Initialization fetches the model through the injected controller,
 * and the loading flag is raised for the duration of that fetch. The form's valid-submit callback
 * calls HandleSubmit, which replaces the model with the saved result and refreshes the menu. Each
 * control in the panel body writes straight back to a Model property through its ValueChanged
 * callback.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Documentation;

public class DocumentIndexingPolicy : ControlBase<DocumentIndexingPolicyUi>
{
    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;

        try
        {
            Model = await PoliciesController.GetDocumentIndexingPolicySettings(UserId);
            // Base initialization runs only after Model is assigned; if the fetch throws, it is
            // skipped.
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // Load failures are caught and shown as a localized toast instead of being rethrown.
            await Helpers.ErrorHelper.ToastError(Js, ex, Loc["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            // Clearing the flag in finally ends the loading state on both success and failure.
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // The form then shows the model returned by the controller rather than the edited copy.
        // Exceptions here are not caught, so a failed save also skips the menu refresh.
        Model = await PoliciesController.SaveDocumentIndexingPolicySettings(UserId, Model);
        Menu.UpdateMenuItems();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per source position so Blazor can diff the render tree across
        // renders.
        builder.OpenComponent<FormBase<DocumentIndexingPolicyUi>>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "IsLoading", IsLoading);
        builder.AddComponentParameter(3, "UserId", UserId);
        builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext argument is ignored, so every render produces the same panel fragment.
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderPanel));
        builder.CloseComponent();
    }

    private void RenderPanel(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(6);
        builder.AddAttribute(7, "Header", (RenderFragment)(header =>
            header.AddContent(8, WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "Section_Header", null))));
        builder.AddAttribute(9, "Body", (RenderFragment)RenderBody);
        builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(10);
        // For points the control at the bound property, while Value plus ValueChanged give manual
        // two-way binding.
        builder.AddComponentParameter(11, "For", (Expression<Func<bool>>)(() => Model.DocumentIndexingEnabled));
        builder.AddComponentParameter(12, "Value", Model.DocumentIndexingEnabled);
        builder.AddComponentParameter(13, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, value => Model.DocumentIndexingEnabled = value));
        builder.CloseComponent();

        // Literal whitespace between the controls.
        builder.AddMarkupContent(14, "\r\n            ");

        builder.OpenComponent<EditorWithLabelFor<int>>(15);
        builder.AddComponentParameter(16, "For", (Expression<Func<int>>)(() => Model.MaxFileSizeMb));
        // The editor wrapper takes the property expression, and the inner input carries the actual
        // value binding.
        builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<NumberInput<int>>(18);
            editor.AddComponentParameter(19, "Value", Model.MaxFileSizeMb);
            editor.AddComponentParameter(20, "ValueChanged",
                EventCallback.Factory.Create<int>(this, value => Model.MaxFileSizeMb = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(21, "\r\n            ");

        builder.OpenComponent<EditorWithLabelFor<string>>(22);
        // Follows the same wrapper and inner-input pattern as the file size field, applied to the
        // index name string.
        builder.AddComponentParameter(23, "For", (Expression<Func<string>>)(() => Model.AzureSearchDocumentIndexName));
        builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(25);
            editor.AddComponentParameter(26, "Value", Model.AzureSearchDocumentIndexName);
            editor.AddComponentParameter(27, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => Model.AzureSearchDocumentIndexName = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
    }

    [Inject] private Services.MenuSingleton Menu { get; set; }
    [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }
    [Inject] private Microsoft.JSInterop.IJSRuntime Js { get; set; }
    [Inject] private IDocumentationPoliciesController PoliciesController { get; set; }
}
