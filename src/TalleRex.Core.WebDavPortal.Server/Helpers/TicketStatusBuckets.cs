using TalleRex.EnterpriseServer.Base.ConnectWise.Api;

namespace TalleRex.Core.WebDavPortal.Server.Helpers;

/// <summary>
/// The tenant's ConnectWise status names sorted into the UI's status buckets
/// (closed, scheduled, waiting, new, in progress). Names compare case-insensitively,
/// ignoring surrounding blanks; a name in no bucket matches nothing.
/// </summary>
public class TicketStatusBuckets
{
	/// <summary>No names in any bucket: only the ticket's own closed flag decides.</summary>
	public static TicketStatusBuckets Empty { get; } = new TicketStatusBuckets();

	public TicketStatusBuckets()
	{
	}

	/// <summary>The buckets of the tenant's taxonomy; a kind it leaves out is an empty bucket.</summary>
	public TicketStatusBuckets(ConnectWiseApiCustomerTicketTaxonomy taxonomy)
	{
		ClosedNames = taxonomy.ClosedStatuses ?? Array.Empty<string>();
		ScheduledNames = taxonomy.ScheduledStatuses ?? Array.Empty<string>();
		WaitingNames = taxonomy.WaitingStatuses ?? Array.Empty<string>();
		NewNames = taxonomy.NewStatuses ?? Array.Empty<string>();
		InProgressNames = taxonomy.InProgressStatuses ?? Array.Empty<string>();
	}

	public IReadOnlyCollection<string> ClosedNames { get; init; } = Array.Empty<string>();
	public IReadOnlyCollection<string> ScheduledNames { get; init; } = Array.Empty<string>();
	public IReadOnlyCollection<string> WaitingNames { get; init; } = Array.Empty<string>();
	public IReadOnlyCollection<string> NewNames { get; init; } = Array.Empty<string>();
	public IReadOnlyCollection<string> InProgressNames { get; init; } = Array.Empty<string>();

	public bool IsClosedName(string? status) => Contains(ClosedNames, status);
	public bool IsScheduledName(string? status) => Contains(ScheduledNames, status);
	public bool IsWaitingName(string? status) => Contains(WaitingNames, status);
	public bool IsNewName(string? status) => Contains(NewNames, status);
	public bool IsInProgressName(string? status) => Contains(InProgressNames, status);

	private static bool Contains(IReadOnlyCollection<string> names, string? status)
	{
		if (string.IsNullOrWhiteSpace(status)) return false;
		var wanted = status.Trim();
		return names.Any(n => string.Equals(n?.Trim(), wanted, StringComparison.OrdinalIgnoreCase));
	}
}
