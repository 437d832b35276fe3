/*
 * Renders the password creation page for the user given by the userId query value, with a password
 * editor plus a collapsible rich-text note, and submits both through the documentation passwords
 * controller. A context version counter ties each rendered save callback to the user it was
 * rendered for. OnParametersSet bumps it and resets the form when the user changes, and Dispose
 * bumps it too. OnSave checks it after awaiting, so late results from an old context do not
 * navigate, show an error or clear the busy flag. On success the page navigates to the password
 * list for the same user.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/passwords/create")]
public class Create : ComponentBase, IDisposable
{
    /// <summary>
    /// AllowEditNotifyOnAccess starts enabled for a new password; OnParametersSet recreates the
    /// model with the same setting, while Dispose does not set it.
    /// </summary>
    private DocPasswordEditionModel _model = new() { AllowEditNotifyOnAccess = true };
    private bool _isLoading;
    /// <summary>
    /// Null until the first OnParametersSet, so the first call always differs from UserId and
    /// initializes the form.
    /// </summary>
    private int? _loadedUserId;
    /// <summary>
    /// Incremented on every user change and on disposal; a callback carrying an older value is
    /// treated as stale by IsCurrentContext.
    /// </summary>
    private int _contextVersion;
    private bool _isDisposed;

    private string? _note;



    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Inject] private IJSRuntime js { get; set; } = null!;
    [Inject] private NavigationManager navigationManager { get; set; } = null!;
    [Inject] private IDocPasswordsController docPasswords { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Captured once per render so the OnSave callback closes over the version current at
        // render time rather than reading the field when it runs.
        var contextVersion = _contextVersion;

        builder.OpenComponent<PasswordFormPage>(0);
        builder.AddComponentParameter(1, "Control", Control.DocumentationPasswords_Add);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenComponent<PasswordEditor>(4);
            contentBuilder.AddComponentParameter(5, "Model", _model);
            contentBuilder.AddComponentParameter(6, "OnSave", EventCallback.Factory.Create<DocPasswordEditionModel>(this, () => OnSave(contextVersion)));
            contentBuilder.AddComponentParameter(7, "UserId", UserId);
            contentBuilder.AddComponentParameter(8, "IsCreation", true);
            contentBuilder.AddComponentParameter(9, "DetailsLayout", true);
            contentBuilder.AddComponentParameter(10, "FullWidthTags", true);
            contentBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(noteBuilder =>
            {
                noteBuilder.OpenElement(12, "div");
                noteBuilder.AddAttribute(13, "class", "password-create-note redesigned no-paddings");
                noteBuilder.AddAttribute(14, "b-5er01xdxyi");
                noteBuilder.OpenComponent<CollapsedPanel>(15);
                noteBuilder.AddComponentParameter(16, "Collapsed", true);
                noteBuilder.AddComponentParameter(17, "ThinLayout", false);
                noteBuilder.AddComponentParameter(18, "BodyClass", "panel-body-content");
                noteBuilder.AddAttribute(19, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddContent(20, LocalizationHelper.Localize(this, "CreateNote", null));
                }));
                noteBuilder.AddAttribute(21, "Body", (RenderFragment)(bodyBuilder =>
                {
                    bodyBuilder.OpenComponent<EditorWithLabel>(22);
                    bodyBuilder.AddComponentParameter(23, "Label", LocalizationHelper.Localize(this, "Note", null));
                    bodyBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(editorBuilder =>
                    {
                        editorBuilder.OpenComponent<CustomizedHtmlEditor>(25);
                        editorBuilder.AddComponentParameter(26, "UserId", (int?)UserId);
                        editorBuilder.AddComponentParameter(27, "MinHeight", "120px");
                        editorBuilder.AddComponentParameter(28, "Value", _note);
                        // Two-way binding: the editor pushes each change into _note, which OnSave
                        // reads when submitting.
                        editorBuilder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _note = value; }));
                        editorBuilder.CloseComponent();
                    }));
                    bodyBuilder.CloseComponent();
                }));
                noteBuilder.CloseComponent();
                noteBuilder.CloseElement();
            }));
            // Keying the editor by the context version makes Blazor discard and recreate it when
            // the user changes, so state held inside the editor does not carry over to the new
            // user.
            contentBuilder.SetKey(contextVersion);
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnParametersSet()
    {
        // Blazor calls this on every parameter update; the form is reset only when userId differs
        // from the one last loaded, so re-renders with the same query keep what has been typed.
        if (!_isDisposed && _loadedUserId == UserId)
        {
            return;
        }

        _loadedUserId = UserId;
        _contextVersion++;
        _isLoading = false;
        _model = new DocPasswordEditionModel { AllowEditNotifyOnAccess = true };
        _note = null;
    }

    private async Task OnSave(int contextVersion)
    {
        // Saves are ignored while one is already in progress, or when the callback belongs to an
        // earlier user context or a disposed page.
        if (_isLoading || !IsCurrentContext(contextVersion))
        {
            return;
        }

        // The model, note and redirect URL are read before the await, so a reset during the call
        // replaces the fields but does not change what is sent or where the page goes.
        var model = _model;
        model.UserId = UserId;
        var note = _note;

        var redirectPage = UrlInfo.BuildUrl(Control.DocumentationPasswords_Index, UserId);

        try
        {
            _isLoading = true;
            await docPasswords.Create(model, note);
            if (IsCurrentContext(contextVersion))
            {
                navigationManager.NavigateTo(redirectPage);
            }
        }
        catch (Exception ex)
        {
            if (IsCurrentContext(contextVersion))
            {
                await ErrorHelper.ToastError(js, ex);
            }
        }
        finally
        {
            // When the context changed during the call, OnParametersSet has already cleared the
            // flag for the new context, so it is left alone here.
            if (IsCurrentContext(contextVersion))
            {
                _isLoading = false;
            }
        }
    }

    private bool IsCurrentContext(int contextVersion)
    {
        return !_isDisposed && contextVersion == _contextVersion;
    }

    public void Dispose()
    {
        // Bumping the version makes a save still awaiting the controller skip navigation, the
        // error toast and the flag reset after disposal.
        _isDisposed = true;
        _contextVersion++;
        _model = new DocPasswordEditionModel();
        _note = null;
    }
}
