/*
 * Shows a modal that lists the ConnectWise tickets behind one Service Watch metric (missed,
 * follow-ups or old tickets) for one owner, a page at a time. OpenDialog stores the request model,
 * re-renders and opens the captured ModalDialog, which hosts a SimpleTable. The table pulls each
 * page through LoadData, which picks the controller call by metric. LoadData also stores the total
 * count that the actions bar shows. The metric also sets the theme class, the title and which
 * ticket columns and cell details appear.
 */
#nullable enable
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Modals
{
    public class ServiceWatchDetailsModal : ComponentBase
    {
        /// <summary>
        /// True from OpenDialog until the dialog reports it closed. While false with a model set,
        /// the content shows a spinner instead of the table.
        /// </summary>
        private bool _isOpened;
        /// <summary>
        /// Total reported by the last successful page load, shown in the badge. OpenDialog resets
        /// it to 0 so a new owner or metric never shows the previous count.
        /// </summary>
        private int _totalCount;
        /// <summary>
        /// Metric, owner and date criteria for the current dialog. Null before the first
        /// OpenDialog, and the dialog content then renders nothing.
        /// </summary>
        private ServiceWatchDetailsModalModel? _model;

        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it is null until the component has
        /// rendered once.
        /// </summary>
        private ModalDialog? _modalDialog;
        /// <summary>
        /// Captured when the table is rendered; Close does not clear it.
        /// </summary>
        private SimpleTable<ServiceWatchTicketUi>? _table;

        [Inject]
        private IJSRuntime Js { get; set; } = null!;

        [Inject]
        private IConnectWiseController ConnectWiseController { get; set; } = null!;

        [Parameter]
        public int UserId { get; set; }

        [Parameter]
        public ConnectWisePolicyUi? ConnectWisePolicy { get; set; }

        /// <summary>
        /// Checks whether the dialog was already open before overwriting state, then renders, opens
        /// the dialog and, for an already-open dialog, reloads the table. A reload is needed there
        /// because the table already exists and last loaded rows for the previous model. After a
        /// Close, wasOpened is false, so no explicit reload is issued even though _table is still
        /// set.
        /// </summary>
        public async Task OpenDialog(ServiceWatchDetailsModalModel model)
        {
            var wasOpened = _isOpened;

            _model = model;
            _isOpened = true;
            _totalCount = 0;

            // Renders before opening so the dialog's title, theme and content already reflect the
            // new model.
            StateHasChanged();

            if (_modalDialog != null)
            {
                await _modalDialog.OpenDialog();
            }

            if (wasOpened && _table != null)
            {
                await _table.Reload(true);
            }
        }

        /// <summary>
        /// Wired to the dialog's OnClosed. It only clears the open flag and keeps the model, so the
        /// next render shows the spinner branch.
        /// </summary>
        private void Close()
        {
            _isOpened = false;
        }

        private string GetTitle()
        {
            // A null model or any other metric falls back to the generic "Title" key.
            var titleKey = _model?.Metric switch
            {
                ServiceWatchDetailMetric.Missed => "MissedTitle",
                ServiceWatchDetailMetric.FollowUps => "FollowUpsTitle",
                ServiceWatchDetailMetric.OldTickets => "OldTicketsTitle",
                _ => "Title"
            };

            return LocalizationHelper.Localize<ServiceWatchDetailsModal>(this, titleKey);
        }

        /// <summary>
        /// Input that does not parse is returned unchanged, and null becomes an empty string. For
        /// example, "n/a" is shown as "n/a", while a parseable date is reformatted.
        /// </summary>
        private static string FormatDateEntered(string? dateEntered)
        {
            if (!DateTimeOffset.TryParse(dateEntered, out var date))
            {
                return dateEntered ?? string.Empty;
            }

            return date.ToLocalShortDateString();
        }

        /// <summary>
        /// Takes the first two characters rather than the first letter of each word. "Jane Doe"
        /// gives "JA", "x" gives "X", and blank or whitespace-only names give "".
        /// </summary>
        private static string GetInitials(string? name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return string.Empty;
            }

            return name.Length < 2 ? name.ToUpper() : name.Substring(0, 2).ToUpper();
        }

        /// <summary>
        /// An unknown or missing metric yields no modifier, leaving only the base modal classes.
        /// </summary>
        private string GetThemeClass()
        {
            return _model?.Metric switch
            {
                ServiceWatchDetailMetric.Missed => "sw-modal--danger",
                ServiceWatchDetailMetric.FollowUps => "sw-modal--info",
                ServiceWatchDetailMetric.OldTickets => "sw-modal--warning",
                _ => string.Empty
            };
        }

        /// <summary>
        /// Page callback handed to the table. With no model it returns an empty page without
        /// calling the server. Otherwise it copies the table's page index and size plus the model's
        /// criteria into one request.
        /// </summary>
        private async Task<SimpleTablePagedData<ServiceWatchTicketUi>> LoadData(SimpleTablePagedFilter filter)
        {
            if (_model == null)
            {
                return new SimpleTablePagedData<ServiceWatchTicketUi>();
            }

            try
            {
                var request = new ServiceWatchDetailRequestModel
                {
                    Page = filter.PageIndex,
                    PageSize = filter.PageSize,
                    Owner = _model.Owner,
                    DateFrom = _model.DateFrom,
                    DateTo = _model.DateTo,
                    FollowUpThreshold = _model.FollowUpThreshold,
                    OldTicketAgeDays = _model.OldTicketAgeDays
                };

                // Any metric outside the three known values skips the server and uses an empty
                // result.
                var response = _model.Metric switch
                {
                    ServiceWatchDetailMetric.Missed => await ConnectWiseController.GetServiceWatchMissedDetails(request),
                    ServiceWatchDetailMetric.FollowUps => await ConnectWiseController.GetServiceWatchFollowUpsDetails(request),
                    ServiceWatchDetailMetric.OldTickets => await ConnectWiseController.GetServiceWatchOldTicketsDetails(request),
                    _ => new TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<ServiceWatchTicketUi>()
                };

                // Stores the total and re-renders so the count badge in the actions bar, rendered
                // outside the table rows, shows the new value.
                _totalCount = response.Total;
                StateHasChanged();

                return new SimpleTablePagedData<ServiceWatchTicketUi>
                {
                    Data = response.Data ?? Array.Empty<ServiceWatchTicketUi>(),
                    Total = response.Total
                };
            }
            catch (Exception ex)
            {
                // Failures are shown as a toast, and the table gets an empty page. _totalCount
                // keeps its previous value in that case.
                await ErrorHelper.ToastError(Js, ex);
                return new SimpleTablePagedData<ServiceWatchTicketUi>();
            }
        }

        /// <summary>
        /// Matches exact, case-sensitive priority names. Anything else returns "", so the cell
        /// keeps only the base "priority-lvl" class.
        /// </summary>
        private static string GetPriorityClassName(string? priorityName)
        {
            if (string.IsNullOrEmpty(priorityName))
            {
                return string.Empty;
            }

            // Map priority names to their corresponding CSS class suffixes
            return priorityName switch
            {
                "Priority 1 - Emergency" => "emergency",
                "Priority 2 - High" => "high",
                "Priority 3 - Medium" => "medium",
                "Priority 4 - Low" => "low",
                "Priority 5 - No SLA" => "no-sla",
                "Do Not Respond" => "do-not-respond",
                "Help" => "help",
                _ => string.Empty
            };
        }

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can diff frames. The outer div
        /// carries the metric theme class around the dialog.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "widget-modal sw-modal " + GetThemeClass());

            builder.OpenComponent<ModalDialog>(2);
            builder.AddComponentParameter(3, "Title", GetTitle());
            builder.AddComponentParameter(4, "Centered", true);
            builder.AddComponentParameter(5, "Width", "1000px");
            builder.AddComponentParameter(6, "ShowOkButton", false);
            builder.AddComponentParameter(7, "ShowCancelButton", false);
            builder.AddComponentParameter(8, "OnClosed", EventCallback.Factory.Create(this, Close));
            // Content is a method group, so it is re-evaluated on each render and picks up the
            // current model and open state.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderDialogContent);
            builder.AddComponentReferenceCapture(10, value => _modalDialog = (ModalDialog)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Spinner and table use different sequence numbers (0–2 versus 3–11), so switching between
        /// the two branches replaces the content instead of reusing it.
        /// </summary>
        private void RenderDialogContent(RenderTreeBuilder builder)
        {
            if (_model == null)
            {
                return;
            }

            if (!_isOpened)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "p-4");
                builder.OpenComponent<Spinner>(2);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            builder.OpenComponent<SimpleTable<ServiceWatchTicketUi>>(3);
            // The delegate binds to this instance's LoadData, which reads _model when called.
            // Every page request therefore uses the current model.
            builder.AddComponentParameter(4, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<ServiceWatchTicketUi>>>(LoadData));
            builder.AddComponentParameter(5, "ShowInPanel", false);
            builder.AddComponentParameter(6, "ShowPageSize", false);
            builder.AddComponentParameter(7, "AlwaysShowSpinnerForLoadingData", true);
            builder.AddComponentParameter(8, "ActionsBarClass", "custom-dropdown");
            builder.AddAttribute(9, "ActionsBar", (RenderFragment)RenderActionsBar);
            builder.AddAttribute(10, "Columns", (RenderFragment)RenderColumns);
            builder.AddComponentReferenceCapture(11, value => _table = (SimpleTable<ServiceWatchTicketUi>)value);
            builder.CloseComponent();
        }

        private void RenderActionsBar(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "sw-modal__owner");

            // The null-forgiving use of _model is backed by RenderDialogContent, which renders the
            // table and this bar only when a model exists. The display name falls back to the raw
            // owner. If both are empty, the owner div stays empty but the total is still shown.
            var ownerName = _model!.OwnerDisplayName ?? _model.Owner;
            if (!string.IsNullOrEmpty(ownerName))
            {
                builder.OpenElement(2, "span");
                builder.AddAttribute(3, "class", "sw-avatar sw-avatar--table");
                builder.AddContent(4, GetInitials(ownerName));
                builder.CloseElement();

                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "sw-modal__owner-text");

                builder.OpenElement(7, "span");
                builder.AddAttribute(8, "class", "sw-modal__owner-name");
                builder.AddContent(9, ownerName);
                builder.CloseElement();

                builder.OpenElement(10, "span");
                builder.AddAttribute(11, "class", "sw-modal__owner-role");
                builder.AddContent(12, LocalizationHelper.Localize<ServiceWatchDetailsModal>(this, "TicketOwner"));
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "sw-modal__total");

            builder.OpenElement(15, "span");
            builder.AddContent(16, LocalizationHelper.Localize<ServiceWatchDetailsModal>(this, "TotalCount"));
            builder.CloseElement();

            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", "sw-badge");
            builder.AddContent(19, _totalCount);
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            // The DateEntered column is hidden only for the OldTickets metric. For that metric the
            // ticket cell shows the ticket's age instead.
            AddColumn(builder, 0, x => x.TicketId, "TicketNumber", 220, RenderTicketCell);
            AddColumn(builder, 1, x => x.Priority, "Priority", 150, RenderPriorityCell);
            AddColumn(builder, 2, x => x.Status, "Status", 110);
            AddColumn(builder, 3, x => x.Contact, "Contact", 140);
            AddColumn(builder, 4, x => x.Company, "Customer", 140);
            AddColumn(builder, 5, x => x.Board, "Board", 130, RenderBoardCell);
            AddColumn(builder, 6, x => x.DateEntered, "CreatedDate", 120, RenderDateEnteredCell,
                _model!.Metric == ServiceWatchDetailMetric.OldTickets);
        }

        /// <summary>
        /// OpenRegion gives each column its own sequence space, so the inner numbers 0–5 can repeat
        /// across columns. Visible is passed only when hidden is given, leaving the column's own
        /// default otherwise, and Template is set only when a custom cell renderer is supplied.
        /// </summary>
        private void AddColumn(
            RenderTreeBuilder builder,
            int sequence,
            Expression<Func<ServiceWatchTicketUi, object>> field,
            string titleKey,
            int width,
            RenderFragment<ServiceWatchTicketUi>? template = null,
            bool? hidden = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SimpleColumn<ServiceWatchTicketUi>>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "Title", LocalizationHelper.Localize<ServiceWatchDetailsModal>(this, titleKey));
            builder.AddComponentParameter(3, "Width", (int?)width);

            if (hidden.HasValue)
            {
                builder.AddComponentParameter(4, "Visible", !hidden.Value);
            }

            if (template != null)
            {
                builder.AddAttribute(5, "Template", template);
            }

            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the linked ticket number and summary. For OldTickets it adds an age line, which
        /// gets the exceeded modifier class and an "Exceeded" flag when IsExceeded is true.
        /// </summary>
        private RenderFragment RenderTicketCell(ServiceWatchTicketUi ticket) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ticket-box");

            builder.OpenComponent<TicketNumber>(2);
            builder.AddComponentParameter(3, "TicketId", ticket.TicketId);
            builder.AddComponentParameter(4, "BaseTicketsUrl", ConnectWisePolicy?.BaseTicketsUrl);
            builder.CloseComponent();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "ticket-summary");
            builder.AddContent(7, ticket.Summary);
            builder.CloseElement();

            if (_model!.Metric == ServiceWatchDetailMetric.OldTickets)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "ticket-age " + (ticket.IsExceeded ? "ticket-age--exceeded" : string.Empty));
                builder.AddContent(10, LocalizationHelper.LocalizeFormat<ServiceWatchDetailsModal>(this, "AgeDays", ticket.AgeDays));

                if (ticket.IsExceeded)
                {
                    builder.OpenElement(11, "span");
                    builder.AddAttribute(12, "class", "ticket-age__flag");
                    builder.AddContent(13, LocalizationHelper.Localize<ServiceWatchDetailsModal>(this, "Exceeded"));
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        };

        private RenderFragment RenderPriorityCell(ServiceWatchTicketUi ticket) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "priority-lvl " + GetPriorityClassName(ticket.Priority));
            builder.AddContent(2, ticket.Priority);
            builder.CloseElement();
        };

        private RenderFragment RenderBoardCell(ServiceWatchTicketUi ticket) => builder =>
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "board-badge");
            builder.AddContent(2, ticket.Board);
            builder.CloseElement();
        };

        /// <summary>
        /// The cell shows plain text formatted by FormatDateEntered, so unparseable values appear
        /// as received.
        /// </summary>
        private RenderFragment RenderDateEnteredCell(ServiceWatchTicketUi ticket) => builder =>
        {
            builder.AddContent(0, FormatDateEntered(ticket.DateEntered));
        };
    }
}
