/*
 * Shows a paged audit-log table for one object, picked out by ObjectType, ObjectId and OrgItemId,
 * plus a hidden modal with the detail of a single entry. The table fetches each page through the
 * injected controller's GetRowsPaged, turning the table filter into a DTO and the result back into
 * table data. Rendering captures references to the modal and its details child. Clicking a message
 * that has details runs OnDetailsClick, which loads that entry, passes it to the details child,
 * re-renders and then opens the modal, so it relies on a render having already completed.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ObjectAuditLog;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.ObjectAuditLog {
    public class ObjectAuditLog<TObjectType> : ComponentBase {

        private ModalDialog _modalDialog;
        private ObjectAuditLogDetails<TObjectType> _details;

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<SimpleTable<ObjectAuditLogGridRowUi>>(0);
            builder.AddComponentParameter(1, "ShowInPanel", ShowInPanel);
            builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(Icon));
            builder.AddComponentParameter(3, "Title",
                Title ?? LocalizationHelper.Localize<ObjectAuditLog<TObjectType>>(this, "loc"));
            // The table calls this delegate once per page request. ObjectType.Value throws
            // InvalidOperationException when ObjectType is null, so that parameter must be set
            // before any page loads.
            builder.AddComponentParameter(4, "PagedData",
                new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<ObjectAuditLogGridRowUi>>>(filter =>
                    TableDataHelper.ForSimpleTable<ObjectAuditLogGridRowUi>(
                        objectAuditLog.GetRowsPaged(ObjectType.Value, ObjectId, OrgItemId, TableDataHelper.ToDto(filter)))));
            builder.AddAttribute(5, "Columns", (RenderFragment)(columns => {
                AddColumn(columns, 6, x => x.ActorName,
                    LocalizationHelper.Localize<ObjectAuditLog<TObjectType>>(this, "User"), null);

                // The boolean is shown as localized Yes or No text rather than its raw value.
                AddColumn(columns, 10, x => x.IsScheduler,
                    LocalizationHelper.Localize<ObjectAuditLog<TObjectType>>(this, "Scheduler"),
                    context => cell => {
                        cell.AddContent(14, context.IsScheduler
                            ? LocalizationHelper.Localize<ObjectAuditLog<TObjectType>>(this, "Yes")
                            : LocalizationHelper.Localize<ObjectAuditLog<TObjectType>>(this, "No"));
                    });

                AddColumn(columns, 16, x => x.Message,
                    LocalizationHelper.Localize<ObjectAuditLog<TObjectType>>(this, "Message"),
                    context => cell => {
                        // Only rows flagged HasDetails get a link. The javascript:void(0) href
                        // stops the browser from navigating, and the onclick closure captures this
                        // row's Id for the details lookup.
                        if (context.HasDetails) {
                            cell.OpenElement(20, "a");
                            cell.AddAttribute(21, "href", "javascript:void(0)");
                            cell.AddAttribute(22, "onclick",
                                EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDetailsClick(context.Id)));
                            cell.AddContent(23, context.Message);
                            cell.CloseElement();
                            // Returning here keeps the plain-text fallback below from writing the
                            // message a second time.
                            return;
                        }
                        cell.AddContent(24, context.Message);
                    });

                AddColumn(columns, 26, x => x.CreateDate,
                    LocalizationHelper.Localize<ObjectAuditLog<TObjectType>>(this, "ActionDate"), null);
            }));
            builder.CloseComponent();

            // The modal is rendered on every pass but has no OK or Cancel button. It appears only
            // when OnDetailsClick calls OpenDialog.
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "audit-log-modal");
            builder.OpenComponent<ModalDialog>(32);
            builder.AddComponentParameter(33, "ShowOkButton", false);
            builder.AddComponentParameter(34, "ShowCancelButton", false);
            builder.AddComponentParameter(35, "Title", DetailsTitle);
            builder.AddComponentParameter(36, "Width", "1024px");
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(content => {
                content.OpenComponent<ObjectAuditLogDetails<TObjectType>>(38);
                content.AddComponentParameter(39, "ObjectType", ObjectType.Value);
                content.AddComponentParameter(40, "Title", string.Format(CultureInfo.InvariantCulture,
                    LocalizationHelper.Localize<ObjectAuditLog<TObjectType>>(this, "DetailsTitleFormat"),
                    Title ?? LocalizationHelper.Localize<ObjectAuditLog<TObjectType>>(this, "loc")));
                // Assigns _details after the child renders. OnDetailsClick depends on this
                // reference being set.
                content.AddComponentReferenceCapture(41, value => _details = (ObjectAuditLogDetails<TObjectType>)value);
                content.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(42, value => _modalDialog = (ModalDialog)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Each column uses the numbers from sequence to sequence+3. For example, 16 gives Field at
        /// 17, Title at 18 and the optional Template at 19. The call sites leave gaps so these
        /// numbers stay the same whether or not a template is passed, which keeps Blazor's
        /// render-tree diffing stable.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence,
            Expression<Func<ObjectAuditLogGridRowUi, object>> field, string title,
            RenderFragment<ObjectAuditLogGridRowUi> template) {
            builder.OpenComponent<SimpleColumn<ObjectAuditLogGridRowUi>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Field", field);
            builder.AddComponentParameter(sequence + 2, "Title", title);
            if (template != null) {
                builder.AddComponentParameter(sequence + 3, "Template", template);
            }
            builder.CloseComponent();
        }

        [Parameter]
        [EditorRequired]
        public string Title { get; set; }

        [Parameter]
        [EditorRequired]
        public IconUi? Icon { get; set; }

        [Parameter]
        [EditorRequired]
        public ObjectAuditLogObjectTypeUi? ObjectType { get; set; }

        [Parameter]
        [EditorRequired]
        public string ObjectId { get; set; }

        [Parameter]
        [EditorRequired]
        public int OrgItemId { get; set; }

        /// <summary>
        /// Stays null until the first details click, so the modal starts with no title.
        /// </summary>
        private string DetailsTitle { get; set; }

        private async Task OnDetailsClick(long id) {
            var detailsDto = await objectAuditLog.GetObjectAuditLogDetailed(id);

            // Built from the same format and Title fallback as the details child's title. When
            // Title is null, the localized "loc" text is used instead.
            DetailsTitle = string.Format(CultureInfo.InvariantCulture,
                LocalizationHelper.Localize<ObjectAuditLog<TObjectType>>(this, "DetailsTitleFormat"),
                Title ?? LocalizationHelper.Localize<ObjectAuditLog<TObjectType>>(this, "loc"));

            // The details are loaded into the child before the modal opens, so it never shows an
            // empty or stale entry.
            await _details.SetDetails(detailsDto);

            // Re-rendering here passes the new DetailsTitle to the modal before it becomes
            // visible.
            StateHasChanged();

            await _modalDialog.OpenDialog();
        }

        [Inject]
        private IObjectAuditLogController objectAuditLog { get; set; }

        /// <summary>
        /// Defaults to true, so the table is drawn inside a panel unless the parent sets this to
        /// false.
        /// </summary>
        [Parameter]
        public bool ShowInPanel { get; set; } = true;
    }
}
