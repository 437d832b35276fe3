/*
 * Lets the user edit a file's text and pick the character encoding used to save it back.
 * OpenDialog clears the loaded flag, opens the dialog, fills the encoding dropdown and only then
 * fetches the file's content and encoding, so `_isLoaded` turns true after `_fileContent` and
 * `_encoding` are set. Edit sends the text with the chosen encoding, shows a success or error
 * toast, and raises OnExecuted whatever the outcome. OnEncodingChanged keeps `_encoding` in step
 * with the dropdown between those calls.
 */
using System.Text;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;

public partial class EditFileModal : BaseModal
{
    /// <summary>
    /// Each pair is (encoding web name, display label); the first item becomes the dropdown value
    /// and is what gets stored in `_encoding` and sent with the save.
    /// </summary>
    private static readonly (string, string)[] SupportedEncodings =
    [
        ("utf-8", "UTF-8"),
        ("utf-16", "UTF-16 (Little-Endian)"),
        ("utf-16BE", "UTF-16 (Big-Endian)"),
        ("utf-32", "UTF-32"),
        ("us-ascii", "US-ASCII"),
        ("iso-8859-1", "Western European (ISO-8859-1)"),
    ];

    private string _encoding;
    private string _fileContent;
    private bool _isLoaded;

    private IReadOnlyList<DropdownSelectorItem<string>> Encodings { get; set; } = [];

    public async Task OpenDialog()
    {
        _isLoaded = false;
        await Ref.OpenDialog();
        BindEncodings();
        var result = await FileManagerController.GetFileContentForEdit(PackageId, SelectedPath);
        // When the fetch returns null or no encoding, this falls back to "utf-8", the same default
        // BindEncodings set a moment earlier, so the dropdown never starts empty.
        _encoding = result?.Encoding ?? Encoding.UTF8.WebName;
        _fileContent = result?.Content;
        _isLoaded = true;
        StateHasChanged();
    }

    private void BindEncodings()
    {
        Encodings = SupportedEncodings.Select(e =>
            new DropdownSelectorItem<string>(e.Item1, e.Item2)).ToArray();
        _encoding = Encoding.UTF8.WebName;
    }

    private async Task Edit()
    {
        // Empty text is refused along with a missing path or encoding, so a file cannot be saved
        // as blank through this dialog.
        if (string.IsNullOrEmpty(SelectedPath) ||
            string.IsNullOrEmpty(_fileContent) ||
            string.IsNullOrEmpty(_encoding))
        {
            return;
        }

        try
        {
            await FileManagerController.UpdateFileBinaryContentUsingEncoding(PackageId, SelectedPath, _fileContent,
                _encoding);
            await
                JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<EditFileModal>(this, "FileContentSuccessfullyUpdated"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Runs in `finally`, so the parent is notified after a failed save as well as a
            // successful one.
            await OnExecuted.InvokeAsync();
        }
    }

    private void OnEncodingChanged(string value)
    {
        _encoding = value;
    }

}
