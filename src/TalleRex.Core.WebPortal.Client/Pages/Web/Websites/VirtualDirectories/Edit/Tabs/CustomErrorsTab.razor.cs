/*
 * Blazor tab component that edits a virtual directory's custom HTTP error rules. On initialization
 * it builds the dropdown options and copies the model's errors into a private working list. The
 * table reads its rows from that list, and adding or deleting a row changes the list and then
 * reloads the table. The list holds the same HttpErrorUi objects as Model.HttpErrors, so field
 * edits reach those objects, but added or deleted rows show up only through
 * GetNonEmptyHttpErrorCodes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.VirtualDirectories.Edit.Tabs;

public partial class CustomErrorsTab : ComponentBase
{
    private ISimpleTable _tableRef;
    private DropdownItem<string>[] _handlerTypes;
    private DropdownItem<HttpErrorsModeUi>[] _httpErrorModes;
    private readonly List<HttpErrorUi> _httpErrorsList = new();

    [Inject] private IStringLocalizer<CustomErrorsTab> Loc { get; set; }
    [Inject] private IconsService Icon { get; set; }

    [Parameter, EditorRequired] public WebVirtualDirectoryUi Model { get; set; }

    protected override void OnInitialized()
    {
        InitDropdownValues();
        BindHttpErrorsFromModel();
    }

    /// <summary>
    /// Drops rows whose ErrorCode is null, empty or whitespace, such as an untouched new row, and
    /// trims the remaining codes in place, so the trimmed text also appears in the table's rows.
    /// </summary>
    public HttpErrorUi[] GetNonEmptyHttpErrorCodes()
    {
        var items = _httpErrorsList.Where(i => !string.IsNullOrWhiteSpace(i.ErrorCode)).ToArray();
        foreach (var item in items) //Remove unnecessary whitespaces
            item.ErrorCode = item.ErrorCode?.Trim();
        return items;
    }

    /// <summary>
    /// Returns a new array, so the table enumerates a copy rather than the list that AddRow and
    /// DeleteRow change.
    /// </summary>
    private Task<HttpErrorUi[]> GetHttpErrors() => Task.FromResult(_httpErrorsList.ToArray());

    private void BindHttpErrorsFromModel()
    {
        if (Model.HttpErrors != null)
            foreach (var error in Model.HttpErrors)
                _httpErrorsList.Add(error);
    }

    /// <summary>
    /// Handler keys are fixed strings with localized labels, while error-mode labels are the plain
    /// enum names.
    /// </summary>
    private void InitDropdownValues()
    {
        _handlerTypes =
        [
            new DropdownItem<string>("File", Loc["IIS.File"]),
            new DropdownItem<string>("Redirect", Loc["IIS.Redirect"]),
            new DropdownItem<string>("ExecuteURL", Loc["IIS.ExecuteURL"])
        ];

        _httpErrorModes =
        [
            new DropdownItem<HttpErrorsModeUi>(HttpErrorsModeUi.Custom, HttpErrorsModeUi.Custom.ToString()),
            new DropdownItem<HttpErrorsModeUi>(HttpErrorsModeUi.DetailedLocalOnly,
                HttpErrorsModeUi.DetailedLocalOnly.ToString()),
            new DropdownItem<HttpErrorsModeUi>(HttpErrorsModeUi.Detailed, HttpErrorsModeUi.Detailed.ToString())
        ];
    }

    private async Task AddRow()
    {
        // A new row defaults to the first handler type, "File", and stays excluded from
        // GetNonEmptyHttpErrorCodes until an error code is entered.
        _httpErrorsList.Add(new HttpErrorUi
        {
            HandlerType = _handlerTypes.FirstOrDefault()?.Key,
            ErrorCode = string.Empty,
            ErrorSubcode = string.Empty,
            ErrorContent = string.Empty
        });

        await _tableRef.Reload(false);
    }

    private async Task DeleteRow(HttpErrorUi httpError)
    {
        // List.Remove removes only the first matching entry.
        _httpErrorsList.Remove(httpError);
        await _tableRef.Reload(false);
    }
}
