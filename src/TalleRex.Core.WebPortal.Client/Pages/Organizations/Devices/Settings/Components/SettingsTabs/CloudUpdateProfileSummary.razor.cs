/*
 * Shows a Windows cloud-update readiness summary for one organization setting as a row of badge
 * chips. On initialization it fetches aggregate device counts, but only if the current user has
 * Select access to one of two device-settings permissions. A spinner renders until that load
 * finishes. If the load is skipped or fails, nothing renders. The Mode parameter changes how the
 * ready count is computed and whether a missing-Autopatch-license chip appears.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using static TalleRex.Core.WebPortal.Client.Helpers.AuthHelper;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs
{
    public class CloudUpdateProfileSummary : ComponentBase
    {
        [Parameter, EditorRequired] public int OrgItemId { get; set; }

        [Parameter, EditorRequired] public int SettingId { get; set; }

        [Parameter, EditorRequired]
        public CloudUpdateModeEnumUi Mode { get; set; }

        [Inject] private IWindowsUpdateDashboardController WindowsUpdateDashboardController { get; set; }
        [Inject] private AuthStateProvider AuthStateProvider { get; set; }
        [Inject] private IJSRuntime Js { get; set; }

        /// <summary>
        /// Starts true so the first render, before the request returns, shows the spinner.
        /// </summary>
        private bool _loading = true;

        /// <summary>
        /// Stays null when the user lacks both permissions or the request throws; BuildRenderTree
        /// then renders nothing.
        /// </summary>
        private WudAggregatesUi _summary;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_loading)
            {
                builder.OpenComponent<Spinner>(0);
                builder.AddComponentParameter(1, "DisplayLabel", true);
                builder.AddComponentParameter(2, "Class", "mb-3");
                builder.CloseComponent();
                return;
            }

            // Covers the finished-but-empty case, so no chips are drawn from a null summary.
            if (_summary == null)
                return;

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "cloud-update-profile-summary mb-3");

            // AddChip uses three consecutive sequence numbers, so this call takes 5, 6 and 7 and
            // the next free number is 8. New chips must keep these constants from overlapping so
            // Blazor's diffing stays stable.
            AddChip(builder, 5, "text-muted", Format("Devices", _summary.TotalDevices));
            builder.AddMarkupContent(8, " ");
            AddChip(builder, 9, ChipClass("success", Ready()), Format("Ready", Ready()));
            builder.AddMarkupContent(12, " ");

            builder.OpenComponent<Tooltip>(13);
            // The four not-ready reason counts are passed as format arguments in this order, which
            // the localized text's placeholders rely on.
            builder.AddComponentParameter(14, "Title", Format("NotReadyReasons",
                _summary.CloudUpdateNotEntraJoined,
                _summary.CloudUpdateNotIntuneEnrolled,
                _summary.CloudUpdateUnsupportedOsBuild,
                _summary.CloudUpdateGpoManaged));
            builder.AddComponentParameter(15, "Placement", TooltipPlacement.Top);
            // The child fragment has its own sequence space, so starting at 0 does not clash with
            // the outer numbers.
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(childBuilder =>
                AddChip(childBuilder, 0, ChipClass("warning", _summary.CloudUpdateNotReady),
                    Format("NotReady", _summary.CloudUpdateNotReady))));
            builder.CloseComponent();

            // Devices ready only for WufB are left out of Ready() in this mode, so they are
            // surfaced separately here as lacking an Autopatch license.
            if (Mode == CloudUpdateModeEnumUi.WufbAndAutopatchAndDriverUpdates && _summary.CloudUpdateReadyForWufb > 0)
            {
                builder.OpenComponent<Tooltip>(17);
                builder.AddComponentParameter(18, "Title", Text("NoAutopatchLicenseHint"));
                builder.AddComponentParameter(19, "Placement", TooltipPlacement.Top);
                builder.AddAttribute(20, "ChildContent", (RenderFragment)(childBuilder =>
                    AddChip(childBuilder, 0, "badge badge-warning",
                        Format("NoAutopatchLicense", _summary.CloudUpdateReadyForWufb))));
                builder.CloseComponent();
            }

            if (_summary.CloudUpdateNotEvaluated > 0)
            {
                AddChip(builder, 21, "badge badge-light", Format("NotEvaluated", _summary.CloudUpdateNotEvaluated));
            }

            // Starts the group of chips for the switch-transition states (pending, completed,
            // error).
            AddChip(builder, 24, "text-muted cloud-update-profile-summary__group", Text("Switch"));
            builder.AddMarkupContent(27, " ");
            AddChip(builder, 28, ChipClass("info", _summary.CloudUpdateTransitionPending),
                Format("Pending", _summary.CloudUpdateTransitionPending));
            builder.AddMarkupContent(31, " ");
            AddChip(builder, 32, ChipClass("success", _summary.CloudUpdateTransitionCompleted),
                Format("Completed", _summary.CloudUpdateTransitionCompleted));
            builder.AddMarkupContent(35, " ");
            AddChip(builder, 36, ChipClass("danger", _summary.CloudUpdateTransitionError),
                Format("Error", _summary.CloudUpdateTransitionError));

            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                var authUser = await AuthStateProvider.GetCurrentUser();

                // Either permission with Select access is enough to load the counts.
                if (AuthHelper.HasPermission(authUser, Base.Access.PeerPerm.OrganizationsUpdateOrganizationDeviceGeneralSettings,
                        Core.WebPortal.Dto.Auth.RoleAccessTypeUi.Select) ||
                    AuthHelper.HasPermission(authUser, Base.Access.PeerPerm.OrganizationsUpdateOrganizationDeviceTimezoneSettings,
                        Core.WebPortal.Dto.Auth.RoleAccessTypeUi.Select))
                {
                    var response = await WindowsUpdateDashboardController.GetUpdateAggregates(
                        new WudAggregatesRequest { OrgItemId = OrgItemId, SettingId = SettingId });

                    _summary = response;
                }
            }
            catch (Exception ex)
            {
                // The error is shown as a toast and _summary stays null.
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Runs on success, skip and failure alike, so the spinner never stays forever;
                // Blazor re-renders after initialization completes.
                _loading = false;
            }
        }

        /// <summary>
        /// Example: 3 devices ready for WufB and 5 ready for WufB and Autopatch give 8 in other
        /// modes, but 5 in WufbAndAutopatchAndDriverUpdates, where the 3 appear in the no-license
        /// chip instead.
        /// </summary>
        private int Ready() =>
            Mode != CloudUpdateModeEnumUi.WufbAndAutopatchAndDriverUpdates
                ? _summary.CloudUpdateReadyForWufb + _summary.CloudUpdateReadyForWufbAndAutopatch
                : _summary.CloudUpdateReadyForWufbAndAutopatch;

        /// <summary>
        /// A zero count adds a modifier class, e.g. ("success", 0) gives "badge badge-success
        /// cloud-update-profile-summary__zero".
        /// </summary>
        private static string ChipClass(string color, int count) =>
            $"badge badge-{color}" + (count == 0 ? " cloud-update-profile-summary__zero" : string.Empty);

        /// <summary>
        /// Callers must reserve sequence, sequence+1 and sequence+2 for this chip.
        /// </summary>
        private static void AddChip(RenderTreeBuilder builder, int sequence, string cssClass, string text)
        {
            builder.OpenElement(sequence, "span");
            builder.AddAttribute(sequence + 1, "class", cssClass);
            builder.AddContent(sequence + 2, text);
            builder.CloseElement();
        }

        /// <summary>
        /// For keys without placeholders; no format arguments are passed.
        /// </summary>
        private string Text(string key) =>
            LocalizationHelper.Localize<CloudUpdateProfileSummary>(this, key, null);

        /// <summary>
        /// The args fill the localized string's placeholders in the order given.
        /// </summary>
        private string Format(string key, params object[] args) =>
            LocalizationHelper.LocalizeFormat<CloudUpdateProfileSummary>(this, key, args);
    }
}
