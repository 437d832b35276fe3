using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Connectors;
using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Integrations
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/organization/integrations")]
    public partial class Index : ComponentBase
    {
        /// <summary>
        /// Starts true so the first render shows the spinner, not empty grids.
        /// </summary>
        private bool _isLoading = true;

        // Per-grid reference. Each grid calls its proxy member via a
        // Func<Task<T[]>> data delegate; the per-grid GetXAsync method is the
        // single atom behind that delegate.
        //
        // reloadGridsAsync() below calls SimpleTable.Reload(false) on every
        // grid ref.
        private SimpleTable<ConnectorConnectionUi> _connectionsTable = null!;
        private SimpleTable<ConnectorLicenseUi> _licensesTable = null!;
        private SimpleTable<ConnectorRecommendationUi> _recommendationsTable = null!;
        private SimpleTable<ConnectorSharedStorageUi> _sharedStorageTable = null!;

        // Data fetched on init.
        private ConnectorTypeUi[] _types = [];
        private ConnectorStoragePositionUi[] _storagePositions = [];

        // True when the org has any shared-storage drive (any status). Operators
        // selling by seat without storage positions still get the abandoned-drive
        // view, so the storage section shows on this flag as well as on position data.
        private bool _hasSharedStorage;

        // Per-row Test in-flight tracking — only the clicked button spins.
        private int? _testingId;
        private bool _isResyncing;

        // Result of the Test button on a connection row or of the consent callback,
        // rendered as alerts above the connections grid.
        private string? _message;
        private string? _error;

        // ---- SSO ----

        // Connectors that support SSO: a per-connection column and a detail dialog;
        // the column shows only when at least one connection supports it.
        private bool _showSsoColumn;
        private ModalDialog? _ssoDialog;
        private ConnectorSsoUi? _ssoDetail;
        private int? _ssoDetailId;
        private bool _isCheckingSso;
        private bool _isProvisioningSso;
        private string? _ssoMessage;
        private string? _ssoError;
        private ConnectorSsoUi[] _ssoStatuses = [];
        private ConnectorSsoProvisionUi _ssoProvision = new();

        // Days before certificate expiry from which the SSO column shows the remaining time.
        private const int SsoExpiryWarningDays = 42;

        // Show the license "name" column only when at least one license carries
        // a label distinct from its SKU. Some publishers conflate the two and
        // the column is then redundant.
        private bool _showLicenseNameColumn;

        [Inject] protected IConnectorsController Proxy { get; set; } = null!;
        [Inject] protected IJSRuntime JS { get; set; } = null!;
        [Inject] protected NavigationManager NavigationManager { get; set; } = null!;
        [Inject] protected IconsService Icons { get; set; } = null!;

        [Parameter, SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

        // Stamped onto the URL by the consent callback; turned into a result banner
        // once the page has loaded.
        [Parameter, SupplyParameterFromQuery(Name = "consent")] public string? Consent { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "consentError")] public string? ConsentError { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "consentConnector")] public string? ConsentConnector { get; set; }

        protected override async Task OnInitializedAsync()
        {
            _isLoading = true;

            try
            {
                _types = await Proxy.GetAvailableConnectorTypes();
                // Licenses + Recommendations are fetched by their per-grid Data
                // delegates. The storage and SSO preflights are awaited so the
                // storage section and the SSO column know immediately whether to
                // render. Both swallow failures — the parts just don't show.
                await loadStorageAsync();
                await loadSsoAsync();
            }
            catch (Exception ex)
            {
                // Only the connector-type fetch can reach here. The storage and SSO preflights
                // catch their own failures.
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isLoading = false;
            }

            // Runs after loading even if it failed, so the consent result is still reported.
            applyConsentOutcome();
        }

        private void applyConsentOutcome()
        {
            if (string.IsNullOrEmpty(Consent))
            {
                return;
            }

            var who = ConsentConnector ?? string.Empty;

            switch (Consent)
            {
                case "granted":
                    // An empty or missing connector name falls back to the generic text.
                    _message = who.Length == 0
                        ? LocalizationHelper.Localize<Index>(this, "Consent_Granted")
                        : LocalizationHelper.LocalizeFormat<Index>(this, "Consent_Granted_For", who);
                    break;

                case "denied":
                    _error = who.Length > 0
                        ? LocalizationHelper.LocalizeFormat<Index>(this, "Consent_Denied_For", who, ConsentError ?? string.Empty)
                        : LocalizationHelper.LocalizeFormat<Index>(this, "Consent_Denied", ConsentError ?? string.Empty);
                    break;

                // Any value other than "granted" or "denied" is treated as a failed consent.
                default:
                    _error = LocalizationHelper.Localize<Index>(this, "Consent_Failed");
                    break;
            }

            // Strip the consent parameters so a refresh doesn't replay the banner.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_OrganizationIntegrations, UserId, PackageId, OrgItemId), forceLoad: false, replace: true);
        }

        // Edit / Add URL for the given connection — connectionId <= 0 builds the URL
        // without an item id (Add).
        private string EditUrl(
            int connectionId)
        {
            // Passing 0 or a negative id produces the Add URL, with no item id.
            return UrlInfo.BuildUrl(
                Consts.Control.SpaceExchangeServer_OrganizationIntegrationEdit,
                UserId,
                PackageId,
                OrgItemId,
                connectionId <= 0 ? null : new QueryParams { { QueryParam.ItemId, connectionId.ToString(CultureInfo.InvariantCulture) } });
        }

        private string TypeName(string connectorKey)
        {
            // Lookup ignores case. An unknown key shows the raw key itself.
            return _types.FirstOrDefault(t => string.Equals(t.ConnectorKey, connectorKey, StringComparison.OrdinalIgnoreCase))?.DisplayName ?? connectorKey;
        }

        // Storage preflight (positions for the panel + whether any shared drive
        // exists). On failure the section quietly disappears — this snapshot is
        // informational.
        private async Task loadStorageAsync()
        {
            try
            {
                _storagePositions = await Proxy.GetStoragePositions(OrgItemId);

                // The shared-storage grid fetches the same list through
                // GetSharedStorageAsync; this call only decides whether the
                // section shows.
                var drives = await Proxy.GetSharedStorage(OrgItemId);
                // Any drive counts, whatever its status.
                _hasSharedStorage = drives.Length > 0;
            }
            catch (Exception)
            {
                // On failure both values reset, so a stale snapshot from an earlier load never
                // keeps the section visible.
                _storagePositions = [];
                _hasSharedStorage = false;
            }
        }

        // ----- Per-grid Data providers (Func<Task<T[]>>) --------------------
        //
        // Each grid's Data delegate resolves to the matching proxy call,
        // so reloads always reflect the server's current state.

        private async Task<ConnectorSharedStorageUi[]> GetSharedStorageAsync()
        {
            return await Proxy.GetSharedStorage(OrgItemId);
        }

        // ---- SSO -------------------------------------------------------------

        // SSO status preflight. Like the shared-storage preflight, a failure hides
        // the SSO column rather than breaking the page.
        private async Task loadSsoAsync()
        {
            try
            {
                _ssoStatuses = await Proxy.GetSsoStatus(OrgItemId);
                // The column shows as soon as one connection supports SSO. Unsupported rows then
                // show a dash whose tooltip carries the reason.
                _showSsoColumn = _ssoStatuses.Any(s => s.IsSupported);
            }
            catch (Exception)
            {
                _ssoStatuses = [];
                _showSsoColumn = false;
            }
        }

        private ConnectorSsoUi? SsoFor(int connectionId)
        {
            return _ssoStatuses.FirstOrDefault(s => s.ConnectionId == connectionId);
        }

        /// <summary>
        /// Open the detail dialog for a connection and refresh its status right away.
        /// </summary>
        private async Task openSsoAsync(
            ConnectorConnectionUi connection)
        {
            _ssoDetailId = connection.Id;
            _ssoDetail = SsoFor(connection.Id);
            _ssoMessage = null;
            _ssoError = null;
            // A fresh provisioning model for each opening, prefilled with "<connection name> SSO"
            // as the profile name.
            _ssoProvision = new ConnectorSsoProvisionUi
            {
                OrgItemId = OrgItemId,
                ConnectionId = connection.Id,
                DisplayName = connection.DisplayName + " SSO"
            };

            // Open first so the dialog shows a spinner, or the cached status, while the refresh
            // runs. The refresh relies on _ssoDetailId set above.
            await _ssoDialog!.OpenDialog();

            await refreshSsoAsync();
        }

        private void closeSsoDetail()
        {
            // Clearing the id makes any refresh still in flight discard its result.
            _ssoDetail = null;
            _ssoDetailId = null;
            _ssoMessage = null;
            _ssoError = null;
        }

        /// <summary>
        /// Re-read the SSO status of the connection shown in the dialog and update
        /// both the dialog and its grid row.
        /// </summary>
        private async Task refreshSsoAsync()
        {
            // Nothing to refresh when no dialog connection is set. The in-flight flag also stops a
            // second concurrent check from the Ok button.
            if (_ssoDetailId is not { } connectionId || _isCheckingSso)
            {
                return;
            }

            _isCheckingSso = true;
            _ssoError = null;
            // Render now so the spinner appears before the network call.
            StateHasChanged();

            try
            {
                var refreshed = await Proxy.RefreshSsoStatus(OrgItemId, connectionId);
                // The dialog may have been closed or switched to another connection while
                // awaiting. A late result is dropped then, and the grid row keeps its old status
                // too.
                if (refreshed != null && _ssoDetailId == connectionId)
                {
                    _ssoDetail = refreshed;
                    // Replace only the matching entry. A connection missing from the preflight
                    // list is not added, so its grid cell stays unchanged.
                    _ssoStatuses = _ssoStatuses.Select(s => s.ConnectionId == connectionId ? refreshed : s).ToArray();
                }
            }
            catch (Exception ex)
            {
                // An error from an earlier connection is shown only if that connection's dialog is
                // still open.
                if (_ssoDetailId == connectionId)
                {
                    _ssoError = errorText(ex);
                }
            }
            finally
            {
                _isCheckingSso = false;
                StateHasChanged();
            }
        }

        private async Task provisionSsoAsync()
        {
            // Ignore clicks while a provisioning call is still running.
            if (_isProvisioningSso)
            {
                return;
            }

            if (!await JsHelper.ConfirmYesNo(
                    JS,
                    LocalizationHelper.LocalizeFormat<Index>(this, "Confirm_SsoProvision", _ssoProvision.DisplayName ?? string.Empty),
                    Icons.Class(Dto.Common.IconUi.Lock)))
            {
                return;
            }

            _isProvisioningSso = true;
            _ssoError = null;
            _ssoMessage = null;

            try
            {
                var result = await Proxy.ProvisionSso(_ssoProvision);
                if (result.Success)
                {
                    _ssoMessage = result.Message;
                    // Re-read after success so the dialog reflects the new configuration. Once the
                    // health is no longer NotConfigured, the provisioning form hides.
                    await refreshSsoAsync();
                }
                else
                {
                    _ssoError = result.Message;
                }
            }
            catch (Exception ex)
            {
                _ssoError = errorText(ex);
            }
            finally
            {
                _isProvisioningSso = false;
            }
        }

        private static string ssoPillClass(
            ConnectorSsoHealthUi health)
        {
            return health switch
            {
                ConnectorSsoHealthUi.Healthy => "connectors-pill--success",
                ConnectorSsoHealthUi.Expiring => "connectors-pill--warning",
                ConnectorSsoHealthUi.Unknown => "connectors-pill--warning",
                ConnectorSsoHealthUi.Broken => "connectors-pill--danger",
                _ => "connectors-pill--muted"
            };
        }

        private static string dash(string? value)
        {
            // Null and empty values both render as an em dash.
            return string.IsNullOrEmpty(value) ? "—" : value!;
        }

        private async Task<ConnectorConnectionUi[]> GetConnectionsAsync()
        {
            return await Proxy.GetConnections(OrgItemId);
        }

        private async Task<ConnectorLicenseUi[]> GetLicensesAsync()
        {
            var rows = await Proxy.GetLicenses(OrgItemId);
            // Recomputed on every grid fetch, so the Name column follows the current rows. An
            // empty list hides it.
            _showLicenseNameColumn = rows.Any(l => !string.Equals(l.Sku, l.Name, StringComparison.OrdinalIgnoreCase));
            return rows;
        }

        private async Task<ConnectorRecommendationUi[]> GetRecommendationsAsync()
        {
            return await Proxy.GetRecommendations(OrgItemId);
        }

        // Links from a recommendation to the deleted-user or the edit-user page of
        // the account in this organization.
        private string DeletedUserUrl(
            int accountId)
        {
            return UrlInfo.BuildUrl(
                Consts.Control.SpaceExchangeServer_ViewDeletedUser,
                null,
                PackageId,
                OrgItemId,
                new QueryParams { { QueryParam.AccountId, accountId.ToString(CultureInfo.InvariantCulture) } });
        }

        private string UserUrl(
            int accountId)
        {
            return UrlInfo.BuildUrl(
                Consts.Control.SpaceExchangeServer_EditUser,
                null,
                PackageId,
                OrgItemId,
                new QueryParams { { QueryParam.AccountId, accountId.ToString(CultureInfo.InvariantCulture) } });
        }

        private async Task resyncAsync()
        {
            _isResyncing = true;
            _message = null;
            _error = null;

            try
            {
                var result = await Proxy.SyncOrganization(OrgItemId);
                // Grids reload whether or not the sync reported success, since a partial sync can
                // still change data.
                await reloadGridsAsync();
                // Server result lines are joined into one toast. With no lines, a generic "no
                // connections" text is used.
                string msg = result.Lines.Length > 0 ? string.Join(" ", result.Lines) : LocalizationHelper.Localize<Index>(this, "Success_ResyncedNoConnections");
                if (result.Success)
                {
                    await JsHelper.ToastSuccess(JS, msg);
                }
                else
                {
                    await JsHelper.ToastError(JS, msg);
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Index>(this, "Error_ResyncFailed"));
            }
            finally
            {
                _isResyncing = false;
            }
        }

        // Refresh the storage and SSO snapshots, then reload every grid in
        // parallel. Used after Delete and Resync.
        private async Task reloadGridsAsync()
        {
            // Snapshots are refreshed first so the storage section and the SSO column reflect the
            // new state before any grid reloads.
            await loadStorageAsync();
            await loadSsoAsync();

            // Render before collecting table refs, so a storage section that has just appeared has
            // its table created. On that first render its grid fetches for itself.
            StateHasChanged();

            var tasks = new List<Task>();
            // A ref stays null until its table has rendered. The shared-storage table only exists
            // while the storage section is shown.
            if (_connectionsTable != null)   tasks.Add(_connectionsTable.Reload(false));
            if (_licensesTable != null)      tasks.Add(_licensesTable.Reload(false));
            if (_recommendationsTable != null) tasks.Add(_recommendationsTable.Reload(false));
            if (_sharedStorageTable != null) tasks.Add(_sharedStorageTable.Reload(false));
            // Reloads run in parallel without the loading overlay, so the current rows stay
            // visible until replaced.
            await Task.WhenAll(tasks);
        }

        private async Task deleteAsync(ConnectorConnectionUi c)
        {
            if (!await JsHelper.ConfirmYesNo(JS, LocalizationHelper.LocalizeFormat<Index>(this, "Confirm_Delete", c.DisplayName), Icons.Class(Dto.Common.IconUi.ActionsDelete)))
            {
                return;
            }

            _error = null;
            _message = null;

            try
            {
                await Proxy.DeleteConnection(OrgItemId, c.Id);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.LocalizeFormat<Index>(this, "Success_DeletedName", c.DisplayName));
                // Reload only after a successful delete. A failure leaves the grids untouched.
                await reloadGridsAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Index>(this, "Error_DeleteFailed"));
            }
        }

        private async Task testAsync(
            ConnectorConnectionUi c)
        {
            // One id for all rows: the clicked button spins, and every Test button is disabled
            // until it finishes.
            _testingId = c.Id;
            _error = null;
            _message = null;

            try
            {
                var result = await Proxy.TestConnection(OrgItemId, c.Id);
                if (result.Success)
                {
                    _message = LocalizationHelper.LocalizeFormat<Index>(this, "Test_OkName", c.DisplayName, result.Message);
                }
                else
                {
                    _error = LocalizationHelper.LocalizeFormat<Index>(this, "Test_FailName", c.DisplayName, result.Message);
                }
            }
            catch (Exception ex)
            {
                _error = errorText(ex);
            }
            finally
            {
                _testingId = null;
            }
        }

        // ---- Inline-text helpers ----

        // Convert plain text into a MarkupString with every http(s) URL turned into an
        // anchor. HTML-encodes all segments so user-supplied text (which can
        // contain &, <, >) renders safely.
        private static MarkupString Linkify(
            string? text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new MarkupString(string.Empty);
            }

            var sb = new StringBuilder();

            var lastEnd = 0;

            foreach (Match m in UrlPattern.Matches(text))
            {
                // Text between matches is HTML-encoded, because the result is emitted as markup.
                sb.Append(HtmlEncoder.Default.Encode(text[lastEnd..m.Index]));

                // Strip trailing punctuation that usually closes a sentence or bracket rather than
                // belonging to the URL.
                var raw = m.Value.TrimEnd('.', ',', ';', ':', ')', ']', '}', '\'', '"');
                // The same encoded string serves as both href and visible text, so a raw quote or
                // angle bracket cannot break out of the attribute.
                var href = HtmlEncoder.Default.Encode(raw);
                sb.Append("<a href=\"").Append(href)
                  .Append("\" target=\"_blank\" rel=\"noopener noreferrer\">")
                  .Append(href).Append("</a>");
                lastEnd = m.Index + raw.Length;
            }

            sb.Append(HtmlEncoder.Default.Encode(text[lastEnd..]));
            return new MarkupString(sb.ToString());
        }

        // ---- Cell formatters ----

        private static string money(decimal? value, string currency)
        {
            // Two fixed decimals in the current culture, followed by the currency code. 12.5 with
            // "EUR" gives "12.50 EUR". Null renders as a dash.
            return value == null ? "—" : $"{value.Value.ToString("0.00")} {currency}";
        }

        private static string bytes(long? value)
        {
            // Null or negative sizes render as a dash.
            if (value == null || value < 0)
            {
                return "—";
            }

            // Scales are checked from largest to smallest and the first one not exceeding the
            // value wins. 1536 gives "1.5 KB", 2684354560 gives "2.5 GB", and values under 1024
            // fall through to "N B".
            double[] scales = [1024d * 1024d * 1024d * 1024d, 1024d * 1024d * 1024d, 1024d * 1024d, 1024d];
            string[] suffixes = ["TB", "GB", "MB", "KB"];
            for (var i = 0; i < scales.Length; i++)
            {
                if (value >= scales[i])
                {
                    return $"{(value.Value / scales[i]).ToString("0.##")} {suffixes[i]}";
                }
            }

            return $"{value} B";
        }

        private static string quantityText(ConnectorRecommendationUi r)
        {
            // These recommendation types concern an account, not a number of licences, so the
            // quantity is shown as a dash.
            return r.Type is ConnectorRecommendationTypeUi.StaleUserAccount or ConnectorRecommendationTypeUi.SharingOnlyLicensedUser
                ? "—"
                : r.Quantity.ToString(CultureInfo.CurrentCulture);
        }

        // Pull the human messages out of an API error; fall back to the CLR message.
        private static string errorText(
            Exception ex)
        {
            if (ex is ApiException apiEx && apiEx.Errors is { Length: > 0 })
            {
                // Blank messages are dropped. If every message is blank the result is an empty
                // string, and the alert then stays hidden.
                return string.Join(" ", apiEx.Errors.Select(e => e.Message).Where(m => !string.IsNullOrWhiteSpace(m)));
            }

            return ex.Message;
        }

        /// <summary>
        /// A match stops at whitespace, '&lt;', '&gt;' or '"', so a URL never swallows the
        /// surrounding markup characters.
        /// </summary>
        private static readonly Regex UrlPattern = new(
            @"https?://[^\s<>""]+",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }
}
