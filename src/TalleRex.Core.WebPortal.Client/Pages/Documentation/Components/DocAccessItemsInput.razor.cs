/*
 * Code-behind for a Blazor component that edits the list of per-user access grants for a document,
 * each with a period and a UTC start date. The private _accessItems array is the working copy of
 * the AccessItems parameter while authorization is required. Add, delete, update and the
 * authorization toggle each change that copy, push it to the parent through AccessItemsChanged,
 * and then reload the table. Until OnInitializedAsync has loaded the current user and the default
 * period, _isInitializing blocks every edit. The current peer user's own entry cannot be removed
 * or changed through the table selection.
 */
#nullable disable
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Components
{
    public partial class DocAccessItemsInput
    {
        private bool _allowAdd;
        private bool _allowUpdateSelected;
        private bool _allowDeleteSelected;
        private SimpleTable<DocAccessItem> _table;

        private int _selectedPeerId;
        private Client.Shared.Account.PeersSelector _peerSelector;
        private bool _isConfirmingRemoval;
        private int _currentUserId;
        private bool _currentUserIsPeer;
        /// <summary>
        /// Add and remove build a new array, so the reference checks in OnParametersSetAsync and
        /// ConfirmRemoval can tell when the parent has swapped in a different list.
        /// </summary>
        private DocAccessItem[] _accessItems = [];
        /// <summary>
        /// Stays true until OnInitializedAsync has the current user and the default period, so no
        /// edit runs with a zero user id or an unloaded period.
        /// </summary>
        private bool _isInitializing = true;
        private DocAccessPeriod _selectedPeriod = DocAccessPeriod.Hours1;
        private string _currentUserName = "";

        [Parameter] public DocAccessItem[] AccessItems { get; set; } = [];
        [Parameter] public bool IsEditable { get; set; } = true;
        [Parameter] public AuthAccessType EditorAccess { get; set; } = AuthAccessType.Editor;
        [Parameter] public ButtonStyle AddButtonStyle { get; set; } = ButtonStyle.SecondaryGhost;

        [Parameter, EditorRequired]
        public int UserId { get; set; }

        [Parameter]
        public EventCallback<DocAccessItem[]> AccessItemsChanged { get; set; }

        [Parameter]
        public bool IsAuthorizationRequired { get; set; }

        [Parameter]
        public EventCallback<bool> IsAuthorizationRequiredChanged { get; set; }

        [Parameter]
        public bool SmoothConfirmations { get; set; }

        private string AccessContentGroupClass =>
            IsAuthorizationRequired
            ? "doc-access-content-group"
            : "doc-access-content-group d-none";

        [Inject] private IJSRuntime Js { get; set; }
        [Inject] private IconsService Icons { get; set; }
        [Inject] private AuthStateProvider AuthState { get; set; }
        [Inject] private IDocController Doc { get; set; }

        /// <summary>
        /// The expiry is StartDate plus the helper's hour count for the period, then converted to
        /// local time. For example, a 24-hour period starting at 08:00 UTC shows 08:00 UTC of the
        /// next day in the user's zone. Forever shows the localized "Never" instead.
        /// </summary>
        private string GetExpirationString(DocAccessItem item) =>
            item.Period == DocAccessPeriod.Forever
                ? LocalizationHelper.Localize<DocAccessItemsInput>(this, "Never")
                : item.StartDate
                    .AddHours(DocumetationHelper.Hours(item.Period))
                    .ToLocalTime()
                    .ToString(System.Globalization.CultureInfo.CurrentCulture);

        /// <summary>
        /// Compares in UTC, which matches the DateTime.UtcNow that new entries get. A row turns red
        /// as soon as now reaches its expiry, and Forever rows never do.
        /// </summary>
        private string GetRowClass(DocAccessItem item) =>
            item.Period != DocAccessPeriod.Forever &&
            DateTime.UtcNow >= item.StartDate.AddHours(DocumetationHelper.Hours(item.Period))
                ? "text-danger"
                : "";

        private void UpdateButtonsDisabled()
        {
            // The "== true" makes a null table count as no selection. Delete and update are only
            // enabled when at least one selected row belongs to someone other than the current
            // user.
            _allowDeleteSelected =
                IsEditable &&
                !_isInitializing &&
                _table?.Selected.Any(item => item.UserId != _currentUserId) == true;
            _allowUpdateSelected = _allowDeleteSelected;
            // A peer id of zero or below means nothing is picked in the selector.
            _allowAdd = IsEditable && !_isInitializing && _selectedPeerId > 0;
        }

        private async Task OnPeerSelected(int peerId)
        {
            _selectedPeerId = peerId;
            UpdateButtonsDisabled();
            await Task.CompletedTask;
        }

        private async Task TableSelectedChanged()
        {
            UpdateButtonsDisabled();
            await Task.CompletedTask;
        }


        private void OnPeriodChanged(DocAccessPeriod? period)
        {
            // A cleared period falls back to Hours1.
            _selectedPeriod = period.GetValueOrDefault(DocAccessPeriod.Hours1);
        }

        private async Task OnDeleteClick(int userId)
        {
            if (!IsEditable || _isInitializing || userId == _currentUserId)
                return;

            if (!await ConfirmRemoval())
                return;

            // Removes every entry for that user, not just the first one.
            _accessItems = _accessItems.Where(o => o.UserId != userId).ToArray();
            await OnAccessItemsChanged(_accessItems);
            await _table.Reload();
        }

        private async Task Add()
        {
            if (!IsEditable || _isInitializing || _selectedPeerId <= 0)
                return;

            // Dropping any existing entry for the peer before appending keeps one entry per user,
            // so adding again replaces the old grant. For example, re-adding peer 7 leaves a
            // single entry with the chosen period and a new start time. Adding yourself always
            // grants Forever, whatever period is chosen.
            _accessItems = _accessItems
                .Where(o => o.UserId != _selectedPeerId)
                .Append(new DocAccessItem
                {
                    UserId = _selectedPeerId,
                    UserName = _peerSelector?.SelectedLabel ?? "",
                    Period = _selectedPeerId == _currentUserId
                        ? DocAccessPeriod.Forever
                        : _selectedPeriod,
                    StartDate = DateTime.UtcNow
                })
                .ToArray();
                
            await OnAccessItemsChanged(_accessItems);
            await _table.Reload();
        }

        private async Task DeleteSelected()
        {
            if (!IsEditable || _isInitializing || _table == null)
                return;

            // The current user's own row is left out, and if nothing else is selected the method
            // returns without showing a dialog.
            var selectedIds = _table.Selected
                .Where(item => item.UserId != _currentUserId)
                .Select(item => item.UserId)
                .ToHashSet();

            if (selectedIds.Count == 0)
                return;

            if (!await ConfirmRemoval())
                return;

            _accessItems = _accessItems.Where(o => !selectedIds.Contains(o.UserId)).ToArray();
            await OnAccessItemsChanged(_accessItems);
            await _table.Reload();
        }

        private async Task UpdateSelected()
        {
            if (!IsEditable || _isInitializing || _table == null)
                return;

            // Changes the selected items in place and then sends the same _accessItems reference
            // to the parent, unlike add and delete, which build a new array.
            foreach (var item in _table.Selected.Where(item => item.UserId != _currentUserId))
            {
                item.StartDate = DateTime.UtcNow;
                item.Period = _selectedPeriod;
            }

            await OnAccessItemsChanged(_accessItems);
            await _table.Reload();
        }

        private async Task<bool> ConfirmRemoval()
        {
            // Guards against a second dialog: a call made while one is already open is treated as
            // declined.
            if (_isConfirmingRemoval)
                return false;

            _isConfirmingRemoval = true;
            // These values are taken before the await. After the dialog closes, the removal only
            // counts if the component is still editable and the parent has not changed UserId or
            // replaced the AccessItems array in the meantime.
            var accessItems = AccessItems;
            var userId = UserId;

            try
            {
                return await JsHelper.Confirm(
                           Js,
                           LocalizationHelper.Localize<DocAccessItemsInput>(this, "ConfirmRemoveAccess"),
                           Icons.Class(Dto.Common.IconUi.DeleteFile3),
                           smoothAnimation: SmoothConfirmations) &&
                       IsEditable &&
                       UserId == userId &&
                       AccessItems == accessItems;
            }
            finally
            {
                _isConfirmingRemoval = false;
            }
        }

        private async Task OnAccessItemsChanged(DocAccessItem[] value)
        {
            // Sets the local parameter to the sent value, so AccessItems matches _accessItems
            // before the parent renders again.
            AccessItems = value;
            await AccessItemsChanged.InvokeAsync(value);
        }

        private async Task OnIsAuthorizationRequiredChanged(bool value)
        {
            if (!IsEditable || _isInitializing)
                return;

            IsAuthorizationRequired = value;

            // When authorization is switched on, a peer user who has no entry is given Forever
            // access, so they are not shut out of the document.
            if (value && _currentUserIsPeer && _accessItems.All(o => o.UserId != _currentUserId))
            {
                _accessItems = _accessItems
                    .Append(new DocAccessItem
                    {
                        UserId = _currentUserId,
                        UserName = _currentUserName,
                        Period = DocAccessPeriod.Forever,
                        StartDate = DateTime.UtcNow
                    })
                    .ToArray();
            }

            // When authorization is switched off, the parent gets an empty list, but _accessItems
            // keeps its entries. Switching it back on sends those same entries again.
            await OnAccessItemsChanged(value ? _accessItems : []);
            await IsAuthorizationRequiredChanged.InvokeAsync(value);

            if (value)
                await _table.Reload();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Takes the parent's list only while authorization is required and only when the
            // parent passes a different array reference. This way the component's own edits, which
            // already match, do not cause an extra reload.
            if (IsAuthorizationRequired && _accessItems != AccessItems)
            {
                _accessItems = AccessItems;
                if (_table != null)
                    await _table.Reload();
            }

            UpdateButtonsDisabled();
            await base.OnParametersSetAsync();
        }

        protected override async Task OnInitializedAsync()
        {
            // Users who are not peers keep _currentUserId at zero, so entries with UserId zero are
            // then treated as the current user's.
            if (IsAuthorizationRequired)
                _accessItems = AccessItems;

            var currentUser = await AuthState.GetCurrentUser();
            if (currentUser.IsPeer)
            {
                _currentUserId = currentUser.UserId ?? 0;
                _currentUserIsPeer = true;
                _currentUserName = currentUser.UserName ?? "";
            }

            // Fetches the default period for the target UserId before the editing controls are
            // enabled.
            _selectedPeriod = await Doc.GetDefaultPeerAccessHours(UserId);
            _isInitializing = false;
            UpdateButtonsDisabled();
            await base.OnInitializedAsync();
        }
    }
}
