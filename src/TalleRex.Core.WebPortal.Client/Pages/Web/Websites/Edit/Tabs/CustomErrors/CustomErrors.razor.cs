/*
 * Edits a virtual directory's list of custom HTTP error rows in a table, with a dropdown of
 * handler types. The table's first row load copies the directory's errors into _httpErrors. Adding
 * and deleting change that list, write it back to the directory and reload the table.
 * GetChangedData filters and trims the rows before returning the directory.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.CustomErrors;

public partial class CustomErrors : ComponentBase
{
    private readonly DropdownSelectorItem<HttpErrorsModeUi>[] _httpErrorModes =
    [
        new(HttpErrorsModeUi.DetailedLocalOnly, HttpErrorsModeUi.DetailedLocalOnly.ToString()),
        new(HttpErrorsModeUi.Custom, HttpErrorsModeUi.Custom.ToString()),
        new(HttpErrorsModeUi.Detailed, HttpErrorsModeUi.Detailed.ToString())
    ];

    private DropdownSelectorItem<string>[] _handlerTypes = [];

    private ISimpleTable? _table;

    private List<HttpErrorUi>? _httpErrors;

    [Parameter] public WebVirtualDirectoryUi? WebVirtualDirectory { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Built here rather than in a field initializer because an instance field initializer
        // cannot use this, which Localize needs.
        _handlerTypes =
        [
            new DropdownSelectorItem<string>("File", LocalizationHelper.Localize(this, "IIS.File")),
            new DropdownSelectorItem<string>("Redirect", LocalizationHelper.Localize(this, "IIS.Redirect")),
            new DropdownSelectorItem<string>("ExecuteURL", LocalizationHelper.Localize(this, "IIS.ExecuteURL"))
        ];

        await base.OnInitializedAsync();
    }

    private Task<HttpErrorUi[]> GetHTTPErrors()
    {
        // The copy is taken only once, so later reloads show edited rows instead of rereading the
        // parameter; a null directory or error list yields an empty list.
        _httpErrors ??= WebVirtualDirectory?.HttpErrors?.ToList() ?? [];

        // A subcode of "-1" is shown as blank, and GetChangedData turns blank back into "-1" for
        // IIS.
        foreach (HttpErrorUi error in _httpErrors.Where(error => error.ErrorSubcode == "-1"))
            error.ErrorSubcode = string.Empty;

        return Task.FromResult(_httpErrors.ToArray());
    }

    private async Task AddCustomError()
    {
        // Until the table has loaded rows, _httpErrors is null and adding does nothing.
        if (this._httpErrors is null || this.WebVirtualDirectory is null)
            return;

        this._httpErrors.Add(new HttpErrorUi
        {
            HandlerType = this._handlerTypes.FirstOrDefault()?.Key,
            ErrorCode = string.Empty,
            ErrorSubcode = string.Empty,
            ErrorContent = string.Empty
        });

        this.WebVirtualDirectory.HttpErrors = this._httpErrors.ToArray();

        // Reloading makes the table call GetHTTPErrors again, which returns the list just updated.
        await _table!.Reload();
    }

    private async Task DeleteCustomError(HttpErrorUi error)
    {
        if (this._httpErrors is null || this.WebVirtualDirectory is null)
            return;

        this._httpErrors.Remove(error);
        this.WebVirtualDirectory.HttpErrors = this._httpErrors.ToArray();

        await _table!.Reload();
    }

    public WebVirtualDirectoryUi? GetChangedData()
    {
        if (this._httpErrors is not null && this.WebVirtualDirectory is not null)
        {
            // Rows with an empty or blank error code are dropped, including rows added but never filled in.
            this.WebVirtualDirectory.HttpErrors = this._httpErrors
                .Where(error => !string.IsNullOrWhiteSpace(error.ErrorCode)).ToArray();

            foreach (HttpErrorUi error in this.WebVirtualDirectory.HttpErrors)
            {
                // On IIS an empty subcode is saved as "-1", while on other servers it stays empty;
                // a whitespace-only subcode is not empty, so it is trimmed to "" even on IIS.
                if (this.WebVirtualDirectory.IsIIS && string.IsNullOrEmpty(error.ErrorSubcode))
                    error.ErrorSubcode = "-1";
                else
                    error.ErrorSubcode = error.ErrorSubcode?.Trim();

                error.ErrorCode = error.ErrorCode?.Trim();
                error.ErrorContent = error.ErrorContent?.Trim();
            }
        }

        // The directory is returned unchanged, possibly null, if the rows were never loaded.
        return this.WebVirtualDirectory;
    }
}
