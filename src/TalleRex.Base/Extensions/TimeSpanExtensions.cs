using System;

namespace TalleRex.Base.Extensions
{
    /// <summary>
    /// Builds time spans from numbers, e.g. <c>30.Minutes()</c>.
    /// </summary>
    public static class TimeSpanExtensions
    {
        public static TimeSpan Minutes(this int minutes)
        {
            return TimeSpan.FromMinutes(minutes);
        }
    }
}
