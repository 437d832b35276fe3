/*
 * Shows, in a modal, the users assigned to one user role and that role's assignment history, on
 * two tabs. OpenAsync resets all state, opens the dialog and then loads the users, while history
 * is fetched only when its tab is first selected. Both loads go through the injected controller
 * and drop stale results by comparing per-list version counters, which opening and closing the
 * dialog also bump. An embedded UserRoleUsersCheck component runs a check on the active users; its
 * running flag locks the close buttons, and its completion triggers a reload of the users. All
 * markup is built by hand with RenderTreeBuilder.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles
{
    /// <summary>
    /// Dialog with the users a User Role is assigned to plus its assignment history
    /// (added / removed, who and when).
    /// </summary>
    public class UserRoleAssignedUsersDialog : ComponentBase
    {
        /// <summary>
        /// Maximum number of history entries requested from the server.
        /// </summary>
        private const int HistoryTop = 500;

        /// <summary>
        /// The actor name recorded for automated changes - translated for display.
        /// </summary>
        private const string SystemActorName = "System";

        /// <summary>
        /// Each list (users, history) has its own state, and the render methods pick spinner, error
        /// with retry, empty notice or table from it in that order.
        /// </summary>
        private enum LoadState
        {
            NotLoaded,
            Loading,
            Loaded,
            Failed
        }

        /// <summary>
        /// The tab being shown; only one tab's content is rendered at a time.
        /// </summary>
        private enum DialogTab
        {
            Users,
            History
        }

        /// <summary>
        /// A user assignment row enriched with the computed status ordering used for sorting.
        /// </summary>
        private sealed class AssignedUserRow : UserRoleAssignedUserUi
        {
            /// <summary>
            /// Sort key for the Status column: ascending order puts rows with issues first, then
            /// could-not-verify, then other statuses such as not checked, then up to date or none,
            /// and deleted users last.
            /// </summary>
            public int StatusRank { get; private init; }

            /// <summary>
            /// Copies every field of the server row and computes StatusRank. The deleted flag wins
            /// over status, so a deleted user whose status is Issues ranks 5, not 0.
            /// </summary>
            public static AssignedUserRow From(UserRoleAssignedUserUi user)
            {
                return new AssignedUserRow
                {
                    AccountId = user.AccountId,
                    DisplayName = user.DisplayName,
                    UserPrincipalName = user.UserPrincipalName,
                    IsDeleted = user.IsDeleted,
                    AssignedDate = user.AssignedDate,
                    AssignedBy = user.AssignedBy,
                    AssignedByUserId = user.AssignedByUserId,
                    Source = user.Source,
                    SourceDetail = user.SourceDetail,
                    IssueCount = user.IssueCount,
                    WarningCount = user.WarningCount,
                    CheckedDate = user.CheckedDate,
                    Status = user.Status,
                    StatusRank = user.IsDeleted
                        ? 5
                        : user.Status switch
                          {
                              UserRolesStatusUi.Issues => 0,
                              UserRolesStatusUi.CouldNotVerify => 1,
                              UserRolesStatusUi.None or UserRolesStatusUi.UpToDate => 3,
                              _ => 2
                          }
                };
            }
        }

        [Inject]
        private IJSRuntime Js { get; set; }

        [Inject]
        private IStringLocalizer<UserRoleAssignedUsersDialog> L { get; set; }

        [Inject]
        private IUserRolesController UserRolesController { get; set; }

        /// <summary>
        /// Passed to every controller call and to the check component, so both lists and checks are
        /// scoped to this organization item.
        /// </summary>
        [Parameter]
        public int OrgItemId { get; set; }

        /// <summary>
        /// When false the Check now button is not rendered at all; the rest of the dialog still
        /// works.
        /// </summary>
        [Parameter]
        public bool CanCheck { get; set; }

        /// <summary>
        /// Set by the reference capture in BuildRenderTree on first render, so OpenAsync and the
        /// Close button depend on the component having rendered once.
        /// </summary>
        private ModalDialog _dialog = null!;

        /// <summary>
        /// Captured only while the dialog content is rendered, which needs _isOpen; it stays null
        /// before the first open, and CheckNowAsync checks for that.
        /// </summary>
        private UserRoleUsersCheck? _check;

        /// <summary>
        /// The role currently shown; loads copy it at their start so a request always uses the id
        /// it was started for.
        /// </summary>
        private int _userRoleId;
        private string _userRoleName = string.Empty;
        private bool _isOpen;
        /// <summary>
        /// Blocks a second OpenAsync while the first is still awaiting the dialog open or the users
        /// load.
        /// </summary>
        private bool _isOpening;
        /// <summary>
        /// Mirrors the check component's running state; while true both close buttons are disabled
        /// and Check now shows as loading.
        /// </summary>
        private bool _isChecking;
        private DialogTab _tab = DialogTab.Users;

        private LoadState _usersState = LoadState.NotLoaded;
        /// <summary>
        /// Bumped by every users load, by OpenAsync and by close. A load keeps its result only if
        /// the counter still equals the value it took at start. For example, a load started as
        /// version 3 is discarded once a reopen moves the counter to 4.
        /// </summary>
        private int _usersVersion;
        private AssignedUserRow[] _users = Array.Empty<AssignedUserRow>();

        private LoadState _historyState = LoadState.NotLoaded;
        /// <summary>
        /// Same stale-result guard as _usersVersion, for history loads.
        /// </summary>
        private int _historyVersion;
        private UserRoleAssignmentHistoryEntryUi[] _history =
            Array.Empty<UserRoleAssignmentHistoryEntryUi>();

        /// <summary>
        /// The two tab items are reused for the dialog's lifetime, so OnTabSelected can tell them
        /// apart by reference. The void javascript URL keeps a tab click from navigating.
        /// </summary>
        private readonly NavTabItem _usersTab = new() { Url = "javascript:void(0)" };
        private readonly NavTabItem _historyTab = new() { Url = "javascript:void(0)" };
        /// <summary>
        /// Rebuilt by RefreshTabs as a new array each time, so NavTabs gets a new reference
        /// whenever the labels or active tab change.
        /// </summary>
        private NavTabItem[] _tabItems = Array.Empty<NavTabItem>();

        /// <summary>
        /// The sequence numbers passed to the builder are fixed per call site so Blazor's diff can
        /// match frames between renders; a changed or reused number at a given call site changes
        /// how updates are matched.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalDialog>(0);
            builder.AddComponentParameter(1, "Scrollable", true);
            builder.AddComponentParameter(2, "ShowMessageBox", true);
            builder.AddComponentParameter(3, "ShowOkButton", false);
            builder.AddComponentParameter(4, "ShowCancelButton", false);
            builder.AddComponentParameter(5, "ShowCloseButton", true);
            // While a check runs, the header close button is locked as well as the footer one, so
            // the dialog cannot be closed mid-check.
            builder.AddComponentParameter(6, "CloseButtonDisabled", _isChecking);
            builder.AddComponentParameter(7, "CloseOnOk", false);
            builder.AddComponentParameter(8, "Width", "1100px");
            // Closing by any route ends in OnDialogClosed, which resets state and invalidates
            // pending loads.
            builder.AddComponentParameter(9, "OnClosed", EventCallback.Factory.Create(this, OnDialogClosed));
            builder.AddComponentParameter(10, "Title",
                LocalizationHelper.LocalizeFormat<UserRoleAssignedUsersDialog>(this, "Title", _userRoleName));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)RenderDialogContent);
            // Captures the ModalDialog instance that OpenAsync and the Close button call into.
            builder.AddComponentReferenceCapture(214, value => _dialog = (ModalDialog)value);
            builder.CloseComponent();
        }

        private void RenderDialogContent(RenderTreeBuilder builder)
        {
            // Nothing is rendered inside the dialog until OpenAsync sets _isOpen, and again after
            // close, so the check component and tables exist only while the dialog is open.
            if (_isOpen == false)
            {
                return;
            }

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "ur-assigned");

            builder.OpenComponent<NavTabs>(14);
            builder.AddComponentParameter(15, "Items", _tabItems);
            builder.AddComponentParameter(16, "OnTabSelected",
                EventCallback.Factory.Create<NavTabItem>(this, OnTabSelected));
            builder.AddComponentParameter(17, "Class", "mb-3");
            builder.CloseComponent();

            // The check component is placed above both tabs so its progress stays visible when the
            // tab changes. ShowIdle false keeps it hidden while no check is running.
            builder.OpenComponent<UserRoleUsersCheck>(19);
            builder.AddComponentParameter(20, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(21, "UserRoleId", _userRoleId);
            builder.AddComponentParameter(22, "ShowIdle", false);
            builder.AddComponentParameter(23, "Class", "mb-3");
            // Keeps _isChecking in step with the component, which drives the disabled close
            // buttons.
            builder.AddComponentParameter(24, "OnRunningChanged",
                EventCallback.Factory.Create<bool>(this, OnCheckRunningChanged));
            builder.AddComponentParameter(25, "OnFinished",
                EventCallback.Factory.Create<UserRolesBulkCheckOutcome>(this, OnCheckFinished));
            builder.AddComponentReferenceCapture(26, value => _check = (UserRoleUsersCheck)value);
            builder.CloseComponent();

            if (_tab == DialogTab.Users)
            {
                RenderUsersTab(builder);
            }
            else
            {
                RenderHistoryTab(builder);
            }

            builder.OpenElement(206, "div");
            builder.AddAttribute(207, "class", "vw-dialog-buttons");
            builder.OpenComponent<Button>(208);
            builder.AddComponentParameter(209, "Style", ButtonStyle.Secondary);
            // Closes through the dialog, so OnDialogClosed runs as it does for the header close
            // button.
            builder.AddComponentParameter(210, "OnClick", EventCallback.Factory.Create(this, () => _dialog.Close()));
            builder.AddComponentParameter(211, "Disabled", _isChecking);
            builder.AddAttribute(212, "ChildContent", (RenderFragment)(content => content.AddContent(213, L["Close"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderUsersTab(RenderTreeBuilder builder)
        {
            // Only the spinner is shown while loading; the summary and table are skipped.
            if (_usersState == LoadState.Loading)
            {
                builder.OpenComponent<Spinner>(27);
                builder.AddComponentParameter(28, "DisplayLabel", true);
                builder.CloseComponent();
                return;
            }

            if (_usersState == LoadState.Failed)
            {
                builder.OpenComponent<Alert>(29);
                builder.AddComponentParameter(30, "Style", AlertStyle.Danger);
                builder.AddAttribute(31, "ChildContent", (RenderFragment)(content => content.AddContent(32, L["LoadFailed_Users"].Value)));
                builder.CloseComponent();

                // Retry calls LoadUsersAsync directly, which takes a new version and sets Loading
                // again.
                builder.OpenComponent<Button>(34);
                builder.AddComponentParameter(35, "Style", ButtonStyle.Secondary);
                builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, LoadUsersAsync));
                builder.AddAttribute(37, "ChildContent", (RenderFragment)(content => content.AddContent(38, L["Retry"].Value)));
                builder.CloseComponent();
                return;
            }

            // A successful load that returned no rows shows an info notice instead of an empty
            // table.
            if (_users.Length == 0)
            {
                builder.OpenComponent<Alert>(39);
                builder.AddComponentParameter(40, "Style", AlertStyle.Info);
                builder.AddAttribute(41, "ChildContent", (RenderFragment)(content => content.AddContent(42, L["NoUsers"].Value)));
                builder.CloseComponent();
                return;
            }

            // All four summary counts skip deleted users. For example, with 10 rows of which 2 are
            // deleted, 3 active with Issues and 1 active with None, the summary gets 8 active, 3
            // with issues and 1 not checked.
            var activeCount = _users.Count(u => u.IsDeleted == false);
            var issuesCount = _users.Count(u => u.IsDeleted == false && u.Status == UserRolesStatusUi.Issues);
            var couldNotVerifyCount = _users.Count(u => u.IsDeleted == false && u.Status == UserRolesStatusUi.CouldNotVerify);
            // Not checked here includes None, so the count matches the rows explained by the note
            // below.
            var notCheckedCount = _users.Count(u => u.IsDeleted == false && IsNotChecked(u.Status));

            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "d-flex flex-wrap align-items-center justify-content-between mb-2");

            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "mr-3");
            builder.AddContent(47, LocalizationHelper.LocalizeFormat<UserRoleAssignedUsersDialog>(
                this, "Users_Summary", activeCount, issuesCount, couldNotVerifyCount, notCheckedCount));

            // The deleted-user count is appended only when at least one deleted row exists.
            if (_users.Any(u => u.IsDeleted))
            {
                builder.OpenElement(48, "span");
                builder.AddContent(49, LocalizationHelper.LocalizeFormat<UserRoleAssignedUsersDialog>(
                    this, "Users_Summary_Deleted", _users.Count(u => u.IsDeleted)));
                builder.CloseElement();
            }

            builder.CloseElement();

            if (CanCheck)
            {
                builder.OpenComponent<Button>(50);
                builder.AddComponentParameter(51, "Style", ButtonStyle.Secondary);
                builder.AddComponentParameter(52, "Size", ButtonSize.Small);
                builder.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create(this, CheckNowAsync));
                builder.AddComponentParameter(54, "IsLoading", _isChecking);
                // Disabled when every row is deleted, because CheckNowAsync would have no account
                // ids to send.
                builder.AddComponentParameter(55, "Disabled", _isChecking || activeCount == 0);
                builder.AddComponentParameter(56, "title", L["CheckNow_Tooltip"]);
                builder.AddAttribute(57, "ChildContent", (RenderFragment)(content => content.AddContent(58, L["CheckNow"].Value)));
                builder.CloseComponent();
            }

            builder.CloseElement();

            // The explaining note appears only when some active user is not checked or has status
            // None.
            if (notCheckedCount > 0)
            {
                builder.OpenComponent<Note>(59);
                builder.AddComponentParameter(60, "Text", L["NotChecked_Explained"].Value);
                builder.AddComponentParameter(61, "Class", "d-block mb-2");
                builder.CloseComponent();
            }

            builder.OpenComponent<SimpleTable<AssignedUserRow>>(62);
            builder.AddComponentParameter(63, "ShowInPanel", false);
            builder.AddComponentParameter(64, "ShowColumnVisibility", false);
            builder.AddComponentParameter(65, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size25);
            builder.AddComponentParameter(66, "EmptyTableText", L["NoMatchingUsers"].Value);
            // The table pulls its rows through this delegate, which returns whatever _users holds
            // when it is called, wrapped in a finished task.
            builder.AddComponentParameter(67, "Data", new Func<Task<AssignedUserRow[]>>(() => Task.FromResult(_users)));
            builder.AddAttribute(68, "Columns", (RenderFragment)RenderUserColumns);
            builder.CloseComponent();
        }

        private void RenderUserColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<AssignedUserRow>>(69);
            builder.AddComponentParameter(70, "Title", L["Col_User"].Value);
            // Sorting and search use DisplayName, while the cell falls back to an unknown-user
            // label that includes the account id when the name is blank.
            builder.AddComponentParameter(71, "For", (System.Linq.Expressions.Expression<Func<AssignedUserRow, object>>)(x => x.DisplayName));
            builder.AddComponentParameter(72, "Sortable", true);
            builder.AddComponentParameter(73, "Searchable", true);
            builder.AddAttribute(74, "ChildContent", (RenderFragment<AssignedUserRow>)(row => cell =>
            {
                cell.AddContent(75, string.IsNullOrWhiteSpace(row.DisplayName)
                    ? LocalizationHelper.LocalizeFormat<UserRoleAssignedUsersDialog>(this, "UnknownUser", row.AccountId)
                    : row.DisplayName);

                // Deleted users stay in the list, marked with a badge and tooltip next to their
                // name.
                if (row.IsDeleted)
                {
                    cell.OpenElement(76, "span");
                    cell.AddAttribute(77, "class", "badge badge-secondary ml-1");
                    cell.AddAttribute(78, "title", L["Deleted_Tooltip"].Value);
                    cell.AddContent(79, L["Deleted"].Value);
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<AssignedUserRow>>(81);
            builder.AddComponentParameter(82, "Title", L["Col_UserPrincipalName"].Value);
            builder.AddComponentParameter(83, "For", (System.Linq.Expressions.Expression<Func<AssignedUserRow, object>>)(x => x.UserPrincipalName));
            builder.AddComponentParameter(84, "Sortable", true);
            builder.AddComponentParameter(85, "Searchable", true);
            builder.AddAttribute(86, "ChildContent", (RenderFragment<AssignedUserRow>)(row => cell => cell.AddContent(87, row.UserPrincipalName)));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<AssignedUserRow>>(89);
            builder.AddComponentParameter(90, "Title", L["Col_Assigned"].Value);
            builder.AddComponentParameter(91, "For", (System.Linq.Expressions.Expression<Func<AssignedUserRow, object>>)(x => x.AssignedDate));
            builder.AddComponentParameter(92, "Sortable", true);
            builder.AddComponentParameter(93, "Width", (int?)150);
            builder.AddAttribute(94, "ChildContent", (RenderFragment<AssignedUserRow>)(row => cell =>
            {
                if (row.AssignedDate.HasValue)
                {
                    // Stored dates are converted to the browser's local time and shown in the
                    // short date plus short time ("g") format.
                    cell.AddContent(95, row.AssignedDate.Value.ToLocalTime().ToString("g"));
                    return;
                }

                // A missing assignment date shows a muted Unknown label rather than an empty cell.
                cell.OpenElement(96, "span");
                cell.AddAttribute(97, "class", "text-muted");
                cell.AddContent(98, L["Unknown"].Value);
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<AssignedUserRow>>(100);
            builder.AddComponentParameter(101, "Title", L["Col_AssignedBy"].Value);
            builder.AddComponentParameter(102, "For", (System.Linq.Expressions.Expression<Func<AssignedUserRow, object>>)(x => x.AssignedBy));
            builder.AddComponentParameter(103, "Sortable", true);
            // Actor text goes through RenderBy, which turns blank names into Unknown and automated
            // actors into the translated System label.
            builder.AddAttribute(104, "ChildContent", (RenderFragment<AssignedUserRow>)(row => cell => cell.AddContent(105, RenderBy(row.AssignedBy, row.AssignedByUserId))));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<AssignedUserRow>>(107);
            builder.AddComponentParameter(108, "Title", L["Col_Source"].Value);
            builder.AddComponentParameter(109, "For", (System.Linq.Expressions.Expression<Func<AssignedUserRow, object>>)(x => x.Source));
            builder.AddComponentParameter(110, "Sortable", true);
            builder.AddAttribute(111, "ChildContent", (RenderFragment<AssignedUserRow>)(row => cell => cell.AddContent(112, RenderSource(row.Source, row.SourceDetail))));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<AssignedUserRow>>(114);
            builder.AddComponentParameter(115, "Title", L["Col_Status"].Value);
            // Sorts by StatusRank instead of the raw status, so rows follow the order set in
            // AssignedUserRow.From rather than the enum order.
            builder.AddComponentParameter(116, "For", (System.Linq.Expressions.Expression<Func<AssignedUserRow, object>>)(x => x.StatusRank));
            builder.AddComponentParameter(117, "Sortable", true);
            builder.AddComponentParameter(118, "Width", (int?)170);
            builder.AddAttribute(119, "ChildContent", (RenderFragment<AssignedUserRow>)(row => cell =>
            {
                // Deleted users get a muted dash in place of a status badge, whatever status the
                // server sent.
                if (row.IsDeleted)
                {
                    cell.OpenElement(120, "span");
                    cell.AddAttribute(121, "class", "text-muted");
                    cell.AddAttribute(122, "title", L["Deleted_Tooltip"].Value);
                    cell.AddContent(123, "-");
                    cell.CloseElement();
                    return;
                }

                cell.OpenElement(124, "span");
                // The badge color and tooltip come from the raw status, and the text also uses the
                // issue count.
                cell.AddAttribute(125, "class", "badge " + GetStatusClass(row.Status));
                cell.AddAttribute(126, "title", GetStatusTooltip(row.Status));
                cell.AddContent(127, GetStatusText(row));
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<AssignedUserRow>>(129);
            builder.AddComponentParameter(130, "Title", L["Col_LastChecked"].Value);
            builder.AddComponentParameter(131, "For", (System.Linq.Expressions.Expression<Func<AssignedUserRow, object>>)(x => x.CheckedDate));
            builder.AddComponentParameter(132, "Sortable", true);
            builder.AddComponentParameter(133, "Width", (int?)150);
            builder.AddAttribute(134, "ChildContent", (RenderFragment<AssignedUserRow>)(row => cell =>
            {
                // A deleted user's last check date is hidden even when one exists, matching the
                // dash in the Status column.
                if (row.CheckedDate.HasValue && row.IsDeleted == false)
                {
                    cell.AddContent(135, row.CheckedDate.Value.ToLocalTime().ToString("g"));
                    return;
                }

                cell.AddMarkupContent(136, "<span class=\"text-muted\">-</span>");
            }));
            builder.CloseComponent();
        }

        private void RenderHistoryTab(RenderTreeBuilder builder)
        {
            // Same state order as the users tab: spinner, then error with retry, then empty
            // notice, then table.
            if (_historyState == LoadState.Loading)
            {
                builder.OpenComponent<Spinner>(137);
                builder.AddComponentParameter(138, "DisplayLabel", true);
                builder.CloseComponent();
                return;
            }

            if (_historyState == LoadState.Failed)
            {
                builder.OpenComponent<Alert>(139);
                builder.AddComponentParameter(140, "Style", AlertStyle.Danger);
                builder.AddAttribute(141, "ChildContent", (RenderFragment)(content => content.AddContent(142, L["LoadFailed_History"].Value)));
                builder.CloseComponent();

                builder.OpenComponent<Button>(144);
                builder.AddComponentParameter(145, "Style", ButtonStyle.Secondary);
                // Retry reloads history only; the users list is untouched.
                builder.AddComponentParameter(146, "OnClick", EventCallback.Factory.Create(this, LoadHistoryAsync));
                builder.AddAttribute(147, "ChildContent", (RenderFragment)(content => content.AddContent(148, L["Retry"].Value)));
                builder.CloseComponent();
                return;
            }

            if (_history.Length == 0)
            {
                builder.OpenComponent<Alert>(149);
                builder.AddComponentParameter(150, "Style", AlertStyle.Info);
                builder.AddAttribute(151, "ChildContent", (RenderFragment)(content => content.AddContent(152, L["NoHistory"].Value)));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<Note>(153);
            builder.AddComponentParameter(154, "Text", L["History_Intro"].Value);
            builder.AddComponentParameter(155, "Class", "d-block mb-2");
            builder.CloseComponent();

            // Since the request asks for at most HistoryTop entries, a result of that size may be
            // cut off, so a note says the list is capped.
            if (_history.Length >= HistoryTop)
            {
                builder.OpenComponent<Note>(156);
                builder.AddComponentParameter(157, "Text",
                    LocalizationHelper.LocalizeFormat<UserRoleAssignedUsersDialog>(this, "History_Capped", HistoryTop));
                builder.AddComponentParameter(158, "Class", "d-block mb-2");
                builder.CloseComponent();
            }

            builder.OpenComponent<SimpleTable<UserRoleAssignmentHistoryEntryUi>>(159);
            builder.AddComponentParameter(160, "ShowInPanel", false);
            builder.AddComponentParameter(161, "ShowColumnVisibility", false);
            builder.AddComponentParameter(162, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size25);
            builder.AddComponentParameter(163, "EmptyTableText", L["NoMatchingHistory"].Value);
            // The delegate returns the current _history array, which LoadHistoryAsync replaces as
            // a whole.
            builder.AddComponentParameter(164, "Data",
                new Func<Task<UserRoleAssignmentHistoryEntryUi[]>>(() => Task.FromResult(_history)));
            builder.AddAttribute(165, "Columns", (RenderFragment)RenderHistoryColumns);
            builder.CloseComponent();
        }

        private void RenderHistoryColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<UserRoleAssignmentHistoryEntryUi>>(166);
            builder.AddComponentParameter(167, "Title", L["Col_Date"].Value);
            builder.AddComponentParameter(168, "For", (System.Linq.Expressions.Expression<Func<UserRoleAssignmentHistoryEntryUi, object>>)(x => x.Date));
            builder.AddComponentParameter(169, "Sortable", true);
            builder.AddComponentParameter(170, "Width", (int?)150);
            builder.AddAttribute(171, "ChildContent", (RenderFragment<UserRoleAssignmentHistoryEntryUi>)(entry => cell =>
                cell.AddContent(172, entry.Date.ToLocalTime().ToString("g"))));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<UserRoleAssignmentHistoryEntryUi>>(174);
            builder.AddComponentParameter(175, "Title", L["Col_Action"].Value);
            builder.AddComponentParameter(176, "For", (System.Linq.Expressions.Expression<Func<UserRoleAssignmentHistoryEntryUi, object>>)(x => x.Action));
            builder.AddComponentParameter(177, "Sortable", true);
            builder.AddComponentParameter(178, "Width", (int?)120);
            builder.AddAttribute(179, "ChildContent", (RenderFragment<UserRoleAssignmentHistoryEntryUi>)(entry => cell =>
            {
                cell.OpenElement(180, "span");
                // Assigned entries get a success badge; every other action gets the neutral one.
                cell.AddAttribute(181, "class",
                    "badge " + (entry.Action == UserRoleAssignmentActionUi.Assigned ? "badge-success" : "badge-secondary"));
                cell.AddContent(182, LocalizationHelper.Localize(entry.Action));
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<UserRoleAssignmentHistoryEntryUi>>(184);
            builder.AddComponentParameter(185, "Title", L["Col_User"].Value);
            builder.AddComponentParameter(186, "For", (System.Linq.Expressions.Expression<Func<UserRoleAssignmentHistoryEntryUi, object>>)(x => x.AccountDisplayName));
            builder.AddComponentParameter(187, "Sortable", true);
            builder.AddComponentParameter(188, "Searchable", true);
            builder.AddAttribute(189, "ChildContent", (RenderFragment<UserRoleAssignmentHistoryEntryUi>)(entry => cell =>
                cell.AddContent(190, string.IsNullOrWhiteSpace(entry.AccountDisplayName)
                    ? LocalizationHelper.LocalizeFormat<UserRoleAssignedUsersDialog>(this, "UnknownUser", entry.AccountId)
                    : entry.AccountDisplayName)));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<UserRoleAssignmentHistoryEntryUi>>(192);
            builder.AddComponentParameter(193, "Title", L["Col_By"].Value);
            builder.AddComponentParameter(194, "For", (System.Linq.Expressions.Expression<Func<UserRoleAssignmentHistoryEntryUi, object>>)(x => x.ByName));
            builder.AddComponentParameter(195, "Sortable", true);
            builder.AddComponentParameter(196, "Searchable", true);
            builder.AddAttribute(197, "ChildContent", (RenderFragment<UserRoleAssignmentHistoryEntryUi>)(entry => cell =>
                cell.AddContent(198, RenderBy(entry.ByName, entry.ByUserId))));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<UserRoleAssignmentHistoryEntryUi>>(200);
            builder.AddComponentParameter(201, "Title", L["Col_Source"].Value);
            builder.AddComponentParameter(202, "For", (System.Linq.Expressions.Expression<Func<UserRoleAssignmentHistoryEntryUi, object>>)(x => x.Source));
            builder.AddComponentParameter(203, "Sortable", true);
            builder.AddAttribute(204, "ChildContent", (RenderFragment<UserRoleAssignmentHistoryEntryUi>)(entry => cell =>
                cell.AddContent(205, RenderSource(entry.Source, entry.SourceDetail))));
            builder.CloseComponent();
        }

        /// <summary>
        /// Opens the dialog for a given User Role. Opening is pure navigation - it
        /// never runs the bulk check (that is an explicit, separate action).
        /// </summary>
        public async Task OpenAsync(int userRoleId, string userRoleName)
        {
            // A call that arrives while an open is still in progress is ignored rather than
            // queued.
            if (_isOpening)
            {
                return;
            }

            _isOpening = true;

            try
            {
                // A null role name becomes empty so the title format never receives null.
                _userRoleId = userRoleId;
                _userRoleName = userRoleName ?? string.Empty;
                // Every open starts on the Users tab with both lists cleared, so nothing from a
                // previous role shows, even briefly.
                _tab = DialogTab.Users;
                _isChecking = false;
                _users = Array.Empty<AssignedUserRow>();
                _history = Array.Empty<UserRoleAssignmentHistoryEntryUi>();
                // Set to Loading before the dialog appears so the first render shows the spinner
                // rather than the no-users notice. History stays NotLoaded so its tab loads on
                // first selection.
                _usersState = LoadState.Loading;
                _historyState = LoadState.NotLoaded;
                // Bumping both versions makes any load still running for a previous role drop its
                // result.
                _usersVersion++;
                _historyVersion++;
                _isOpen = true;
                RefreshTabs();
                // Renders with _isOpen true before the dialog is shown, so its content, including
                // the check component, exists when it opens.
                StateHasChanged();

                await _dialog.OpenDialog();
                // The users load runs only after the dialog open has completed; no check is
                // started here.
                await LoadUsersAsync();
            }
            finally
            {
                // Released in finally so a failed open or load does not block later opens.
                _isOpening = false;
            }
        }

        /// <summary>
        /// Returns the component to its closed state and bumps both versions, so loads still in
        /// flight neither write into the closed dialog nor show an error.
        /// </summary>
        private Task OnDialogClosed()
        {
            _isOpen = false;
            _isChecking = false;
            _users = Array.Empty<AssignedUserRow>();
            _history = Array.Empty<UserRoleAssignmentHistoryEntryUi>();
            _usersState = LoadState.NotLoaded;
            _historyState = LoadState.NotLoaded;
            _usersVersion++;
            _historyVersion++;
            StateHasChanged();
            return Task.CompletedTask;
        }

        private async Task LoadUsersAsync()
        {
            // Increments first and keeps the new value as this load's version; any later load,
            // open or close moves the counter past it.
            var version = ++_usersVersion;
            var userRoleId = _userRoleId;
            _usersState = LoadState.Loading;
            StateHasChanged();

            try
            {
                var users = await UserRolesController.GetUserRoleAssignedUsers(OrgItemId, userRoleId);

                // A newer load or a close happened while waiting, so this result is for an old
                // request and is thrown away.
                if (version != _usersVersion)
                {
                    return;
                }

                _users = users.Select(AssignedUserRow.From).ToArray();
                _usersState = LoadState.Loaded;
            }
            catch (Exception exception)
            {
                // A stale load fails silently, so no error is reported for a request nobody is
                // waiting on.
                if (version != _usersVersion)
                {
                    return;
                }

                _users = Array.Empty<AssignedUserRow>();
                _usersState = LoadState.Failed;

                // Reports the failure through ErrorHelper with the localized message; the tab also
                // keeps showing its error alert with a retry button.
                await ErrorHelper.ToastError(Js, exception, L["LoadFailed_Users"]);
            }
            finally
            {
                // finally also runs after the early returns above; the version check keeps stale
                // loads from touching the tabs or forcing a render.
                if (version == _usersVersion)
                {
                    RefreshTabs();
                    StateHasChanged();
                }
            }
        }

        private async Task LoadHistoryAsync()
        {
            var version = ++_historyVersion;
            var userRoleId = _userRoleId;
            _historyState = LoadState.Loading;
            StateHasChanged();

            try
            {
                // Requests at most HistoryTop entries for this role; the result is stored as
                // returned, without rows being mapped.
                var history = await UserRolesController.GetUserRoleAssignmentHistory(
                    OrgItemId, null, userRoleId, HistoryTop);

                if (version != _historyVersion)
                {
                    return;
                }

                _history = history;
                _historyState = LoadState.Loaded;
            }
            catch (Exception exception)
            {
                if (version != _historyVersion)
                {
                    return;
                }

                _history = Array.Empty<UserRoleAssignmentHistoryEntryUi>();
                _historyState = LoadState.Failed;

                await ErrorHelper.ToastError(Js, exception, L["LoadFailed_History"]);
            }
            finally
            {
                if (version == _historyVersion)
                {
                    RefreshTabs();
                    StateHasChanged();
                }
            }
        }

        private async Task OnTabSelected(NavTabItem item)
        {
            // Any item other than the history tab counts as Users, so an unknown item falls back
            // to the users tab.
            var tab = ReferenceEquals(item, _historyTab) ? DialogTab.History : DialogTab.Users;

            // Selecting the tab already shown does nothing, which also avoids a second history
            // load.
            if (tab == _tab)
            {
                return;
            }

            _tab = tab;
            RefreshTabs();

            // History is loaded on demand (capped by the server); switching back just
            // uses the cached result.
            if (tab == DialogTab.History && _historyState == LoadState.NotLoaded)
            {
                await LoadHistoryAsync();
            }
        }

        private void RefreshTabs()
        {
            // The label shows a count only once the list has loaded; while loading or after a
            // failure it shows the plain tab name.
            _usersTab.Text = _usersState == LoadState.Loaded
                ? LocalizationHelper.LocalizeFormat<UserRoleAssignedUsersDialog>(this, "Tab_Users_Count", _users.Length)
                : L["Tab_Users"];
            _usersTab.IsActive = _tab == DialogTab.Users;

            _historyTab.Text = _historyState == LoadState.Loaded
                ? LocalizationHelper.LocalizeFormat<UserRoleAssignedUsersDialog>(this, "Tab_History_Count", _history.Length)
                : L["Tab_History"];
            _historyTab.IsActive = _tab == DialogTab.History;

            _tabItems = new NavTabItem[]
                        {
                            _usersTab,
                            _historyTab
                        };
        }

        private async Task CheckNowAsync()
        {
            // Ignored while a check is running or before the check component has been rendered.
            if (_isChecking || _check is null)
            {
                return;
            }

            // Deleted users are left out of the check.
            var accountIds = _users
                .Where(u => u.IsDeleted == false)
                .Select(u => u.AccountId)
                .ToArray();

            if (accountIds.Length == 0)
            {
                return;
            }

            // The check's progress and result come back through OnRunningChanged and OnFinished
            // rather than through this await.
            await _check.StartAsync(accountIds);
        }

        private Task OnCheckRunningChanged(bool running)
        {
            _isChecking = running;
            StateHasChanged();
            return Task.CompletedTask;
        }

        private async Task OnCheckFinished(UserRolesBulkCheckOutcome outcome)
        {
            // Skips the reload if the dialog was closed while the check was running.
            if (_isOpen)
            {
                await LoadUsersAsync();
            }
        }

        /// <summary>
        /// Treats None (no roles assigned) the same as NotChecked for the summary count and the explaining note.
        /// </summary>
        private static bool IsNotChecked(UserRolesStatusUi status)
        {
            return status == UserRolesStatusUi.NotChecked || status == UserRolesStatusUi.None;
        }

        private string GetStatusText(UserRoleAssignedUserUi user)
        {
            // The Issues text has a singular form only for exactly one issue; any other count,
            // including 0, uses the plural format. Statuses without their own case, such as None,
            // show the not-checked text.
            return user.Status switch
                   {
                       UserRolesStatusUi.Issues => user.IssueCount == 1
                           ? L["Status_Issues_One"].Value
                           : LocalizationHelper.LocalizeFormat<UserRoleAssignedUsersDialog>(
                               this, "Status_Issues_Many", user.IssueCount),
                       UserRolesStatusUi.CouldNotVerify => L["Status_CouldNotVerify"].Value,
                       UserRolesStatusUi.UpToDate => L["Status_UpToDate"].Value,
                       _ => L["Status_NotChecked"].Value
                   };
        }

        private string? GetStatusTooltip(UserRolesStatusUi status)
        {
            // Returns null for up-to-date and issue badges, so Blazor leaves out their title
            // attribute; the other statuses get an explanation.
            return status switch
                   {
                       UserRolesStatusUi.UpToDate or UserRolesStatusUi.Issues => null,
                       UserRolesStatusUi.CouldNotVerify => L["Status_CouldNotVerify_Tooltip"].Value,
                       _ => L["Status_NotChecked_Tooltip"].Value
                   };
        }

        private static string GetStatusClass(UserRolesStatusUi status)
        {
            // Statuses without their own case, including NotChecked and None, share the neutral
            // gray badge.
            return status switch
                   {
                       UserRolesStatusUi.Issues => "badge-warning",
                       UserRolesStatusUi.UpToDate => "badge-success",
                       UserRolesStatusUi.CouldNotVerify => "badge-info",
                       _ => "badge-secondary"
                   };
        }

        /// <summary>
        /// Renders an actor name; automated actors (no user id, or "System") are shown
        /// translated with an explaining tooltip, a missing name is shown as unknown.
        /// </summary>
        private RenderFragment RenderBy(string name, int? userId)
        {
            // The checks run in order: a blank name shows Unknown; otherwise a missing user id or
            // the name "System" in any letter case shows the translated System label with a
            // tooltip; only a named actor with a user id is shown as stored. So "system" with user
            // id 7 still shows as System.
            return builder =>
                   {
                       if (string.IsNullOrWhiteSpace(name))
                       {
                           builder.OpenElement(0, "span");
                           builder.AddAttribute(1, "class", "text-muted");
                           builder.AddContent(2, L["Unknown"]);
                           builder.CloseElement();
                           return;
                       }

                       if (userId.HasValue == false
                           || string.Equals(name, SystemActorName, StringComparison.OrdinalIgnoreCase))
                       {
                           builder.OpenElement(3, "span");
                           builder.AddAttribute(4, "title", L["System_Tooltip"]);
                           builder.AddContent(5, L[SystemActorName]);
                           builder.CloseElement();
                           return;
                       }

                       builder.AddContent(6, name);
                   };
        }

        private RenderFragment RenderSource(UserRoleAssignmentSourceUi source, string? detail)
        {
            return builder =>
                   {
                       // An Unknown source is shown as the muted legacy label, and any other
                       // source is shown as its localized name.
                       if (source == UserRoleAssignmentSourceUi.Unknown)
                       {
                           builder.OpenElement(0, "span");
                           builder.AddAttribute(1, "class", "text-muted");
                           builder.AddContent(2, L["Source_Legacy"]);
                           builder.CloseElement();
                       }
                       else
                       {
                           builder.AddContent(3, LocalizationHelper.Localize(source));
                       }

                       // A non-blank detail text is added on its own small muted line under the
                       // source name, including for the legacy label.
                       if (string.IsNullOrWhiteSpace(detail) == false)
                       {
                           builder.OpenElement(4, "div");
                           builder.AddAttribute(5, "class", "small text-muted");
                           builder.AddContent(6, detail);
                           builder.CloseElement();
                       }
                   };
        }
    }
}
