/*
 * Describes a partner subscription with its dates and status. The status is held both as a
 * SubscriptionStatus value and as text.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions
{
    public class PartnerSubscriptionUi
    {
        public string Id { get; set; }
        public string FriendlyName { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime EffectiveStartDate { get; set; }
        public SubscriptionStatus Status { get; set; }
        public string StatusStr { get; set; }
    }
}
