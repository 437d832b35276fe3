/*
 * Plots one performance counter of a virtual machine as an area chart that keeps growing while the
 * component lives. On initialization it builds the chart configuration and loads a first point. It
 * then starts a timer, and each tick fetches again and appends a point. The timer is switched off
 * during each fetch and back on afterwards, so ticks never overlap a request. Disposing the
 * component disposes the timer and clears the field, and the null checks then skip it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Chart;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AntDesign.Charts;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs.Components
{
    public partial class Chart : ComponentBase, IDisposable
    {
        #region Injections

        [Inject]
        public IJSRuntime Js { get; set; } = null!;

        [Inject]
        public IVirtualMachinesController VirtualMachinesController { get; set; } = null!;

        #endregion

        #region Parameters

        [Parameter]
        public int Id { get; set; }

        [Parameter]
        public string? VirtualMachineId { get; set; }

        [Parameter]
        public PerformanceMetricCounterUi Counter { get; set; }

        /// <summary>
        /// Upper bound of the y axis; the lower bound is fixed at zero.
        /// </summary>
        [Parameter]
        public double? YMax { get; set; }

        #endregion

        #region Lifecycle

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Built once from YMax, so a later change to YMax does not rebuild the configuration.
            GetChartConfig(YMax);

            await UpdateChartData();

            if (_timerCharts != null)
            {
                // The timer is wired only after the first fetch completes, so the first point
                // comes from initialization rather than from a tick.
                _timerCharts.Elapsed += async (_, _) => await UpdateChartData();
                _timerCharts.Interval = TimerInterval;
                _timerCharts.Enabled = true;
            }
        }

        #endregion

        #region Private members

        private const int TimerInterval = 5000;
        
        private AreaChart? _chart;

        private AntDesign.Charts.AreaConfig? _config;

        private List<object>? _data;

        private async Task UpdateChartData()
        {
            // Without a machine id nothing is fetched and _data stays null, unlike the failure
            // path below, which sets it to an empty list.
            if (VirtualMachineId == null)
                return;
            
            try
            {
                // Re-enabling in finally restarts the 5000 ms interval, so ticks come about every
                // five seconds plus the request time, and never during a request.
                if (_timerCharts != null)
                    _timerCharts.Enabled = false;

                var data = await VirtualMachinesController.GetPerformanceMetrics(Id, VirtualMachineId, Counter);

                _data ??= new List<object>();

                // Only the first returned sample is kept per fetch, so points accumulate by one
                // per successful call; an empty response adds nothing and skips the redraw.
                if (data.Length > 0)
                {
                    _data.Add(
                        new
                        {
                            x = data[0].Date, 
                            y = (double?)data[0].Value, 
                            series = LocalizationHelper.Localize(Counter)
                        });

                    // While _chart is null the point is still kept in _data and is sent with the
                    // next update that finds the chart set.
                    if (_chart != null)
                        await _chart.UpdateChart(data: _data);
                }
            }
            catch (Exception ex)
            {
                // A failed request still ends the spinner, so the markup shows the empty message.
                _data ??= new List<object>();
                Console.Error.WriteLine(ex);
            }
            finally
            {
                if (_timerCharts != null)
                    _timerCharts.Enabled = true;
            }
        }

        private void GetChartConfig(double? yMax)
        {
            _config = new AreaConfig
            {
                XField = "x",
                YField = "y",
                SeriesField = "series",

                Legend = new Legend
                {
                    Visible = false
                },

                XAxis = new ValueCatTimeAxis
                {
                    Grid = new BaseAxisGrid(),
                    Type = "timeCat",
                    Visible = true,
                    Mask = "HH:mm:ss",
                },
                YAxis = new ValueAxis
                {
                    Grid = new BaseAxisGrid(),
                    Min = 0,
                    Max = yMax,
                    Visible = true,
                }
            };
        }

        #endregion

        #region IDisposable

        private System.Timers.Timer _timerCharts = new ();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timerCharts?.Dispose();
                // Nulling the field makes the null checks in OnInitializedAsync and
                // UpdateChartData skip the timer after disposal.
                _timerCharts = null!;
            }
        }

        #endregion
    }
}
