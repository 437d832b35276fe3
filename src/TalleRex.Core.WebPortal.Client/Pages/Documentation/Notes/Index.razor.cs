/*
 * Renders a page listing documentation notes for the user named by the "userId" query value, as a
 * paged, selectable table with row actions, a toolbar of filters and bulk actions, and two modal
 * dialogs. The table pulls each page through the injected notes controller, using a filter built
 * from the current UserId and FilterByTags. When UserId changes, OnParametersSetAsync reloads the
 * user's info and clears the tag filter, and the keyed subtree is rebuilt. Create, access-request
 * and delete flows toast on success and reload the table through the captured ISimpleTable
 * reference. A load-version counter keeps late results for an earlier user from being applied.
 */
using System.Globalization;
using System.Linq.Expressions;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Account;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Url = TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes;

/// <summary>
/// The page needs an authenticated user to route. Finer access is checked by the Authorize
/// component in the render tree and by each Button's Access level.
/// </summary>
[Authorize]
[Route("/documentation/notes/index")]
[Layout(typeof(MainLayout))]
public class Index : ComponentBase
{
    /// <summary>
    /// Attribute name, with no value, written on every element and inside the empty-state markup so
    /// the page's scoped styles match. Keep it in step with the styles if either is renamed.
    /// </summary>
    private const string CssScope = "b-vshw9kn8z1";

    /// <summary>
    /// Info for the user whose notes are shown. It is null while loading or after a failed load,
    /// and then the toolbar shows no filter selector and no TableActions.
    /// </summary>
    private UserUi? _user;
    /// <summary>
    /// The UserId whose info was last requested. It starts null, so the first parameter set always
    /// loads.
    /// </summary>
    private int? _loadedUserId;
    /// <summary>
    /// Incremented on each user load. Async work notes the value it started with and drops its
    /// result if the value has moved on.
    /// </summary>
    private int _userLoadVersion;

    /// <summary>
    /// Set for the whole delete flow, so only one delete runs at a time and every row's delete
    /// button is disabled.
    /// </summary>
    private bool _isDeleting;

    /// <summary>
    /// Captured after the table first renders and null before that, so each reload checks it first.
    /// </summary>
    private ISimpleTable? _table;

    private DocAccessRequestCreationModal? _accessCreationModal;
    private NoteCreationModal? _creationModal;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Sequence numbers in these builder calls must stay constant and unique per call site so
        // the diff can match frames across renders. Gaps between them are harmless.
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "notes-page");
        __builder.AddAttribute(2, CssScope);
        __builder.OpenComponent<Authorize>(3);
        __builder.AddComponentParameter(4, "Control", Control.DocumentationNotes_Index);
        __builder.AddComponentParameter(5, "Access", AuthAccessType.ReadOnly);
        // The permission handed in by Authorize is ignored. The same page content renders for any
        // access level that component lets through.
        __builder.AddAttribute(6, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(permission => BuildPageContent));
        // Keys the Authorize component by UserId. Switching user then disposes and recreates the
        // table and both modals instead of reusing them, which resets their state and re-captures
        // their references.
        __builder.SetKey(UserId);
        __builder.CloseComponent();
        __builder.CloseElement();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "notes-grid");
        builder.AddAttribute(9, CssScope);
        builder.OpenComponent<SimpleTable<DocNoteRow>>(10);
        builder.AddComponentParameter(11, "Title", Loc["Title"].Value);
        builder.AddComponentParameter(12, "IconClass", Icons.Class(IconUi.Note, IconSize.Large));
        // Read on every table request. Filter is rebuilt at call time, so the latest UserId and
        // FilterByTags are merged with the table's paging and sort state before DocNotes.GetNotes
        // is called.
        builder.AddComponentParameter(13, "PagedData",
            new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<DocNoteRow>>>(
                filter => TableDataHelper.ForSimpleTable(DocNotes.GetNotes(TableDataHelper.ToDto<DocNoteTablePagedFilter>(filter, Filter)))));
        builder.AddComponentParameter(14, "DefaultOrderByAsc", (Expression<Func<DocNoteRow, object>>)(x => x.Note));
        builder.AddComponentParameter(15, "Selectable", true);
        builder.AddComponentParameter(16, "SeparateResponsiveControl", true);
        builder.AddAttribute(17, "Columns", (RenderFragment)BuildColumns);
        builder.AddAttribute(123, "ActionsBar", (RenderFragment)BuildActionsBar);
        builder.AddAttribute(159, "EmptyTemplate", (RenderFragment)BuildEmptyState);
        // Runs after the table renders. Until then _table is null.
        builder.AddComponentReferenceCapture(177, value => _table = (ISimpleTable)value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<NoteCreationModal>(179);
        builder.AddComponentParameter(180, "UserId", UserId);
        builder.AddComponentParameter(181, "OnSuccess", EventCallback.Factory.Create<int>(this, OnNoteCreated));
        // The modal only renders alongside the table. By the time the toolbar's add button can be
        // clicked this reference has been set, and CreateNote relies on that.
        builder.AddComponentReferenceCapture(182, value => _creationModal = (NoteCreationModal)value);
        builder.CloseComponent();

        builder.OpenComponent<DocAccessRequestCreationModal>(184);
        builder.AddComponentParameter(185, "UserId", UserId);
        builder.AddComponentParameter(186, "OnSuccess", EventCallback.Factory.Create(this, OnAccessRequested));
        builder.AddComponentReferenceCapture(187, value => _accessCreationModal = (DocAccessRequestCreationModal)value);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        // Main column. It grows to fill the width and gives the default ascending sort by Note.
        builder.OpenComponent<SimpleColumn<DocNoteRow>>(18);
        builder.AddComponentParameter(19, "OrderBy", (Expression<Func<DocNoteRow, object>>)(x => x.Note));
        builder.AddComponentParameter(20, "OrderByAsDefault", true);
        builder.AddComponentParameter(21, "Grow", true);
        builder.AddComponentParameter(22, "SortIndex", 100);
        builder.AddComponentParameter(23, "WidthSize", SizeUnit.Rem);
        builder.AddComponentParameter(24, "CssClass", "note-description-column");
        builder.AddComponentParameter(25, "ChildContent", (RenderFragment<DocNoteRow>)NoteColumnContent);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DocNoteRow>>(33);
        builder.AddComponentParameter(34, "Header", Loc["Tags"].Value);
        builder.AddComponentParameter(35, "Width", 240);
        builder.AddComponentParameter(36, "MinWidth", 240);
        builder.AddComponentParameter(37, "ChildContent", (RenderFragment<DocNoteRow>)TagsColumnContent);
        builder.CloseComponent();

        // The two date columns and the two flag columns use Width 1, so they take only the space
        // their content needs. The Grow column keeps the rest.
        builder.OpenComponent<SimpleColumn<DocNoteRow>>(45);
        builder.AddComponentParameter(46, "Width", 1);
        builder.AddComponentParameter(47, "OrderBy", (Expression<Func<DocNoteRow, object>>)(x => x.CreatedDate));
        builder.AddComponentParameter(48, "Sortable", true);
        builder.AddComponentParameter(49, "ChildContent", (RenderFragment<DocNoteRow>)(context => DateContent(context.CreatedDate)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DocNoteRow>>(55);
        builder.AddComponentParameter(56, "Width", 1);
        builder.AddComponentParameter(57, "OrderBy", (Expression<Func<DocNoteRow, object>>)(x => x.UpdatedDate));
        builder.AddComponentParameter(58, "Sortable", true);
        builder.AddComponentParameter(59, "ChildContent", (RenderFragment<DocNoteRow>)(context => DateContent(context.UpdatedDate)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DocNoteRow>>(65);
        builder.AddComponentParameter(66, "Width", 1);
        builder.AddComponentParameter(67, "OrderBy", (Expression<Func<DocNoteRow, object>>)(x => x.IsAuthorizationRequired));
        builder.AddComponentParameter(68, "ChildContent", (RenderFragment<DocNoteRow>)(context => StatusContent(context.IsAuthorizationRequired)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DocNoteRow>>(74);
        builder.AddComponentParameter(75, "Width", 1);
        builder.AddComponentParameter(76, "OrderBy", (Expression<Func<DocNoteRow, object>>)(x => x.UseInAIDecisionMaking));
        builder.AddComponentParameter(77, "ChildContent", (RenderFragment<DocNoteRow>)(context => StatusContent(context.UseInAIDecisionMaking)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DocNoteRow>>(83);
        builder.AddComponentParameter(84, "Header", Loc["Actions"].Value);
        builder.AddComponentParameter(85, "Width", 142);
        builder.AddComponentParameter(86, "MinWidth", 142);
        builder.AddComponentParameter(87, "HeaderAlign", ColumnAlign.Center);
        builder.AddComponentParameter(88, "ChildContent", (RenderFragment<DocNoteRow>)ActionsColumnContent);
        builder.CloseComponent();
    }

    private RenderFragment NoteColumnContent(DocNoteRow context) => builder =>
    {
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "note-preview");
        builder.AddAttribute(28, CssScope);
        builder.OpenComponent<NoteCell>(29);
        builder.AddComponentParameter(30, "Row", context);
        builder.AddComponentParameter(31, "UserId", UserId);
        builder.CloseComponent();
        builder.CloseElement();
    };

    private RenderFragment TagsColumnContent(DocNoteRow context) => builder =>
    {
        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "note-tags");
        builder.AddAttribute(40, CssScope);
        builder.OpenComponent<TagsCell>(41);
        builder.AddComponentParameter(42, "RecordType", DocItemType.Note);
        builder.AddComponentParameter(43, "RecordId", context.Id);
        builder.CloseComponent();
        builder.CloseElement();
    };

    /// <summary>
    /// Static because it reads no instance state. FormatDate does the conversion.
    /// </summary>
    private static RenderFragment DateContent(DateTime value) => builder =>
    {
        builder.OpenElement(50, "span");
        builder.AddAttribute(51, "class", "note-date");
        builder.AddAttribute(52, CssScope);
        builder.AddContent(53, FormatDate(value));
        builder.CloseElement();
    };

    /// <summary>
    /// Maps a flag to a localized Yes/No label. True also gets the "required" status class and
    /// false the neutral one.
    /// </summary>
    private RenderFragment StatusContent(bool value) => builder =>
    {
        builder.OpenElement(69, "span");
        builder.AddAttribute(70, "class", "note-status " + (value ? "note-status-required" : "note-status-neutral"));
        builder.AddAttribute(71, CssScope);
        builder.AddContent(72, Loc[value ? "Yes" : "No"].Value);
        builder.CloseElement();
    };

    private RenderFragment ActionsColumnContent(DocNoteRow context) => builder =>
    {
        builder.OpenElement(89, "div");
        builder.AddAttribute(90, "class", "note-row-actions");
        // Stops clicks on the action buttons from bubbling to the selectable row, so pressing an
        // action does not also change the selection.
        builder.AddEventStopPropagationAttribute(91, "onclick", true);
        builder.AddAttribute(92, CssScope);

        builder.OpenComponent<Button>(93);
        builder.AddComponentParameter(94, "Class", "note-action");
        builder.AddComponentParameter(95, "Style", ButtonStyle.Neutral);
        builder.AddComponentParameter(96, "Access", AuthAccessType.ReadOnly);
        // Shown for every access value except Full. Edit and delete below show only for Full, so
        // each row offers either the request button or the edit/delete pair.
        builder.AddComponentParameter(97, "Visible", context.Access is not DocRowAccessType.Full);
        builder.AddComponentParameter(98, "IconClass", Icons.Class(IconUi.LockOpenVariantOutline, IconSize.Large));
        builder.AddComponentParameter(99, "title", Loc["RequestAccess"]);
        builder.AddComponentParameter(100, "aria-label", Loc["RequestAccess"]);
        // The lambda captures this row's id, so the access-request modal opens for the clicked
        // note.
        builder.AddComponentParameter(101, "OnClick", EventCallback.Factory.Create(this, () => RequestAccess(context.Id)));
        builder.CloseComponent();

        builder.OpenComponent<Button>(103);
        builder.AddComponentParameter(104, "Class", "note-action");
        builder.AddComponentParameter(105, "Style", ButtonStyle.Neutral);
        builder.AddComponentParameter(106, "Access", AuthAccessType.PartialWrite);
        builder.AddComponentParameter(107, "Visible", context.Access == DocRowAccessType.Full);
        builder.AddComponentParameter(108, "IconClass", Icons.Class(IconUi.PencilOutline, IconSize.Large));
        builder.AddComponentParameter(109, "title", Loc["EditNote"]);
        builder.AddComponentParameter(110, "aria-label", Loc["EditNote"]);
        builder.AddComponentParameter(111, "NavigateUrl", BuildEditUrl(context.Id));
        builder.CloseComponent();

        builder.OpenComponent<Button>(113);
        builder.AddComponentParameter(114, "Class", "note-action note-action-danger");
        builder.AddComponentParameter(115, "Style", ButtonStyle.Neutral);
        builder.AddComponentParameter(116, "Access", AuthAccessType.FullWrite);
        builder.AddComponentParameter(117, "Visible", context.Access == DocRowAccessType.Full);
        // Disabled while any delete is in progress, not only this row's.
        builder.AddComponentParameter(118, "Disabled", _isDeleting);
        builder.AddComponentParameter(119, "IconClass", Icons.Class(IconUi.Delete, IconSize.Large));
        builder.AddComponentParameter(120, "title", Loc["DeleteNote"]);
        builder.AddComponentParameter(121, "aria-label", Loc["DeleteNote"]);
        builder.AddComponentParameter(122, "OnClick", EventCallback.Factory.Create(this, () => OnDeleteClick(context)));
        builder.CloseComponent();

        builder.CloseElement();
    };

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        // False while _user is still null, so the loading state takes the non-specialist branch.
        var isAiSpecialist = _user?.Role == UserRoleUi.AISpecialist;

        builder.OpenElement(124, "div");
        builder.AddAttribute(125, "class", "notes-toolbar");
        builder.AddAttribute(126, CssScope);

        builder.OpenElement(127, "div");
        builder.AddAttribute(128, "class", "notes-create");
        builder.AddAttribute(129, CssScope);
        builder.OpenComponent<Button>(130);
        builder.AddComponentParameter(131, "Style", ButtonStyle.Info);
        builder.AddComponentParameter(132, "IconClass", Icons.Class(IconUi.PlusCircle, IconSize.Large));
        builder.AddComponentParameter(133, "OnClick", EventCallback.Factory.Create(this, CreateNote));
        builder.AddComponentParameter(134, "Access", AuthAccessType.Write);
        builder.AddAttribute(135, "ChildContent", (RenderFragment)(content => content.AddContent(136, Loc["AddNote"].Value)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(138, "div");
        builder.AddAttribute(139, "class", "notes-actions");
        builder.AddAttribute(140, CssScope);

        builder.OpenElement(141, "div");
        // Non-specialists get the extra peer-filter class even before the user has loaded and the
        // slot is empty.
        builder.AddAttribute(142, "class", "notes-filter-slot " + (isAiSpecialist ? "" : "notes-peer-filter"));
        builder.AddAttribute(143, CssScope);
        // AI specialists filter by tags. Other roles filter by peers, and that path turns peers
        // into entity tags.
        if (isAiSpecialist)
        {
            builder.OpenComponent<DocsTagsFilter>(144);
            builder.AddComponentParameter(145, "UserId", UserId);
            builder.AddComponentParameter(146, "ContainerClass", "notes-tag-filters");
            builder.AddComponentParameter(147, "SelectedValuesChanged", EventCallback.Factory.Create<List<DocTag>>(this, OnTagsFilterChanged));
            builder.CloseComponent();
        }
        else if (_user is not null)
        {
            builder.OpenComponent<PeersSelector>(148);
            builder.AddComponentParameter(149, "UserId", (int?)UserId);
            builder.AddComponentParameter(150, "Multiple", true);
            builder.AddComponentParameter(151, "Class", "notes-peer-selector");
            builder.AddComponentParameter(152, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, OnPeersFilterChanged));
            builder.CloseComponent();
        }
        builder.CloseElement();

        // Bulk actions need the user's role, so they appear only once the user info has loaded.
        if (_user is not null)
        {
            builder.OpenComponent<TableActions<DocNoteRow>>(153);
            builder.AddComponentParameter(154, "UserRole", _user.Role);
            builder.AddComponentParameter(155, "UserId", (int?)UserId);
            builder.AddComponentParameter(156, "DocItemType", DocItemType.Note);
            builder.AddComponentParameter(157, "ApplyOnSelect", true);
            builder.AddComponentParameter(158, "ShowActionIcons", true);
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildEmptyState(RenderTreeBuilder builder)
    {
        builder.OpenElement(160, "div");
        builder.AddAttribute(161, "class", "notes-empty-state");
        builder.AddAttribute(162, "role", "status");
        builder.AddAttribute(163, CssScope);
        // Raw markup, so the scope attribute is written into the string by hand. The empty alt
        // marks the image as decorative.
        builder.AddMarkupContent(164, $"<img src=\"img/ufo-empty-state.svg\" alt class=\"notes-empty-state-image\" {CssScope}>");
        builder.OpenElement(165, "div");
        builder.AddAttribute(166, "class", "notes-empty-state-text");
        builder.AddAttribute(167, CssScope);
        builder.OpenElement(168, "span");
        builder.AddAttribute(169, "class", "notes-empty-state-title");
        builder.AddAttribute(170, CssScope);
        builder.AddContent(171, Loc["NoNotesFound"].Value);
        builder.CloseElement();
        builder.OpenElement(173, "span");
        builder.AddAttribute(174, "class", "notes-empty-state-hint");
        builder.AddAttribute(175, CssScope);
        builder.AddContent(176, Loc["NoNotesFoundHint"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Filled from the "userId" query string. If the query value is absent it stays 0, and that
    /// value still triggers a load.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Holds the table's tag filter for both toolbar selectors. Whichever changed last wins, and a
    /// user change resets it to empty.
    /// </summary>
    private List<DocTag> FilterByTags { get; set; } = [];

    /// <summary>
    /// A fresh object on each read, so the table's data callback never sees a stale snapshot.
    /// </summary>
    private DocNoteTablePagedFilter Filter => new()
    {
        UserId = UserId,
        Tags = FilterByTags
    };

    protected override async Task OnParametersSetAsync()
    {
        // Repeated parameter sets for the same user, such as parent re-renders, skip the reload.
        if (_loadedUserId == UserId)
        {
            return;
        }

        _loadedUserId = UserId;

        var userId = UserId;
        // Example: a load for user 5 takes version 1, then a switch to user 7 takes version 2.
        // When user 5's reply arrives, 1 ≠ 2 and it is discarded.
        var loadVersion = ++_userLoadVersion;

        // Cleared before awaiting. The render that happens during the load then shows no
        // role-based toolbar from the previous user, and no tags left from that user.
        _user = null;
        FilterByTags = [];

        try
        {
            var user = await Users.GetUserInfo(userId);

            if (loadVersion == _userLoadVersion)
            {
                _user = user;
            }
        }
        catch (Exception ex)
        {
            // Errors from a load that is no longer current are swallowed without a toast.
            if (loadVersion == _userLoadVersion)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    /// <summary>
    /// Converts to local time first; a value with unspecified kind is treated as UTC. It then uses
    /// the current culture's general format, short date plus long time.
    /// </summary>
    private static string FormatDate(DateTime value)
        => value.ToLocalTime().ToString("G", CultureInfo.CurrentCulture);

    /// <summary>
    /// Builds the edit page link for the same user, with the note id as a query parameter.
    /// </summary>
    private string BuildEditUrl(int id)
        => Url.UrlInfo.BuildUrl(Control.DocumentationNotes_Edit,
                                 userId: UserId,
                                 queryParams: new QueryParams
                                 {
                                     { QueryParam.DocumentationNotes_NoteId, $"{id}" }
                                 });

    /// <summary>
    /// Each selected peer id becomes an Entity-type tag, and the result replaces the whole tag
    /// filter. Example: peers [3, 8] become two tags with Ids 3 and 8. An empty selection clears
    /// the filter.
    /// </summary>
    private Task OnPeersFilterChanged(int[] peerIds)
        => OnTagsFilterChanged(peerIds.Select(id => new DocTag
        {
            Type = DocTagType.Entity,
            Id = id
        }).ToList());

    private async Task OnTagsFilterChanged(List<DocTag> tags)
    {
        // Stored before reloading so the table's data callback reads the new tags.
        FilterByTags = tags;

        if (_table is not null)
        {
            // Passes true, as note creation and deletion do. An access request passes false.
            await _table.Reload(true);
        }
    }

    /// <summary>
    /// The null-forgiving operator relies on the modal having rendered with the table.
    /// </summary>
    private Task CreateNote()
        => _creationModal!.OpenDialog();

    private async Task OnNoteCreated(int noteId)
    {
        // The new note id is not needed here. The table reload fetches the updated rows.
        await JsHelper.ToastSuccess(Js);

        if (_table is not null)
        {
            await _table.Reload(true);
        }
    }

    private async Task OnAccessRequested()
    {
        await JsHelper.ToastSuccess(Js);

        if (_table is not null)
        {
            await _table.Reload(false);
        }
    }

    private async Task OnDeleteClick(DocNoteRow note)
    {
        // Rejects re-entry and rows without Full access, even though such rows hide this button.
        if (_isDeleting || note.Access is not TalleRex.Core.WebPortal.Dto.Documentation.DocRowAccessType.Full)
        {
            return;
        }

        _isDeleting = true;
        // Notes the current user-load version. If the user changes while the confirm dialog is
        // open, the delete is abandoned.
        var loadVersion = _userLoadVersion;

        try
        {
            if (!await JsHelper.Confirm(Js,
                                        Loc["ConfirmNoteDeletionQuestionMessage"].Value,
                                        Icons.Class(IconUi.Delete, IconSize.Large),
                                        true))
            {
                // Cancelling the dialog still reaches the finally block, so _isDeleting is reset.
                return;
            }

            // Checked after the dialog and before the irreversible call, so no delete is sent once
            // the page has switched to another user.
            if (loadVersion != _userLoadVersion)
            {
                return;
            }

            // The spinner is disposed when the try block ends. It stays visible through the
            // delete, the toast and the reload.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            await DocNotes.Delete(note.Id);

            // The delete has already happened on the server. Only the toast and the reload are
            // skipped if the user switched meanwhile.
            if (loadVersion == _userLoadVersion)
            {
                await JsHelper.ToastSuccess(Js);

                if (_table is not null)
                {
                    await _table.Reload(true);
                }
            }
        }
        catch (Exception ex)
        {
            if (loadVersion == _userLoadVersion)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
        finally
        {
            // Runs on every exit path, so the delete buttons always come back enabled.
            _isDeleting = false;
        }
    }

    /// <summary>
    /// Opens the access-request modal for this note as a Note item. On success OnAccessRequested
    /// toasts and reloads.
    /// </summary>
    private Task RequestAccess(int id)
        => _accessCreationModal!.OpenDialog(id, DocItemType.Note, true);

    [Inject]
    private IconsService Icons { get; set; } = null!;
    [Inject]
    private IUsersController Users { get; set; } = null!;
    [Inject]
    private IJSRuntime Js { get; set; } = null!;
    [Inject]
    private IDocNotesController DocNotes { get; set; } = null!;

    [Inject]
    private IStringLocalizer<Index> Loc { get; set; } = null!;
}
