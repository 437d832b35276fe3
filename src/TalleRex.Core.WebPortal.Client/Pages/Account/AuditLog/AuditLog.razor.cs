/*
 * Runs the audit log page: it fills the source, task, customer and customer-organization dropdowns
 * from controller calls, then turns the current filter state into request objects for paging the
 * table, clearing information records and exporting to xlsx. The selected source, task, customer,
 * organization, date range and severity flags are shared by all three request builders. During
 * initialization the source filter is built before the task filter, and the customer filter before
 * the organization filter, because the later ones read what the earlier ones select. Changing the
 * source rebuilds the task list, and choosing a customer rebuilds the organization list. A row's
 * execution log is fetched only when a modal opens or the row is saved to a file.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog
{
    public partial class AuditLog : ComponentBase
    {
        private const string EmptyValue = "—";
        /// <summary>
        /// Key of every "All" entry in the string dropdowns; SourceName and TaskName turn it into
        /// an empty string, and CustomerId parses it to 0.
        /// </summary>
        private const string AllIdStr = "0";
        private const int AllIdInt = 0;
        /// <summary>
        /// Task keys have the form source + separator + task, for example "Files...Upload".
        /// TaskName takes the segment after the first separator ("Upload"), and OnTaskChanged takes
        /// the segment before it ("Files") as the source.
        /// </summary>
        private const string TaskKeySeparator = "...";
        /// <summary>
        /// UsernameCustomerOrganization is split on this separator; the first part is the account
        /// name and the remaining non-blank parts are the details.
        /// </summary>
        private const string AccountPartSeparator = " / ";
        /// <summary>
        /// Sent as the package id in the table, clear and export filters alike.
        /// </summary>
        private const int PackageId = 0;

        private AuditLogTaskModalDialog? _taskModal;
        private AuditLogSeverityModalDialog? _severityModal;
        private SimpleTable<Dto.AuditLog.AuditLogRow>? _table;
        /// <summary>
        /// Row shown by whichever modal was opened last; it is assigned before the dialog opens.
        /// </summary>
        private Dto.AuditLog.AuditLogRow _selectedAuditLogRow = default!;
        /// <summary>
        /// True while LoadAuditLogRowDetails is fetching the full record for the selected row.
        /// </summary>
        private bool _isLoadingSelectedAuditLogRowDetails;
        private bool _isLogExporting;
        private bool _isClearing;

        [Inject]
        public CommonJS CommonJs { get; set; } = default!;

        [Inject]
        public IJSRuntime Js { get; set; } = default!;

        [Inject]
        public IAuditLogController AuditLogController { get; set; } = default!;

        [Inject]
        private IStringLocalizer<AuditLogSeverityUi> LocSeverity { get; set; } = default!;

        [Inject]
        private IStringLocalizer<Dto.AuditLog.AuditLogRow> LocRow { get; set; } = default!;

        [Parameter]
        public string Source { get; set; } = string.Empty;

        [Parameter]
        public int UserId { get; set; }

        [Parameter]
        public int ItemId { get; set; }

        [Parameter]
        public string RefId { get; set; } = null!;

        [Parameter]
        public bool ShowInPanel { get; set; }

        /// <summary>
        /// Stays true until OnInitializedAsync has built all filter dropdowns.
        /// </summary>
        private bool _isInitialization = true;

        private string _selectedSource = AllIdStr;
        private string _selectedTask = AllIdStr;
        private string _selectedCustomer = AllIdStr;
        private string _itemName = string.Empty;

        /// <summary>
        /// Default range runs from local midnight today to local midnight tomorrow. Each end takes
        /// the UTC offset of its own day, so the two offsets can differ across a daylight-saving
        /// change.
        /// </summary>
        private DateTimeOffset StartDate { get; set; } = new DateTimeOffset(DateTime.Today, TimeZoneInfo.Local.GetUtcOffset(DateTime.Today));
        private DateTimeOffset EndDate { get; set; } = new DateTimeOffset(DateTime.Today.AddDays(1), TimeZoneInfo.Local.GetUtcOffset(DateTime.Today.AddDays(1)));
        private bool IsInformation { get; set; } = true;
        private bool IsWarning { get; set; } = true;
        private bool IsError { get; set; } = true;

        private SimpleTable<Dto.AuditLog.AuditLogRow> Table => _table!;

        private static string BuildViewUrl(int? id)
        {
            return UrlInfo.BuildUrl(Control.AuditLog_Index, id);
        }

        private string ItemName
        {
            get => _itemName;
            // Trimmed on assignment so surrounding whitespace never reaches the filters.
            set => _itemName = value.Trim();
        }

        private string SourceName => _selectedSource == AllIdStr ? string.Empty : _selectedSource;

        /// <summary>
        /// Index 1 is the segment right after the first separator, so a key without a separator
        /// would throw; OnTaskChanged and InitTaskFilter only store "0" or built keys.
        /// </summary>
        private string TaskName => _selectedTask == AllIdStr ? string.Empty : _selectedTask.Split(TaskKeySeparator)[1];

        /// <summary>
        /// _selectedCustomer only ever holds "0" or a customer's UserId text, so the parse yields 0
        /// for All or that id.
        /// </summary>
        private int CustomerId => int.Parse(_selectedCustomer);

        private int CustomerOrganizationId { get; set; }

        private DropdownSelectorItem<string>[] SourcesForFilter { get; set; } = default!;

        private DropdownSelectorGroup<string>[] TasksForFilter { get; set; } = default!;

        private DropdownSelectorGroup<string>[] CustomersForFilter { get; set; } = default!;

        private DropdownSelectorItem<int>[] CustomerOrganizationsForFilter { get; set; } = default!;


        protected override void OnInitialized()
        {
            // A non-empty RefId pre-fills the item-name filter before the first load.
            if (!string.IsNullOrEmpty(RefId))
            {
                ItemName = RefId;
            }
            base.OnInitialized();
        }

        protected override async Task OnInitializedAsync()
        {
            await InitFilterControls();
            // Cleared only after every filter dropdown has been built.
            _isInitialization = false;
        }

        private async Task InitFilterControls()
        {
            // Order matters: the task filter reads SourceName set by the source filter, and the
            // organization filter reads CustomerId set by the customer filter.
            await InitSourceFilter();
            await InitTaskFilter();
            await InitCustomerFilter();
            await InitCustomerOrganizationsFilter();
        }

        private async Task InitCustomerOrganizationsFilter()
        {
            // Depends on CustomerId, so it must run after InitCustomerFilter or after
            // OnCustomerSelected.
            AuditLogCustomerOrganizationRow[] auditLogCustomerOrganizations = await AuditLogController.GetAuditLogCustomerOrganizations(CustomerId);

            // Organizations without a name are labelled with their id text, and the list is sorted
            // by that label.
            List<DropdownSelectorItem<int>> items = auditLogCustomerOrganizations
                .Select(o => new DropdownSelectorItem<int>(o.ItemId, o.ItemName ?? o.ItemId.ToString()))
                .OrderBy(o => o.Label)
                .ToList();

            items.Insert(0, new DropdownSelectorItem<int>(AllIdInt, LocalizationHelper.Localize<AuditLog>(this, "All")));

            // Drops a selection that the new list no longer contains; for example, organization 42
            // missing after a customer change resets the filter to All (0).
            if (CustomerOrganizationId != AllIdInt && auditLogCustomerOrganizations.All(o => o.ItemId != CustomerOrganizationId))
            {
                CustomerOrganizationId = AllIdInt;
            }

            CustomerOrganizationsForFilter = items.ToArray();
        }

        private async Task InitCustomerFilter()
        {
            AuditLogCustomerRows auditLogCustomerRows = await AuditLogController.GetAuditLogCustomers(UserId);
            var auditLogCustomers = auditLogCustomerRows.Customers;
            var isAdmin = auditLogCustomerRows.IsAdmin;

            var groups = new List<DropdownSelectorGroup<string>>();

            // Only admins get an "All" entry; non-admins are placed on a concrete customer below.
            if (isAdmin)
            {
                groups.Add(new DropdownSelectorGroup<string>(string.Empty,
                [
                    new DropdownSelectorItem<string>(AllIdStr, LocalizationHelper.Localize<AuditLog>(this, "All"))
                ]));
            }

            // Reset before regrouping. A non-admin with no non-peer customers keeps "0" even
            // though no "All" item is shown.
            _selectedCustomer = AllIdStr;

            DropdownSelectorItem<string>[] customersItems = [.. auditLogCustomers
                .Where(c => !c.IsPeer)
                .OrderBy(c => c.DisplayName)
                .Select(c => new DropdownSelectorItem<string>(c.UserId.ToString(), c.DisplayName ?? string.Empty))];

            if (customersItems.Any())
            {
                groups.Add(new DropdownSelectorGroup<string>(LocalizationHelper.Localize<AuditLog>(this, "GroupCustomers"), customersItems));

                if (!isAdmin)
                {
                    // Takes the first non-peer customer in the order the controller returned, not
                    // the DisplayName order used in the dropdown.
                    _selectedCustomer = auditLogCustomers.First(c => !c.IsPeer).UserId.ToString();
                }
            }

            DropdownSelectorItem<string>[] peerCustomersItems = [.. auditLogCustomers
                .Where(c => c.IsPeer)
                .OrderBy(c => c.DisplayName)
                .Select(c => new DropdownSelectorItem<string>(c.UserId.ToString(), c.DisplayName ?? string.Empty))];

            if (peerCustomersItems.Any())
            {
                groups.Add(new DropdownSelectorGroup<string>(LocalizationHelper.Localize<AuditLog>(this, "GroupPeers"), peerCustomersItems));
            }

            CustomersForFilter = groups.ToArray();
        }

        /// <summary>
        /// Keeps the current task if any group holds a matching key (ignoring case); otherwise
        /// resets it to All. The All group is included, so "0" always survives.
        /// </summary>
        private void UpdateSelectedTask(List<DropdownSelectorGroup<string>> groups)
        {
            foreach (var group in groups)
            {
                if (group.Items.Any(item => string.Equals(_selectedTask, item.Key, StringComparison.OrdinalIgnoreCase)))
                {
                    return;
                }
            }

            _selectedTask = AllIdStr;
        }

        private async Task InitTaskFilter()
        {
            // An empty SourceName is passed when the source filter is on All.
            AuditLogTaskRow[] taskRecords = await AuditLogController.GetAuditLogTasksWithSource(SourceName);

            var groups = new List<DropdownSelectorGroup<string>>
            {
                new DropdownSelectorGroup<string>(string.Empty,
                [
                    new DropdownSelectorItem<string>(AllIdStr, LocalizationHelper.Localize<AuditLog>(this, "All"))
                ])
            };

            // One dropdown group per distinct source name, compared case-insensitively and ordered
            // alphabetically.
            foreach (string source in taskRecords.Select(t => t.SourceName).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(s => s))
            {
                // Each key pairs the group's source with the task name, so it can be split again
                // in OnTaskChanged and TaskName.
                DropdownSelectorItem<string>[] items = [.. taskRecords
                    .Where(t => string.Equals(t.SourceName, source, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(t => t.TaskName)
                    .Select(t => new DropdownSelectorItem<string>(source + TaskKeySeparator + t.TaskName, AuditLogDataPresentationHelper.GetLocalizedTaskName(LocRow, t.SourceName, t.TaskName)))];

                groups.Add(new DropdownSelectorGroup<string>(AuditLogDataPresentationHelper.GetLocalizedSourceName(LocRow, source), items));
            }

            // Runs after a source change so that a task belonging to another source does not stay
            // selected.
            UpdateSelectedTask(groups);

            TasksForFilter = groups.ToArray();
        }

        private async Task InitSourceFilter()
        {
            // With no Source parameter, the source dropdown is built from the controller. With
            // one, the selection is fixed to it and SourcesForFilter is left unset.
            if (string.IsNullOrEmpty(Source))
            {
                List<DropdownSelectorItem<string>> items = [.. (await AuditLogController.GetAuditLogSources())
                    .Select(s => new DropdownSelectorItem<string>(s.SourceName, AuditLogDataPresentationHelper.GetLocalizedSourceName(LocRow, s.SourceName)))
                    .OrderBy(s => s.Label)];

                items.Insert(0, new DropdownSelectorItem<string>(AllIdStr, LocalizationHelper.Localize<AuditLog>(this, "All")));

                _selectedSource = AllIdStr;

                SourcesForFilter = [.. items];
            }
            else
            {
                _selectedSource = Source;
            }
        }

        /// <summary>
        /// Maps the table's paging and sort request onto the page's current filter. On any
        /// exception it shows a toast and returns an empty page, so the table renders empty instead
        /// of failing.
        /// </summary>
        private async Task<SimpleTablePagedData<Dto.AuditLog.AuditLogRow>> LoadAuditLogRecords(SimpleTablePagedFilter filter)
        {
            try
            {
                AuditLogTablePagedFilter dtoFilter = TableDataHelper.ToDto<AuditLogViewColumns, Dto.AuditLog.AuditLogRow, AuditLogTablePagedFilter>(filter, AuditLogTablePagedFilterForTable);
                return await TableDataHelper.ForSimpleTable(AuditLogController.GetAuditLogRecordsPaged(dtoFilter));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
                return new SimpleTablePagedData<Dto.AuditLog.AuditLogRow> { Data = [], Total = 0 };
            }
        }

        /// <summary>
        /// Choosing a specific task also sets the source from the key prefix, so SourceName and
        /// TaskName stay consistent. Choosing All clears only the task and leaves the source as it
        /// is.
        /// </summary>
        private void OnTaskChanged(string arg)
        {
            if (string.IsNullOrEmpty(arg) || arg == AllIdStr)
            {
                _selectedTask = AllIdStr;
            }
            else
            {
                var s = arg.Split(TaskKeySeparator);

                _selectedTask = arg;
                _selectedSource = s[0];
            }
        }

        private async Task OnSourceChanged(string arg)
        {
            // A null source becomes All, and the task list is rebuilt, which may reset the
            // selected task.
            _selectedSource = arg ?? AllIdStr;
            await InitTaskFilter();
        }

        private Task FilterLog() => Table.Reload(true);

        /// <summary>
        /// The organization list depends on the customer, so it is rebuilt on every selection.
        /// </summary>
        private async Task OnCustomerSelected(string arg)
        {
            _selectedCustomer = string.IsNullOrEmpty(arg) ? AllIdStr : arg;
            await InitCustomerOrganizationsFilter();
        }

        /// <summary>
        /// A null date is ignored. If the new start is later than the end, the end is moved to the
        /// start, so the range never inverts.
        /// </summary>
        private void OnStartDateChanged(DateTime? obj)
        {
            if (obj == null) return;
            StartDate = new DateTimeOffset(obj!.Value, TimeZoneInfo.Local.GetUtcOffset(obj.Value));

            if (StartDate > EndDate)
            {
                EndDate = StartDate;
            }
        }

        /// <summary>
        /// Mirror of OnStartDateChanged: an end earlier than the start pulls the start back to it.
        /// </summary>
        private void OnEndDateChanged(DateTime? obj)
        {
            if (obj == null) return;
            EndDate = new DateTimeOffset(obj!.Value, TimeZoneInfo.Local.GetUtcOffset(obj.Value));

            if (EndDate < StartDate)
            {
                StartDate = EndDate;
            }
        }

        private static string AccountName(Dto.AuditLog.AuditLogRow row)
            => row.UsernameCustomerOrganization.Split(AccountPartSeparator).FirstOrDefault() ?? string.Empty;

        /// <summary>
        /// For example, "user1 / OrgA /  " gives "OrgA", because blank parts are dropped before
        /// rejoining.
        /// </summary>
        private static string AccountDetails(Dto.AuditLog.AuditLogRow row)
            => string.Join(AccountPartSeparator, row.UsernameCustomerOrganization.Split(AccountPartSeparator).Skip(1)
                .Where(part => !string.IsNullOrWhiteSpace(part)));

        /// <summary>
        /// Information and any other value fall through to the info styling.
        /// </summary>
        private static string SeverityClass(AuditLogSeverityUi severity) => severity switch
        {
            AuditLogSeverityUi.Warning => "audit-log-state audit-log-state--warning",
            AuditLogSeverityUi.Error => "audit-log-state audit-log-state--danger",
            _ => "audit-log-state audit-log-state--info"
        };

        private static string SeverityIcon(AuditLogSeverityUi severity) => severity switch
        {
            AuditLogSeverityUi.Warning => "brilalin-attention",
            AuditLogSeverityUi.Error => "brilalin-danger",
            _ => "brilalin-info-circle"
        };

        /// <summary>
        /// If the row has no execution records or parameters, the full record is fetched first. The
        /// row is updated in place only when the fetch returns some content, so later opens can
        /// reuse it. The file is then saved through CommonJs.
        /// </summary>
        private async Task SaveAsFile(Dto.AuditLog.AuditLogRow log)
        {
            if (log.ExecutionLog.ExecutionLogRecords.Length == 0 && log.ExecutionLog.ExecutionLogParameters.Length == 0)
            {
                Dto.AuditLog.AuditLogRow full = await AuditLogController.GetAuditLogRecord(log.Id);
                if (full.ExecutionLog.ExecutionLogRecords.Length != 0 || full.ExecutionLog.ExecutionLogParameters.Length != 0)
                {
                    log.ExecutionLog = full.ExecutionLog;
                }
            }

            await CommonJs.SaveAs("auditLog.txt", AuditLogDataPresentationHelper.GetAuditLogRowExtUnsafeRelaxedJsonEscaping(log));
        }

        /// <summary>
        /// Counts the matching information records, warns and stops when there are none, asks for
        /// confirmation with singular or plural text, deletes, reports the count when it is not
        /// negative, and reloads the table. The finally block clears the busy flag even after an
        /// early return or a cancelled confirmation.
        /// </summary>
        private async Task ClearInformationLogs()
        {
            try
            {
                _isClearing = true;
                StateHasChanged();

                int total = await AuditLogController.CountAuditLogRecordsForUser(AuditLogUserClearFilterForClear);

                if (total == 0)
                {
                    await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<AuditLog>(this, "ClearAuditLogEmptyMsg"));
                    return;
                }

                string question = total == 1
                    ? LocalizationHelper.Localize<AuditLog>(this, "ClearAuditLogCountMsgSingle")
                    : LocalizationHelper.LocalizeFormat<AuditLog>(this, "ClearAuditLogCountMsg", total);

                if (!await JsHelper.Confirm(Js, question, "brilalin-trash", false))
                {
                    return;
                }

                int deleted = await AuditLogController.DeleteAuditLogRecordsForUser(AuditLogUserClearFilterForClear);

                if (deleted >= 0)
                {
                    string result = deleted == 1
                        ? LocalizationHelper.Localize<AuditLog>(this, "DeletedOneRecord")
                        : LocalizationHelper.LocalizeFormat<AuditLog>(this, "DeletedRecords", deleted);

                    await JsHelper.ToastSuccess(Js, result);
                }

                await Table.Reload(true);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isClearing = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Mirrors the table filter but sets the warning and error flags to false. If the
        /// Information checkbox is unchecked, all three severity flags are false.
        /// </summary>
        private AuditLogUserClearFilter AuditLogUserClearFilterForClear => new()
        {
            UserId = UserId,
            PackageId = PackageId,
            ItemId = ItemId,
            ItemName = ItemName,
            StartDate = StartDate,
            EndDate = EndDate,
            SourceName = SourceName,
            TaskName = TaskName,
            CustomerId = CustomerId,
            CustomerOrganizationId = CustomerOrganizationId,
            IsInformation = IsInformation,
            IsWarning = false,
            IsError = false
        };

        /// <summary>
        /// Requests rows without the execution log; the modals and SaveAsFile therefore check for
        /// empty logs and fetch the full record when needed.
        /// </summary>
        private AuditLogTablePagedFilter AuditLogTablePagedFilterForTable => new()
        {
            UserId = UserId,
            PackageId = PackageId,
            ItemId = ItemId,
            ItemName = ItemName,
            StartDate = StartDate,
            EndDate = EndDate,
            SourceName = SourceName,
            TaskName = TaskName,
            CustomerId = CustomerId,
            CustomerOrganizationId = CustomerOrganizationId,
            IsInformation = IsInformation,
            IsWarning = IsWarning,
            IsError = IsError,
            WithExecutionLog = false
        };

        /// <summary>
        /// Builds an export filter that asks for everything as a single page of int.MaxValue rows,
        /// including execution logs, with the table's current filters.
        /// </summary>
        private AuditLogTablePagedFilter BuildAuditLogFilterForXlsx()
        {
            var filter = new AuditLogTablePagedFilter
            {
                UserId = UserId,
                PackageId = PackageId,
                ItemId = ItemId,
                ItemName = ItemName,
                StartDate = StartDate,
                EndDate = EndDate,
                SourceName = SourceName,
                TaskName = TaskName,
                CustomerId = CustomerId,
                CustomerOrganizationId = CustomerOrganizationId,
                PageIndex = 0,
                PageSize = int.MaxValue,
                IsInformation = IsInformation,
                IsWarning = IsWarning,
                IsError = IsError,
                WithExecutionLog = true
            };

            // Copies the table's current sort. When it cannot be mapped to a column, the export
            // falls back to ascending by date.
            if (!TableDataHelper.TrySetSortProperties<AuditLogViewColumns, Dto.AuditLog.AuditLogRow, AuditLogTablePagedFilter>(filter, Table.OrderBy))
            {
                filter.SortDirection = OrderDirection.Asc;
                filter.SortColumn = AuditLogViewColumns.Date;
            }

            return filter;
        }

        private async Task ExportLog()
        {
            try
            {
                _isLogExporting = true;
                StateHasChanged();

                byte[] bytes = await AuditLogController.GenerateAuditLogXlsx(BuildAuditLogFilterForXlsx());
                // Each date is formatted with the current culture as month abbreviation, two-digit
                // day and four-digit year.
                string fileName = $"WSP-AuditLog-{StartDate:MMMdd-yyyy}-{EndDate:MMMdd-yyyy}.xlsx";
                await CommonJs.SaveAs(fileName, bytes);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isLogExporting = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Does nothing while the modal reference is unset. The row is assigned before opening so
        /// the dialog shows it, and the details are fetched after opening.
        /// </summary>
        private async Task ShowSeverityModal(Dto.AuditLog.AuditLogRow context)
        {
            if (_severityModal != null)
            {
                _selectedAuditLogRow = context;
                await _severityModal.OpenDialog();
                await LoadAuditLogRowDetails(context);
            }
        }

        private async Task ShowTaskModal(Dto.AuditLog.AuditLogRow context)
        {
            if (_taskModal != null)
            {
                _selectedAuditLogRow = context;
                await _taskModal.OpenDialog();
                await LoadAuditLogRowDetails(context);
            }
        }

        /// <summary>
        /// Fetches the full record only when both execution-log arrays are empty. It re-renders and
        /// then yields first so the loading state can appear before the request. Errors become a
        /// toast, and the flag is cleared in the finally block.
        /// </summary>
        private async Task LoadAuditLogRowDetails(Dto.AuditLog.AuditLogRow context)
        {
            if (context.ExecutionLog.ExecutionLogRecords.Length == 0 && context.ExecutionLog.ExecutionLogParameters.Length == 0)
            {
                _isLoadingSelectedAuditLogRowDetails = true;
                await InvokeAsync(StateHasChanged);
                await Task.Yield();

                try
                {
                    Dto.AuditLog.AuditLogRow full = await AuditLogController.GetAuditLogRecord(context.Id);
                    // The row is updated only when the fetched log has content; a record whose
                    // full log is also empty is fetched again each time it is opened.
                    if (full.ExecutionLog.ExecutionLogRecords.Length != 0 || full.ExecutionLog.ExecutionLogParameters.Length != 0)
                    {
                        context.ExecutionLog = full.ExecutionLog;
                    }
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(Js, ex);
                }
                finally
                {
                    _isLoadingSelectedAuditLogRowDetails = false;
                }
            }
        }
    }

}
