/*
 * Plain data holder for one user's storage usage on a connection, with nullable byte figures and a
 * non-nullable AsOf timestamp.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Connectors;

public class ConnectorUserStorageUi
{
	public int ConnectionId { get; set; }

	public string ConnectionName { get; set; } = string.Empty;

	public string ConnectorKey { get; set; } = string.Empty;

	public string ExternalUserId { get; set; } = string.Empty;

	public string Email { get; set; } = string.Empty;

	/// <summary>
	/// TotalBytes is stored separately from FilesBytes, MailBytes and PhotosBytes; no sum is
	/// computed here.
	/// </summary>
	public long? TotalBytes { get; set; }

	public long? FilesBytes { get; set; }

    public long? MailBytes { get; set; }

	public long? PhotosBytes { get; set; }

	/// <summary>
	/// Non-nullable, so an unassigned value is DateTime.MinValue.
	/// </summary>
	public DateTime AsOf { get; set; }

	public int? CynedexAccountId { get; set; }
}
