/*
 * Builds Graph RequestSchedule objects in three shapes: open-ended or ending at a given time, the
 * same with an explicit start, or expiring after a fixed duration.
 */
using Microsoft.Graph.Models;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public static class MicrosoftGraphApiClientPimUtils
{
    /// <summary>
    /// A null end gives NoExpiration with no end time, while a value gives AfterDateTime ending
    /// then. StartDateTime is left unset.
    /// </summary>
    internal static RequestSchedule GetRequestSchedule(DateTimeOffset? endDateTime)
    {
        return new RequestSchedule
        {
            Expiration = new ExpirationPattern
            {
                Type = endDateTime == null ? ExpirationPatternType.NoExpiration : ExpirationPatternType.AfterDateTime,
                EndDateTime = endDateTime
            }
        };
    }

    /// <summary>
    /// This uses the same expiration rule as the single-argument overload but also sets the start
    /// time.
    /// </summary>
    internal static RequestSchedule GetRequestSchedule(DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
    {
        return new RequestSchedule
        {
            StartDateTime = startDateTime,
            Expiration = new ExpirationPattern
            {
                Type = endDateTime == null ? ExpirationPatternType.NoExpiration : ExpirationPatternType.AfterDateTime,
                EndDateTime = endDateTime
            }
        };
    }

    /// <summary>
    /// Always uses AfterDuration, and sets neither a start nor an end time.
    /// </summary>
    internal static RequestSchedule GetRequestSchedule(TimeSpan duration)
    {
        return new RequestSchedule
        {
            Expiration = new ExpirationPattern
            {
                Type = ExpirationPatternType.AfterDuration,
                Duration = duration
            }
        };
    }
}
