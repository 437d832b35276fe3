/*
 * Shows a ticket's existing attachments as download links and, behind a toggle button, a drop zone
 * that uploads the chosen files to that ticket. When TicketId changes, OnParametersSetAsync closes
 * the panel, clears the list and loads it again through Api.GetAttachments. Each chosen file is
 * read fully into memory, sent as base64 through Api.UploadAttachment, and then added to the local
 * list. _lastLoadedTicketId is shared state: loads and uploads capture the ticket id before
 * awaiting and compare it afterwards, so a late reply for a previous ticket is not written into
 * the list now on screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Components.FilesUpload;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Details;

/// <summary>
/// Compact paperclip button + a small collapsible panel revealing the
/// existing <see cref="FilesUpload"/> drop zone. Each file is read to
/// base64 and posted to ConnectWise as a ticket document. On success we
/// emit OnUploaded.
/// </summary>
public class AttachmentUploader : ComponentBase
{
    /// <summary>
    /// Backs the link list; cleared on each ticket change and filled by loads and by successful
    /// uploads.
    /// </summary>
    private readonly List<TicketAttachmentInfoUi> _docs = new();
    private FilesUpload _uploader;
    private bool _open;
    private bool _loading;
    /// <summary>
    /// 25 × 1024 × 1024 = 26,214,400 bytes, passed both as the drop zone's MaxFileSize and as the
    /// limit on the read stream, so the two checks agree.
    /// </summary>
    private const long _maxBytes = 25L * 1024 * 1024;
    /// <summary>
    /// Starts at 0, so the first parameter set with any nonzero TicketId triggers a load, while a
    /// TicketId of 0 never does.
    /// </summary>
    private int _lastLoadedTicketId;

    [Parameter, EditorRequired] public int TicketId { get; set; }
    [Parameter] public EventCallback OnUploaded { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IConnectWiseTicketsController Api { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "attach-section");

        // While loading, the spinner replaces the list; an empty list renders nothing at all.
        if (_loading)
        {
            builder.AddMarkupContent(2, "<div class=\"attach-loading\"><i class=\"fal fa-spinner fa-spin\"></i></div>");
        }
        else if (_docs.Count > 0)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "attach-list");
            foreach (var doc in _docs)
            {
                builder.OpenElement(5, "a");
                builder.AddAttribute(6, "class", "attach-item");
                // Each link targets the server download endpoint with the ticket id and document
                // id, and the download attribute suggests the original file name.
                builder.AddAttribute(7, "href", $"/api/ConnectWiseTickets/DownloadAttachment?id={TicketId}&docId={doc.DocId}");
                builder.AddAttribute(8, "download", doc.FileName);
                builder.AddAttribute(9, "target", "_blank");
                builder.AddMarkupContent(10, "<i class=\"fal fa-paperclip attach-icon\"></i> ");

                builder.OpenElement(11, "span");
                builder.AddAttribute(12, "class", "attach-name");
                builder.AddContent(13, doc.FileName);
                builder.CloseElement();

                // The size label is left out when FileSize is zero or negative.
                if (doc.FileSize > 0)
                {
                    builder.OpenElement(14, "span");
                    builder.AddAttribute(15, "class", "attach-size");
                    builder.AddContent(16, FormatSize(doc.FileSize));
                    builder.CloseElement();
                }

                builder.AddMarkupContent(17, "<i class=\"fal fa-arrow-down-to-line attach-dl\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        if (_open)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "attach-panel");
            builder.OpenComponent<FilesUpload>(20);
            builder.AddComponentParameter(21, "MaxFileSize", _maxBytes);
            builder.AddComponentParameter(22, "OnFilesSelected",
                EventCallback.Factory.Create<IReadOnlyList<FileUpload>>(this, OnFilesSelected));
            // Keeps the FilesUpload instance so OnFilesSelected can repaint per-file states; it is
            // only assigned once the panel has rendered.
            builder.AddComponentReferenceCapture(23, component => _uploader = (FilesUpload)component);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(24, "button");
        builder.AddAttribute(25, "type", "button");
        builder.AddAttribute(26, "class", "attach-trigger");
        builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));
        builder.AddMarkupContent(28, "<i class=\"fal fa-paperclip\"></i> ");
        // The button label follows _open, reading Cancel while the panel is shown and AttachFile
        // otherwise.
        builder.AddContent(29, _open
            ? LocalizationHelper.Localize<AttachmentUploader>(this, "Cancel", null)
            : LocalizationHelper.Localize<AttachmentUploader>(this, "AttachFile", null));
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Only a changed TicketId resets anything; a re-render with the same id keeps the open
        // panel and the loaded list.
        if (TicketId != _lastLoadedTicketId)
        {
            _lastLoadedTicketId = TicketId;
            _open = false; // reset on tab swap / ticket swap
            _docs.Clear();
            await LoadDocsAsync();
        }
    }

    private async Task LoadDocsAsync()
    {
        // Captured before the await so the reply can be checked against the ticket that is current
        // when it arrives.
        var ticketId = TicketId;
        _loading = true;
        try
        {
            var list = await Api.GetAttachments(ticketId);
            // If the ticket changed during the request, the reply is dropped; the newer load owns
            // _docs and _loading.
            if (ticketId != _lastLoadedTicketId) return;
            _docs.Clear();
            // A null or empty reply leaves the list empty.
            if (list != null && list.Length > 0)
                _docs.AddRange(list);
        }
        catch
        {
            // Soft-fail; the rest of the page already shows the ticket so
            // a doc-list failure shouldn't block anything.
        }
        finally { if (ticketId == _lastLoadedTicketId) _loading = false; }
    }

    private void Toggle() => _open = !_open;

    private async Task OnFilesSelected(IReadOnlyList<FileUpload> files)
    {
        // Captured once, so every file in this batch goes to the ticket that was shown when the
        // files were picked.
        var ticketId = TicketId;
        // Files are handled one at a time in order; a failure marks only that file as Error and
        // the loop continues.
        foreach (var file in files)
        {
            file.State = FileUploadState.Uploading;
            // Repaints the drop zone so the Uploading state shows before the read and upload
            // start.
            await _uploader.CallStateHasChanged();

            try
            {
                // Opening the stream with _maxBytes makes larger files throw here, which lands in
                // the catch below as an error toast.
                using var stream = file.FileData.OpenReadStream(_maxBytes);
                // The buffer is sized from the reported size, and the loop repeats because
                // ReadAsync may return fewer bytes than asked for.
                var bytes = new byte[file.FileData.Size];
                var read = 0;
                while (read < bytes.Length)
                {
                    var n = await stream.ReadAsync(bytes, read, bytes.Length - read);
                    if (n == 0) break;
                    read += n;
                }
                // Base64 grows the payload by 4/3, so a 25 MiB file becomes a string of about 35
                // million characters.
                var b64 = Convert.ToBase64String(bytes);

                var docId = await Api.UploadAttachment(ticketId, new TicketAttachmentRequestUi
                {
                    FileName = file.FileData.Name,
                    ContentType = file.FileData.ContentType,
                    Base64Bytes = b64
                });

                file.State = FileUploadState.Uploaded;
                await _uploader.CallStateHasChanged();

                // The entry is appended only if the same ticket is still shown; otherwise the list
                // belongs to another ticket and is left untouched.
                if (ticketId == _lastLoadedTicketId)
                    _docs.Add(new TicketAttachmentInfoUi
                    {
                        DocId = docId,
                        FileName = file.FileData.Name,
                        FileSize = file.FileData.Size
                    });

                // The parent is notified after each successful file, not once per batch.
                if (OnUploaded.HasDelegate)
                    await OnUploaded.InvokeAsync();
            }
            catch (Exception ex)
            {
                // Reached when reading, uploading or notifying the parent throws; the file is
                // marked Error and the exception is shown for 5 seconds.
                file.State = FileUploadState.Error;
                await _uploader.CallStateHasChanged();
                await ErrorHelper.ToastError(Js, ex, null, 5000);
            }
        }

        // Auto-close the panel when nothing is left in-flight.
        if (files.All(f => f.State == FileUploadState.Uploaded
                        || f.State == FileUploadState.Error))
            _open = false;
    }

    /// <summary>
    /// Examples: 1,572,864 gives "1.5 MB", 2048 gives "2 KB", and 500 gives "500 B"; the number
    /// format follows the current culture.
    /// </summary>
    private static string FormatSize(long bytes)
    {
        if (bytes >= 1024 * 1024) return $"{bytes / (1024.0 * 1024):F1} MB";
        if (bytes >= 1024)        return $"{bytes / 1024.0:F0} KB";
        return $"{bytes} B";
    }
}
