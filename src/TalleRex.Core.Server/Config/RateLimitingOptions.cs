namespace TalleRex.Core.Server.Config
{
    /// <summary>
    /// Bound from the "RateLimiting" configuration section; each property here maps to a key of the
    /// same name under it.
    /// </summary>
    public class RateLimitingOptions
    {
        public const string SectionName = "RateLimiting";

        /// <summary>
        /// Defaults to true, so throttling stays on unless the section turns it off.
        /// </summary>
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Initialized with defaults so a missing subsection still yields usable limits rather than
        /// null.
        /// </summary>
        public PerIpTokenBucketLimits PerIp { get; set; } = new();

        public GlobalConcurrencyLimits GlobalConcurrency { get; set; } = new();

        /// <summary>
        /// Retry-After value returned to clients when a request is throttled.
        /// </summary>
        public int RetryAfterSeconds { get; set; } = 5;
    }

    /// <summary>
    /// Defaults allow a 300-request burst, then 150 more per 60 seconds, about 2.5 requests per
    /// second sustained.
    /// </summary>
    public class PerIpTokenBucketLimits
    {
        /// <summary>
        /// Maximum tokens a single IP can accumulate (burst size).
        /// </summary>
        public int TokenLimit { get; set; } = 300;

        /// <summary>
        /// Tokens added to the bucket every replenishment period, up to TokenLimit.
        /// </summary>
        public int TokensPerPeriod { get; set; } = 150;

        /// <summary>
        /// How often a single IPs bucket receives TokensPerPeriod new tokens.
        /// </summary>
        public int ReplenishmentPeriodSeconds { get; set; } = 60;

        /// <summary>
        /// Maximum requests queued per IP while waiting for tokens.
        /// </summary>
        public int QueueLimit { get; set; } = 20;
    }

    /// <summary>
    /// Shared across all clients, unlike the per-address bucket, so one busy address can use up
    /// these permits.
    /// </summary>
    public class GlobalConcurrencyLimits
    {
        /// <summary>
        /// Maximum concurrent requests across the whole server.
        /// </summary>
        public int PermitLimit { get; set; } = 200;

        /// <summary>
        /// Maximum requests queued pool-wide while waiting for a permit.
        /// </summary>
        public int QueueLimit { get; set; } = 50;
    }
}
