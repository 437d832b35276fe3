/*
 * Loads the update-dashboard schedule through the controller proxy, and lets the user save it,
 * start it now or remove it, while feeding it values from the parent component. OnInitializedAsync
 * calls Reload, which fetches the schedule, copies in the parent's Emails and applies server
 * defaults. OnParametersSet builds the server picker items once and, on every parameter change,
 * copies Emails into the model again. Each click handler holds a spinner for its whole run, sets a
 * busy flag, and reports success or failure as a toast instead of throwing.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Account;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.UpdateDashboard.Components
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    public partial class SchedulePanel
    {
        [Inject]
        private IStringLocalizer<TaskActivityLocalization> LocTaskActivityLocalization { get; set; }
        
        [Inject]
        private IUpdateDashboardController UpdateDashboardProxy { get; set; }
        
        [Inject]
        private IJSRuntime JS { get; set; }
        
        /// <summary>
        /// Stays null until Reload's fetch succeeds; if the fetch throws, the previous value is
        /// kept.
        /// </summary>
        UpdateDashboardSchedule Model { get; set; }

        [Parameter]
        [EditorRequired]
        public string Emails { get; set; }
        
        [Parameter]
        [EditorRequired]
        public ServerMachineUi[] Servers { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await Reload();
            await base.OnInitializedAsync();
        }

        protected override void OnParametersSet()
        {
            // If Servers is still null, the Select yields null, so _servers stays null and the
            // items are built on a later parameter set. Once built, later changes to Servers are
            // not reflected.
            if (_servers == null)
            {
                _servers = Servers?.Select(x =>
                {
                    return new Select2Item
                    {
                        Id = x.PrimaryServerId.ToString(),
                        Text = string.Join(", ", x.Components.Select(c => c.Name))
                    };
                }).ToArray();
                // Called from here and from Reload, so the defaults are filled whichever of the
                // schedule and the server list arrives last.
                UpdateModelDefaults();
            }
            // The parent's addresses change after the model is loaded (they load later, and the page edits them).
            if (Model != null)
                Model.Emails = Emails;
            base.OnParametersSet();
        }

        private void UpdateModelDefaults()
        {
            // A null Model makes the comparison false rather than throwing. Example: with servers
            // whose PrimaryServerId values are 3 and 7 and ScheduleId 0, Model.Servers becomes [3,
            // 7].
            if (Model?.ScheduleId == 0 
                && Servers != null)
            {
                Model.Servers = Servers.Select(x => x.PrimaryServerId).ToArray();
            }
        }

        private async Task Reload()
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                Model = await UpdateDashboardProxy.GetSchedule();
                // The parent's value overrides whatever addresses the fetched schedule holds.
                Model.Emails = Emails;
                UpdateModelDefaults();
            }
            catch (Exception e)
            {
                // If GetSchedule returns null, the assignment on the next line throws, and the
                // error ends up here as a toast.
                await ErrorHelper.ToastError(JS, e);
            }
        }

        private bool _isUpdating;
        private async Task AutoUpdateScheduleClick()
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                // The inner finally resets this flag even when the save fails.
                _isUpdating = true;
                try
                {
                    // After the returned id is stored, ScheduleId is no longer 0, so
                    // UpdateModelDefaults stops overwriting the chosen servers.
                    Model.ScheduleId = await UpdateDashboardProxy.CreateOrUpdateSchedule(Model);
                    await JsHelper.ToastSuccess(JS);
                }
                catch (Exception e)
                {
                    await ErrorHelper.ToastError(JS, e);
                }
                finally
                {
                    _isUpdating = false;
                }
            }
            finally
            {
            }
        }

        private bool _isStarting;

        private async Task StartNowClick()
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                _isStarting = true;
                try
                {
                    // Sends the current, possibly unsaved, model.
                    await UpdateDashboardProxy.StartSchedule(Model);
                    await JsHelper.ToastSuccess(JS);
                }
                catch (Exception e)
                {
                    await ErrorHelper.ToastError(JS, e);
                }
                finally
                {
                    _isStarting = false;
                }
            }
            finally
            {
            }
        }

        private bool _isDeleting;

        private async Task RemoveScheduleClick()
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                _isDeleting = true;
                try
                {
                    await UpdateDashboardProxy.RemoveSchedule();
                    await JsHelper.ToastSuccess(JS);
                }
                catch (Exception e)
                {
                    await ErrorHelper.ToastError(JS, e);
                }
                finally
                {
                    _isDeleting = false;
                }
                // Runs whether or not the removal succeeded. Reload shows its own spinner while
                // this method's spinner is still held.
                await Reload();
            }
            finally
            {
            }
        }
        
        /// <summary>
        /// The labels are computed once, when the component instance is constructed, not on each
        /// render.
        /// </summary>
        DropdownItem<ScheduleTypeUi>[] _scheduleTypes = new[]
        {
            new DropdownItem<ScheduleTypeUi>
            {
                Key = ScheduleTypeUi.Daily,
                Label = ScheduleTypeUi.Daily.Localize()
            },
            new DropdownItem<ScheduleTypeUi>
            {
                Key = ScheduleTypeUi.Weekly,
                Label = ScheduleTypeUi.Weekly.Localize()
            },
            new DropdownItem<ScheduleTypeUi>
            {
                Key = ScheduleTypeUi.Monthly,
                Label = ScheduleTypeUi.Monthly.Localize()
            },
        };

        /// <summary>
        /// Picker items keyed by PrimaryServerId as a string, each labelled with its component
        /// names joined by commas.
        /// </summary>
        Select2Item[] _servers;
    }
}
