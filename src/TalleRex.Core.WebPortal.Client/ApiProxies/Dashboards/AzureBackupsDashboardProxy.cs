/*
 * Exposes the backups dashboard controller interface on the client by turning each interface call
 * into a Post, inherited from ProxyBase, to a fixed route under
 * "Dashboards/AzureBackupsDashboard/". Every operation comes as a pair of overloads: one without
 * extras, and one that hands a nullable cancellation token and timeout to Post unchanged.
 * Arguments go to Post either as a single value or bundled into an anonymous object. The class
 * declares no fields of its own, so any state lives in ProxyBase.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Dashboards;

public class AzureBackupsDashboardProxy : ProxyBase<IAzureBackupsDashboardController>, IAzureBackupsDashboardController
{
	/// <summary>
	/// Takes the HTTP client factory and navigation manager and passes both to ProxyBase without
	/// using them itself.
	/// </summary>
	public AzureBackupsDashboardProxy(
		IHttpClientFactory httpClientFactory,
		NavigationManager navigationManager)
		: base(httpClientFactory, navigationManager)
	{
	}

	/// <summary>
	/// The anonymous object's property names come from the parameter names, so renaming userId,
	/// startDate or endDate changes the names in the body given to Post; userId is nullable and is
	/// forwarded as is.
	/// </summary>
	public async Task<BackupReportEventUi[]> GetBackupReportEvents(int? userId, DateTime startDate, DateTime endDate)
	{
		return await Post<BackupReportEventUi[]>(
			"Dashboards/AzureBackupsDashboard/GetBackupReportEvents", new { userId, startDate, endDate });
	}

	/// <summary>
	/// Same route and body as the overload above; a null token or timeout is forwarded unchanged,
	/// and Post decides what null means.
	/// </summary>
	public async Task<BackupReportEventUi[]> GetBackupReportEvents(int? userId, DateTime startDate, DateTime endDate, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<BackupReportEventUi[]>(
			"Dashboards/AzureBackupsDashboard/GetBackupReportEvents", new { userId, startDate, endDate }, cancellationToken, timeout);
	}

	/// <summary>
	/// Sends a single date plus a result type instead of a date range, bundled the same way as the
	/// event query.
	/// </summary>
	public async Task<AzureBackupReportObjectRow[]> GetBackupReportObjects(int? userId, DateTime date, BackupReportEventResultTypeUi result)
	{
		return await Post<AzureBackupReportObjectRow[]>(
			"Dashboards/AzureBackupsDashboard/GetBackupReportObjects", new { userId, date, result });
	}

	public async Task<AzureBackupReportObjectRow[]> GetBackupReportObjects(int? userId, DateTime date, BackupReportEventResultTypeUi result, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<AzureBackupReportObjectRow[]>(
			"Dashboards/AzureBackupsDashboard/GetBackupReportObjects", new { userId, date, result }, cancellationToken, timeout);
	}

	/// <summary>
	/// Unlike the bundled calls, userId is passed bare rather than wrapped in an object, so the
	/// body has no property name; here it is non-nullable, unlike in the event and object queries.
	/// </summary>
	public async Task<BackupReportNotificationSettingsUi> GetNotificationSettings(int userId)
	{
		return await Post<BackupReportNotificationSettingsUi>(
			"Dashboards/AzureBackupsDashboard/GetNotificationSettings", userId);
	}

	public async Task<BackupReportNotificationSettingsUi> GetNotificationSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<BackupReportNotificationSettingsUi>(
			"Dashboards/AzureBackupsDashboard/GetNotificationSettings", userId, cancellationToken, timeout);
	}

	/// <summary>
	/// The id is passed bare, as in GetNotificationSettings.
	/// </summary>
	public async Task<AzureProtectedItemUi> GetProtectedItemDetails(int id)
	{
		return await Post<AzureProtectedItemUi>(
			"Dashboards/AzureBackupsDashboard/GetProtectedItemDetails", id);
	}

	public async Task<AzureProtectedItemUi> GetProtectedItemDetails(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<AzureProtectedItemUi>(
			"Dashboards/AzureBackupsDashboard/GetProtectedItemDetails", id, cancellationToken, timeout);
	}

	/// <summary>
	/// azureId is a string and may be null; it is bundled with orgItemId and forwarded without any
	/// check.
	/// </summary>
	public async Task<AzureBackupsProtectedItemsSettingsUi> GetProtectedItemsSettings(int orgItemId, string azureId)
	{
		return await Post<AzureBackupsProtectedItemsSettingsUi>(
			"Dashboards/AzureBackupsDashboard/GetProtectedItemsSettings", new { orgItemId, azureId });
	}

	public async Task<AzureBackupsProtectedItemsSettingsUi> GetProtectedItemsSettings(int orgItemId, string azureId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<AzureBackupsProtectedItemsSettingsUi>(
			"Dashboards/AzureBackupsDashboard/GetProtectedItemsSettings", new { orgItemId, azureId }, cancellationToken, timeout);
	}

	/// <summary>
	/// Passes an empty anonymous object rather than nothing, so Post still receives a body argument
	/// even though the operation takes no inputs.
	/// </summary>
	public async Task<IntKeyValueUi[]> GetUsers()
	{
		return await Post<IntKeyValueUi[]>(
			"Dashboards/AzureBackupsDashboard/GetUsers", new { });
	}

	public async Task<IntKeyValueUi[]> GetUsers(CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<IntKeyValueUi[]>(
			"Dashboards/AzureBackupsDashboard/GetUsers", new { }, cancellationToken, timeout);
	}

	/// <summary>
	/// Uses the non-generic Post, so the returned Task carries no result; userId and settings are
	/// bundled into one object.
	/// </summary>
	public async Task SetNotificationSettings(int userId, BackupReportNotificationSettingsUi settings)
	{
		await Post(
			"Dashboards/AzureBackupsDashboard/SetNotificationSettings", new { userId, settings });
	}

	public async Task SetNotificationSettings(int userId, BackupReportNotificationSettingsUi settings, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post(
			"Dashboards/AzureBackupsDashboard/SetNotificationSettings", new { userId, settings }, cancellationToken, timeout);
	}

	/// <summary>
	/// The settings object is passed unwrapped, so its own members make up the body rather than a
	/// property named setting.
	/// </summary>
	public async Task UpdateProtectedItemsSettings(AzureBackupsProtectedItemsSettingsUi setting)
	{
		await Post(
			"Dashboards/AzureBackupsDashboard/UpdateProtectedItemsSettings", setting);
	}

	public async Task UpdateProtectedItemsSettings(AzureBackupsProtectedItemsSettingsUi setting, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post(
			"Dashboards/AzureBackupsDashboard/UpdateProtectedItemsSettings", setting, cancellationToken, timeout);
	}
}
