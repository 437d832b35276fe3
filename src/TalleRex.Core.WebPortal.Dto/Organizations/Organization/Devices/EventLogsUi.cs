namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// Event log collection choices: level arrays for the application and system logs, a
/// security-events switch with its table option, and custom entries.
/// </summary>
public class EventLogsUi
{
	public int[] ApplicationEventsLogsLevels { get; set; }

	public int[] SystemEventsLogsLevels { get; set; }

	public bool IncludeSecurityEvents { get; set; }

	public string[] Custom { get; set; }

	public bool UseEventTableForSecurityEvents { get; set; }
}
