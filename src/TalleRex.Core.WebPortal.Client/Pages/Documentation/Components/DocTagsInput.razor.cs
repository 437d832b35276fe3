/*
 * Lets a user edit a documentation item's tags by splitting a flat DocTag array into one selection
 * array per tag kind, then joining them back whenever the parent reads Tags or a selector reports
 * a change. The role of the user identified by UserId picks the editors. Customers get org user,
 * location, device, asset and document selectors, gated by permissions and cached policy settings.
 * Every other role, and the component before user info loads, gets one peer selector.
 * OnInitializedAsync loads user, permissions, organizations and policies, reruns from
 * OnParametersSetAsync when UserId changes, and drops results a newer run has superseded.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Documents.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Account;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using static TalleRex.Core.WebPortal.Dto.Users.UserRoleUi;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;

public class DocTagsInput : ComponentBase
{
    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;
    [Inject] private IMemoryCache MemoryCache { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IDocumentationPoliciesController Policies { get; set; } = null!;
    [Inject] private IOrganizationSharedController OrganizationShared { get; set; } = null!;
    [Inject] private IUsersController Users { get; set; } = null!;

    /// <summary>
    /// Identifies the user whose info and policies are loaded and whose role picks the editors; it
    /// is passed to every selector, and a new value triggers a full reload.
    /// </summary>
    [Parameter, EditorRequired] public int UserId { get; set; }
    /// <summary>
    /// Receives the whole rebuilt Tags array after any selector change, not only the kind that
    /// changed.
    /// </summary>
    [Parameter] public EventCallback<DocTag[]> TagsChanged { get; set; }
    /// <summary>
    /// Raised only for org user selection changes.
    /// </summary>
    [Parameter] public EventCallback OnUserTagsChanged { get; set; }

    /// <summary>
    /// One selection array per tag kind; the Tags getter reads all of them, and each change handler
    /// replaces exactly one.
    /// </summary>
    private Select2Item[] _orgUsers = [];
    /// <summary>
    /// Locations are kept as bare ids because their selector binds int values, so their rebuilt
    /// tags carry an empty Name.
    /// </summary>
    private int[] _locationIds = [];
    private Select2Item[] _devices = [];
    private Select2Item[] _peers = [];
    private Select2Item[] _assets = [];
    private Select2Item[] _documents = [];
    /// <summary>
    /// Filled only for customers holding at least one of the org user, location or device
    /// permissions, and passed only to those three selectors.
    /// </summary>
    private OrgUi[] _organizations = [];
    /// <summary>
    /// Article and Folder tags have no editor here; they are held aside so they come back unchanged
    /// from the getter after a set.
    /// </summary>
    private DocTag[] _linkTags = [];

    [Parameter]
    public DocTag[] Tags
    {
        // Select2 ids are parsed back to int, so a non-numeric id throws FormatException; Union
        // drops duplicates by DocTag equality.
        get => _orgUsers.Select(o => new DocTag { Id = int.Parse(o.Id), Name = o.Text, Type = DocTagType.OrgUser })
            .Union(_locationIds.Select(o => new DocTag { Id = o, Name = "", Type = DocTagType.Location }))
            .Union(_devices.Select(o => new DocTag { Id = int.Parse(o.Id), Name = o.Text, Type = DocTagType.Device }))
            .Union(_assets.Select(o => new DocTag { Id = int.Parse(o.Id), Name = o.Text, Type = DocTagType.Assets }))
            .Union(_documents.Select(o => new DocTag { Id = int.Parse(o.Id), Name = o.Text, Type = DocTagType.Documents }))
            .Union(_peers.Select(o => new DocTag { Id = int.Parse(o.Id), Name = o.Text, Type = DocTagType.Peer }))
            .Union(_linkTags).ToArray();
        set
        {
            // Link tags are taken whatever the role.
            _linkTags = value.Where(IsLinkTag).ToArray();

            // Blazor assigns parameters before OnInitializedAsync runs, so on the first set _user
            // is null and this block and the next both run: an OrgUser or Peer tag lands in
            // _orgUsers and in _peers, and initialization later empties the arrays of the role
            // that does not apply.
            if (_user == null || _user.Role == UserRoleUi.Customer)
            {
                // Customers keep OrgUser and Peer tags together here, so a Peer tag with Id 7
                // comes back from the getter as OrgUser 7.
                _orgUsers = value.Where(o => o.Type is DocTagType.OrgUser or DocTagType.Peer)
                    .Select(o => new Select2Item { Id = o.Id.ToString(), Text = o.Name ?? "" }).ToArray();

                _locationIds = value.Where(o => o.Type == DocTagType.Location).Select(o => o.Id).ToArray();

                _devices = value.Where(o => o.Type == DocTagType.Device)
                    .Select(o => new Select2Item { Id = o.Id.ToString(), Text = o.Name ?? "" }).ToArray();

                _assets = value.Where(o => o.Type == DocTagType.Assets)
                    .Select(o => new Select2Item { Id = o.Id.ToString(), Text = o.Name ?? "" }).ToArray();

                _documents = value.Where(o => o.Type == DocTagType.Documents)
                    .Select(o => new Select2Item { Id = o.Id.ToString(), Text = o.Name ?? "" }).ToArray();
            }

            // Other roles store OrgUser and Peer tags as peers only; Location, Device, Assets and
            // Documents tags in value are not stored by this set and do not appear in the next
            // Tags read.
            if (_user?.Role != UserRoleUi.Customer)
            {
                _peers = value.Where(o => o.Type is DocTagType.OrgUser or DocTagType.Peer)
                    .Select(o => new Select2Item { Id = o.Id.ToString(), Text = o.Name ?? "" }).ToArray();
            }
        }
    }

    /// <summary>
    /// The documents editor renders only when this is true and the policy's DocumentsEnabled is
    /// also true.
    /// </summary>
    [Parameter] public bool HasDocumentsTags { get; set; } = false;
    /// <summary>
    /// The assets editor renders only when this is true and the policy's AssetsEnabled is also
    /// true.
    /// </summary>
    [Parameter] public bool HasAssetsTags { get; set; } = true;

    /// <summary>
    /// Set from the cached policy settings, and only for customers.
    /// </summary>
    private bool _isAssetsEnabled;
    private bool _isDocumentsEnabled;
    /// <summary>
    /// These three come from the signed-in user through DocTagPermissions, not from the user
    /// identified by UserId.
    /// </summary>
    private bool _canTagOrgUsers;
    private bool _canTagLocations;
    private bool _canTagDevices;
    /// <summary>
    /// Null until the first load finishes; while null, rendering takes the peer layout and the Tags
    /// setter fills both sets of arrays.
    /// </summary>
    private UserUi? _user;
    /// <summary>
    /// The UserId the latest load started for, compared after each await to detect a superseded
    /// run.
    /// </summary>
    private int _userId;

    /// <summary>
    /// Sequence numbers are fixed literals, unique across both branches (0 to 48 for customers, 49
    /// to 59 otherwise), so render diffing matches frames between renders; a new frame needs its
    /// own unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null _user fails this test, so the peer selector shows until user info loads.
        if (_user?.Role == UserRoleUi.Customer)
        {
            // When no customer editor is allowed, nothing renders, not even the grid div.
            if (!HasCustomerFields)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "doc-tags-grid");

            if (_canTagOrgUsers)
            {
                builder.OpenComponent<EditorWithLabel>(2);
                builder.AddComponentParameter(3, "Label", LocalizationHelper.Localize(this, "OrgUsersTags", null));
                // The ChildContent lambda reads the fields when it runs, so each render hands the
                // selector the current arrays.
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<OrgUsersSelector>(5);
                    content.AddComponentParameter(6, "Multiple", true);
                    content.AddComponentParameter(7, "UserId", (int?)UserId);
                    content.AddComponentParameter(8, "Organizations", _organizations);
                    content.AddComponentParameter(9, "SelectedItems", _orgUsers);
                    content.AddComponentParameter(10, "SelectedItemsChanged",
                        EventCallback.Factory.Create<Select2Item[]>(this, OnOrgUsersChanged));
                    content.AddComponentParameter(11, "Class", "styled-as-input");
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }

            if (_canTagLocations)
            {
                builder.OpenComponent<EditorWithLabel>(12);
                builder.AddComponentParameter(13, "Label", LocalizationHelper.Localize(this, "LocationsTags", null));
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<LocationsDropdownSelector>(15);
                    content.AddComponentParameter(16, "Multiple", true);
                    content.AddComponentParameter(17, "UserId", (int?)UserId);
                    content.AddComponentParameter(18, "Organizations", _organizations);
                    content.AddComponentParameter(19, "SelectedValues", _locationIds);
                    content.AddComponentParameter(20, "SelectedValuesChanged",
                        EventCallback.Factory.Create<int[]>(this, OnLocationIdsChanged));
                    content.AddComponentParameter(21, "Class", "styled-as-input");
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }

            if (_canTagDevices)
            {
                builder.OpenComponent<EditorWithLabel>(22);
                builder.AddComponentParameter(23, "Label", LocalizationHelper.Localize(this, "DevicesTags", null));
                builder.AddAttribute(24, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<DevicesSelector>(25);
                    content.AddComponentParameter(26, "Multiple", true);
                    content.AddComponentParameter(27, "UserId", (int?)UserId);
                    content.AddComponentParameter(28, "Organizations", _organizations);
                    content.AddComponentParameter(29, "SelectedItems", _devices);
                    content.AddComponentParameter(30, "SelectedItemsChanged",
                        EventCallback.Factory.Create<Select2Item[]>(this, OnDevicesChanged));
                    content.AddComponentParameter(31, "Class", "styled-as-input");
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }

            if (HasAssetsTags && _isAssetsEnabled)
            {
                builder.OpenComponent<EditorWithLabel>(32);
                builder.AddComponentParameter(33, "Label", LocalizationHelper.Localize(this, "AssetsTags", null));
                builder.AddAttribute(34, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<AssetsSelector>(35);
                    content.AddComponentParameter(36, "Multiple", true);
                    content.AddComponentParameter(37, "UserId", (int?)UserId);
                    content.AddComponentParameter(38, "SelectedItems", _assets);
                    content.AddComponentParameter(39, "SelectedItemsChanged",
                        EventCallback.Factory.Create<Select2Item[]>(this, OnAssetsChanged));
                    content.AddComponentParameter(40, "Class", "styled-as-input");
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }

            if (HasDocumentsTags && _isDocumentsEnabled)
            {
                builder.OpenComponent<EditorWithLabel>(41);
                builder.AddComponentParameter(42, "Label", LocalizationHelper.Localize(this, "DocumentsTags", null));
                builder.AddAttribute(43, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<DocumentsSelector>(44);
                    content.AddComponentParameter(45, "Multiple", true);
                    content.AddComponentParameter(46, "UserId", (int?)UserId);
                    content.AddComponentParameter(47, "SelectedItems", _documents);
                    content.AddComponentParameter(48, "SelectedItemsChanged",
                        EventCallback.Factory.Create<Select2Item[]>(this, OnDocumentsChanged));
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "doc-tags-grid");
            builder.OpenComponent<EditorWithLabel>(51);
            builder.AddComponentParameter(52, "Label", LocalizationHelper.Localize(this, "PeersTags", null));
            builder.AddAttribute(53, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<PeersSelector>(54);
                content.AddComponentParameter(55, "Multiple", true);
                content.AddComponentParameter(56, "UserId", (int?)UserId);
                content.AddComponentParameter(57, "SelectedItems", _peers);
                content.AddComponentParameter(58, "SelectedItemsChanged",
                    EventCallback.Factory.Create<Select2Item[]>(this, OnPeersChanged));
                content.AddComponentParameter(59, "Class", "styled-as-input");
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Also called from OnParametersSetAsync when UserId changes, so every step here must hold when
    /// rerun on an already initialized component.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Stored before the first await, so a rerun for a new UserId overwrites it and the older
        // run sees the mismatch.
        _userId = UserId;
        var userId = _userId;

        // Permissions come from the signed-in user, while role and policy settings below come from
        // the user identified by UserId.
        var authUser = await AuthStateProvider.GetCurrentUser();
        _canTagOrgUsers = DocTagPermissions.CanTagOrgUsers(authUser);
        _canTagLocations = DocTagPermissions.CanTagLocations(authUser);
        _canTagDevices = DocTagPermissions.CanTagDevices(authUser);

        var user = await MemoryCache.GetOrCreateLookupAsync($"UserInfo_{UserId}", () => Users.GetUserInfo(UserId));

        // A newer run has started for another UserId, so this run's results are dropped.
        if (userId != _userId)
        {
            return;
        }

        // Tags held under the previous role's fields are stored again under the new role.
        var tags = _user == null ? null : Tags;
        _user = user;
        if (tags != null)
        {
            Tags = tags;
        }

        if (_user.Role == UserRoleUi.Customer)
        {
            // Empties the peer copies the first Tags set made while _user was null.
            _peers = [];

            // Organizations are fetched only when one of the selectors that take them can render;
            // otherwise an empty array is used.
            var organizationsTask = _canTagOrgUsers || _canTagLocations || _canTagDevices
                ? MemoryCache.GetOrCreate($"OrgsByUserId_{UserId}", async entry =>
                {
                    entry.SlidingExpiration = TimeSpan.FromMinutes(5);
                    return await OrganizationShared.GetOrgsByUserId(UserId);
                })
                : null;

            // GetOrCreate caches the Task itself, so any call for the same UserId within the
            // five-minute sliding window shares one request and its result.
            var assetsPolicyTask = MemoryCache.GetOrCreate($"AssetsPolicy_{UserId}", async entry =>
            {
                entry.SlidingExpiration = TimeSpan.FromMinutes(5);
                return await Policies.GetAssetsPolicySettings(UserId);
            });

            var documentsPolicyTask = MemoryCache.GetOrCreate($"DocumentsPolicy_{UserId}", async entry =>
            {
                entry.SlidingExpiration = TimeSpan.FromMinutes(5);
                return await Policies.GetDocumentsPolicySettings(UserId);
            });

            // All three requests start before this await and run concurrently; organizationsTask
            // is awaited afterwards and may already be done.
            await Task.WhenAll(assetsPolicyTask, documentsPolicyTask);
            OrgUi[] organizations = organizationsTask != null ? await organizationsTask : [];

            // Checked again because the policy and organization awaits give a newer run time to
            // start.
            if (userId != _userId)
            {
                return;
            }

            // Both tasks finished inside WhenAll, so Result returns without blocking.
            _isAssetsEnabled = assetsPolicyTask.Result.AssetsEnabled;
            _isDocumentsEnabled = documentsPolicyTask.Result.DocumentsEnabled;

            _organizations = organizations;
        }
        else
        {
            // Non-customers edit peers only, so the customer arrays are emptied, including those
            // the first Tags set filled.
            _orgUsers = [];
            _locationIds = [];
            _devices = [];
            _assets = [];
            _documents = [];
            _organizations = [];
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Mirrors the five conditions BuildRenderTree uses for the customer editors and must change
    /// with them; if it is false, a customer sees no editor at all.
    /// </summary>
    private bool HasCustomerFields => _canTagOrgUsers || _canTagLocations || _canTagDevices
                                      || (HasAssetsTags && _isAssetsEnabled)
                                      || (HasDocumentsTags && _isDocumentsEnabled);

    /// <summary>
    /// Reloads only when UserId differs from the one the last load started for; other parameter
    /// changes, such as a new Tags array, go through the Tags setter alone.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (_userId != UserId)
        {
            await OnInitializedAsync();
            await base.OnParametersSetAsync();
        }
    }

    /// <summary>
    /// Only org user changes also raise OnUserTagsChanged, after TagsChanged and only when a
    /// handler is bound.
    /// </summary>
    private async Task OnOrgUsersChanged(Select2Item[] values)
    {
        _orgUsers = values;
        await TagsChanged.InvokeAsync(Tags);

        if (OnUserTagsChanged.HasDelegate)
        {
            await OnUserTagsChanged.InvokeAsync();
        }
    }

    /// <summary>
    /// Each handler replaces one array and then sends the full rebuilt tag set, so the parent
    /// always receives every kind at once.
    /// </summary>
    private async Task OnLocationIdsChanged(int[] values)
    {
        _locationIds = values;
        await TagsChanged.InvokeAsync(Tags);
    }

    private async Task OnDevicesChanged(Select2Item[] values)
    {
        _devices = values;
        await TagsChanged.InvokeAsync(Tags);
    }

    /// <summary>
    /// Peer selections are reported as Peer tags, even those that arrived as OrgUser.
    /// </summary>
    private async Task OnPeersChanged(Select2Item[] values)
    {
        _peers = values;
        await TagsChanged.InvokeAsync(Tags);
    }

    private async Task OnAssetsChanged(Select2Item[] values)
    {
        _assets = values;
        await TagsChanged.InvokeAsync(Tags);
    }

    private async Task OnDocumentsChanged(Select2Item[] values)
    {
        _documents = values;
        await TagsChanged.InvokeAsync(Tags);
    }

    /// <summary>
    /// Article and Folder are the only kinds treated as links.
    /// </summary>
    private static bool IsLinkTag(DocTag tag) => tag.Type is DocTagType.Article or DocTagType.Folder;
}
