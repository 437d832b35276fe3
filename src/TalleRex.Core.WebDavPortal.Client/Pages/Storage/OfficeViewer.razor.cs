/*
 * Opens a stored document in an embedded Office viewer. From the FilePath and Mode query values it
 * requests a view or edit session from the WOPI controller, and keeps the returned iframe URL,
 * file name and folder path. Failures become a localized error, and an unauthorized response
 * forces a full reload to the login page. GoBack returns to the document's folder.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Storage;

[Route("/storage/office-viewer")]
[Layout(typeof(EmptyLayout))]
public partial class OfficeViewer : ComponentBase
{
    [Inject]
    private IWopiController WopiController { get; set; } = null!;
    [Inject]
    private NavigationManager Navigation { get; set; } = null!;

    [SupplyParameterFromQuery]
    public string? FilePath { get; set; }
    [SupplyParameterFromQuery]
    public string? Mode { get; set; }
    private bool IsLoading { get; set; } = true;
    private string? IframeUrl { get; set; }
    private string? FileName { get; set; }
    private string? FolderPath { get; set; }
    private string? ErrorMessage { get; set; }

    protected override async Task OnInitializedAsync()
    {
        if (string.IsNullOrEmpty(FilePath))
        {
            ErrorMessage = LocalizationHelper.Localize<OfficeViewer>(this, "NoFilePath");
            IsLoading = false;
            return;
        }

        try
        {
            // Only a Mode of "edit", in any letter case, requests editing; any other value, or
            // none, opens the file read-only.
            var result = string.Equals(Mode, "edit", StringComparison.OrdinalIgnoreCase)
                ? await WopiController.EditFile(FilePath)
                : await WopiController.ViewFile(FilePath);

            // An empty iframe URL is reported as the Office service being unavailable, not raised
            // as an exception.
            if (string.IsNullOrEmpty(result.IframeUrl))
            {
                ErrorMessage = LocalizationHelper.Localize<OfficeViewer>(this, "OfficeOnlineNotAvailable");
                IsLoading = false;
                return;
            }

            IframeUrl = result.IframeUrl;
            FileName = result.FileName;
            FolderPath = result.FolderPath;
        }
        catch (UnauthorizedAccessException)
        {
            // forceLoad reloads the app from the server instead of routing on the client; the
            // finally block still clears IsLoading.
            Navigation.NavigateTo("/auth/login", forceLoad: true);
            return;
        }
        catch (Exception ex)
        {
            // The exception's message is inserted into the localized format string shown to the
            // user.
            ErrorMessage = LocalizationHelper.LocalizeFormat<OfficeViewer>(this, "FailedToOpenDocument", ex.Message);
        }
        finally
        {
            IsLoading = false;
        }
    }

    private void GoBack()
    {
        if (!string.IsNullOrEmpty(FolderPath))
        {
            // FolderPath is appended as it is under /storage/; when it is empty, the storage root
            // is used instead.
            Navigation.NavigateTo($"/storage/{FolderPath}");
            return;
        }

        Navigation.NavigateTo("/storage");
    }
}
