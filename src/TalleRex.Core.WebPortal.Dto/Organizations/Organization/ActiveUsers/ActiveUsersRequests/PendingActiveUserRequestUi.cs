/*
 * Describes one request to activate or disable a user in an organization, with its source,
 * submitter, status, processing data and the planned activation and disable dates.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ActiveUsersRequests;

public class PendingActiveUserRequestUi
{
    public int Id { get; set; }

    public ActiveUserRequestType Type { get; set; }

    public ActiveUserRequestSource Source { get; set; }

    public string Organization { get; set; } = string.Empty;

    public string Username { get; set; } = string.Empty;

    public string Email { get; set; } = string.Empty;

    public string SubmittedBy { get; set; } = string.Empty;

    public DateTimeOffset CreatedDate { get; set; }

    public ActiveUserRequestStatus Status { get; set; }

    public DateTimeOffset? ProcessedDate { get; set; }

    /// <summary>
    /// ProcessedBy starts as an empty string, so an unprocessed request shows empty text, not null,
    /// while ProcessedDate stays null.
    /// </summary>
    public string ProcessedBy { get; set; } = string.Empty;

    /// <summary>
    /// Both scheduled dates are nullable, so a request may carry neither, either or both.
    /// </summary>
    public DateTimeOffset? ActivationDate { get; set; }

    public DateTimeOffset? ScheduledDisableDate { get; set; }
}
