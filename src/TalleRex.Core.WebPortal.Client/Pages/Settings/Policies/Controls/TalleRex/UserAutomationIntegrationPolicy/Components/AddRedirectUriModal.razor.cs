/*
 * Wraps a modal dialog around a one-field form for entering a redirect URI and appends the entry
 * to a list supplied by the caller. A parent calls OpenDialog with its list, which stores the
 * list, starts a fresh entry and opens the modal. Pressing OK runs AddRedirectUri, which adds the
 * entry to that same list instance, raises OnAdd so the parent can react, and only then closes the
 * dialog.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Dto.AutomationIntegration;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.UserAutomationIntegrationPolicy.Components;

public class AddRedirectUriModal : ComponentBase
{
    /// <summary>
    /// Raised with no payload after an entry has been added; the new item is found in the list the
    /// parent passed in.
    /// </summary>
    [Parameter] public EventCallback OnAdd { get; set; }

    /// <summary>
    /// Assigned by the reference capture during the first render, so OpenDialog can only be used
    /// after this component has rendered.
    /// </summary>
    private ModalDialog _addRedirectUriModal = null!;
    private EditForm _editFormRef = null!;
    private AutomationClientRedirectUriUi _redirectUri = new AutomationClientRedirectUriUi();
    /// <summary>
    /// Holds the caller's list reference, so entries added here appear in the caller's list.
    /// </summary>
    private List<AutomationClientRedirectUriUi> _redirectUriList = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize<AddRedirectUriModal>(this, "Title"));
        builder.AddComponentParameter(2, "OnOkButtonClick", EventCallback.Factory.Create(this, new Func<Task>(AddRedirectUri)));
        builder.AddComponentParameter(3, "Centered", true);
        // Keeping the dialog open on OK lets AddRedirectUri decide when to close, so a rejected
        // entry leaves the dialog on screen.
        builder.AddComponentParameter(4, "CloseOnOk", false);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildForm);
        builder.AddComponentReferenceCapture(16, reference => _addRedirectUriModal = (ModalDialog)reference);
        builder.CloseComponent();
    }

    private void BuildForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(6);
        builder.AddComponentParameter(7, "Model", _redirectUri);
        // The EditContext argument is ignored; the form content is always the single redirect URI
        // editor.
        builder.AddAttribute(8, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(_ => BuildRedirectUriEditor));
        builder.AddComponentReferenceCapture(15, reference => _editFormRef = (EditForm)reference);
        builder.CloseComponent();
    }

    private void BuildRedirectUriEditor(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(9);
        builder.AddComponentParameter(10, "For", (Expression<Func<string>>)(() => _redirectUri.RedirectUri));
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(input =>
        {
            input.OpenComponent<TextInput<string>>(12);
            input.AddComponentParameter(13, "Value", _redirectUri.RedirectUri);
            input.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _redirectUri.RedirectUri = value));
            input.CloseComponent();
        }));
        builder.CloseComponent();
    }

    public async Task OpenDialog(List<AutomationClientRedirectUriUi> redirectUriList)
    {
        _redirectUriList = redirectUriList;
        // A new object for each opening, so an entry already added to the list is not edited again
        // through the text input.
        _redirectUri = new AutomationClientRedirectUriUi();
        await _addRedirectUriModal.OpenDialog();
    }

    private async Task AddRedirectUri()
    {
        // Null until OpenDialog has run, in which case OK does nothing.
        if (_redirectUriList == null) return;

        // No form validator covers the entry, so an empty address is refused here and the dialog
        // stays open. No check for duplicate addresses happens; the entry is added as entered.
        if (string.IsNullOrWhiteSpace(_redirectUri.RedirectUri)) return;

        _redirectUriList.Add(_redirectUri);
        await OnAdd.InvokeAsync();
        await _addRedirectUriModal.Close();
    }
}
