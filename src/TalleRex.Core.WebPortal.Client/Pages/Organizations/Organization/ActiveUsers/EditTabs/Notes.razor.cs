/*
 * A Blazor page that lists the notes linked to one organization user account and lets the viewer
 * add, unlink or delete them. On initialization it resolves the package owner into userId and
 * checks whether notes are available. It then sets isReady, which swaps the spinner for the notes
 * table. The table fetches each page through GetNotesAsync, using userId, AccountId and the
 * OrgUser tag type. The creation modal and the unlink and delete handlers each finish by reloading
 * the captured table. Edit and view links come from URL templates that contain a "{0}" placeholder
 * for the note id.
 */
#pragma warning disable CS1591

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs
{
    using System;
    using System.Globalization;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Components.FormControls.Button;
    using Components.Helpers;
    using Controllers.Documentation;
    using Controllers.Packages;
    using Dto.Common;
    using Dto.Documentation;
    using Documentation.Components;
    using Documentation.Notes.Components;
    using Helpers;
    using Components.FormControls;
    using Components.SimpleTable;
    using Dto.Documentation.Notes;
    using Dto.Organizations.Organization.ActiveUsers;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.JSInterop;
    using Services;
    using Shared;
    using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
    using TalleRex.Core.WebPortal.Shared.Consts;
    using TalleRex.Core.WebPortal.Shared.Helpers;
    using TalleRex.Core.WebPortal.Shared.Url;
    using SharedControls;

    /// <summary>
    /// Only authenticated users can reach this route, and its inputs arrive as query-string values
    /// rather than route segments.
    /// </summary>
    [Authorize]
    [Layout(typeof(WebPortal.Client.Shared.MainLayout))]
    [Route("/organizations/organization/active-users/edit-tabs/notes")]
    public class Notes : ComponentBase
    {
        [Inject] private IconsService I { get; set; }
        [Inject] private IJSRuntime Js { get; set; }
        [Inject] private IDocLinkedNotesController DocLinkedNotes { get; set; }
        [Inject] private IDocNotesController NotesController { get; set; }
        [Inject] private IPackageController PackageProxy { get; set; }

        /// <summary>
        /// Filled from the "accountId" query value; if the value is absent, the property keeps its
        /// default of 0.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "accountId")]
        public int AccountId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// Owner of PackageId, set in OnInitializedAsync and 0 until then; every controller call
        /// and every built URL on this page passes it.
        /// </summary>
        private int userId;
        /// <summary>
        /// False until OnInitializedAsync finishes; it drives both the container spinner and the
        /// early return in RenderTabContent.
        /// </summary>
        private bool isReady;
        /// <summary>
        /// Captured when the table renders, which happens only after isReady is true, so it stays
        /// null while loading; the create, unlink and delete handlers call Reload on it.
        /// </summary>
        private SimpleTable<DocNoteRow> table;
        /// <summary>
        /// The modal is rendered outside the layout on every pass, so this reference is captured
        /// from the first render, before loading ends.
        /// </summary>
        private LinkedNoteCreationModal createNoteModal;

        /// <summary>
        /// Renders two siblings: the user layout wrapping the page content, and the note creation
        /// modal. The sequence numbers are fixed per position so the renderer can diff consecutive
        /// renders correctly.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ActiveUserLayout>(0);
            builder.AddComponentParameter(1, "CssClass", "table-view");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderPage);
            builder.CloseComponent();

            builder.OpenComponent<LinkedNoteCreationModal>(3);
            // Passed again on every render, so the modal sees 0 before initialization and the
            // resolved owner after the re-render that follows it.
            builder.AddComponentParameter(4, "UserId", userId);
            builder.AddComponentParameter(5, "OrgItemId", (int?)OrgItemId);
            builder.AddComponentParameter(6, "LinkedItemId", AccountId);
            builder.AddComponentParameter(7, "LinkedItemType", DocTagType.OrgUser);
            // The modal reports the new note's id through OnSuccess and any failure through
            // OnError.
            builder.AddComponentParameter(8, "OnSuccess", EventCallback.Factory.Create<int>(this, OnCreationSuccess));
            builder.AddComponentParameter(9, "OnError", EventCallback.Factory.Create<Exception>(this, OnCreationError));
            builder.AddComponentReferenceCapture(10, value => createNoteModal = (LinkedNoteCreationModal)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps the tab content in the page container, which shows its own spinner while isReady
        /// is false.
        /// </summary>
        private void RenderPage(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_EditUser);
            builder.AddComponentParameter(2, "ShowSpinner", !isReady);
            builder.AddComponentParameter(3, "ContainerClass", string.Empty);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderTabContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// The tab strip is always drawn with Notes selected. The table is only added once loading
        /// is done, so GetNotesAsync never runs before userId is known.
        /// </summary>
        private void RenderTabContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<UserTabs>(0);
            builder.AddComponentParameter(1, "AccountId", AccountId);
            builder.AddComponentParameter(2, "PackageId", PackageId);
            builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(4, "SelectedTabType", UserTabType.Notes);
            builder.CloseComponent();

            if (!isReady)
            {
                // This return stops the loading pass here, so the add button and the table are not
                // emitted yet.
                builder.OpenComponent<Spinner>(5);
                builder.AddComponentParameter(6, "DisplayLabel", true);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "doc-list-container");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "doc-list-form");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "doc-list-add-btn-wrapper");
            builder.OpenComponent<Button>(13);
            builder.AddComponentParameter(14, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create(this, CreateNote));
            builder.AddComponentParameter(16, "IconClass", I.Class(IconUi.Plus, IconSize.Large));
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(this, "Button_AddNote"))));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SimpleTable<DocNoteRow>>(18);
            // The table calls this delegate with its current paging, sorting and search filter
            // whenever it needs data, including on Reload.
            builder.AddComponentParameter(19, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<DocNoteRow>>>(GetNotesAsync));
            // Rows are sorted ascending by note text until the user picks another sort.
            builder.AddComponentParameter(20, "DefaultOrderByAsc", (Expression<Func<DocNoteRow, object>>)(x => x.Note));
            builder.AddComponentParameter(21, "ShowInPanel", false);
            builder.AddComponentParameter(22, "ShowColumnVisibility", true);
            builder.AddComponentParameter(23, "ShowPager", true);
            builder.AddComponentParameter(24, "ShowPageSize", true);
            builder.AddAttribute(25, "Columns", (RenderFragment)RenderColumns);
            builder.AddComponentReferenceCapture(26, value => table = (SimpleTable<DocNoteRow>)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            // The note column is the only one marked searchable, and its cell content comes from
            // RenderNoteCell instead of the raw field.
            builder.OpenComponent<SimpleColumn<DocNoteRow>>(0);
            builder.AddComponentParameter(1, "Field", (Expression<Func<DocNoteRow, object>>)(x => x.Note));
            builder.AddComponentParameter(2, "Sortable", true);
            builder.AddComponentParameter(3, "Searchable", true);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment<DocNoteRow>)RenderNoteCell);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DocNoteRow>>(5);
            builder.AddComponentParameter(6, "Title", LocalizationHelper.Localize(this, "Column_Tags"));
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment<DocNoteRow>)RenderTagsCell);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DocNoteRow>>(8);
            builder.AddComponentParameter(9, "Width", (int?)160);
            builder.AddComponentParameter(10, "Title", LocalizationHelper.Localize(this, "Column_CreatedDate"));
            // The date is converted to local time inside the field expression, so both display and
            // sorting use the local value.
            builder.AddComponentParameter(11, "Field", (Expression<Func<DocNoteRow, object>>)(x => x.CreatedDate.ToLocalTime()));
            builder.AddComponentParameter(12, "Sortable", true);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DocNoteRow>>(13);
            builder.AddComponentParameter(14, "Width", (int?)160);
            builder.AddComponentParameter(15, "Title", LocalizationHelper.Localize(this, "Column_UpdatedDate"));
            builder.AddComponentParameter(16, "Field", (Expression<Func<DocNoteRow, object>>)(x => x.UpdatedDate.ToLocalTime()));
            builder.AddComponentParameter(17, "Sortable", true);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DocNoteRow>>(18);
            builder.AddComponentParameter(19, "Width", (int?)120);
            // No title is set for this column.
            builder.AddComponentParameter(20, "Field", (Expression<Func<DocNoteRow, object>>)(x => x.IsAuthorizationRequired));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DocNoteRow>>(21);
            builder.AddComponentParameter(22, "Width", (int?)132);
            builder.AddComponentParameter(23, "Title", LocalizationHelper.Localize(this, "Column_Actions"));
            builder.AddComponentParameter(24, "ChildContent", (RenderFragment<DocNoteRow>)RenderActions);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each cell receives the view URL template with "{0}" still in it; GetViewPage is rebuilt
        /// for every row rendered.
        /// </summary>
        private RenderFragment RenderNoteCell(DocNoteRow row) => builder =>
        {
            builder.OpenComponent<NoteCell>(0);
            builder.AddComponentParameter(1, "Row", row);
            builder.AddComponentParameter(2, "UserId", userId);
            builder.AddComponentParameter(3, "ViewPage", GetViewPage());
            builder.CloseComponent();
        };

        /// <summary>
        /// Tags are looked up by record type Note and the row's id, independent of the linked
        /// account.
        /// </summary>
        private RenderFragment RenderTagsCell(DocNoteRow row) => builder =>
        {
            builder.OpenComponent<TagsCell>(0);
            builder.AddComponentParameter(1, "RecordType", DocItemType.Note);
            builder.AddComponentParameter(2, "RecordId", row.Id);
            builder.CloseComponent();
        };

        /// <summary>
        /// All three action buttons are shown only when the row's access is HasAccess. Each lambda
        /// captures its own row, so a click acts on that row's note.
        /// </summary>
        private RenderFragment RenderActions(DocNoteRow row) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex");

            builder.OpenComponent<LinkButton>(2);
            builder.AddComponentParameter(3, "Visible", row.Access == DocRowAccessType.HasAccess);
            builder.AddComponentParameter(4, "IconClass", "brilalin-pencil");
            builder.AddComponentParameter(5, "Title", LocalizationHelper.Localize(this, "Action_Edit"));
            builder.AddComponentParameter(6, "Url", GetEditPageFor(row.Id));
            builder.CloseComponent();

            builder.OpenComponent<LinkButton>(7);
            builder.AddComponentParameter(8, "Visible", row.Access == DocRowAccessType.HasAccess);
            builder.AddComponentParameter(9, "IconClass", "fal fa-unlink fa-lg");
            builder.AddComponentParameter(10, "Title", LocalizationHelper.Localize(this, "Action_Unlink"));
            // Unlink goes through the linked-notes controller for this account and tag type,
            // rather than through NotesController.Delete.
            builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, () => Unlink(row.Id)));
            builder.CloseComponent();

            builder.OpenComponent<LinkButton>(12);
            builder.AddComponentParameter(13, "Visible", row.Access == DocRowAccessType.HasAccess);
            builder.AddComponentParameter(14, "IconClass", "brilalin-trash");
            builder.AddComponentParameter(15, "Title", LocalizationHelper.Localize(this, "Action_Delete"));
            builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, () => OnDeleteClick(row.Id, row.Note)));
            builder.CloseComponent();

            builder.CloseElement();
        };

        /// <summary>
        /// The owner must be fetched first, because the availability check and all later calls need
        /// userId.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            userId = await PackageProxy.GetPackageOwner(PackageId);

            var status = await NotesController.GetAvailabilityStatus(userId);

            // A toast appears only when notes are unavailable and a non-blank message comes back.
            // In every case the page still becomes ready and renders the table.
            if (!status.IsAvailable && !string.IsNullOrWhiteSpace(status.Message))
            {
                await JsHelper.ToastError(Js, status.Message);
            }

            isReady = true;
            await base.OnInitializedAsync();
        }

        private async Task<SimpleTablePagedData<DocNoteRow>> GetNotesAsync(SimpleTablePagedFilter filter)
        {
            try
            {
                // The filter is converted to a DTO, and the controller call is awaited through the
                // helper, which shapes the result for the table.
                return await TableDataHelper.ForSimpleTable(DocLinkedNotes.GetNotes(userId, AccountId, DocTagType.OrgUser, TableDataHelper.ToDto(filter)));
            }
            catch (Exception e)
            {
                // Any failure is shown as a toast instead of being rethrown to the table.
                await ErrorHelper.ToastError(Js, e);
            }

            // Reached only after an exception: an empty page with an empty Data array, so the
            // table shows no rows; other paging fields keep their defaults.
            return new SimpleTablePagedData<DocNoteRow>() { Data = Array.Empty<DocNoteRow>() };
        }

        private async Task CreateNote()
        {
            // Only opens the dialog. The result comes back later through OnCreationSuccess or
            // OnCreationError.
            await createNoteModal.OpenDialog();
        }

        private async Task OnCreationSuccess(int noteId)
        {
            await JsHelper.ToastSuccess(Js);

            // Records a Create audit entry for the new note id against this org item and account,
            // before the table reload.
            await NotesController.SetNotesLogging(OrgItemId, AccountId, noteId, ObjectAuditLogActionTypeUi.Create, string.Empty);

            // Reloading makes the new note appear in the list.
            await table.Reload(true);
        }

        private async Task OnCreationError(Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        /// <summary>
        /// Cancelling the confirmation returns before any call is made.
        /// </summary>
        private async Task Unlink(int noteId)
        {
            // Confirm
            if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize(this, "UnlinkConfirm"))) return;

            // The spinner is declared inside the try, so it is disposed on leaving that block. On
            // failure this happens before the error toast in the catch.
            try
            {
                // Show a loading spinner
                await using var spinner = await JsHelper.ShowSpinner(Js);

                // Delete
                await DocLinkedNotes.UnlinkNote(userId, AccountId, DocTagType.OrgUser, noteId);

                // Show message
                await JsHelper.ToastSuccess(Js);

                // Reload
                await table.Reload(true);
            }
            catch (Exception e)
            {
                // An unlink failure is reported as a toast, and the table is not reloaded.
                await ErrorHelper.ToastError(Js, e);
            }
        }

        /// <summary>
        /// The note's title is inserted into the localized confirmation text at its format
        /// placeholder; for example, a title of "Budget" fills {0}.
        /// </summary>
        private async Task OnDeleteClick(int id, string title)
        {
            // Confirm
            if (!await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize(this, "ConfirmDelete"), title))) return;

            // Steps run in order: audit log, delete, success toast, reload. If one step throws,
            // the remaining steps are skipped and the error is toasted.
            try
            {
                // Show a loading spinner
                await using var spinner = await JsHelper.ShowSpinner(Js);

                // Delete
                await NotesController.SetNotesLogging(OrgItemId, AccountId, id, ObjectAuditLogActionTypeUi.Delete, string.Empty);
                // Deletion follows the Delete audit entry, so the log call has already been made
                // even if this call fails.
                await NotesController.Delete(id);

                // Show message
                await JsHelper.ToastSuccess(Js);

                // Reload
                await table.Reload(true);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }

        /// <summary>
        /// Fills the template's "{0}" with the id, formatted with invariant culture; for example,
        /// id 42 gives a URL with note id "42".
        /// </summary>
        private string GetEditPageFor(int id)
        {
            // Uses invariant culture so the inserted number is never formatted with
            // culture-specific digits or separators.
            return string.Format(CultureInfo.InvariantCulture, GetEditPage(), id);
        }

        private string GetEditPage()
        {
            // Builds the edit-note URL from owner, package, org item and account id. The note id
            // stays a literal "{0}" for GetEditPageFor to replace.
            return UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_UserEditNote,
                userId,
                PackageId,
                OrgItemId,
                new QueryParams()
                {
                   { QueryParam.SpaceExchangeServer_All_AccountId, AccountId.ToString(CultureInfo.InvariantCulture) },
                   { QueryParam.DocumentationNotes_NoteId, "{0}" }
                });
        }

        private string GetViewPage()
        {
            // Same URL shape as GetEditPage but for the view control. It is handed to NoteCell
            // unformatted.
            return UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_UserViewNote,
                userId,
                PackageId,
                OrgItemId,
                new QueryParams()
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, AccountId.ToString(CultureInfo.InvariantCulture) },
                    { QueryParam.DocumentationNotes_NoteId, "{0}" }
                });
        }
    }
}
