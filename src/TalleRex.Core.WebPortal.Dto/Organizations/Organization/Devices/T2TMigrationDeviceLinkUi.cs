/*
 * One device in a T2TMigration view: identity, connect status and heartbeat, ScreenConnect id and
 * switch, the current and loaded users, user contact details, and Azure AD migration status with
 * its description.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class T2TMigrationDeviceLinkUi
{
	public int Id { get; set; }

	public Guid Guid { get; set; }

	/// <summary>
	/// Name starts as an empty string rather than null.
	/// </summary>
	public string Name { get; set; } = string.Empty;

	public int ItemId { get; set; }

	public int PackageId { get; set; }

	public DeviceConnectStatusUi ConnectStatus { get; set; }

	public DateTime LastHeartbeat { get; set; }

	public string ScreenConnectId { get; set; }

	public bool? ScreenConnectIntegrationEnabled { get; set; }

	public string CurrentUser { get; set; }

	public bool DeviceUserIsAzureAd { get; set; }

	public LoadedUserUi[] LoadedUsers { get; set; }

	public string UserPhone { get; set; }

	public string UserEmail { get; set; }

	public AzureAdMigrationStatusUi AzureAdMigrationStatus { get; set; }

	public string AzureAdMigrationStatusDescription { get; set; }
}
