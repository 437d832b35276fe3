/*
 * Holds one line item of a partner invoice, flattened into a single row. The row carries customer,
 * order, product, subscription, pricing and currency fields. It attaches to its invoice header in
 * PartnerInvoicesEntity through InvoiceNumber, which holds the header's string Id. Most columns
 * are nullable, so a line can be stored with only some of its figures present.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("PartnerInvoiceItems")]
    public class PartnerInvoiceItemsEntity
    {
        [Key]
        public int Id { get; set; }
        [StringLength(50)]
        public string PartnerId { get; set; }
        [StringLength(50)]
        public string CustomerId { get; set; }
        /// <summary>
        /// Strings without StringLength, such as this one, map to the provider's unbounded text
        /// type. The capped ones reject longer values at the database.
        /// </summary>
        public string CustomerName { get; set; }
        public string CustomerDomainName { get; set; }
        [StringLength(10)]
        public string CustomerCountry { get; set; }
        /// <summary>
        /// Capped at 15 characters to match PartnerInvoicesEntity.Id, which this value refers to.
        /// Any header key therefore fits here.
        /// </summary>
        [StringLength(15)]
        public string InvoiceNumber { get; set; }
        [StringLength(50)]
        public string MpnId { get; set; }
        [StringLength(50)]
        public string Tier2MpnId { get; set; }
        [StringLength(50)]
        public string OrderId { get; set; }
        /// <summary>
        /// The dates in this entity are DateTimeOffset, so each keeps its UTC offset rather than
        /// being stored as local time.
        /// </summary>
        public DateTimeOffset? OrderDate { get; set; }
        [StringLength(50)]
        public string ProductId { get; set; }
        [StringLength(50)]
        public string SkuId { get; set; }
        [StringLength(50)]
        public string AvailabilityId { get; set; }
        public string SkuName { get; set; }
        public string ProductName { get; set; }
        public string ChargeType { get; set; }
        /// <summary>
        /// The money and quantity fields are nullable doubles. A missing figure reads as null
        /// rather than zero, so any sum must handle nulls. Their floating-point values are not held
        /// to the two decimal places the header uses.
        /// </summary>
        public double? UnitPrice { get; set; }
        public double? Quantity { get; set; }
        public double? Subtotal { get; set; }
        public double? TaxTotal { get; set; }
        public double? Total { get; set; }
        [StringLength(10)]
        public string Currency { get; set; }
        public string PriceAdjustmentDescription { get; set; }
        public string PublisherName { get; set; }
        [StringLength(50)]
        public string PublisherId { get; set; }
        public string SubscriptionDescription { get; set; }
        [StringLength(50)]
        public string SubscriptionId { get; set; }
        public DateTimeOffset? ChargeStartDate { get; set; }
        public DateTimeOffset? ChargeEndDate { get; set; }
        public string TermAndBillingCycle { get; set; }
        public double? EffectiveUnitPrice { get; set; }
        public string UnitType { get; set; }
        public string AlternateId { get; set; }
        public double? BillableQuantity { get; set; }
        public string BillingFrequency { get; set; }
        [StringLength(10)]
        public string PricingCurrency { get; set; }
        public double? PCToBCExchangeRate { get; set; }
        public DateTimeOffset? PCToBCExchangeRateDate { get; set; }
        public string MeterDescription { get; set; }
        public string ReservationOrderId { get; set; }
        public string CreditReasonCode { get; set; }
        public DateTimeOffset? SubscriptionStartDate { get; set; }
        public DateTimeOffset? SubscriptionEndDate { get; set; }
        public string ReferenceId { get; set; }
        public string ProductQualifiers { get; set; }
        public string PromotionId { get; set; }
        public string ProductCategory { get; set; }
        /// <summary>
        /// A plain nullable integer with no navigation, so EF Core enforces no link for it.
        /// </summary>
        public int? AzureEcInvoiceId { get; set; }

        /// <summary>
        /// The foreign key is the string InvoiceNumber rather than an integer id. The header's
        /// collection is named PartnerInvoiceItems to match this InverseProperty.
        /// </summary>
        [ForeignKey("InvoiceNumber")]
        [InverseProperty("PartnerInvoiceItems")]
        public virtual PartnerInvoicesEntity InvoiceNumberNavigation { get; set; }
    }
}
