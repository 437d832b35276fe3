/*
 * Wraps HtmlEditor and supplies the body of its insert-image dialog, turning the dialog fields
 * into an img tag. Opening the dialog resets _model. An uploaded image fills ImageContent with
 * base64 data, and text fields edit the source, width, height and alt text. When OK is pressed,
 * OkClicked uploads any base64 content for the resolved user, replaces ImageSrc with the returned
 * value and hands HtmlEditor the built tag. Value changes pass straight through to the parent via
 * ValueChanged, and sanitizing state is read from the wrapped editor.
 */
using System.Linq.Expressions;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.ImageUpload;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class CustomizedHtmlEditor : ComponentBase
{
    private HtmlEditorInsertImageUi _model = null!;
    /// <summary>
    /// Owner id used for uploads: the UserId parameter, otherwise the owner of PackageId, otherwise
    /// left at 0.
    /// </summary>
    private int _userId;
    private HtmlEditor _htmlEditor = null!;

    [Inject]
    private IHtmlEditorUploadController Controller { get; set; } = null!;

    [Inject]
    private IPackageController PackageController { get; set; } = null!;

    [Parameter]
    public IHtmlSanitizer? HtmlSanitizer { get; set; }
    [Parameter]
    public string MinHeight { get; set; } = null!;
    [Parameter]
    public bool Disabled { get; set; } = false;
    [Parameter]
    public string Value { get; set; } = null!;
    [Parameter]
    public int? PackageId { get; set; }
    [Parameter]
    public int? UserId { get; set; }
    [Parameter]
    public int? OrgItemId { get; set; }
    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    /// <summary>
    /// _htmlEditor is set by the reference capture during rendering, so this property and
    /// ResetIsSanitized work only after the first render.
    /// </summary>
    public bool IsSanitized => _htmlEditor.IsSanitized;

    public void ResetIsSanitized()
    {
        _htmlEditor.ResetIsSanitized();
    }

    protected override async Task OnInitializedAsync()
    {
        if (!UserId.HasValue)
        {
            if (PackageId.HasValue)
            {
                var userId = await PackageController.GetPackageOwner(PackageId.Value);
                _userId = userId;
            }
        }
        else
        {
            _userId = UserId.Value;
        }
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Blazor runs OnInitialized before OnInitializedAsync, so _model exists before the first
    /// render, which can happen while the package-owner lookup is still awaited.
    /// </summary>
    protected override void OnInitialized()
    {
        _model = new ();
        base.OnInitialized();
    }

    private void OnImageChanged(ImageUploadModel? image)
    {
        if (image is null)
        {
            return;
        }
        _model.ImageContent = image.ImageBase64;
    }

    private async Task OnValueChanged(string value)
    {
        await ValueChanged.InvokeAsync(value);
    }

    private async Task<string> OkClicked()
    {
        // With neither an uploaded image nor a typed source, an empty string is returned and no
        // tag is built.
        if (string.IsNullOrEmpty(_model.ImageContent) && string.IsNullOrEmpty(_model.ImageSrc))
        {
            return string.Empty;
        }

        // Uploaded content takes precedence over a typed source, because the upload result
        // overwrites ImageSrc.
        if (!string.IsNullOrEmpty(_model.ImageContent))
        {
            _model.ImageSrc = await Controller.UploadImage(_userId, OrgItemId, _model.ImageContent ?? string.Empty);
        }

        return BuildImageTag();
    }

    /// <summary>
    /// Optional attributes are added only when non-empty. For ImageSrc "a.png" and Width "100" with
    /// no height or alt text, the result is &lt;img src="a.png" width="100"&gt;.
    /// </summary>
    private string BuildImageTag()
    {
        var builder = new StringBuilder();
        builder.Append($"<img src=\"{_model.ImageSrc}\"");
        if (!string.IsNullOrEmpty(_model.AltText))
        {
            builder.Append($" alt=\"{_model.AltText}\"");
        }
        if (!string.IsNullOrEmpty(_model.Width))
        {
            builder.Append($" width=\"{_model.Width}\"");
        }
        if (!string.IsNullOrEmpty(_model.Height))
        {
            builder.Append($" height=\"{_model.Height}\"");
        }
        builder.Append('>');
        return builder.ToString();
    }

    private void DialogOpened()
    {
        _model = new HtmlEditorInsertImageUi();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HtmlEditor>(0);
        builder.AddComponentParameter(1, "MinHeight", MinHeight);
        builder.AddComponentParameter(2, "Value", Value);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
        builder.AddComponentParameter(4, "OkClicked", new Func<Task<string>>(OkClicked));
        builder.AddComponentParameter(5, "InsertImageOpenDialog", EventCallback.Factory.Create(this, DialogOpened));
        builder.AddComponentParameter(6, "Disabled", Disabled);
        builder.AddComponentParameter(7, "HtmlSanitizer", HtmlSanitizer);
        // The image upload field appears only when UserId or PackageId was given, the same inputs
        // that resolve _userId.
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
        {
            if (UserId.HasValue || PackageId.HasValue)
            {
                content.OpenComponent<EditorWithLabelFor<string>>(9);
                content.AddComponentParameter(10, "For", (Expression<Func<string>>)(() => _model.ImageContent));
                content.AddComponentParameter(11, "ChildContent", (RenderFragment)(upload =>
                {
                    upload.OpenComponent<ImageUpload>(12);
                    upload.AddComponentParameter(13, "ImageChanged", EventCallback.Factory.Create<ImageUploadModel>(this, OnImageChanged));
                    upload.CloseComponent();
                }));
                content.CloseComponent();
            }
            // Each AddTextField call consumes six sequence numbers from its start. Starts of 14,
            // 20, 26 and 32 therefore leave no overlap, and the last field ends at 37, below the
            // reference capture at 41.
            AddTextField(content, 14, () => _model.ImageSrc, _model.ImageSrc, value => _model.ImageSrc = value);
            AddTextField(content, 20, () => _model.Width, _model.Width, value => _model.Width = value);
            AddTextField(content, 26, () => _model.Height, _model.Height, value => _model.Height = value);
            AddTextField(content, 32, () => _model.AltText, _model.AltText, value => _model.AltText = value);
        }));
        builder.AddComponentReferenceCapture(41, value => _htmlEditor = (HtmlEditor)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// The value is captured when the fragment is built and setValue writes back into _model, so
    /// each field shows the model as of the last render.
    /// </summary>
    private void AddTextField(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(input =>
        {
            input.OpenComponent<TextInput<string>>(sequence + 3);
            input.AddComponentParameter(sequence + 4, "Value", value);
            input.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            input.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
