/*
 * Loads one backup session named by the Id parameter, then the job that session belongs to, and
 * keeps a spinner shown until both are fetched.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard.O365;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class O365EventJob
{
    private VeeamO365JobSessionUi _backupSession;

    private VeeamO365JobUi _job;

    private int _sessionId;

    private bool _isInitialized;
    
        [Parameter]
        public string Id { get; set; }
        
        protected override async Task OnInitializedAsync()
        {
            // The spinner is disposed, and so hidden, when this method returns or throws.
            await using var spinner = await JsHelper.ShowSpinner(JS);

            // Only the text after the last '|' is parsed, so "abc|42" gives 42 and a null Id gives
            // 0; a non-numeric last segment makes int.Parse throw.
            _sessionId = int.Parse(Id?.Split('|').LastOrDefault() ?? "0");
            
            _backupSession = await VeeamBackupsProxy.GetSession(_sessionId);

            // Runs second because the job id comes from the fetched session.
            _job = await VeeamBackupsProxy.GetJob(_backupSession.JobId);

            // Set only after both loads succeed.
            _isInitialized = true;
        }
        
        [Inject]
        private CommonJS CommonJs { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; }

        [Inject]
            private IVeeamO365BackupsController VeeamBackupsProxy { get; set; }
}
