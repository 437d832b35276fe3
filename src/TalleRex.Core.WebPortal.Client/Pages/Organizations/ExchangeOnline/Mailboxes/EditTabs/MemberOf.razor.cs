/*
 * Edits which distribution groups a mailbox belongs to, keeping the membership as a list of group
 * email addresses in `_model`. PrepareData loads that list and the organization's distribution
 * groups, and BindGroups derives both the dropdown of groups not yet joined and the table rows
 * from them. AddSelection, RemoveGroup and DeleteSelected change only the in-memory email array,
 * then rebind and reload the table, so nothing reaches the server until HandleSubmit sends the
 * whole model. After saving, the page either navigates to the mailbox list or reloads its data.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs
{
    [Authorize]
    [Layout(typeof(Client.Shared.MainLayout))]
    [Route("/organizations/exchange-online/mailboxes/memberof")]
    public partial class MemberOf : EditBase
    {
        protected override Tabs? Tab => Tabs.MemberOf;

        private ExchangeOnlineMailboxMemberOfUi? _model;
        /// <summary>
        /// Full group list, used only to resolve display names and build dropdown options; edits
        /// never change it.
        /// </summary>
        private ExchangeOnlineDistributionGroupTableItemUi[]? _distributionGroups;
        private DropdownSelectorItem<string>[] _groupItems = [];
        private SimpleTable<ExchangeOnlineDistributionGroupTableItemUi>? _table;
        private ExchangeOnlineDistributionGroupTableItemUi[] _rows = [];
        private string? _selectedGroup;
        private bool _saveAndExit;
        private bool _isUpdating;

        protected override async Task PrepareData()
        {
            _model = await ExchangeOnlineMailboxController.GetMailboxMemberOf(OrgItemId, Name ?? string.Empty);

            // Fetched once per PrepareData; every later rebind reuses this array instead of
            // querying again.
            _distributionGroups = await ExchangeOnlineMailboxController.GetExchangeOnlineDistributionGroups(
                OrgItemId, string.Empty, string.Empty, string.Empty, 0, int.MaxValue);

            BindGroups();
        }

        private void BindGroups()
        {
            // Lookup set of current member emails, with empty entries dropped; matching here and
            // below is exact, case-sensitive string equality.
            var taken = new HashSet<string>((_model?.DistributionGroups ?? [])
                .Where(x => !string.IsNullOrEmpty(x)).Select(x => x));

            // Offers only groups that have an email and are not already members; the label falls
            // back to the email when DisplayName is null.
            _groupItems = _distributionGroups?
                .Where(g => !string.IsNullOrEmpty(g.EmailAddress) && !taken.Contains(g.EmailAddress!))
                .Select(g => new DropdownSelectorItem<string>(g.EmailAddress!, g.DisplayName ?? g.EmailAddress!))
                .ToArray() ?? [];

            // Rows keep the model's order. A member email with no matching group still gets a row,
            // for example "x@y" shows as "x@y", so it can still be removed.
            _rows = _model?.DistributionGroups?
                .Where(email => !string.IsNullOrEmpty(email))
                .Select(email =>
                {
                    var match = _distributionGroups?
                        .FirstOrDefault(g => g.EmailAddress == email);

                    return match ?? new ExchangeOnlineDistributionGroupTableItemUi
                    {
                        EmailAddress = email,
                        DisplayName = email
                    };
                })
                .ToArray() ?? [];
        }

        private async Task AddSelection()
        {
            // Does nothing when no group is chosen or the email is already a member, so the list
            // never gains a duplicate.
            if (_model is null || string.IsNullOrEmpty(_selectedGroup)) return;
            if (_model.DistributionGroups is not null &&
                _model.DistributionGroups.Contains(_selectedGroup)) return;

            _model.DistributionGroups = (_model.DistributionGroups ?? [])
                .Append(_selectedGroup)
                .ToArray();

            _selectedGroup = null;

            // Rebind before reloading so the table reads the new `_rows` and the added group
            // leaves the dropdown.
            BindGroups();
            if (_table is not null)
                await _table.Reload();
        }

        private async Task RemoveGroup(string email)
        {
            if (_model?.DistributionGroups is null) return;

            // Drops every occurrence of the email, not just the first.
            _model.DistributionGroups =
                (_model.DistributionGroups ?? []).Where(x => x != email)
                .ToArray();

            BindGroups();
            if (_table is not null)
                await _table.Reload();
        }

        private async Task DeleteSelected()
        {
            if (_model?.DistributionGroups is null) return;
            // An empty selection leaves the model untouched.
            if (_table?.Selected is null || _table.Selected.Count == 0) return;

            // Selected rows are matched by email, and rows without one are ignored.
            var toRemove = new HashSet<string>(_table.Selected
                .Where(x => !string.IsNullOrEmpty(x.EmailAddress))
                .Select(x => x.EmailAddress!));

            _model.DistributionGroups =
                (_model.DistributionGroups ?? [])
                .Where(x => x is null || !toRemove.Contains(x))
                .ToArray();

            BindGroups();
            if (_table is not null)
                await _table.Reload();
        }

        private async Task HandleSubmit()
        {
            try
            {
                _isUpdating = true;
                // The spinner is disposed when this scope ends, including on an exception or the
                // early return.
                await using var spinner = await JsHelper.ShowSpinner(Js);
                if (_model != null)
                {
                    await ExchangeOnlineMailboxController.SaveMailboxMemberOf(OrgItemId, Name ?? string.Empty, _model);
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<MemberOf>(this, "SuccessfullyUpdated"));

                    // The `_saveAndExit` flag decides between leaving for the mailbox list and
                    // staying on the tab.
                    if (_saveAndExit)
                    {
                        NavigationManager.NavigateTo(UrlInfo.BuildUrl(
                            Control.SpaceExchangeServer_EoMailboxes,
                            null,
                            PackageId, OrgItemId),
                            forceLoad: false);
                        return;
                    }

                    // Reloads from the server so the page shows the saved state rather than the
                    // local edits.
                    await PrepareData();
                    if (_table is not null)
                        await _table.Reload();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Cleared in finally so a failed save does not leave the page marked as updating.
                _isUpdating = false;
            }
        }
    }
}
