/*
 * Blazor component logic for a two-way bound list of peer user IDs, exposed through PeerIds and
 * PeerIdsChanged. It loads all peer rows for UserId once and shows only those whose UserId is in
 * PeerIds. Adding checks pending IDs against the selector's peers and merges them in, while
 * removing drops the IDs of rows selected in the table. Both raise the change callback, clear the
 * pending selection, then reload the table and selector.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Shared.Account;

public partial class PeerList
{
    [Inject]
    private IconsService I { get; set; }
    
    [Inject]
    private IPeersController PeersController { get; set; }

    [Parameter]
    public required int UserId { get; set; }

    [Parameter]
    public int[] PeerIds { get; set; } = [];

    [Parameter]
    public EventCallback<int[]> PeerIdsChanged { get; set; }

    [Parameter]
    public bool HideIfGridEmpty { get; set; }

    [Parameter]
    public bool HideServerAdmin { get; set; }

    private int[] _toBeAdded = [];
    private PeerRow[] _toBeRemoved = [];

    private PeerRow[] AllPeers { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Negating HideServerAdmin means server admins are included unless hidden.
        AllPeers = await PeersController.GetPeersAll(UserId, !HideServerAdmin);
    }

    /// <summary>
    /// Stays null until the load finishes, so the grid receives null rather than an empty list.
    /// </summary>
    private IEnumerable<PeerRow> Peers => AllPeers?.Where(p => PeerIds.Contains(p.UserId));
    
    private PeersSelector _selector;
    private ISimpleTable _table;

    public void Reload()
    {
        _table?.Reload(true);
        _selector?.Reload();
    }

    private async Task AddSelection()
    {
        var allPeers = _selector?.Peers ?? [];
        // IDs missing from the selector's peers are dropped, and with no selector nothing is
        // added.
        var toBePeerIds = _toBeAdded.Select(x => allPeers.FirstOrDefault(a => a.UserId == x)).Where(x => x != null).Select(x => x.UserId).ToArray();
        // Union skips duplicates, so [1,2] plus [2,3] gives [1,2,3].
        PeerIds = PeerIds.Union(toBePeerIds).ToArray();
        
        if (PeerIdsChanged.HasDelegate)
            await PeerIdsChanged.InvokeAsync(PeerIds);

        _toBeAdded = [];
        Reload();
    }


    private void OnTableSelectionChanged(PeerRow[] selectedItems)
        => _toBeRemoved = selectedItems;

    private async Task RemoveSelection()
    {
        // With PeerIds [1,2,3] and the row for 2 selected, this gives [1,3].
        PeerIds = PeerIds.Where(x => _toBeRemoved.All(p => p.UserId != x)).ToArray();

        if (PeerIdsChanged.HasDelegate)
            await PeerIdsChanged.InvokeAsync(PeerIds);

        _toBeRemoved = [];
        Reload();
    }
}
