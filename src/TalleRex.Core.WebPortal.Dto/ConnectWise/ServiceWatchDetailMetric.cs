/*
 * Three detail metrics: missed, follow-ups and old tickets.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise;

public enum ServiceWatchDetailMetric
{
    Missed,
    FollowUps,
    OldTickets
}
