/*
 * Describes one Microsoft 365 subscription for display. Whether it is perpetual is not stored: it
 * is worked out from OfferId each time it is read.
 */
using System;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365
{
    public class MosSubscriptionUi
    {
        public string OfferId { get; set; }

        /// <summary>
        /// Splits OfferId on '/' and compares the fourth segment (index 3) with "OneTime", ignoring
        /// case. A null OfferId or one with fewer than four segments gives false. For example,
        /// "a/b/c/onetime" gives true, while "a/b/c" gives false.
        /// </summary>
        public bool IsPerpetual => OfferId?.Split('/')
            .ElementAtOrDefault(3)
            ?.Equals("OneTime", StringComparison.OrdinalIgnoreCase) ?? false;
        
        public bool IsRenewing { get; set; }

        public int Quantity { get; set; }

        public MosSubscriptionStateUi State { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public Guid Id { get; set; }

        public string FriendlyName { get; set; }

        public bool IsTrial { get; set; }

        public DateTime? CancellationAllowedUntilDate { get; set; }

        public bool AutoRenewEnabled { get; set; }

        public string ProductType { get; set; }

        public int QuotaAllocated { get; set; }

        public bool CanActivate { get; set; }
    }
}
