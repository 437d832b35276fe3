/*
 * Describes one Azure subscription for listing, with its plan, state, dates, budget, contacts and
 * billing currency.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions
{
    public class AzureSubscriptionModel
    {
        public string AzurePlanId { get; set; }
        public string SubscriptionId { get; set; }
        public MosSubscriptionStateUi State { get; set; }
        public string FriendlyName { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// SuspendedDate and Budget may be null, while CreatedDate always holds a value.
        /// </summary>
        public DateTime? SuspendedDate { get; set; }
        public int? Budget { get; set; }
        public string SecurityContactEmails { get; set; }
        public string CompanyName { get; set; }
        public string BillingCurrency { get; set; }
        /// <summary>
        /// Holds a text form of the status, kept beside State.
        /// </summary>
        public string StatusStr { get; set; }
        public bool CanOpenAzureSettings { get; set; }
    }
}
