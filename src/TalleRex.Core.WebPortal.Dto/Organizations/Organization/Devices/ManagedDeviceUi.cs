/*
 * A managed device row from a directory listing: compliance, names and ids, enabled flag, OS and
 * version, join type, owner and user principal name, management agent, registration and activity
 * times, groups and ownership.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class ManagedDeviceUi
{
	/// <summary>
	/// Nullable, so a device with no compliance value is distinct from one marked false.
	/// </summary>
	public bool? IsCompliant { get; set; }

	public string DisplayName { get; set; }

	public string DeviceId { get; set; }

	public string ObjectId { get; set; }

	public bool Enabled { get; set; }

	public string OperatingSystem { get; set; }

	public string Version { get; set; }

	public string JoinType { get; set; }

	public string Owner { get; set; }

	public string UserPrincipalName { get; set; }

	public string ManagementAgent { get; set; }

	public DateTimeOffset? Registered { get; set; }

	public DateTimeOffset? Activity { get; set; }

	public string Groups { get; set; }

	public string Ownership { get; set; }
}
