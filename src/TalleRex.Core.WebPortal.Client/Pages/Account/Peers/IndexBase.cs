/*
 * An abstract Blazor component that shows the peer accounts of the user named by the userId query
 * parameter in a SimpleTable, and builds that table only inside an Authorize wrapper that requires
 * View access. The table pulls its rows through LoadPeersDataAsync. That method fetches the peers,
 * derives the role filter options, loads the customer label once, and then starts two background
 * passes without awaiting them. Those passes write PamPim permissions and self-assessment data
 * onto the same row objects and trigger re-renders. Status and role filtering happen client-side
 * in DataFilter; each dropdown change updates StatusId or _roleFilter and reloads the table.
 * Derived classes supply the three Control values used for authorization, icons and URLs.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

using System.Collections.Concurrent;
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

public abstract class IndexBase : ComponentBase
{
    /// <summary>
    /// Upper bound on simultaneous GetPeerPamPimPermissions calls. For example, with 12 eligible
    /// peers at most 5 requests run at once, and the other 7 wait on the semaphore.
    /// </summary>
    private const int PamPimLoadConcurrency = 5;
    /// <summary>
    /// Shared placeholder for cells with no value. It is added as raw markup, so it must remain
    /// valid HTML.
    /// </summary>
    private const string EmptyValueMarkup = "<span class=\"peer-empty-value\">—</span>";
    /// <summary>
    /// PamPim loading flag per peer, keyed by the peer's UserId. The enrichment tasks write it and
    /// PamPimCell reads it. A missing key means not loading. Entries are set back to false rather
    /// than removed, so one entry stays for each peer that has ever loaded.
    /// </summary>
    private readonly ConcurrentDictionary<int, bool> _pamPimLoadingStates
        = new ConcurrentDictionary<int, bool>();

    /// <summary>
    /// Set by the reference capture in BuildTable and null until the table has rendered, which is
    /// why both filter handlers check it before reloading.
    /// </summary>
    private SimpleTable<PeerRow>? _table;
    /// <summary>
    /// Filled once by LoadPeersDataAsync. If that call fails the field stays null, and a later load
    /// tries again.
    /// </summary>
    private UserUi? _customer;
    /// <summary>
    /// Role text chosen in the role dropdown, or null for all roles. DataFilter compares it
    /// ordinally with the output of GetRole.
    /// </summary>
    private string? _roleFilter;

    /// <summary>
    /// Target of the edit link in BuildViewUrl, used both by the user name link and by the row's
    /// edit button.
    /// </summary>
    protected abstract Control UserPeersEditControl { get; }

    /// <summary>
    /// Drives the page's authorization check and the table icon.
    /// </summary>
    protected abstract Control UserPeersIndexControl { get; }

    /// <summary>
    /// Used only to build the Create button's URL.
    /// </summary>
    protected abstract Control UserPeersCreateControl { get; }

    [Inject]
    private IStringLocalizer<IndexBase> Loc { get; set; } = default!;

    [Inject]
    private IPeersController PeersController { get; set; } = default!;

    [Inject]
    private IUsersController UsersController { get; set; } = default!;

    [Inject]
    private IEcommerceController EcommerceController { get; set; } = default!;

    [Inject]
    private IStringLocalizer<UserPeerRoleUi> LocUserPeerRole { get; set; } = default!;

    [Inject]
    private IStringLocalizer<UserLoginStatusUi> LocUserLoginStatus { get; set; } = default!;

    [Inject]
    private IStringLocalizer<UserStatusUi> LocUserStatus { get; set; } = default!;

    [Inject]
    private IStringLocalizer<TwoFactorProviderUi> LocTwoFactor { get; set; } = default!;

    /// <summary>
    /// The customer whose peers are listed, passed to every controller call and URL. It is 0 when
    /// the query string lacks userId.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Status filter held as an int, where null means all statuses. OnStatusChanged also overwrites
    /// it.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "statusId")]
    public int? StatusId { get; set; }

    /// <summary>
    /// Only passed through to the edit URL.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    /// <summary>
    /// Picks the first non-blank label among the company name, the first and last name, and the
    /// user name. For example, a blank CompanyName with only FirstName set yields just the first
    /// name. It is null while _customer is null.
    /// </summary>
    private string? CustomerContext
        => (string.IsNullOrWhiteSpace(_customer?.CompanyName) ? null : _customer.CompanyName)
            ?? GetFullName(_customer)
            ?? _customer?.UserName;

    /// <summary>
    /// Rebuilt on every access. The first item has a null value and stands for all statuses; after
    /// it comes every UserStatusUi value, localized by its enum name.
    /// </summary>
    private DropdownSelectorItem<UserStatusUi?>[] StatusesForFilter
    {
        get
        {
            var items = new List<DropdownSelectorItem<UserStatusUi?>>
            {
                new(default, Loc["AllStatuses"]),
            };
            items.AddRange(Enum.GetValues<UserStatusUi>().Select(
                status => new DropdownSelectorItem<UserStatusUi?>(status, LocUserStatus[status.ToString()])
            ));
            return items.ToArray();
        }
    }

    /// <summary>
    /// Built from _roleNames, which only LoadPeersDataAsync fills, so until the first load
    /// completes the list holds just the all-roles entry. Each role's text serves as both the value
    /// and the label.
    /// </summary>
    private DropdownSelectorItem<string?>[] RolesForFilter
    {
        get
        {
            var items = new List<DropdownSelectorItem<string?>>
            {
                new(default, Loc["AllRoles"]),
            };
            items.AddRange(_roleNames.Select(
                role => new DropdownSelectorItem<string?>(role, role)
            ));
            return items.ToArray();
        }
    }

    /// <summary>
    /// The peer id is formatted with the invariant culture so the URL never carries
    /// culture-specific digits or separators.
    /// </summary>
    private string BuildViewUrl(int peerId)
        => UrlInfo.BuildUrl(UserPeersEditControl, UserId, PackageId,
            queryParams: new QueryParams { [QueryParam.PeerId] = peerId.ToString(CultureInfo.InvariantCulture) });

    /// <summary>
    /// An explicit peer role name wins. Otherwise the UserRoleUi value is cast to UserPeerRoleUi
    /// and its name is localized, which only works because the two enums share numeric values.
    /// </summary>
    private string GetRole(UserRoleUi role, string? peerRole)
        => peerRole ?? LocUserPeerRole[((UserPeerRoleUi)role).ToString()];

    /// <summary>
    /// Any value other than Disabled or LockedOut gets the enabled class.
    /// </summary>
    private static string GetLoginStatusClass(UserLoginStatusUi status) => status switch
    {
        UserLoginStatusUi.Disabled => "peer-login-status--disabled",
        UserLoginStatusUi.LockedOut => "peer-login-status--locked",
        _ => "peer-login-status--enabled",
    };

    /// <summary>
    /// Statuses that none of the arms match fall back to the neutral class.
    /// </summary>
    private static string GetAccountStatusClass(UserStatusUi status) => status switch
    {
        UserStatusUi.Active => "peer-status--success",
        UserStatusUi.Disabled or UserStatusUi.Locked or UserStatusUi.PendingDeletion => "peer-status--warning",
        UserStatusUi.DeleteError or UserStatusUi.Removed => "peer-status--danger",
        _ => "peer-status--neutral",
    };

    /// <summary>
    /// The subtype text is whatever follows the last dot in the file name. A name without a dot
    /// contributes the whole name, and a null name contributes nothing.
    /// </summary>
    private static string GetPhoto(FileInfoUi photo)
        => "data:image/." + photo.Name?.Split('.').Last() + ";base64, " + photo.Base64;

    /// <summary>
    /// A row passes only when each filter is unset or matches. The role is resolved through
    /// GetRole, so the filter compares the same text the Role column and dropdown show. The status
    /// is compared by its integer value.
    /// </summary>
    private bool DataFilter(PeerRow item)
        => (_roleFilter == null || GetRole(item.RoleId, item.PeerRoleName) == _roleFilter)
            && (!StatusId.HasValue || ((int)item.StatusId) == StatusId.Value);

    /// <summary>
    /// Takes the first letter of at most the first two space-separated words. For example, "Mary
    /// Ann Smith" becomes "MA" and "Bob" becomes "B". Null or empty input yields an empty string,
    /// and only spaces act as separators.
    /// </summary>
    private static string GetInitials(string fullName)
    {
        if (string.IsNullOrEmpty(fullName))
            return string.Empty;

        return string.Concat(
            fullName.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Where(x => !string.IsNullOrEmpty(x))
                .Select(x => x.First())
                .Take(2)
        );
    }

    /// <summary>
    /// Joins the non-blank first and last names with one space. The result is null when the user is
    /// null or both names are blank.
    /// </summary>
    private static string? GetFullName(UserUi? user)
    {
        if (user is null)
            return null;

        string fullName = string.Join(" ", new[] { user.FirstName, user.LastName }
            .Where(value => !string.IsNullOrWhiteSpace(value)));

        return string.IsNullOrWhiteSpace(fullName) ? null : fullName;
    }

    private async Task OnStatusChanged(UserStatusUi? status)
    {
        // Converted to int so StatusId keeps the same shape as the query parameter that DataFilter
        // reads.
        StatusId = status is null ? null : (int)status.Value;

        // Before the table has rendered there is nothing to reload, but the new value still
        // applies the next time DataFilter runs.
        if (_table is not null)
            await _table.Reload(true);
    }

    private async Task OnRoleChanged(string? role)
    {
        // Set before the reload so DataFilter sees the new role.
        _roleFilter = role;

        if (_table is not null)
            await _table.Reload(true);
    }

    protected async Task LoadPamPimPermissionsAsync(PeerRow[] peers)
    {
        // Only peers with a positive UserId that are org-linked are queried; every other row keeps
        // its current PamPimPermissions.
        var peersToLoad = peers
            .Where(peer => peer.UserId > 0 && peer.IsOrgUserLinked)
            .ToArray();

        // The semaphore is disposed only after WhenAll completes, by which time every task has
        // released its slot.
        using var throttler = new SemaphoreSlim(PamPimLoadConcurrency);

        await Task.WhenAll(peersToLoad.Select(async peer =>
        {
            // A peer is marked as loading only after it gets a slot, so peers still queued show
            // the empty placeholder rather than a spinner.
            await throttler.WaitAsync();
            _pamPimLoadingStates[peer.UserId] = true;
            await InvokeAsync(StateHasChanged);

            try
            {
                // Writes onto the row object the table already holds, so the next render shows the
                // value without reloading data.
                peer.PamPimPermissions = await PeersController.GetPeerPamPimPermissions(peer.UserId);
            }
            catch
            {
                // Permissions are optional and must not break the grid.
            }
            finally
            {
                _pamPimLoadingStates[peer.UserId] = false;
                await InvokeAsync(StateHasChanged);
                // Releasing in finally keeps a failed request from holding its slot and stalling
                // the peers still waiting.
                throttler.Release();
            }
        }));
    }

    /// <summary>
    /// While true, every row's self-assessment cell shows a spinner.
    /// </summary>
    private bool _selfAssessmentLoading;
    /// <summary>
    /// Sorted distinct role labels from the most recent load, feeding RolesForFilter.
    /// </summary>
    private string[] _roleNames = Array.Empty<string>();

    /// <summary>
    /// This is the table's Data delegate. It returns the rows as soon as the peer list and customer
    /// label are ready, and the enrichment passes finish later on the same objects.
    /// </summary>
    protected async Task<PeerRow[]> LoadPeersDataAsync()
    {
        PeerRow[] peers = await PeersController.GetPeersAll(UserId, false);

        // The distinct step is ordinal, so "Admin" and "admin" are both kept. They are then
        // ordered case-insensitively by the current culture.
        _roleNames = peers
            .Select(peer => GetRole(peer.RoleId, peer.PeerRoleName))
            .Distinct(StringComparer.Ordinal)
            .Order(StringComparer.CurrentCultureIgnoreCase)
            .ToArray();

        // Clears a role filter that no longer matches any loaded role, so the grid does not stay
        // empty behind an option the dropdown no longer offers.
        if (_roleFilter is not null && !_roleNames.Contains(_roleFilter, StringComparer.Ordinal))
            _roleFilter = null;

        // Re-renders without awaiting so the new role options appear while the customer lookup is
        // still running.
        _ = InvokeAsync(StateHasChanged);

        // Fetched only until one call succeeds; a failed fetch is retried on the next load.
        if (_customer is null)
        {
            try
            {
                _customer = await UsersController.GetUserInfo(UserId);
            }
            catch
            {
                // The customer label must not block the grid.
            }
        }

        // Both passes run without being awaited and change the returned rows in place. Each load
        // starts a fresh pair, and passes started by earlier loads keep running.
        _ = InvokeAsync(async () => await LoadPamPimPermissionsAsync(peers));
        _ = InvokeAsync(async () => await LoadSelfAssessmentStatusesAsync(peers));

        return peers;
    }

    /// <summary>
    /// Loads self-assessment compliance for peers after the grid rows are available.
    /// </summary>
    protected async Task LoadSelfAssessmentStatusesAsync(PeerRow[] peers)
    {
        // Set and rendered before the request so every row shows the spinner during the call.
        _selfAssessmentLoading = true;
        await InvokeAsync(StateHasChanged);

        try
        {
            // Keyed by PeerId and matched against each row's UserId. A duplicate PeerId makes
            // ToDictionary throw, and the catch then leaves every row unchanged.
            Dictionary<int, PeerSelfAssessmentStatusUi> statuses =
                (await PeersController.GetPeerSelfAssessmentStatuses(UserId))
                .ToDictionary(status => status.PeerId);

            foreach (PeerRow peer in peers)
            {
                // Peers missing from the response keep whatever self-assessment values they
                // already had.
                if (!statuses.TryGetValue(peer.UserId, out PeerSelfAssessmentStatusUi? status))
                    continue;

                peer.IsSelfAssessmentTracked = status.IsTracked;
                peer.IsSelfAssessmentOverdue = status.IsOverdue;
                peer.SelfAssessmentDaysOverdue = status.DaysOverdue;
                // Converted from UTC to local time for display; a null date stays null.
                peer.LastSelfAssessmentDate = status.LastSelfAssessmentDateUtc?.ToLocalTime();
            }
        }
        catch
        {
            // Keep enhancing: compliance data must not block the primary peer list.
        }
        finally
        {
            // Reset in finally so the spinners clear even when the request fails.
            _selfAssessmentLoading = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Builds the tooltip for overdue rows. When the day count is known it fills the
    /// "SelfAssessmentOverdueDays" format, for example with 3. Without a day count it uses the
    /// never-completed text. Rows that are not overdue get an empty string.
    /// </summary>
    private string GetSelfAssessmentTitle(PeerRow peer)
    {
        if (!peer.IsSelfAssessmentOverdue)
            return string.Empty;

        return peer.SelfAssessmentDaysOverdue is int days
            ? string.Format(CultureInfo.CurrentCulture, Loc["SelfAssessmentOverdueDays"], days)
            : Loc["SelfAssessmentNeverCompleted"];
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "peers-page");
        builder.OpenComponent<Authorize>(2);
        builder.AddComponentParameter(3, "Control", UserPeersIndexControl);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.View);
        // The table exists only inside Authorize's child content, so it and its data load appear
        // only for users with View access. The RoleAccessTypeUi argument is ignored.
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(_ => BuildTable));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<PeerRow>>(0);
        builder.AddComponentParameter(1, "Title", (string)Loc["Title"]);
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(UserPeersIndexControl.Icon));
        // The table calls this delegate for its rows and runs DataFilter on each row. The default
        // sort is by user name, ascending.
        builder.AddComponentParameter(3, "Data", new Func<Task<PeerRow[]>>(LoadPeersDataAsync));
        builder.AddComponentParameter(4, "DataFilter", new Func<PeerRow, bool>(DataFilter));
        builder.AddComponentParameter(5, "DefaultOrderByAsc", (Expression<Func<PeerRow, object>>)(x => x.UserName));
        builder.AddComponentParameter(6, "Columns", (RenderFragment)BuildColumns);
        builder.AddComponentParameter(7, "ActionsBar", (RenderFragment)BuildActionsBar);
        // Keeps the table instance so the filter handlers can call Reload.
        builder.AddComponentReferenceCapture(8, value => _table = (SimpleTable<PeerRow>)value);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        // Identity column with a fixed 260px width. It is sorted and searched by user name but
        // shows the avatar, status dot and link.
        builder.OpenComponent<SimpleColumn<PeerRow>>(0);
        builder.AddComponentParameter(1, "Field", (Expression<Func<PeerRow, object>>)(x => x.UserName));
        builder.AddComponentParameter(2, "Sortable", true);
        builder.AddComponentParameter(3, "Searchable", true);
        builder.AddComponentParameter(4, "Width", (int?)260);
        builder.AddComponentParameter(5, "WidthUnit", SizeUnit.Px);
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment<PeerRow>)IdentityCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<PeerRow>>(7);
        builder.AddComponentParameter(8, "Field", (Expression<Func<PeerRow, object>>)(x => x.FullName));
        builder.AddComponentParameter(9, "Sortable", true);
        builder.AddComponentParameter(10, "Searchable", true);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<PeerRow>>(11);
        builder.AddComponentParameter(12, "Field", (Expression<Func<PeerRow, object>>)(x => x.Email));
        builder.AddComponentParameter(13, "Sortable", true);
        builder.AddComponentParameter(14, "Searchable", true);
        builder.AddComponentParameter(15, "ChildContent", (RenderFragment<PeerRow>)EmailCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<PeerRow>>(16);
        // Sorting uses PeerRoleId while the cell shows GetRole text, so the sort order follows the
        // id and not the displayed wording.
        builder.AddComponentParameter(17, "Field", (Expression<Func<PeerRow, object>>)(x => x.PeerRoleId));
        builder.AddComponentParameter(18, "Sortable", true);
        builder.AddComponentParameter(19, "ChildContent", (RenderFragment<PeerRow>)RoleCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<PeerRow>>(20);
        builder.AddComponentParameter(21, "Field", (Expression<Func<PeerRow, object>>)(x => x.LastLoginDate));
        builder.AddComponentParameter(22, "Sortable", true);
        builder.AddComponentParameter(23, "ChildContent", (RenderFragment<PeerRow>)LastLoginCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<PeerRow>>(24);
        builder.AddComponentParameter(25, "Field", (Expression<Func<PeerRow, object>>)(x => x.LastSelfAssessmentDate));
        builder.AddComponentParameter(26, "Sortable", true);
        builder.AddComponentParameter(27, "ChildContent", (RenderFragment<PeerRow>)SelfAssessmentCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<PeerRow>>(28);
        builder.AddComponentParameter(29, "Field", (Expression<Func<PeerRow, object>>)(x => x.StatusId));
        builder.AddComponentParameter(30, "Sortable", true);
        builder.AddComponentParameter(31, "ChildContent", (RenderFragment<PeerRow>)StatusCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<PeerRow>>(32);
        builder.AddComponentParameter(33, "Field", (Expression<Func<PeerRow, object>>)(x => x.TwoFactorProvider));
        builder.AddComponentParameter(34, "Sortable", true);
        builder.AddComponentParameter(35, "ChildContent", (RenderFragment<PeerRow>)TwoFactorCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<PeerRow>>(36);
        builder.AddComponentParameter(37, "Field", (Expression<Func<PeerRow, object>>)(x => x.IsOrgUserLinked));
        builder.AddComponentParameter(38, "Sortable", true);
        builder.AddComponentParameter(39, "ChildContent", (RenderFragment<PeerRow>)OrgUserLinkCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<PeerRow>>(40);
        builder.AddComponentParameter(41, "Field", (Expression<Func<PeerRow, object>>)(x => x.IsExternalAccountLinked));
        builder.AddComponentParameter(42, "Sortable", true);
        builder.AddComponentParameter(43, "ChildContent", (RenderFragment<PeerRow>)ExternalAccountLinkCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<PeerRow>>(44);
        // Sorting and searching read PamPimPermissions, which stays empty for a row until its
        // enrichment call finishes.
        builder.AddComponentParameter(45, "Field", (Expression<Func<PeerRow, object>>)(x => x.PamPimPermissions));
        builder.AddComponentParameter(46, "Sortable", true);
        builder.AddComponentParameter(47, "Searchable", true);
        builder.AddComponentParameter(48, "Title", (string)Loc["PamPimPermissions"]);
        builder.AddComponentParameter(49, "ChildContent", (RenderFragment<PeerRow>)PamPimCell);
        builder.CloseComponent();

        // The only column without a Field; it holds just the per-row edit button.
        builder.OpenComponent<SimpleColumn<PeerRow>>(50);
        builder.AddComponentParameter(51, "Title", (string)Loc["Actions"]);
        builder.AddComponentParameter(52, "Align", (ColumnAlign?)ColumnAlign.Right);
        builder.AddComponentParameter(53, "Width", (int?)72);
        builder.AddComponentParameter(54, "WidthUnit", SizeUnit.Px);
        builder.AddComponentParameter(55, "ChildContent", (RenderFragment<PeerRow>)ActionsCell);
        builder.CloseComponent();
    }

    private RenderFragment IdentityCell(PeerRow peer) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "peer-identity");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "peer-avatar-wrap");

        // ThumbnailFileId is nullable, and the comparison is false for null, so a missing
        // thumbnail also falls through to the initials.
        if (peer.ThumbnailFileId > 0)
        {
            builder.OpenComponent<SimpleAsyncArea<FileInfoUi>>(4);
            // SimpleAsyncArea runs the file fetch and passes the result to the image fragment; the
            // cancellation token is not forwarded to GetFile.
            builder.AddComponentParameter(5, "Data",
                new Func<CancellationToken, Task<FileInfoUi>>(_ => EcommerceController.GetFile(peer.ThumbnailFileId.Value)));
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment<FileInfoUi>)(photo => photoBuilder =>
            {
                photoBuilder.OpenElement(0, "img");
                photoBuilder.AddAttribute(1, "src", GetPhoto(photo));
                photoBuilder.AddAttribute(2, "alt", (string)Loc["UserPhotoAlt"]);
                photoBuilder.AddAttribute(3, "class", "peer-avatar-image");
                photoBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "peer-avatar");
            builder.AddAttribute(9, "aria-hidden", "true");
            builder.AddContent(10, GetInitials(peer.FullName));
            builder.CloseElement();
        }

        // The status dot has no visible text, so the localized status name goes into both title
        // and aria-label.
        string loginStatus = LocUserLoginStatus[peer.LoginStatusId.ToString()];
        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "peer-login-status " + GetLoginStatusClass(peer.LoginStatusId));
        builder.AddAttribute(13, "title", loginStatus);
        builder.AddAttribute(14, "aria-label", loginStatus);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "peer-identity-copy");

        // A pending deletion or a failed deletion shows a notice above the user name, and any
        // other status shows none.
        if (peer.StatusId == UserStatusUi.PendingDeletion)
        {
            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", "peer-operation peer-operation--pending");
            builder.AddAttribute(19, "role", "status");
            builder.AddMarkupContent(20, "<i class=\"fad fa-spinner-third fa-spin\" aria-hidden=\"true\"></i> ");
            builder.AddContent(21, (string)Loc["UserDeletingInProgress"]);
            builder.CloseElement();
        }
        else if (peer.StatusId == UserStatusUi.DeleteError)
        {
            builder.OpenElement(22, "span");
            builder.AddAttribute(23, "class", "peer-operation peer-operation--error");
            builder.AddAttribute(24, "title", (string)Loc["Warning.Delete"]);
            builder.AddMarkupContent(25, "<i class=\"fas fa-exclamation-triangle\" aria-hidden=\"true\"></i> ");
            builder.AddContent(26, (string)Loc["DeleteFailed"]);
            builder.CloseElement();
        }

        builder.OpenElement(27, "a");
        builder.AddAttribute(28, "class", "peer-name");
        // The user name links to the same edit URL as the row's edit button.
        builder.AddAttribute(29, "href", BuildViewUrl(peer.UserId));
        builder.AddContent(30, peer.UserName);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    };

    private RenderFragment EmailCell(PeerRow context) => builder =>
    {
        // A blank or whitespace email falls through to the placeholder. Otherwise the address goes
        // unchanged into the mailto link.
        if (!string.IsNullOrWhiteSpace(context.Email))
        {
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "class", "peer-email");
            builder.AddAttribute(2, "href", "mailto:" + context.Email);
            builder.AddContent(3, context.Email);
            builder.CloseElement();
            return;
        }

        builder.AddMarkupContent(4, EmptyValueMarkup);
    };

    private RenderFragment RoleCell(PeerRow context) => builder =>
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "peer-role");
        builder.AddContent(2, GetRole(context.RoleId, context.PeerRoleName));
        builder.CloseElement();
    };

    private RenderFragment LastLoginCell(PeerRow context) => builder =>
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "peer-date");
        // "g" is the current culture's short date and time pattern; a missing login shows a plain
        // dash as text.
        builder.AddContent(2, context.LastLoginDate?.ToString("g") ?? "—");
        builder.CloseElement();
    };

    private RenderFragment SelfAssessmentCell(PeerRow context) => builder =>
    {
        // The page-wide loading flag is checked first, so every row shows the spinner until the
        // status pass ends.
        if (_selfAssessmentLoading)
        {
            BuildInlineLoading(builder, 0);
            return;
        }

        // Overdue wins over tracked and gets danger styling. An overdue row with no date shows a
        // dash.
        if (context.IsSelfAssessmentOverdue)
        {
            builder.OpenElement(1, "span");
            builder.AddAttribute(2, "class", "peer-status peer-status--danger");
            builder.AddAttribute(3, "title", GetSelfAssessmentTitle(context));
            builder.AddContent(4, context.LastSelfAssessmentDate?.ToString("d") ?? "—");
            builder.CloseElement();
            return;
        }

        // Tracked peers that are not overdue show their last date with normal date styling.
        if (context.IsSelfAssessmentTracked)
        {
            builder.OpenElement(5, "span");
            builder.AddAttribute(6, "class", "peer-date");
            builder.AddContent(7, context.LastSelfAssessmentDate?.ToString("d") ?? "—");
            builder.CloseElement();
            return;
        }

        // Peers neither tracked nor overdue get the placeholder.
        builder.AddMarkupContent(8, EmptyValueMarkup);
    };

    private RenderFragment StatusCell(PeerRow context) => builder =>
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "peer-status " + GetAccountStatusClass(context.StatusId));
        // The status text comes from LocalizationHelper, while the filter dropdown labels use
        // LocUserStatus.
        builder.AddContent(2, LocalizationHelper.Localize(context.StatusId, null));
        builder.CloseElement();
    };

    private RenderFragment TwoFactorCell(PeerRow context) => builder =>
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "peer-security");
        builder.AddMarkupContent(2, "<i class=\"fas fa-shield-alt\" aria-hidden=\"true\"></i> ");
        // The provider name is localized by its enum name.
        builder.AddContent(3, (string)LocTwoFactor[context.TwoFactorProvider.ToString()]);
        builder.CloseElement();
    };

    private RenderFragment OrgUserLinkCell(PeerRow context) => builder =>
    {
        if (context.IsOrgUserLinked)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "peer-link-state peer-link-state--linked");
            builder.AddMarkupContent(2, "<i class=\"fas fa-link\" aria-hidden=\"true\"></i> ");
            builder.AddContent(3, (string)Loc["Bound"]);
            builder.CloseElement();
            return;
        }

        builder.AddMarkupContent(4, EmptyValueMarkup);
    };

    private RenderFragment ExternalAccountLinkCell(PeerRow context) => builder =>
    {
        if (context.IsExternalAccountLinked)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "peer-link-state peer-link-state--linked");
            builder.AddMarkupContent(2, "<i class=\"fas fa-link\" aria-hidden=\"true\"></i> ");
            builder.AddContent(3, (string)Loc["Linked"]);
            builder.CloseElement();
            return;
        }

        builder.AddMarkupContent(4, EmptyValueMarkup);
    };

    private RenderFragment PamPimCell(PeerRow context) => builder =>
    {
        // A missing entry or a false flag means loading is done or never started, and either case
        // falls through to the value or the placeholder.
        if (_pamPimLoadingStates.TryGetValue(context.UserId, out bool loading) && loading)
        {
            BuildInlineLoading(builder, 0);
            return;
        }

        if (!string.IsNullOrWhiteSpace(context.PamPimPermissions))
        {
            builder.OpenElement(1, "span");
            builder.AddAttribute(2, "class", "peer-permissions");
            // The title repeats the permission text as a hover tooltip.
            builder.AddAttribute(3, "title", context.PamPimPermissions);
            builder.AddContent(4, context.PamPimPermissions);
            builder.CloseElement();
            return;
        }

        builder.AddMarkupContent(5, EmptyValueMarkup);
    };

    private RenderFragment ActionsCell(PeerRow peer) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "peer-row-actions");
        builder.OpenComponent<LinkButton>(2);
        builder.AddComponentParameter(3, "Class", "peer-row-action");
        builder.AddComponentParameter(4, "IconClass", "far fa-edit");
        builder.AddComponentParameter(5, "Title", (string)Loc["EditPeer"]);
        builder.AddComponentParameter(6, "Url", BuildViewUrl(peer.UserId));
        // The edit button asks for Edit access, a separate check from the page's View access.
        builder.AddComponentParameter(7, "Access", (AuthAccessType?)AuthAccessType.Edit);
        builder.CloseComponent();
        builder.CloseElement();
    };

    /// <summary>
    /// Wraps the markup in a region so its own sequence numbers 0 to 6 cannot clash with the
    /// numbers of the cell that calls it.
    /// </summary>
    private void BuildInlineLoading(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "peer-inline-loading");
        builder.AddAttribute(2, "role", "status");
        builder.AddAttribute(3, "aria-live", "polite");
        builder.AddMarkupContent(4, "<span class=\"spinner-border spinner-border-sm\" aria-hidden=\"true\"></span> ");
        builder.OpenElement(5, "span");
        builder.AddContent(6, (string)Loc["Loading"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "peers-actions");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "peers-actions-primary");

        builder.OpenComponent<Button>(4);
        builder.AddComponentParameter(5, "Class", "peers-create-button");
        builder.AddComponentParameter(6, "IconClass", "fas fa-plus");
        builder.AddComponentParameter(7, "Style", ButtonStyle.Primary);
        // Unlike the edit URL, the create URL passes null instead of PackageId.
        builder.AddComponentParameter(8, "NavigateUrl", UrlInfo.BuildUrl(UserPeersCreateControl, UserId, null, null, null));
        builder.AddComponentParameter(9, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddComponentParameter(10, "ChildContent",
            (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, (string)Loc["CreatePeerAccount"])));
        builder.CloseComponent();

        builder.OpenComponent<DropdownSelector<UserStatusUi?>>(11);
        builder.AddComponentParameter(12, "Class", "peers-filter");
        builder.AddComponentParameter(13, "Items", (IReadOnlyList<DropdownSelectorItem<UserStatusUi?>>)StatusesForFilter);
        // The int filter is cast back to the enum so the dropdown highlights the matching status
        // item.
        builder.AddComponentParameter(14, "SelectedValue", (UserStatusUi?)StatusId);
        builder.AddComponentParameter(15, "SelectedValueChanged", EventCallback.Factory.Create<UserStatusUi?>(this, OnStatusChanged));
        builder.AddComponentParameter(16, "DefaultLabel", (string)Loc["AllStatuses"]);
        builder.CloseComponent();

        builder.OpenComponent<DropdownSelector<string>>(17);
        builder.AddComponentParameter(18, "Class", "peers-filter");
        builder.AddComponentParameter(19, "Items", (IReadOnlyList<DropdownSelectorItem<string?>>)RolesForFilter);
        // Bound to _roleFilter, which LoadPeersDataAsync may reset to null when the chosen role
        // disappears from the data.
        builder.AddComponentParameter(20, "SelectedValue", _roleFilter);
        builder.AddComponentParameter(21, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, OnRoleChanged));
        builder.AddComponentParameter(22, "DefaultLabel", (string)Loc["AllRoles"]);
        builder.CloseComponent();
        builder.CloseElement();

        // Rendered only after _customer has loaded with at least one non-blank label;
        // CustomerContext is recomputed on each use.
        if (!string.IsNullOrWhiteSpace(CustomerContext))
        {
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "peers-customer-context");
            builder.AddAttribute(25, "title", CustomerContext);
            builder.AddMarkupContent(26, "<i class=\"far fa-building\" aria-hidden=\"true\"></i> ");
            builder.OpenElement(27, "span");
            builder.AddAttribute(28, "class", "peers-customer-label");
            builder.AddContent(29, (string)Loc["CustomerContext"]);
            builder.CloseElement();
            builder.OpenElement(30, "strong");
            builder.AddContent(31, CustomerContext);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
