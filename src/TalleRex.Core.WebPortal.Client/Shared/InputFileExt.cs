/*
 * Wraps InputFile as a styled file picker that hands the chosen file to the parent along with its
 * name. The file goes either as an open stream or as a byte array. Each pick first clears all
 * bound values through DeleteFile. It then passes a stream if FileStreamChanged is bound, or
 * otherwise reads the whole file into a buffer for FileDataChanged, and finally reports the name.
 * The local _fileName drives the label text, the has-file class and whether the Delete button
 * appears.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class InputFileExt : ComponentBase
{
    /// <summary>
    /// Seeded once from FileName in OnInitializedAsync, so later changes to the FileName parameter
    /// do not update the label.
    /// </summary>
    private string? _fileName;

    [Parameter]
    public string? Accept { get; set; }

    [Parameter]
    public byte[]? FileData { get; set; } = default!;

    [Parameter]
    public Stream? FileStream { get; set; } = default!;

    [Parameter]
    public string? FileName { get; set; } = default!;

    /// <summary>
    /// The default limit is 10 MB as converted by BytesConverter, and it is passed to
    /// OpenReadStream as the largest size allowed.
    /// </summary>
    [Parameter]
    public long MaxAllowedSize { get; set; } = BytesConverter.ConvertMbToBytes(10);

    [Parameter]
    public string? Class { get; set; } = string.Empty;

    [Parameter]
    public EventCallback<byte[]?> FileDataChanged { get; set; }

    [Parameter]
    public EventCallback<Stream?> FileStreamChanged { get; set; }

    [Parameter]
    public EventCallback<string?> FileNameChanged { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _fileName = FileName;
    }

    private async Task OnInputFileChange(InputFileChangeEventArgs e)
    {
        // Clearing first means the parent receives null data, stream and name before the new
        // file's values arrive.
        await DeleteFile();

        var file = e.File;

        _fileName = file.Name;

        // Only one output is filled. A bound stream callback takes precedence and no byte array is
        // reported. The stream is not disposed here, so the receiver owns it.
        if (FileStreamChanged.HasDelegate)
        {
            var stream = file.OpenReadStream(MaxAllowedSize);
            await FileStreamChanged.InvokeAsync(stream);
        }
        else
        {
            // The buffer length is the reported file size, so a file over MaxAllowedSize makes the
            // read throw rather than truncating; this stream is disposed when the block ends.
            var buffers = new byte[file.Size];
            await using var readStream = file.OpenReadStream(MaxAllowedSize);
            await readStream.ReadExactlyAsync(buffers);
            await FileDataChanged.InvokeAsync(buffers);
        }

        await FileNameChanged.InvokeAsync(_fileName);
    }

    private async Task DeleteFile()
    {
        _fileName = null;
        // Every callback receives null. Unbound ones do nothing, and clicking Delete re-renders
        // without the button.
        await FileDataChanged.InvokeAsync(default);
        await FileNameChanged.InvokeAsync(default);
        await FileStreamChanged.InvokeAsync(default);
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // has-file is appended only when a name is present. For example, Class "x" with a file
        // gives "input-group x has-file", and with no file it gives "input-group x " with a
        // trailing space.
        __builder.AddAttribute(1, "class", "input-group " + Class + " " + (string.IsNullOrEmpty(_fileName) ? string.Empty : "has-file"));
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "custom-file");
        __builder.OpenComponent<InputFile>(4);
        __builder.AddComponentParameter(5, "class", (object)"custom-file-input");
        __builder.AddComponentParameter(6, "accept", Accept);
        __builder.AddComponentParameter(7, "OnChange", (object)EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnInputFileChange));
        __builder.CloseComponent();
        __builder.AddMarkupContent(8, "\r\n        ");
        __builder.OpenElement(9, "label");
        __builder.AddAttribute(10, "class", "custom-file-label");
        // Shows the localized "ChooseFile" prompt until a name exists, then shows the file name
        // itself.
        __builder.AddContent(11, string.IsNullOrEmpty(_fileName) ? LocalizationHelper.Localize<Client.Shared.InputFileExt>(this, "ChooseFile") : _fileName);
        __builder.CloseElement();
        __builder.CloseElement();
        if (!string.IsNullOrEmpty(_fileName))
        {
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "input-group-append");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(14);
            __builder.AddComponentParameter(15, "Style", (object)ButtonStyle.ErrorOutlineOnHover);
            __builder.AddComponentParameter(16, "OnClick", (object)EventCallback.Factory.Create(this, DeleteFile));
            __builder.AddAttribute(17, "ChildContent", (RenderFragment)((__builder2) => __builder2.AddContent(18, LocalizationHelper.Localize<Client.Shared.InputFileExt>(this, "Delete"))));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }
}
