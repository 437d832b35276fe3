/*
 * A dropdown for choosing peer users, grouped by peer role name or user role. LoadAsync uses the
 * Peers parameter when it is non-empty. Otherwise it gathers peers from the API, starting at
 * UserId and optionally walking up the owner chain. ApplyDisabledFilter then builds Groups from
 * _loadedPeers, leaving out DisabledPeers. When SelectedItemsChanged is bound, selection syncs
 * both ways: SelectedItems values are parsed into SelectedValues, and applied values are turned
 * back into Select2Item entries labelled from _loadedPeers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Text;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Account;

public class PeersSelector : DropdownSelectorBase<int>
{
    /// <summary>
    /// Holds the full list before filtering, so regrouping and label lookups need no refetch.
    /// </summary>
    private PeerRow[] _loadedPeers = Array.Empty<PeerRow>();

    [Inject]
    protected IPeersController PeersController { get; set; } = default!;

    [Inject]
    protected IUsersController UsersController { get; set; } = default!;

    [Inject]
    protected AuthStateProvider AuthStateProvider { get; set; } = default!;

    [Inject]
    protected IStringLocalizer<UserPeerRoleUi> LocPeerRole { get; set; } = default!;

    [Parameter]
    public int? UserId { get; set; }

    [Parameter]
    public bool AddParentUserPeersRecursive { get; set; }

    [Parameter]
    public bool AddGlobalAdmin { get; set; }
    
    [Parameter]
    public bool ShowEmail { get; set; }

    [Parameter]
    public bool ShowUsername { get; set; }

    [Parameter]
    public string? Placeholder { get; set; }
    
    [Parameter]
    public PeerRow[]? Peers { get; set; }

    [Parameter]
    public IEnumerable<PeerRow>? DisabledPeers { get; set; }

    [Parameter]
    public EventCallback<Select2Item[]> SelectedItemsChanged { get; set; }

    [Parameter]
    public Select2Item[] SelectedItems { get; set; } = Array.Empty<Select2Item>();

    protected override bool ShowSpinnerWhileLoading => true;

    protected override string? DefaultLabel => Placeholder ?? base.DefaultLabel;

    protected override string ResolveCssClass()
    {
        return Class ?? string.Empty;
    }

    public string SelectedLabel
    {
        get
        {
            // Gives an empty string while Groups is unset or when no item matches SelectedValue.
            return Groups?
                .SelectMany(g => g.Items)
                .FirstOrDefault(x => x.Key == SelectedValue)?.Label ?? string.Empty;
        }
    }

    /// <summary>
    /// Reapplies the disabled filter to the peers already loaded without calling the API; useful
    /// after DisabledPeers changes.
    /// </summary>
    public void Reload()
    {
        ApplyDisabledFilter();
        StateHasChanged();
    }

    protected override async Task LoadAsync()
    {
        // `Peers?.Length > 0` is false for both null and an empty array, so an empty Peers
        // parameter still triggers a fetch.
        _loadedPeers = Peers?.Length > 0
            ? Peers
            : await GetAllPeers();

        ApplyDisabledFilter();
        // Runs after the groups exist, so the preselected values have items to match.
        SyncFromSelectedItems();
    }

    protected override void OnParametersSet()
    {
        // Runs on every parameter update, so SelectedItems changed by the parent reaches the
        // control.
        SyncFromSelectedItems();
    }

    private void SyncFromSelectedItems()
    {
        // Without a bound callback, the selection is not driven by SelectedItems.
        if (!SelectedItemsChanged.HasDelegate)
        {
            return;
        }
        
        // Each Value must parse as an int, or int.Parse throws.
        var ids = SelectedItems.Select(i => int.Parse(i.Value)).ToArray();
        // SequenceEqual is order-sensitive: [1,2] against [2,1] counts as a change. Assigning only
        // on a difference avoids redundant updates.
        if (!ids.SequenceEqual(SelectedValues))
        {
            SelectedValues = ids;
        }
    }

    protected override Task OnSelectionAppliedAsync(int[] values)
    {
        return SelectedItemsChanged.InvokeAsync(BuildSelectedItems(values));
    }

    private void ApplyDisabledFilter()
    {
        // A hash set gives constant-time exclusion checks; when it is empty the filter is skipped
        // entirely.
        var disabledIds = DisabledPeers?.Select(p => p.UserId).ToHashSet() ?? new HashSet<int>();
        var peers = disabledIds.Count > 0
            ? _loadedPeers.Where(p => !disabledIds.Contains(p.UserId))
            : _loadedPeers.AsEnumerable();
        
        // Groups are sorted by name, and items keep their load order within each group.
        Groups = peers
            .GroupBy(GetGroupName)
            .OrderBy(g => g.Key)
            .Select(g => new DropdownSelectorGroup<int>(g.Key, g.Select(p => new DropdownSelectorItem<int>(p.UserId, FormatText(p))).ToArray())).ToArray();
    }

    private string GetGroupName(PeerRow peer)
    {
        // An explicit peer role name wins over the role-based label.
        if (!String.IsNullOrEmpty(peer.PeerRoleName))
        {
            return peer.PeerRoleName;
        }
        return peer.RoleId switch
        {
            UserRoleUi.Customer => LocPeerRole["CustomerAdmin"],
            UserRoleUi.Reseller => LocPeerRole["Reseller"],
            UserRoleUi.Administrator => LocPeerRole["Administrator"],
            _ => LocalizationHelper.Localize(peer.RoleId)
        };
    }

    private async Task<PeerRow[]> GetAllPeers()
    {
        var user = await AuthStateProvider.GetCurrentUser();
        // isAdmin is true only when EffectiveUserId equals 1.
        var isAdmin = user.EffectiveUserId == 1;
        var isReseller = user.Role == UserRoleUi.Reseller && !user.IsPeer;

        var peers = new List<PeerRow>();
        var userId = UserId;
        // A null or non-positive UserId fails this test, so the loop never runs and no peers are
        // returned.
        while (userId > 0)
        {
            peers.AddRange(await PeersController.GetPeersAll(userId, AddGlobalAdmin));
            
            // The owner chain is walked only when the recursive flag is set and the current user
            // is an admin or a reseller who is not a peer.
            if (!AddParentUserPeersRecursive || (!isAdmin && !isReseller))
            {
                break;
            }
            
            // Missing user info or owner yields 0, which ends the loop.
            var parentId = (await UsersController.GetUserInfoIfAvailable(userId))?.OwnerId ?? 0;
            // Trace for a reseller with UserId 42 owned by 7, which is owned by 1: peers of 42 are
            // added, then peers of 7, then the parent 1 stops the loop. An admin would go on to
            // add peers of 1 too.
            if (isReseller && parentId == 1)
            {
                break;
            }

            userId = parentId;
        }

        return peers.ToArray();
    }

    private string FormatText(PeerRow item)
    {
        // When ShowEmail and ShowUsername are both set, only the email is appended.
        var text = new StringBuilder(item.FullName);
        if (ShowEmail)
        {
            text.Append($" ({item.Email})");
        }
        else if (ShowUsername)
        {
            text.Append($" ({item.UserName})");
        }

        return text.ToString();
    }

    private Select2Item[] BuildSelectedItems(int[] ids)
    {
        return ids.Select(id =>
        {
            // An id not found among the loaded peers falls back to the id itself as its text.
            var peer = _loadedPeers.FirstOrDefault(p => p.UserId == id);
            return new Select2Item
            {
                Value = id.ToString(),
                Text = peer is not null ? FormatText(peer) : id.ToString()
            };
        }).ToArray();
    }
}
