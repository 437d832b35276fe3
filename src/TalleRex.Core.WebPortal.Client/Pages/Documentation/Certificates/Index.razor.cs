/*
 * Shows one user's certificates in a paged table and runs the row actions on them. The user id
 * comes from the userId query value, and the user's info is fetched again only when that id
 * changes. A stale fetch is dropped. The tag and disabled-row filters are kept in fields, and the
 * table reads them through the Filter property each time it loads through GetCertificatesAsync.
 * Delete, disable and enable each ask for confirmation in the browser, then call the certificates
 * controller under a spinner, toast the result and reload the table. Errors are toasted instead of
 * thrown.
 */
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates
{
    /// <summary>
    /// Razor page for displaying certificate documentation
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/documentation/certificates/index")]
    public partial class Index : ComponentBase
    {
        /// <summary>
        /// Users controller
        /// </summary>
        [Inject]
        private IUsersController Users { get; set; } = null!;

        /// <summary>
        /// Localization
        /// </summary>
        [Inject]
        private IStringLocalizer<Index> Loc { get; set; } = null!;

        /// <summary>
        /// JsRuntime
        /// </summary>
        [Inject]
        private IJSRuntime Js { get; set; } = null!;

        /// <summary>
        /// DocCertificates controller
        /// </summary>
        [Inject]
        private IDocCertificatesController DocCertificates { get; set; } = null!;

        /// <summary>
        /// User id
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        /// <summary>
        /// Info of the user whose id is in _loadedUserId; null while that user's info is being
        /// fetched.
        /// </summary>
        private UserUi? _user;
        private SimpleTable<DocCertificateRow> _table = null!;
        private DocAccessRequestCreationModal _accessCreationModal = null!;
        private List<DocTag> FilterByTags { get; set; } = [];
        /// <summary>
        /// Id whose info is held in _user, or null when no fetch has finished for the current id;
        /// OnParametersSetAsync compares it with UserId to skip fetching again.
        /// </summary>
        private int? _loadedUserId;
        private bool _showDisabled;

        private SimpleTable<DocCertificateRow> Table => _table;

        /// <summary>
        /// Built anew on every read, so each table load sends the current UserId, disabled flag and
        /// tags.
        /// </summary>
        private DocCertificateTablePagedFilter Filter => new()
        {
            UserId = UserId,
            ShowDisabled = _showDisabled,
            Tags = FilterByTags
        };

        /// <inheritdoc />
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // On first render this is null, which never equals an int, so the first call always
            // fetches; after user 5 has loaded, setting userId=5 again returns here without a
            // fetch.
            if (_loadedUserId == UserId)
            {
                return;
            }

            // Clearing the user first hides the role-dependent toolbar parts while the new user's
            // info is awaited, so they never show with the previous user's role. The id is unmarked
            // too, so switching back to the loaded id before this fetch ends loads it again.
            _user = null;
            _loadedUserId = null;
            // Filters belong to the previous user's list and are reset so the new user's table
            // starts unfiltered.
            _showDisabled = false;
            FilterByTags = [];
            // Captured before the await so it can be compared with UserId once the fetch returns.
            var requestedUserId = UserId;
            var user = await Users.GetUserInfo(requestedUserId);
            // A newer user id may have arrived while this fetch was pending; its result is dropped
            // so it cannot replace the newer user's info.
            if (requestedUserId != UserId)
            {
                return;
            }

            _user = user;
            _loadedUserId = requestedUserId;
        }

        /// <summary>
        /// The user id goes into the route built by UrlInfo, and the certificate id is passed as a
        /// query value.
        /// </summary>
        private string BuildEditUrl(int id)
        {
            return UrlInfo.BuildUrl(Control.DocumentationCertificates_Edit, UserId,
                queryParams: new QueryParams
                {
                    { QueryParam.DocumentationCertificates_CertificateId, $"{id}" },
                });
        }

        /// <summary>
        /// Reloading makes the table call GetCertificatesAsync, which picks up the new tags through
        /// Filter.
        /// </summary>
        private async Task OnTagsFilterChanged(List<DocTag> tags)
        {
            FilterByTags = tags;
            await _table.Reload(true);
        }

        private async Task ShowDisabledChanged(bool val)
        {
            _showDisabled = val;
            await Table.Reload(true);
        }

        private async Task Disable(DocCertificateRow row)
        {
            await OnDisableClick(row.Id, row.Description);
        }

        private async Task Delete(DocCertificateRow row)
        {
            await OnDeleteClick(row.Id, row.Description);
        }

        private async Task OnDeleteClick(int id, string title)
        {
            // The row description fills the localized message; when the user cancels, nothing is
            // called and the table is left unchanged.
            if (await JsHelper.Confirm(Js, string.Format(CultureInfo.CurrentCulture, Loc["ConfirmDelete"], title)))
            {
                try
                {
                    // The spinner is disposed when the block exits, even on an exception, so it is
                    // gone before the error toast appears.
                    await using (await JsHelper.ShowSpinner(Js))
                    {
                        await DocCertificates.Delete(id);
                        await JsHelper.ToastSuccess(Js);
                        await Table.Reload(true);
                    }
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
        }

        private async Task OnDisableClick(int id, string title)
        {
            if (await JsHelper.Confirm(Js, string.Format(CultureInfo.CurrentCulture, Loc["ConfirmDisable"], title)))
            {
                try
                {
                    await using (await JsHelper.ShowSpinner(Js))
                    {
                        await DocCertificates.Disable(id);
                        await JsHelper.ToastSuccess(Js);
                        // The argument is true only while disabled rows are hidden.
                        await Table.Reload(!_showDisabled);
                    }
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
        }

        private async Task OnEnableClick(int id, string title)
        {
            if (await JsHelper.Confirm(Js, string.Format(CultureInfo.CurrentCulture, Loc["ConfirmEnable"], title)))
            {
                try
                {
                    await using (await JsHelper.ShowSpinner(Js))
                    {
                        await DocCertificates.Enable(id);
                        await JsHelper.ToastSuccess(Js);
                        // Same argument as after disabling: true only while disabled rows are
                        // hidden.
                        await Table.Reload(!_showDisabled);
                    }
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
        }

        private async Task RequestAccess(int id)
        {
            // The modal is opened for this certificate id with the certificate item type.
            await _accessCreationModal.OpenDialog(id, DocItemType.Certificate, false);
        }

        private async Task OnAccessRequestSuccess()
        {
            await JsHelper.ToastSuccess(Js);
            // Unlike the other reloads, this one passes no argument to Reload.
            await Table.Reload();
        }

        private static string? GetRowClass(DocCertificateRow row)
        {
            // Only disabled rows get the extra CSS class; others get none.
            return row.IsDisabled ? "certificate-row--disabled" : null;
        }

        private static string DisplayValue(string? value)
        {
            // Null, empty or whitespace-only values show as an em dash.
            return string.IsNullOrWhiteSpace(value) ? "—" : value!;
        }

        private static string FormatDate(DateTime value)
        {
            // Converted to local time, then formatted with the culture's general short date and
            // short time pattern.
            return value.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Returns the CSS class, icon, label, tooltip and formatted local date for a certificate's
        /// expiry badge. The formatted date is null only when there is no expiry.
        /// </summary>
        private (string Class, string Icon, string Text, string Title, string? Date) GetExpiryPresentation(DateTime? expires)
        {
            if (expires == null)
            {
                return (
                    "certificate-expiry-badge certificate-expiry-badge--none",
                    "brilalin-time",
                    Loc["NoExpiration"],
                    Loc["NoExpiration"],
                    null);
            }

            // The expiry and DateTime.Now are both in local time, so the comparisons below are
            // made in one time zone.
            var localExpires = expires.Value.ToLocalTime();
            var formatted = localExpires.ToString("g", CultureInfo.CurrentCulture);
            var title = string.Format(CultureInfo.CurrentCulture, Loc["ExpiresOn"], formatted);

            var now = DateTime.Now;
            // An expiry strictly before the current moment counts as expired.
            if (localExpires < now)
            {
                return (
                    "certificate-expiry-badge certificate-expiry-badge--expired",
                    "brilalin-danger",
                    Loc["Expired"],
                    title,
                    formatted);
            }

            // The bound is inclusive: an expiry exactly 30 days ahead shows as expiring soon, and
            // one a minute later shows as valid.
            if (localExpires <= now.AddDays(30))
            {
                return (
                    "certificate-expiry-badge certificate-expiry-badge--soon",
                    "brilalin-time",
                    Loc["ExpiringSoon"],
                    title,
                    formatted);
            }

            return (
                "certificate-expiry-badge certificate-expiry-badge--valid",
                "brilalin-check",
                Loc["Valid"],
                title,
                formatted);
        }

        private string GetAuthorizationTitle(bool isAuthorizationRequired)
        {
            return isAuthorizationRequired
                ? Loc["AuthorizationRequired"]
                : Loc["AuthorizationNotRequired"];
        }

        /// <summary>
        /// Merges the table's paging filter with the page's Filter into one request, then converts
        /// the controller's reply into table data.
        /// </summary>
        private async Task<SimpleTablePagedData<DocCertificateRow>> GetCertificatesAsync(SimpleTablePagedFilter filter)
        {
            try
            {
                return await TableDataHelper.ForSimpleTable(
                    DocCertificates.GetCertificates(TableDataHelper.ToDto(filter, Filter)));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }

            // Reached only after an error has been toasted; the table then shows an empty page
            // instead of failing.
            return new SimpleTablePagedData<DocCertificateRow> { Data = [] };
        }
    }
}
