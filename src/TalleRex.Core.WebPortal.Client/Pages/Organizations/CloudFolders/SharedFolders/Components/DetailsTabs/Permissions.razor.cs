/*
 * Hosts a PermissionsGrid for one shared folder and gives it three delegates. LoadData reads the
 * folder's permissions with members, UpdateAccess saves edited permissions, and
 * FixFolderPermissions asks the controller to repair them. Both write operations run through the
 * cascaded BackgroundActions with localized start, success and error messages. They do nothing
 * when no BackgroundActions is cascaded. Initialization looks up the current user, so the fix
 * button is enabled only for the Support role.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components.DetailsTabs;

public class Permissions : ComponentBase
{
	[Parameter] public string FolderName { get; set; } = string.Empty;
	/// <summary>
	/// Set once in OnInitializedAsync and passed to the grid on each render.
	/// </summary>
	private bool _isShowFixPermissionsButton;

	[Inject] public IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; } = null!;
	[Inject] public IOrganizationSharedController OrganizationSharedController { get; set; } = null!;
	[Inject] public AuthStateProvider AuthStateProvider { get; set; } = null!;

	[CascadingParameter]
	public BackgroundActions? BackgroundActions { get; set; }

	[Parameter] public int OrgItemId { get; set; }
	[Parameter] public int PackageId { get; set; }

	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		var user = await AuthStateProvider.GetCurrentUser();
		// Any role other than Support hides the fix button.
		_isShowFixPermissionsButton = user.Role == UserRoleUi.Support;
	}
	/// <summary>
	/// Reads OrgItemId and FolderName at call time, so the grid always gets data for the current
	/// parameters.
	/// </summary>
	private Task<PermissionWithHashUi> LoadData()
	{
		return EnterpriseStorageFoldersController.GetEnterpriseFolderPermissionsWithMembers(OrgItemId, FolderName);
	}

	private async Task UpdateAccess(PermissionWithHashUi permissionWithHashUi)
	{
		// Without a cascaded BackgroundActions the update is dropped with no message.
		if (BackgroundActions is not null)
		{
			await BackgroundActions.RunActionAsync(
				async () =>
				{
					// Fetched inside the background action so the drive-letter check uses the
					// folder's state at save time.
					var folderExtraData = await EnterpriseStorageFoldersController.GetEnterpriseFolderExtraData(OrgItemId, FolderName);

					// A non-null but empty permission list on a folder with a drive letter
					// triggers the settings reset first. An absent list or a folder without a
					// drive letter skips straight to the save.
					if (permissionWithHashUi.Permissions != null
						&& !permissionWithHashUi.Permissions.Any()
						&& !string.IsNullOrEmpty(folderExtraData.DriveLetter))
					{
						// The reset writes size 0, an extensible quota and an empty drive letter
						// before the empty permissions are saved.
						await EnterpriseStorageFoldersController.SetEnterpriseFolderGeneralSettings(OrgItemId,
							new SharedFolderEdit { Name = FolderName, FolderSize = 0, FsrmQuotaType = FolderQuotaType.Extensible, DriveLetter = string.Empty }, false);
					}

					// The injected controller must implement ICancellableProxy. Otherwise the cast
					// yields null, and the null-forgiving operator only silences the warning, so
					// the call would throw NullReferenceException. The wrapper gives this save a
					// 60-minute timeout.
					await (EnterpriseStorageFoldersController as ICancellableProxy<IEnterpriseStorageFoldersController>)!
						.WithTimeout<Task>(x => x.SetEnterpriseFolderPermissions(OrgItemId, FolderName, permissionWithHashUi), TimeSpan.FromMinutes(60));
				},
				LocalizationHelper.LocalizeFormat<Permissions>(this, "UpdatePermissionsTask", FolderName),
				LocalizationHelper.LocalizeFormat<Permissions>(this, "UpdatePermissionsTaskSuccessResult", FolderName),
				LocalizationHelper.LocalizeFormat<Permissions>(this, "UpdatePermissionsTaskErrorResult", FolderName));
		}
	}

	/// <summary>
	/// Like UpdateAccess, this is a no-op when BackgroundActions is missing, and the outcome shows
	/// through its localized messages.
	/// </summary>
	private async Task FixFolderPermissions()
	{
		if (BackgroundActions is not null)
		{
			await BackgroundActions.RunActionAsync(() =>
				EnterpriseStorageFoldersController.FixFolderPermissions(OrgItemId, FolderName),
				LocalizationHelper.LocalizeFormat<Permissions>(this, "FixFolderPermissionsTask", FolderName),
				LocalizationHelper.LocalizeFormat<Permissions>(this, "FixFolderPermissionsTaskSuccessResult", FolderName),
				LocalizationHelper.LocalizeFormat<Permissions>(this, "FixFolderPermissionsTaskErrorResult", FolderName));
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PermissionsGrid>(0);
		builder.AddComponentParameter(1, "PackageId", PackageId);
		builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
		builder.AddComponentParameter(3, "FolderName", FolderName);
		builder.AddComponentParameter(4, "IsShowFixPermissionsButton", _isShowFixPermissionsButton);
		// Methods are passed as delegates, so the grid decides when to load, save or repair.
		builder.AddComponentParameter(5, "LoadData", new Func<Task<PermissionWithHashUi>>(LoadData));
		builder.AddComponentParameter(6, "UpdateAccess", new Func<PermissionWithHashUi, Task>(UpdateAccess));
		builder.AddComponentParameter(7, "FixFolderPermissions", new Func<Task>(FixFolderPermissions));
		// The refresh button is always on, letting the grid call LoadData again on demand.
		builder.AddComponentParameter(8, "IsShowRefreshButton", true);
		builder.CloseComponent();
	}
}
