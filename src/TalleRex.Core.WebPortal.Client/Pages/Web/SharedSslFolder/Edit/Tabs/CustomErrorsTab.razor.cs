/*
 * Code-behind for a tab that edits a WebVirtualDirectoryUi's list of custom HTTP error entries.
 * OnInitialized builds the handler-type and error-mode dropdown options and copies
 * Model.HttpErrors into a private working list. GetHttpErrors hands out snapshots of that list,
 * and AddRow and DeleteRow change it and then reload the table. Model only receives the edits when
 * GetChangedData writes the filtered list back, so OnInitialized must run first.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.SharedSslFolder.Edit.Tabs;

public partial class CustomErrorsTab
{
    [Parameter, EditorRequired]
    public WebVirtualDirectoryUi Model { get; set; }

    [Inject]
    private IconsService Icon {  get; set; }

    /// <summary>
    /// Working copy of the entries; a null Model.HttpErrors leaves it empty.
    /// </summary>
    private readonly List<HttpErrorUi> _httpErrorsList = [];
    private DropdownSelectorItem<string>[] _handlerTypes = [];
    private DropdownSelectorItem<HttpErrorsModeUi>[] _httpErrorModes = [];

    private ISimpleTable _tableRef;

    protected override void OnInitialized()
    {
        // The keys are the stored HandlerType values, and the first one, "File", becomes the
        // default for new rows.
        _handlerTypes =
            [
                new("File", LocalizationHelper.Localize<CustomErrorsTab>(this, "IIS.File"), false),
                new("Redirect", LocalizationHelper.Localize<CustomErrorsTab>(this, "IIS.Redirect"), false),
                new("ExecuteURL", LocalizationHelper.Localize<CustomErrorsTab>(this, "IIS.ExecuteURL"), false)
            ];
        // Unlike the handler types, these labels are the raw enum names and are not localized.
        _httpErrorModes = new[]
        {
            new DropdownSelectorItem<HttpErrorsModeUi>(HttpErrorsModeUi.DetailedLocalOnly, HttpErrorsModeUi.DetailedLocalOnly.ToString(), false),
            new DropdownSelectorItem<HttpErrorsModeUi>(HttpErrorsModeUi.Custom, HttpErrorsModeUi.Custom.ToString(), false),
            new DropdownSelectorItem<HttpErrorsModeUi>(HttpErrorsModeUi.Detailed, HttpErrorsModeUi.Detailed.ToString(), false)
        };
        if (Model.HttpErrors is not null)
        {
            _httpErrorsList.AddRange(Model.HttpErrors);
        }
    }

    public HttpErrorUi[] GetNonEmptyHttpErrorCodes()
    {
        // Entries whose code is null, empty or only white space are dropped; the rest are
        // trimmed below.
        var result = _httpErrorsList.Where(i => !string.IsNullOrWhiteSpace(i.ErrorCode)).ToArray();
        foreach (var item in result)
        {
            // HttpErrorUi is a class, so trimming also changes the same objects held in
            // _httpErrorsList.
            item.ErrorCode = item.ErrorCode?.Trim();
        }
        return result;
    }

    public WebVirtualDirectoryUi GetChangedData()
    {
        // Replaces Model's array, so a row added but left without a code, for example, is lost
        // here.
        Model.HttpErrors = GetNonEmptyHttpErrorCodes();
        return Model;
    }

    private Task<HttpErrorUi[]> GetHttpErrors()
    {
        // A new array each call, so later list edits don't change what was returned.
        return Task.FromResult(_httpErrorsList.ToArray());
    }

    private async Task AddRow()
    {
        _httpErrorsList.Add(new()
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
        // Removes the first entry equal to httpError, which is that same instance unless
        // HttpErrorUi overrides Equals.
        _httpErrorsList.Remove(httpError);
        await _tableRef.Reload(false);
    }
}
