/*
 * Keeps an editable list of HTTP headers for a virtual directory, filled once from the model when
 * the component initializes. Adding or deleting a row changes the list and then reloads the table
 * so it shows the change. GetNonEmptyHttpHeaders returns only the rows that have both a key and a
 * value, trimmed.
 */
using System.Linq.Expressions;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.VirtualDirectories.Edit.Tabs;

public partial class CustomHeadersTab : ComponentBase
{
    private readonly List<HttpHeaderUi> _httpHeadersList = [];

    private ISimpleTable _tableRef = null!;

    [Inject]
    private IStringLocalizer<CustomHeadersTab> Loc { get; set; } = null!;

    [Inject]
    private IconsService Icon { get; set; } = null!;

    [Parameter]
    [EditorRequired]
    public WebVirtualDirectoryUi Model { get; set; } = null!;

    protected override void OnInitialized()
    {
        BindHttpHeadersFromModel();
    }


    /// <summary>
    /// Rows whose key or value is blank or whitespace are dropped. The rest are trimmed in place,
    /// so the list entries themselves change: a key of " X-A " becomes "X-A".
    /// </summary>
    public HttpHeaderUi[] GetNonEmptyHttpHeaders()
    {
        var notEmpty = _httpHeadersList
            .Where(i => !string.IsNullOrWhiteSpace(i.Key) &&    !string.IsNullOrWhiteSpace(i.Value))
            .ToArray();

        foreach (var header in notEmpty)
        {
            header.Key = header.Key?.Trim();
            header.Value = header.Value?.Trim();
        }

        return notEmpty;
    }

    private Task<HttpHeaderUi[]> GetHttpHeaders()
    {
        return Task.FromResult(_httpHeadersList.ToArray());
    }

    private void BindHttpHeadersFromModel()
    {
        if (Model.HttpHeaders == null) return;

        // The model's header objects are added as they are, not copied, so edits to the rows also
        // change the model's entries.
        foreach (var header in Model.HttpHeaders)
            _httpHeadersList.Add(header);
    }

    private async Task AddRow()
    {
        _httpHeadersList.Add(new()
        {
            Key = string.Empty,
            Value = string.Empty,
        });

        await _tableRef.Reload();
    }

    private async Task DeleteRow(HttpHeaderUi header)
    {
        _httpHeadersList.Remove(header);
        await _tableRef.Reload();
    }

}
