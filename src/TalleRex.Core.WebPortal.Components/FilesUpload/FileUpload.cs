/*
 * Pairs a browser-selected file with its upload state, which starts as Waiting and drives that
 * row's status icon.
 */
using Microsoft.AspNetCore.Components.Forms;

namespace TalleRex.Core.WebPortal.Components.FilesUpload;

public class FileUpload(IBrowserFile file)
{
    public IBrowserFile FileData { get; } = file;
    public FileUploadState State { get; set; } = FileUploadState.Waiting;
}
