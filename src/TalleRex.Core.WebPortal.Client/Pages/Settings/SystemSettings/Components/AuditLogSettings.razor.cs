/*
 * Renders the audit log storage panel: a checkbox for keeping audit logs in a dedicated database,
 * the migration tuning fields shown while that option is on and no migration has completed, and
 * alerts that report the migration's progress, failure or completion. The migration status comes
 * from the injected settings controller, once during initialization and then on a timer every
 * PollIntervalMs. Each timer tick stores the new status and re-renders through InvokeAsync. Edits
 * are written straight into the Model properties supplied by the parent. Dispose sets a flag and
 * stops the timer, and initialization checks that flag before it creates the timer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq.Expressions;
using System.Threading;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components
{
    public class AuditLogSettings :ComponentBase, IDisposable
    {
        /// <summary>
        /// Shared href for the two audit log anchors, one in the completed banner and one in the
        /// status section.
        /// </summary>
        private const string AuditLogMigrationLink = "/account/audit-log/index?refId=Audit%20Log%20Migration";

        /// <summary>
        /// The settings model edited by this component.
        /// </summary>
        [Parameter]
        public AuditLogSettingsModel Model { get; set; }

        /// <summary>
        /// Callback paired with <see cref="Model"/> for two-way binding.
        /// </summary>
        [Parameter]
        public EventCallback<AuditLogSettingsModel> ModelChanged { get; set; }

        /// <summary>
        /// Source of the migration status; RefreshStatusAsync is the only code here that calls it.
        /// </summary>
        [Inject]
        private ISystemSettingsEditController SystemSettingsEditController { get; set; }

        /// <summary>
        /// Last status the controller returned. It stays null until the first successful lookup,
        /// and while it is null every derived state flag is false, so only the checkbox and, if it
        /// is ticked, the tuning fields render.
        /// </summary>
        private AuditLogMigrationStatusUi _status;
        /// <summary>
        /// Stays null until initialization finishes without disposal, so Dispose has to allow for a
        /// missing timer.
        /// </summary>
        private Timer? _pollTimer;
        /// <summary>
        /// Written by Dispose and read after the awaited lookup in OnInitializedAsync; volatile
        /// makes each read see the latest write whichever thread performs it.
        /// </summary>
        private volatile bool _disposed;

        // Fixed refresh interval while the panel is on screen.
        private const int PollIntervalMs = 5000;

        /// <summary>
        /// Rebuilds the whole panel from _status and Model on every render. The integer sequence
        /// numbers are fixed per source position so the renderer's diff can match frames between
        /// renders, so keep each number unique and unchanged when editing. Output order is success
        /// banner, checkbox, tuning fields, then the status section.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Exact, case-sensitive string comparisons. For example, State "Completed" sets
            // migrationCompleted and lockDedicatedDb, shows the banner, hides the tuning fields
            // and skips the status section.
            var migrationCompleted = _status?.State == "Completed";
            var migrationRunning = _status?.IsRunning ?? false;
            var migrationFailed = _status?.State == "Error";
            // The checkbox is disabled while a run is in progress and after completion, so the
            // storage choice can only be changed before or after a failed or idle run.
            var lockDedicatedDb = migrationCompleted || migrationRunning;

            if (migrationCompleted)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "alert alert-success");
                builder.AddAttribute(2, "role", "alert");
                builder.OpenElement(3, "strong");
                builder.AddContent(4, LocalizationHelper.Localize<AuditLogSettings>(this, "Completed_Title", null));
                builder.CloseElement();
                builder.AddMarkupContent(5, "\r\n        ");
                builder.AddContent(6, LocalizationHelper.Localize<AuditLogSettings>(this, "Completed_Body", null));
                // _status cannot be null inside this block because migrationCompleted requires a
                // non-null status, which is why the lines below dereference it directly.
                if (_status?.LastRunAuditLogId.HasValue == true)
                {
                    builder.OpenElement(7, "span");
                    builder.AddMarkupContent(8, "\r\n                &nbsp;");
                    builder.OpenElement(9, "a");
                    builder.AddAttribute(10, "href", AuditLogMigrationLink);
                    builder.AddContent(11, LocalizationHelper.Localize<AuditLogSettings>(this, "ViewAuditLog", null));
                    builder.CloseElement();
                    // The time uses the current culture's "g" short date/time pattern and gets a
                    // literal UTC label; the value itself is not converted here.
                    if (_status.CompletedUtc.HasValue)
                    {
                        builder.OpenElement(12, "span");
                        builder.AddAttribute(13, "class", "text-muted");
                        // The non-breaking space keeps the opening parenthesis on the same line as
                        // the link text.
                        builder.AddContent(14, "\u00A0(");
                        builder.AddContent(15, _status.CompletedUtc.Value.ToString("g"));
                        builder.AddContent(16, " UTC)");
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.OpenComponent<CheckBoxFor<bool>>(17);
            builder.AddComponentParameter(18, "For", (Expression<Func<bool>>)(() => Model.UseDedicatedDb));
            builder.AddComponentParameter(19, "Class", "input-group");
            builder.AddComponentParameter(20, "ShowLabel", true);
            builder.AddComponentParameter(21, "Disabled", lockDedicatedDb);
            builder.AddComponentParameter(22, "Value", Model.UseDedicatedDb);
            // The callback targets this component, so after the value is written ComponentBase
            // re-renders the panel and ticking the box shows the tuning fields at once.
            builder.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { Model.UseDedicatedDb = value; }));
            builder.CloseComponent();

            // While a run is in progress, only the suffix input is disabled; the batch size and
            // pause inputs get no Disabled parameter and stay editable.
            if (Model.UseDedicatedDb && !migrationCompleted)
            {
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "alert alert-warning mt-2");
                builder.AddAttribute(26, "role", "alert");
                builder.OpenElement(27, "strong");
                builder.AddContent(28, LocalizationHelper.Localize<AuditLogSettings>(this, "Warning_Title", null));
                builder.CloseElement();
                builder.AddMarkupContent(29, "<br>\r\n        ");
                builder.AddContent(30, LocalizationHelper.Localize<AuditLogSettings>(this, "Warning_Body", null));
                builder.CloseElement();

                builder.OpenComponent<EditorWithLabelFor<string>>(31);
                builder.AddComponentParameter(32, "For", (Expression<Func<string>>)(() => Model.DbSuffix));
                builder.AddComponentParameter(33, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<TextInput<string>>(34);
                    // Disabled only while a run is in progress. After completion this whole block
                    // is not rendered, and after a failure the suffix can be edited again.
                    childBuilder.AddComponentParameter(35, "Disabled", migrationRunning);
                    childBuilder.AddComponentParameter(36, "Value", Model.DbSuffix);
                    childBuilder.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Model.DbSuffix = value; }));
                    childBuilder.CloseComponent();
                    childBuilder.AddMarkupContent(38, "\r\n        ");
                    childBuilder.OpenComponent<Note>(39);
                    childBuilder.AddComponentParameter(40, "Text", LocalizationHelper.Localize<AuditLogSettings>(this, "DbSuffix_Note", null));
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<EditorWithLabelFor<int>>(41);
                builder.AddComponentParameter(42, "For", (Expression<Func<int>>)(() => Model.BatchSize));
                builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<NumberInput<int>>(44);
                    // Bounds handed to NumberInput are 100 to 50000; how they are enforced is up
                    // to that control.
                    childBuilder.AddComponentParameter(45, "Min", 100);
                    childBuilder.AddComponentParameter(46, "Max", 50000);
                    childBuilder.AddComponentParameter(47, "Value", Model.BatchSize);
                    childBuilder.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { Model.BatchSize = value; }));
                    childBuilder.CloseComponent();
                    childBuilder.AddMarkupContent(49, "\r\n        ");
                    childBuilder.OpenComponent<Note>(50);
                    childBuilder.AddComponentParameter(51, "Text", LocalizationHelper.Localize<AuditLogSettings>(this, "BatchSize_Note", null));
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<EditorWithLabelFor<int>>(52);
                builder.AddComponentParameter(53, "For", (Expression<Func<int>>)(() => Model.BatchPauseMs));
                builder.AddComponentParameter(54, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<NumberInput<int>>(55);
                    // The lower bound of 0 allows no pause between batches; the upper bound is
                    // 60000.
                    childBuilder.AddComponentParameter(56, "Min", 0);
                    childBuilder.AddComponentParameter(57, "Max", 60000);
                    childBuilder.AddComponentParameter(58, "Value", Model.BatchPauseMs);
                    childBuilder.AddComponentParameter(59, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { Model.BatchPauseMs = value; }));
                    childBuilder.CloseComponent();
                    childBuilder.AddMarkupContent(60, "\r\n        ");
                    childBuilder.OpenComponent<Note>(61);
                    childBuilder.AddComponentParameter(62, "Text", LocalizationHelper.Localize<AuditLogSettings>(this, "BatchPauseMs_Note", null));
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // Example: State "Error" with IsRunning false shows the red alert, plus the link if a
            // run id exists. An idle state with no run id shows nothing. A completed migration is
            // covered by the banner at the top instead.
            if (_status != null && !migrationCompleted
                && (migrationRunning || migrationFailed || _status.LastRunAuditLogId.HasValue))
            {
                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", "mt-3");
                builder.OpenElement(65, "h6");
                builder.AddAttribute(66, "class", "mb-2");
                builder.AddContent(67, LocalizationHelper.Localize<AuditLogSettings>(this, "StatusHeader", null));
                builder.CloseElement();

                // Running takes precedence, so a status with IsRunning true and State "Error"
                // shows the progress alert, not the error.
                if (migrationRunning)
                {
                    builder.OpenElement(68, "div");
                    builder.AddAttribute(69, "class", "alert alert-info");
                    builder.AddAttribute(70, "role", "alert");
                    builder.AddMarkupContent(71, "<i class=\"fal fa-sync fa-spin mr-1\"></i>\r\n                ");
                    builder.OpenElement(72, "strong");
                    // The raw State string is displayed as received, without localization.
                    builder.AddContent(73, _status.State);
                    builder.CloseElement();
                    if (_status.AuditLogDbName != null)
                    {
                        builder.OpenElement(74, "span");
                        builder.AddContent(75, " — ");
                        builder.AddContent(76, LocalizationHelper.Localize<AuditLogSettings>(this, "TargetDb", null));
                        builder.AddContent(77, ": ");
                        builder.OpenElement(78, "code");
                        builder.AddContent(79, _status.AuditLogDbName);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.AddMarkupContent(80, "<br>\r\n                ");
                    builder.OpenElement(81, "small");
                    builder.AddContent(82, LocalizationHelper.Localize<AuditLogSettings>(this, "LastCopiedId", null));
                    builder.AddContent(83, ": ");
                    // "N0" adds group separators and no decimals; for example 1234567 becomes
                    // "1,234,567" under an English culture.
                    builder.AddContent(84, _status.LastCopiedAuditLogId.ToString("N0"));
                    // The remaining count appears only when the status supplies one.
                    if (_status.RowsRemaining.HasValue)
                    {
                        builder.OpenElement(85, "span");
                        builder.AddContent(86, "\u00A0—\u00A0");
                        builder.AddContent(87, LocalizationHelper.Localize<AuditLogSettings>(this, "RowsRemaining", null));
                        builder.AddContent(88, ": ");
                        builder.AddContent(89, _status.RowsRemaining.Value.ToString("N0"));
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else if (migrationFailed)
                {
                    builder.OpenElement(90, "div");
                    builder.AddAttribute(91, "class", "alert alert-danger");
                    builder.AddAttribute(92, "role", "alert");
                    builder.OpenElement(93, "strong");
                    builder.AddContent(94, LocalizationHelper.Localize<AuditLogSettings>(this, "LastErrorTitle", null));
                    builder.CloseElement();
                    if (_status.LastErrorUtc.HasValue)
                    {
                        builder.OpenElement(95, "span");
                        builder.AddAttribute(96, "class", "text-muted");
                        builder.AddContent(97, "\u00A0(");
                        builder.AddContent(98, _status.LastErrorUtc.Value.ToString("g"));
                        builder.AddContent(99, " UTC)");
                        builder.CloseElement();
                    }
                    builder.AddMarkupContent(100, "<br>\r\n                ");
                    builder.OpenElement(101, "small");
                    // AddContent renders the message as text, so any markup in it shows literally
                    // and is not interpreted.
                    builder.AddContent(102, _status.LastErrorMessage);
                    builder.CloseElement();
                    builder.AddMarkupContent(103, "\r\n                <br>\r\n                ");
                    builder.OpenElement(104, "em");
                    builder.AddAttribute(105, "class", "text-muted");
                    builder.AddContent(106, LocalizationHelper.Localize<AuditLogSettings>(this, "ErrorRetryHint", null));
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // This link is rendered for both running and failed states whenever a previous run
                // id is known.
                if (_status?.LastRunAuditLogId.HasValue == true)
                {
                    builder.OpenElement(107, "div");
                    builder.OpenElement(108, "a");
                    builder.AddAttribute(109, "href", AuditLogMigrationLink);
                    builder.AddContent(110, LocalizationHelper.Localize<AuditLogSettings>(this, "LastRunLink", null));
                    builder.CloseElement();
                    if (_status.LastRunDate.HasValue)
                    {
                        builder.OpenElement(111, "span");
                        builder.AddAttribute(112, "class", "text-muted");
                        // Fixed entities go through AddMarkupContent so they are parsed as HTML,
                        // while the dynamic date below goes through AddContent.
                        builder.AddMarkupContent(113, "\r\n                        &nbsp;&mdash;&nbsp;");
                        builder.AddContent(114, _status.LastRunDate.Value.ToString("g"));
                        builder.AddMarkupContent(115, " UTC\r\n                    ");
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
        }

        /// <summary>
        /// ComponentBase renders once with a null status while this first lookup is pending, and
        /// again when the method completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshStatusAsync();
            // If the component was removed during the awaited lookup, no timer is created;
            // otherwise it would keep polling for a component that no longer exists.
            if (_disposed)
            {
                return;
            }

            // The callback runs on a thread-pool thread, so the re-render is marshalled through
            // InvokeAsync. With PollIntervalMs as both the due time and the period, ticks fire
            // about 5 s, 10 s, 15 s and so on after initialization.
            _pollTimer = new Timer(async _ =>
            {
                await RefreshStatusAsync();
                await InvokeAsync(StateHasChanged);
            }, null, PollIntervalMs, PollIntervalMs);
        }

        /// <summary>
        /// Any exception from the lookup is caught. A failure keeps the previous status on screen,
        /// and a failure before the first success leaves _status null, so no status section is
        /// shown.
        /// </summary>
        private async Task RefreshStatusAsync()
        {
            try
            {
                _status = await SystemSettingsEditController.GetAuditLogMigrationStatus();
            }
            catch
            {
                // Keep the last known status if the lookup fails.
            }
        }

        /// <summary>
        /// The flag is set first so that an initialization still waiting on its lookup will not
        /// create a timer after this call.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            _pollTimer?.Dispose();
        }
    }
}
