/*
 * Authorized settings page for the Veeam backup dashboard, routed under the organization path.
 * During initialization it reads the current user's id from the menu defaults.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard
{
    // ReSharper disable once PartialTypeWithSinglePart
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/organization/veeam-backup-dashboard/settings")]
    public partial class Settings
    {
        [Inject]
        private MenuSingleton Menu { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; }


        /* PROPERTIES */

        private int? _userId;


        /* OVERRIDDEN METHODS */

        protected override async Task OnInitializedAsync()
        {
            // _userId stays null until the awaited defaults resolve, so a render that happens
            // during this await sees no user id.
            _userId = (await Menu.Defaults.Value).UserId;

            await base.OnInitializedAsync();
        }
    }
}
