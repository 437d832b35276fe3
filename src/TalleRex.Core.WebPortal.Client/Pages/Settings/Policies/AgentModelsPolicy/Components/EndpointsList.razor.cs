/*
 * Keeps a list of endpoint entries that a parent binds two-way through the endpoints parameter and
 * its changed callback. Adding appends a blank entry with a fresh Guid, and removing drops the
 * entries selected in the table. Both paths replace the array, notify the parent only when a
 * callback is attached, and then ask the table to reload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.AgentModels;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components
{
    public partial class EndpointsList
    {
        [Parameter] public int UserId { get; set; }

        /// <summary>
        /// Starts as an empty array, so adding and removing work before the parent supplies a
        /// value.
        /// </summary>
        [Parameter] public AgentModelEndpoint[] AgentModelEndpoints { get; set; } = Array.Empty<AgentModelEndpoint>();
        [Parameter] public EventCallback<AgentModelEndpoint[]> AgentModelEndpointsChanged { get; set; }
        [Parameter] public bool HideIfGridEmpty { get; set; }

        [Inject] IconsService I { get; set; }
        [Inject] private IJSRuntime Js { get; set; }

        private IEnumerable<AgentModelEndpoint> Endpoints => AgentModelEndpoints;


        private ISimpleTable _table;
        /// <summary>
        /// Rows last reported as selected by the table; cleared after removal so a later remove
        /// cannot reuse a stale selection.
        /// </summary>
        private AgentModelEndpoint[] _toBeRemoved = [];

        private void OnTableSelectionChanged(AgentModelEndpoint[] selectedItems)
        {
            _toBeRemoved = selectedItems;
        }

        private async Task AddEndpoint()
        {
            // Building a new list and then a new array means the parent receives a fresh array
            // instance instead of an edited one.
            var endpoints = AgentModelEndpoints.ToList();
            endpoints.Add(new AgentModelEndpoint()
            {
                Id = Guid.NewGuid(), 
                ApiUrl = "",
                DeployemntName = "",
                ApiKey = "", 
                UseExistingApiKey = false
            });
            AgentModelEndpoints = endpoints.ToArray();

            if (AgentModelEndpointsChanged.HasDelegate)
            {
                await AgentModelEndpointsChanged.InvokeAsync(AgentModelEndpoints);
            }

            Reload();
        }

        private async Task RemoveSelection()
        {
            // Rows are matched by Id rather than by reference; for example, three endpoints with
            // one selected leave two.
            AgentModelEndpoints = AgentModelEndpoints
                .Where(x => !_toBeRemoved.Any(r => r.Id == x.Id)).ToArray();

            if (AgentModelEndpointsChanged.HasDelegate)
            {
                await AgentModelEndpointsChanged.InvokeAsync(AgentModelEndpoints);
            }

            _toBeRemoved = [];
            Reload();
        }

        public void Reload()
        {
            // Does nothing while no table reference is held.
            _table?.Reload(true);
        }
    }
}
