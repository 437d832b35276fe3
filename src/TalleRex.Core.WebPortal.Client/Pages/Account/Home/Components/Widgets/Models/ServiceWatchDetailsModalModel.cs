/*
 * Plain settable holder with no behavior: a ServiceWatchDetailMetric, an owner key with optional
 * display name, a non-nullable date range and two integer settings.
 */
using TalleRex.Core.WebPortal.Dto.ConnectWise;

using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Models;

public sealed class ServiceWatchDetailsModalModel
{
    public ServiceWatchDetailMetric Metric { get; set; }

    public string Owner { get; set; }

    public string? OwnerDisplayName { get; set; }

    public DateTime DateFrom { get; set; }

    public DateTime DateTo { get; set; }

    public int FollowUpThreshold { get; set; }

    public int OldTicketAgeDays { get; set; }
}
