/*
 * Overridable settings for common response headers: content expiry, keep-alive and cache control.
 */
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class CommonHeadersUi : PolicyUiBase
    {
        public bool ExpireWebContentEnabled { get; set; }

        public long? ExpireWebContentAfterValue { get; set; }

        /// <summary>
        /// The namespace qualifier makes the initializer name the enum rather than the property of
        /// the same name. The default is Days, while the expiry value itself stays null.
        /// </summary>
        public ExpireWebContentAfterType? ExpireWebContentAfterType { get; set; } = WebPolicies.ExpireWebContentAfterType.Days;

        public DateTime? HttpExpires { get; set;  }

        public bool HttpKeepAliveEnabled { get; set; } = true;

        public CacheControlModeUi CacheControlMode { get; set; } = CacheControlModeUi.DisableCache;

        public TimeSpan? CacheControlMaxAge { get; set; }
    }
}
