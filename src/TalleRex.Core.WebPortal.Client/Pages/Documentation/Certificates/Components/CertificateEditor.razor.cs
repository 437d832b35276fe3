/*
 * Renders an edit form for a documentation certificate by building the render tree in code, with
 * an EditForm bound to Model as its root. Each field editor writes its changes straight back into
 * Model through a ValueChanged callback. A valid submit passes that same Model to OnSave, while
 * _isLoading drives the save button's busy state. Subject, alternative names and expiry appear
 * read-only, and only when an existing certificate is edited. Parents can call Validate, but only
 * after the first render has captured the form reference.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;

public class CertificateEditor : ComponentBase
{
    [Parameter, EditorRequired]
    public DocCertificateEditionModel Model { get; set; } = null!;

    [Parameter]
    public EventCallback<DocCertificateEditionModel> OnSave { get; set; }

    [Parameter, EditorRequired]
    public int UserId { get; set; }

    /// <summary>
    /// When true, the Subject, SubjectAlternativeNames and Expires rows are left out, and the
    /// password field gets the wide class.
    /// </summary>
    [Parameter, EditorRequired]
    public bool IsCreation { get; set; }

    /// <summary>
    /// Allows revealing the password in the client. Set to false to hide the reveal button.
    /// </summary>
    [Parameter]
    public bool AllowRevealPassword { get; set; } = true;

    /// <summary>
    /// Forwarded unchanged as the password input's GetValueAsync; it may be null.
    /// </summary>
    [Parameter]
    public Func<PasswordRequestTypeUi, Task<string?>>? GetPasswordValueAsync { get; set; }

    /// <summary>
    /// Forwarded unchanged as the certificate input's GetValueAsync; it may be null.
    /// </summary>
    [Parameter]
    public Func<Task<byte[]?>>? GetCertificateValueAsync { get; set; }

    /// <summary>
    /// Button style for the Access tags "Add" control (default ColoredTinySquare, aligned with the tags input "+").
    /// </summary>
    [Parameter]
    public ButtonStyle AccessAddButtonStyle { get; set; } = ButtonStyle.ColoredTinySquare;

    /// <summary>
    /// Rendered last inside the form, after the access block, so it sits within the EditForm's
    /// scope.
    /// </summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter, EditorRequired]
    public string FileName { get; set; } = null!;

    /// <summary>
    /// When true, the form renders no save or cancel buttons of its own.
    /// </summary>
    [Parameter]
    public bool HideButtons { get; set; }

    /// <summary>
    /// When true, applies the full-width-tags class to the container, so the tags input "+" is always the same width as the rest of the form (no need for a separate add button with the same width as the Access block).
    /// </summary>
    [Parameter]
    public bool FullWidthTags { get; set; }

    /// <summary>
    /// When true, the editor's fields are wrapped in a width-constrained container (e.g. when the editor is in a dialog).
    /// </summary>
    [Parameter]
    public bool ConstrainFields { get; set; }

    /// <summary>
    /// Bound to OnValidSubmit, so it runs only after EditForm validation has passed. The finally
    /// block clears the busy flag even when OnSave throws, so the save button does not stay in its
    /// loading state.
    /// </summary>
    private async Task HandleSubmit()
    {
        _isLoading = true;

        try
        {
            await OnSave.InvokeAsync(Model);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Returns the result of validating the captured form's EditContext. _form is assigned only by
    /// the reference capture in BuildRenderTree, so this must be called after the component has
    /// rendered at least once.
    /// </summary>
    public bool Validate()
    {
        return _form.EditContext.Validate();
    }

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Read only while rendering, where it is passed to the buttons panel as IsSaveLoading.
    /// </summary>
    private bool _isLoading;
    private EditForm _form = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // When FullWidthTags is false, concatenating null yields "certificate-editor " with a
        // trailing space, which is still a valid class list.
        builder.AddAttribute(1, "class", "certificate-editor " + (FullWidthTags ? "full-width-tags" : null));

        builder.OpenComponent<EditForm>(2);
        builder.AddComponentParameter(3, "Model", Model);
        builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext argument is ignored, and the same FormContent fragment is returned for
        // every render.
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(_ => FormContent));
        // This is the only place _form is set, so Validate depends on this capture having run.
        builder.AddComponentReferenceCapture(6, value => _form = (EditForm)value);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private RenderFragment FormContent =>
        builder =>
        {
            // The two branches use different sequence numbers (0–2 versus 3), so the diff treats
            // wrapped and unwrapped fields as distinct content when ConstrainFields changes.
            if (ConstrainFields)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "certificate-editor-constrained");
                builder.AddContent(2, Fields);
                builder.CloseElement();
            }
            else
            {
                builder.AddContent(3, Fields);
            }

            if (!HideButtons)
            {
                builder.OpenComponent<SubmitButtonsPanel>(4);
                builder.AddComponentParameter(5, "ShowSaveButton", true);
                builder.AddComponentParameter(6, "IsSaveLoading", _isLoading);
                builder.AddComponentParameter(7, "ShowCancelAndExitButton", true);
                builder.AddComponentParameter(8, "ClearContainerStyle", true);
                builder.AddComponentParameter(9, "SaveButtonText", LocalizationHelper.Localize(this, "Submit", null));
                // Cancel navigates to the certificates index for UserId without calling OnSave.
                // Edits already written into Model are not reverted here.
                builder.AddComponentParameter(10, "OnCancelAndExitClick", EventCallback.Factory.Create(this, () =>
                    NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationCertificates_Index, UserId, null, null, null))));
                builder.CloseComponent();
            }
        };

    /// <summary>
    /// Lays out the fields in this order: description, the read-only subject rows, certificate
    /// file, password, read-only expiry and tags, all inside one container. The access block
    /// follows outside that container.
    /// </summary>
    private RenderFragment? Fields =>
        builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "certificate-editor-fields");

            // Each labelled editor gets its own sequence number, and AddEditorWithLabel opens a
            // region so the inner sequences can restart at 0.
            AddEditorWithLabel(builder, 2, () => Model.Description,
                "certificate-editor-field certificate-editor-field--wide certificate-editor-field--multiline",
                editor =>
                {
                    editor.OpenComponent<TextAreaInput>(0);
                    editor.AddComponentParameter(1, "Rows", 2);
                    editor.AddComponentParameter(2, "Value", Model.Description);
                    // This lambda assigns directly to Model, so the parent's object holds the edit
                    // immediately, before any save.
                    editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Description = value));
                    editor.CloseComponent();
                });

            if (!IsCreation)
            {
                // Values shown through ReadOnlyValue have no ValueChanged callback, so these rows
                // never modify Model.
                AddEditorWithLabel(builder, 3, () => Model.Subject,
                    "certificate-editor-field certificate-editor-field--wide certificate-editor-field--multiline",
                    ReadOnlyValue("certificate-editor-readonly certificate-editor-readonly--multiline", Model.Subject));
                AddEditorWithLabel(builder, 4, () => Model.SubjectAlternativeNames,
                    "certificate-editor-field certificate-editor-field--wide certificate-editor-field--multiline",
                    ReadOnlyValue("certificate-editor-readonly certificate-editor-readonly--multiline", Model.SubjectAlternativeNames));
            }

            AddEditorWithLabel(builder, 5, () => Model.Cert,
                "certificate-editor-field certificate-editor-field--wide",
                editor =>
                {
                    editor.OpenComponent<DocCertificateInput>(0);
                    editor.AddComponentParameter(1, "GetValueAsync", GetCertificateValueAsync);
                    editor.AddComponentParameter(2, "FileName", FileName);
                    editor.AddComponentParameter(3, "Value", Model.Cert);
                    editor.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<byte[]>(this, value => Model.Cert = value));
                    editor.CloseComponent();
                });

            // The password row uses the wide class only on creation, which is when the Expires row
            // is not rendered.
            AddEditorWithLabel(builder, 6, () => Model.Password,
                IsCreation ? "certificate-editor-field certificate-editor-field--wide" : "certificate-editor-field",
                editor =>
                {
                    editor.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Documentation.Components.DocPasswordInput>(0);
                    editor.AddComponentParameter(1, "IsEditable", true);
                    editor.AddComponentParameter(2, "GetValueAsync", GetPasswordValueAsync);
                    // The cast gives the parameter an explicit nullable-int null rather than
                    // omitting it.
                    editor.AddComponentParameter(3, "UserId", (int?)null);
                    editor.AddComponentParameter(4, "AllowGenerate", true);
                    editor.AddComponentParameter(5, "AllowReveal", AllowRevealPassword);
                    editor.AddComponentParameter(6, "Value", Model.Password);
                    editor.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Password = value));
                    editor.CloseComponent();
                });

            if (!IsCreation)
            {
                // Expires is passed as object, so it is displayed through its ToString under the
                // current culture.
                AddEditorWithLabel(builder, 7, () => Model.Expires,
                    "certificate-editor-field",
                    ReadOnlyValue("certificate-editor-readonly", Model.Expires));
            }

            // The tags block is written directly rather than through AddEditorWithLabel, so it has
            // no label wrapper for a model expression.
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "certificate-editor-field certificate-editor-field--wide certificate-editor-tags");
            builder.OpenComponent<DocTagsInput>(10);
            builder.AddComponentParameter(11, "UserId", UserId);
            builder.AddComponentParameter(12, "Tags", Model.Tags);
            builder.AddComponentParameter(13, "TagsChanged", EventCallback.Factory.Create<DocTag[]>(this, value => Model.Tags = value));
            builder.CloseComponent();
            builder.CloseElement();

            // Closes the fields container opened at sequence 0, which places the access block
            // outside certificate-editor-fields.
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "certificate-editor-access");
            builder.OpenComponent<DocAccessItemsInput>(16);
            builder.AddComponentParameter(17, "UserId", UserId);
            builder.AddComponentParameter(18, "AddButtonStyle", AccessAddButtonStyle);
            builder.AddComponentParameter(19, "AccessItems", Model.AccessItems);
            builder.AddComponentParameter(20, "AccessItemsChanged", EventCallback.Factory.Create<DocAccessItem[]>(this, value => Model.AccessItems = value));
            // The authorization flag and the access items are edited by the same input, and each
            // writes back into Model through its own callback.
            builder.AddComponentParameter(21, "IsAuthorizationRequired", Model.IsAuthorizationRequired);
            builder.AddComponentParameter(22, "IsAuthorizationRequiredChanged", EventCallback.Factory.Create<bool>(this, value => Model.IsAuthorizationRequired = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddContent(23, ChildContent);
        };

    /// <summary>
    /// Wraps the editor fragment in EditorWithLabelFor, passing the property expression as For and
    /// the CSS class as Class. The region isolates the child sequence numbers, so several calls can
    /// each use 0–3 without colliding in diffs.
    /// </summary>
    private static void AddEditorWithLabel<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, string cssClass, RenderFragment editor)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "Class", cssClass);
        builder.AddComponentParameter(3, "ChildContent", editor);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a fragment that shows value inside a FormControl with the given class. AddContent
    /// writes the object's text form, so any type can be shown without a dedicated input.
    /// </summary>
    private static RenderFragment ReadOnlyValue(string cssClass, object? value) =>
        builder =>
        {
            builder.OpenComponent<FormControl>(0);
            builder.AddComponentParameter(1, "Class", cssClass);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, value)));
            builder.CloseComponent();
        };
}
