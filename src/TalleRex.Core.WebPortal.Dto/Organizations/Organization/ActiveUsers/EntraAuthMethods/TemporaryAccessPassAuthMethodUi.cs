/*
 * Temporary Access Pass method with a lifetime, an optional start time, a single-use flag and the
 * pass itself.
 */
using System;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods
{
    public class TemporaryAccessPassAuthMethodUi : AuthMethodUi
    {
        /// <summary>
        /// Defaults to 60, the lowest value the 60 to 480 range allows.
        /// </summary>
        [LocRequired]
        [LocRange(60, 480)]
        public int? LifeTimeMinutes { get; set; } = 60;

        public DateTimeOffset? StartDateTime { get; set; }

        public bool IsUsableOnce { get; set; }

        public string TemporaryAccessPass { get; set; }
    }
}
