/*
 * Shows an alert button with a count badge and, when clicked, a dropdown listing the Alerts
 * parameter. TogglePanel flips _isPanelOpen and, on opening, asks the page script through JS which
 * side to open toward before raising OnPanelOpened. BuildRenderTree emits the overlay and panel
 * only while that flag is set. Clicking the overlay closes the panel, and clicking an item closes
 * it and also follows the item's URL. The badge and header counts come from the CriticalCount and
 * WarningCount parameters, not from counting Alerts, and the JS helper is released in
 * DisposeAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.SystemAlerts;

namespace TalleRex.Core.WebPortal.Client.Shared.SystemAlerts
{
    public class SystemAlertsPanel : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// The N format gives 32 hex digits without hyphens, so each instance gets its own element
        /// id. The same id is handed to the script so it can locate this container.
        /// </summary>
        private readonly string _uniqueId = $"alerts-{Guid.NewGuid():N}";
        private bool _isPanelOpen;
        private bool _openLeft;
        private ElementReference _containerRef;
        /// <summary>
        /// This width is passed to the script together with the container id when choosing which
        /// side to open toward.
        /// </summary>
        private const int PanelWidth = 390;

        /// <summary>
        /// A null list is treated like an empty one and shows the no-alerts message.
        /// </summary>
        [Parameter]
        public List<SystemAlertUi> Alerts { get; set; }

        [Parameter]
        public int CriticalCount { get; set; }

        [Parameter]
        public int WarningCount { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public EventCallback OnPanelOpened { get; set; }

        [Inject]
        private IRazorInnerJS<SystemAlertsPanel> JS { get; set; }

        [Inject]
        private IStringLocalizer<SystemAlertsPanel> L { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Only critical and warning counts feed the badge. For example, 2 critical and 3 warnings
        /// show 5, and alerts of any other severity add nothing.
        /// </summary>
        private int TotalAlertCount => CriticalCount + WarningCount;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", _uniqueId);
            builder.AddAttribute(2, "class", "header-icon system-alerts-container " + Class);
            builder.AddElementReferenceCapture(4, value => _containerRef = value);

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "system-alerts-button");
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TogglePanel));
            // Stopping propagation keeps the button click from reaching handlers on ancestor
            // elements.
            builder.AddEventStopPropagationAttribute(8, "onclick", true);
            builder.AddMarkupContent(10, "<i class=\"brilalin-danger\"></i>");
            // When both counts are zero, the badge is left out entirely.
            if (TotalAlertCount > 0)
            {
                builder.OpenElement(11, "span");
                builder.AddAttribute(12, "class", "system-alerts-badge");
                builder.AddContent(14, TotalAlertCount);
                builder.CloseElement();
            }
            builder.CloseElement();

            if (_isPanelOpen)
            {
                // The overlay exists only while the panel is open; a click on it closes the panel
                // without navigating.
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "system-alerts-overlay");
                builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClosePanel));
                builder.CloseElement();

                builder.OpenElement(20, "div");
                // _openLeft holds whatever side TogglePanel last obtained from the script, and
                // defaults to the right side.
                builder.AddAttribute(21, "class", "system-alerts-panel " + (_openLeft ? "panel-open-left" : "panel-open-right"));

                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "system-alerts-header");
                builder.OpenElement(26, "span");
                builder.AddAttribute(27, "class", "system-alerts-title");
                builder.AddContent(29, L["Alerts"].Value);
                builder.CloseElement();
                if (TotalAlertCount > 0)
                {
                    builder.OpenElement(30, "span");
                    builder.AddAttribute(31, "class", "system-alerts-count");
                    if (CriticalCount > 0)
                    {
                        builder.OpenElement(33, "span");
                        builder.AddAttribute(34, "class", "count-critical");
                        builder.AddMarkupContent(36, "<i class=\"brilalin-danger-filled\"></i>\r\n");
                        builder.OpenElement(37, "span");
                        builder.AddAttribute(38, "class", "count-critical-value");
                        builder.AddContent(40, CriticalCount);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    if (WarningCount > 0)
                    {
                        builder.OpenElement(41, "span");
                        builder.AddAttribute(42, "class", "count-warning");
                        builder.AddMarkupContent(44, "<i class=\"brilalin-danger-filled\"></i>\r\n");
                        builder.OpenElement(45, "span");
                        builder.AddAttribute(46, "class", "count-warning-value");
                        builder.AddContent(48, WarningCount);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "system-alerts-body");
                // The empty state depends only on Alerts, so it can appear even when the counts
                // are non-zero.
                if (Alerts == null || Alerts.Count == 0)
                {
                    builder.OpenElement(53, "div");
                    builder.AddAttribute(54, "class", "system-alerts-empty");
                    builder.AddMarkupContent(56, "<i class=\"fal fa-check-circle\"></i>\r\n");
                    builder.OpenElement(57, "span");
                    builder.AddAttribute(58, "class", "empty-title");
                    builder.AddContent(60, L["NoAlerts"].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    // No key is set, so items are matched by position between renders. The foreach
                    // variable is new on each pass, so each click lambda captures its own alert.
                    foreach (var alert in Alerts)
                    {
                        builder.OpenElement(61, "div");
                        builder.AddAttribute(62, "class", "system-alert-item " + GetAlertClass(alert.Severity));
                        builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToAlert(alert)));
                        // Stopping propagation keeps the item click from reaching enclosing
                        // handlers.
                        builder.AddEventStopPropagationAttribute(64, "onclick", true);
                        builder.AddMarkupContent(66, "<div class=\"alert-icon\"><i class=\"brilalin-danger-filled\"></i></div>\r\n");

                        builder.OpenElement(67, "div");
                        builder.AddAttribute(68, "class", "alert-content");

                        builder.OpenElement(70, "div");
                        builder.AddAttribute(71, "class", "alert-header");
                        builder.OpenElement(73, "span");
                        builder.AddAttribute(74, "class", "alert-title");
                        builder.AddContent(76, alert.Title);
                        builder.CloseElement();
                        builder.AddMarkupContent(77, "\r\n");
                        builder.OpenElement(78, "span");
                        builder.AddAttribute(79, "class", "alert-time");
                        builder.AddContent(81, GetTimeAgo(alert.DetectedAt));
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.OpenElement(83, "div");
                        builder.AddAttribute(84, "class", "alert-message");
                        builder.AddContent(86, alert.Message);
                        builder.CloseElement();

                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The side is fetched only when opening, and before OnPanelOpened is raised, so the parent
        /// is notified after _openLeft has been updated. Closing just clears the flag.
        /// </summary>
        private async Task TogglePanel()
        {
            _isPanelOpen = !_isPanelOpen;

            if (_isPanelOpen)
            {
                _openLeft = await ShouldOpenLeft();
                await OnPanelOpened.InvokeAsync();
            }
        }

        /// <summary>
        /// Any failure from the script call, including one during disposal or prerendering, yields
        /// false, so the panel opens to the right.
        /// </summary>
        private async Task<bool> ShouldOpenLeft()
        {
            try
            {
                return await JS.InnerInvokeAsync<bool>("shouldOpenLeft", _uniqueId, PanelWidth);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// This releases the JS helper that ShouldOpenLeft calls through.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await JS.DisposeAsync();
        }

        private void ClosePanel()
        {
            _isPanelOpen = false;
        }

        /// <summary>
        /// The panel is closed even when the alert has no URL, so clicking an item always dismisses
        /// the list.
        /// </summary>
        private void NavigateToAlert(SystemAlertUi alert)
        {
            ClosePanel();
            if (!string.IsNullOrEmpty(alert.NavigationUrl))
            {
                NavigationManager.NavigateTo(alert.NavigationUrl);
            }
        }

        /// <summary>
        /// Severities other than Critical and Warning fall back to the info style.
        /// </summary>
        private string GetAlertClass(SystemAlertSeverity severity) => severity switch
        {
            SystemAlertSeverity.Critical => "alert-critical",
            SystemAlertSeverity.Warning => "alert-warning",
            _ => "alert-info"
        };

        /// <summary>
        /// Whole units are truncated: 59.9 minutes gives 59 minutes, 90 minutes gives 1 hour, and
        /// 30 hours gives 1 day. A negative difference from a future timestamp is under one minute,
        /// so it shows JustNow. The subtraction ignores DateTime.Kind, so DetectedAt is compared as
        /// if it were UTC. Each localized format string supplies the {0} slot for the number.
        /// </summary>
        private string GetTimeAgo(DateTime detectedAt)
        {
            var diff = DateTime.UtcNow - detectedAt;

            if (diff.TotalMinutes < 1)
                return L["JustNow"];
            if (diff.TotalMinutes < 60)
                return string.Format(L["MinutesAgo"], (int)diff.TotalMinutes);
            if (diff.TotalHours < 24)
                return string.Format(L["HoursAgo"], (int)diff.TotalHours);
            if (diff.TotalDays < 7)
                return string.Format(L["DaysAgo"], (int)diff.TotalDays);

            // At seven days or more, the short date pattern of the current culture is used.
            // ToLocalTime treats an Unspecified kind as UTC.
            return detectedAt.ToLocalTime().ToString("d");
        }
    }
}
