/*
 * Shows the anti-virus scan result for one website and hosts a dialog for editing or saving an
 * infected file's content. OnInitializedAsync runs LoadAntiVirusStatus, which sets the loading,
 * availability and infection flags that BuildRenderTree and the four status helpers read. The
 * status view has three states: unavailable if the status call threw, otherwise infected or clean.
 * OpenEditFileModal stores the path, fetches the content into the dialog's editor and opens the
 * dialog. OnSaveInfectedFile writes the content back to that same path. DeleteInfectedFile removes
 * a file through the file controller after a confirmation.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.AntiVirus;

public class AntiVirus : ComponentBase
{
/// <summary>
/// Each element gets this as an attribute with no value, so that stylesheet selectors scoped to the
/// same attribute apply to this component's markup.
/// </summary>
private const string CssScope = "b-dqtwguv0pr";

[Inject] private IJSRuntime Js { get; set; } = default!;

[Inject] private IStringLocalizer<AntiVirus> Loc { get; set; } = default!;

[Inject] private IWebsiteController WebsiteController { get; set; } = default!;

[Inject] private IFileController FileController { get; set; } = default!;

/// <summary>
/// Website identifier used for loading anti-virus data.
/// </summary>
[Parameter] public int WebsiteId { get; set; }

/// <summary>
/// Hosting space identifier used for package-level web services.
/// </summary>
[Parameter] public int PackageId { get; set; }

/// <summary>
/// Set by the reference capture during rendering, so it can only be used after the component has
/// rendered at least once.
/// </summary>
ModalDialog _editFileModal = null!;
/// <summary>
/// Holds the path of the file most recently opened in the editor, and OnSaveInfectedFile writes to
/// that path.
/// </summary>
string _path = null!;
/// <summary>
/// When this is null or empty, the dialog renders no editor. Closing the dialog resets it to null.
/// </summary>
string? _fileContent;
bool _isTabLoading;
/// <summary>
/// False after a failed status load. In that case, every status helper returns the unavailable
/// variant and does not read _isSiteInfected.
/// </summary>
bool _statusAvailable;
bool _isSiteInfected;

protected override void BuildRenderTree(RenderTreeBuilder builder)
{
    builder.OpenElement(0, "section");
    builder.AddAttribute(1, "class", "website-antivirus");
    builder.AddAttribute(2, "aria-labelledby", "website-antivirus-title");
    builder.AddAttribute(3, CssScope);

    builder.OpenElement(4, "h2");
    builder.AddAttribute(5, "id", "website-antivirus-title");
    builder.AddAttribute(6, "class", "website-antivirus-title");
    builder.AddAttribute(7, CssScope);
    builder.AddContent(8, Loc["Title"].Value);
    builder.CloseElement();

    // OnInitializedAsync awaits the status call, so the first render can happen while this flag is
    // still true and the spinner is visible.
    if (_isTabLoading)
    {
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "website-antivirus-loading");
        builder.AddAttribute(11, "role", "status");
        builder.AddAttribute(12, "aria-live", "polite");
        builder.AddAttribute(13, CssScope);
        builder.OpenComponent<Spinner>(14);
        builder.AddComponentParameter(15, "DisplayLabel", true);
        builder.CloseComponent();
        builder.CloseElement();
    }
    else
    {
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "website-antivirus-content");
        builder.AddAttribute(18, CssScope);

        builder.OpenElement(19, "div");
        // Joins the base class with the state modifier. For example, an infected site gets
        // "website-antivirus-status website-antivirus-status--infected".
        builder.AddAttribute(20, "class", "website-antivirus-status " + GetStatusClass());
        builder.AddAttribute(21, CssScope);

        builder.OpenElement(22, "i");
        builder.AddAttribute(23, "class", GetStatusIcon());
        builder.AddAttribute(24, "aria-hidden", "true");
        builder.AddAttribute(25, CssScope);
        builder.CloseElement();

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, CssScope);

        builder.OpenElement(29, "h3");
        builder.AddAttribute(30, CssScope);
        builder.AddContent(31, GetStatusHeading());
        builder.CloseElement();

        builder.OpenElement(33, "p");
        builder.AddAttribute(34, CssScope);
        builder.AddContent(35, GetStatusDescription());
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    builder.CloseElement();

    // The dialog is rendered outside the section on every render, whether or not the tab is
    // loading, so _editFileModal always exists once rendering has happened.
    builder.OpenComponent<ModalDialog>(37);
    builder.AddComponentParameter(38, "CloseOnBackdropClick", true);
    builder.AddComponentParameter(39, "Width", "1400px");
    builder.AddComponentParameter(40, "OkButtonCaption", (string)Loc["Save"]);
    // The OK button does not close the dialog. OnSaveInfectedFile closes it only after a
    // successful update, so a failed save leaves the edited text open.
    builder.AddComponentParameter(41, "CloseOnOk", false);
    builder.AddComponentParameter(42, "OnOkButtonClick", EventCallback.Factory.Create(this, OnSaveInfectedFile));
    // Any close clears the content, which unmounts the editor. The next open therefore shows the
    // freshly fetched server copy.
    builder.AddComponentParameter(43, "OnClosed", EventCallback.Factory.Create(this, () => { _fileContent = null; }));
    builder.AddAttribute(44, "ChildContent", (RenderFragment)(contentBuilder =>
    {
        if (!string.IsNullOrEmpty(_fileContent))
        {
            contentBuilder.OpenComponent<CustomizedHtmlEditor>(45);
            contentBuilder.AddComponentParameter(46, "PackageId", (int?)PackageId);
            contentBuilder.AddComponentParameter(47, "Value", _fileContent);
            // Edits flow back into _fileContent, and that field is what OnSaveInfectedFile sends.
            contentBuilder.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _fileContent = value; }));
            contentBuilder.CloseComponent();
        }
    }));
    builder.AddComponentReferenceCapture(49, value => _editFileModal = (ModalDialog)value);
    builder.CloseComponent();
}

protected override async Task OnInitializedAsync()
{
    await LoadAntiVirusStatus();

    await base.OnInitializedAsync();
}

/// <summary>
/// Opens the editor for an infected file found by the anti-virus scan.
/// </summary>
/// <param name="path">Absolute path of the infected file.</param>
private async Task OpenEditFileModal(string path)
{
    _path = path;

    // The content is fetched before the dialog opens, so the editor is already present when the
    // dialog first appears.
    _fileContent = await WebsiteController.GetInfectedFileContent(PackageId, path);

    await _editFileModal.OpenDialog();
}

/// <summary>
/// Saves the current infected-file content back to the server.
/// </summary>
private async Task OnSaveInfectedFile()
{
    try
    {
        // The spinner is disposed when the try block ends. This happens on success and also before
        // the catch block shows its error toast.
        await using var spinner = await JsHelper.ShowSpinner(Js);

        await WebsiteController.UpdateInfectedFile(PackageId, _path, _fileContent);
        await JsHelper.ToastSuccess(Js, Loc["UpdateFileSuccess"]);

        await _editFileModal.Close();
        _fileContent = null;
    }
    catch (Exception ex)
    {
        await ErrorHelper.ToastError(Js, ex, Loc["UpdateFileError"]);
    }
}

/// <summary>
/// Deletes an infected file from the package.
/// </summary>
/// <param name="path">Absolute path of the infected file.</param>
private async Task DeleteInfectedFile(string path)
{
    try
    {
        // If the user declines, the method returns without showing a spinner or calling the
        // server.
        if (!await JsHelper.ConfirmYesNo(Js, Loc["DeleteFileConfirm"]))
        {
            return;
        }

        await using (await JsHelper.ShowSpinner(Js))
        {
            // The single path is passed as a one-element collection to the multi-file delete call.
            await FileController.DeleteFiles(PackageId, [path]);
            await JsHelper.ToastSuccess(Js, Loc["DeleteFileSuccess"]);
        }
    }
    catch (Exception ex)
    {
        await ErrorHelper.ToastError(Js, ex, Loc["DeleteFileError"]);
    }
}

/// <summary>
/// Returns the status container class for the current anti-virus result.
/// </summary>
string GetStatusClass()
{
    // If the status is unavailable, the class is "--unavailable" whatever _isSiteInfected holds.
    if (!_statusAvailable)
    {
        return "website-antivirus-status--unavailable";
    }

    return _isSiteInfected ? "website-antivirus-status--infected" : "website-antivirus-status--clean";
}

/// <summary>
/// Returns the status icon shown beside the anti-virus result.
/// </summary>
string GetStatusIcon()
{
    if (!_statusAvailable)
    {
        return "fas fa-exclamation-triangle";
    }

    return _isSiteInfected ? "fas fa-exclamation-circle" : "fas fa-shield-alt";
}

/// <summary>
/// Returns the heading text shown for the current anti-virus result.
/// </summary>
string GetStatusHeading()
{
    if (!_statusAvailable)
    {
        return Loc["StatusUnavailableTitle"];
    }

    return _isSiteInfected ? Loc["StatusInfectedTitle"] : Loc["StatusCleanTitle"];
}

/// <summary>
/// Returns the description shown for the current anti-virus result.
/// </summary>
string GetStatusDescription()
{
    if (!_statusAvailable)
    {
        return Loc["AntiVirusNotEnabled"];
    }

    return _isSiteInfected ? Loc["StatusInfectedDescription"] : Loc["StatusCleanDescription"];
}

/// <summary>
/// Loads the anti-virus scan state and shows an explicit disabled-state message when the feature is unavailable.
/// </summary>
private async Task LoadAntiVirusStatus()
{
    try
    {
        // The flag is set inside the try block, so the finally block resets it whether the call
        // succeeds or throws.
        _isTabLoading = true;

        _isSiteInfected = await WebsiteController.IsSiteInfected(WebsiteId);
        // Availability is set only after the call returns. If IsSiteInfected throws, the catch
        // block marks the status unavailable and the description falls back to
        // "AntiVirusNotEnabled".
        _statusAvailable = true;
    }
    catch (Exception ex)
    {
        _statusAvailable = false;

        // The error toast is shown without a custom message key, unlike the save and delete
        // failures.
        await ErrorHelper.ToastError(Js, ex);
    }
    finally
    {
        _isTabLoading = false;
    }
}
}
