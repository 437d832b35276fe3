using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Web;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.VirtualDirectories.Edit.Tabs;

public partial class MimeTypesTab : ComponentBase
{
    [Inject] private IStringLocalizer<MimeTypesTab> Loc { get; set; } = null!;
    [Inject] private IconsService Icon { get; set; } = null!;

    [Parameter]
    [EditorRequired]
    public WebVirtualDirectoryUi Model { get; set; } = null!;

    /// <summary>
    /// Working copy the table binds to; it holds the same MimeMapUi instances as Model.MimeMaps, so
    /// text edits reach the model objects, but rows added or deleted here do not change
    /// Model.MimeMaps.
    /// </summary>
    private readonly List<MimeMapUi> _mimeMapsList = [];

    // This method is invoked when the component has received parameters and is about to render
    protected override void OnInitialized()
    {
        // Build mime map list for adding / editing / deleting
        BindMimeMapsFromModel();
    }

    /// <summary>
    /// Get validated mime maps
    /// (Only the ones with non empty Extension and MimeType, trimmed)
    /// </summary>
    /// <returns></returns>
    public MimeMapUi[] GetNonEmptyMimeMaps()
    {
        // Fetch mime maps with both fields are non-empty strings
        var mimeMaps = _mimeMapsList.Where(i => !string.IsNullOrWhiteSpace(i.Extension) && !string.IsNullOrWhiteSpace(i.MimeType)).ToArray();

        // Trim
        foreach (var mimeMap in mimeMaps)
        {
            // Null-conditional is defensive only, since the filter above already excludes null and
            // empty values; trimming mutates the shared row objects in place.
            mimeMap.Extension = mimeMap.Extension?.Trim();
            mimeMap.MimeType = mimeMap.MimeType?.Trim();
        }

        // Rows holding only whitespace are excluded by the filter, so no returned field is an
        // empty string after trimming.
        return mimeMaps;
    }

    /// <summary>
    /// Get mime maps for the <seealso cref="SimpleTable.Data"/> func
    /// </summary>
    /// <returns></returns>
    private Task<MimeMapUi[]> GetMimeMaps()
    {
        // Returns a snapshot array, so the table must be reloaded after each add or delete to show
        // the change.
        return Task.FromResult(_mimeMapsList.ToArray());
    }

    private void BindMimeMapsFromModel()
    {
        // Sanity
        if (Model.MimeMaps == null) return;

        // Items are appended, not replaced; a second call would duplicate every row, so this runs
        // once from OnInitialized.
        foreach (var mimeMapUi in Model.MimeMaps)
        {
            _mimeMapsList.Add(mimeMapUi);
        }
    }

    #region Actions

    /// <summary>
    /// The new row starts empty and stays out of GetNonEmptyMimeMaps until both fields are filled
    /// in.
    /// </summary>
    private async Task AddRow()
    {
        // Append to list
        _mimeMapsList.Add(new MimeMapUi { Extension = string.Empty, MimeType = string.Empty });

        // Reload table
        await _tableRef.Reload(false);
    }

    /// <summary>
    /// Remove matches by reference equality unless MimeMapUi overrides Equals, deleting only the
    /// first match.
    /// </summary>
    private async Task DeleteRow(MimeMapUi mimeMap)
    {
        // Remove from list
        _mimeMapsList.Remove(mimeMap);

        // Reload table
        await _tableRef.Reload(false);
    }

    #endregion

    #region Table ref

    private ISimpleTable _tableRef;

    #endregion
}
