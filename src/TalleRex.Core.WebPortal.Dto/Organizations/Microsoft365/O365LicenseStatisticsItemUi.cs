/*
 * Describes one row of license statistics: counts, dates, status texts, quota and offer details
 * for one license. Several values come in two forms, such as ScheduledForReductionValue as a
 * number and ScheduledForReduction as text. Expired and ExpiredDate are text, while RenewalDate
 * and StartDate are DateTime values.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365
{
    public class O365LicenseStatisticsItemUi
    {
        public string Name { get; set; }

        public string Id { get; set; }

        public int Total { get; set; }

        public int Valid { get; set; }

        public int TotalPartner { get; set; }

        public int Suspended { get; set; }
        
        public string Expired { get; set; }

        public string ExpiredDate { get; set; }
        
        public DateTime RenewalDate { get; set; }

        public int Assigned { get; set; }

        public QuotaValueInfoUi Quota { get; set; }

        public string Status { get; set; }

        public string SuspensionReason { get; set; }

        public int RowSpan { get; set; }

        public bool IsTrial { get; set; }

        public string Info { get; set; }

        public string NameChain { get; set; }

        public string OfferIdsChain { get; set; }

        public string UnitType { get; set; }

        public string OfferId { get; set; }

        public bool IsNewCommerce { get; set; }

        public string TermDuration { get; set; }

        public DateTime StartDate { get; set; }

        /// <summary>
        /// Nullable, unlike StartDate, so a row can have no such date at all.
        /// </summary>
        public DateTime? CancellationAllowedUntilDate { get; set; }

        public bool AutoRenewEnabled { get; set; }

        public int ScheduledForReductionValue { get; set; }

        public string ScheduledForReduction { get; set; }

        public O365OfferUi Offer { get; set; }

        public int WarningUnits { get; set; }

        /// <summary>
        /// Starts as an empty array, so a row with nothing to refund still enumerates as zero
        /// entries.
        /// </summary>
        public RefundableQuantityUi[] RefundableQuantities { get; set; } = Array.Empty<RefundableQuantityUi>();
    }
}
