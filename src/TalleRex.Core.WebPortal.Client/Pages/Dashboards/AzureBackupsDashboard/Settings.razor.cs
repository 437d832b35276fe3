/*
 * Routed settings page for the Azure backup dashboard, driven by the user, organization and
 * package ids from the menu defaults. Initialization shows the override settings only when the
 * package has the Azure backup report policy quota, then sets _loaded. OpenM365BackupSettings
 * passes the same ids to the Microsoft 365 backup settings page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard
{

	[Route("/organizations/organization/azure-backup-dashboard/settings")]
	[Layout(typeof(MainLayout))]
	[Authorize]
	public partial class Settings : ComponentBase
	{
		[Inject]
		private IPackageQuotasController PackageQuotasController { get; set; }
		
		[Inject]
		private NavigationManager NavigationManager { get; set; }
		
		[Inject]
		private MenuSingleton Menu { get; set; }

		private int? _userId;
		private int? _orgItemId;
		private int? _packageId;
		private bool _showOverrideSettings;
		private bool _loaded;
		
		protected override async Task OnInitializedAsync()
		{
			var defaults = await Menu.Defaults.Value;
			_userId = defaults.UserId;
			_orgItemId = defaults.OrgId;
			_packageId = defaults.PackageId;

			// With no package, _showOverrideSettings stays false.
			if (defaults.PackageId.HasValue)
			{
				var hasQuota = await PackageQuotasController.PackageHasQuota(defaults.PackageId.Value,
					QuotaUi.AzureBackupReportPolicyQuota);
				
				_showOverrideSettings = hasQuota;
			}

			_loaded = true;

			await base.OnInitializedAsync();
		}

		private void OpenM365BackupSettings()
		{
			var queryStrings = string.Empty;
			// orgItemId always comes first so later parameters can begin with '&'; a null id
			// yields 'orgItemId='.
			queryStrings += $"orgItemId={_orgItemId}";
			
			if (_userId is not null)
			{
				queryStrings += $"&userId={_userId}";
			}
			
			if (_packageId is not null)
			{
				queryStrings += $"&packageId={_packageId}";
			}

			// For example, orgItemId 12, no user and package 5 give ?orgItemId=12&packageId=5.
			var url = $"/organizations/microsoft-365/backup/settings?{queryStrings}";
			
			NavigationManager.NavigateTo(url);
		}
	}
}
