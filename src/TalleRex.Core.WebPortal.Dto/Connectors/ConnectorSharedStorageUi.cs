/*
 * Plain data holder for one shared storage item of a connection: names and ids default to empty
 * strings, while dates, counts and size are nullable, so an unknown value stays null.
 */
namespace TalleRex.Core.WebPortal.Dto.Connectors;

public class ConnectorSharedStorageUi
{
	public int ConnectionId { get; set; }

	public string ConnectionName { get; set; } = string.Empty;

	public string ConnectorKey { get; set; } = string.Empty;

	public string ExternalId { get; set; } = string.Empty;

	public string Name { get; set; } = string.Empty;

	public DateTime? CreatedDate { get; set; }

	/// <summary>
	/// Unlike the other strings it has no initializer, so it starts null.
	/// </summary>
	public string AdministratorEmails { get; set; }

	public int? MemberCount { get; set; }

	public int? ActiveMemberCount { get; set; }

	public long? SizeBytes { get; set; }

	public bool IsOrphaned { get; set; }
}
