using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Lightweight ticket summary shown in the device detail "Related tickets" card.
/// Populated from the device's stored ICM or Jira metadata; nothing here comes from a live upstream
/// query.
/// </summary>
public class DeviceTicketInfoUi
{
    /// <summary>
    /// Used to match the ticket to the device.
    /// </summary>
    public int TicketId { get; set; }
    public DeviceTicketSourceUi Source { get; set; }

    /// <summary>Display title of the remote issue (ICM incidentTitle, Jira issue summary).</summary>
    public string Summary { get; set; }

    /// <summary>Current remote status name (ICM status description, Jira status name).</summary>
    public string StatusName { get; set; }

    /// <summary>True when the remote status is a terminal Resolved category.</summary>
    public bool IsClosed { get; set; }

    public DateTime OpenedUtc { get; set; }
    public DateTime? LastUpdatedUtc { get; set; }
    public DateTime? ClosedUtc { get; set; }

    /// <summary>First diagnostic over the pair, or null when none is attributed.</summary>
    public int? FirstAnalysisId { get; set; }

    /// <summary>Last diagnostic over the pair, or null when none is attributed.</summary>
    public int? LastAnalysisId { get; set; }

    /// <summary>
    /// Result of attaching the ticket to the device, as free text.
    /// </summary>
    public string AttachmentOutcome { get; set; }

    /// <summary>Web.Tickets page URL for the ticket, null when the environment has no default connector.</summary>
    public string TicketUrl { get; set; }
}
