using System;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.AzurePlan {
    /// <summary>
    /// Describes an invoice line item.
    /// </summary>
    public class InvoiceLineItem {

        /// <summary>
        /// The unique identifier of the customer.
        /// </summary>

        public string CustomerId { get; set; }

        /// <summary>
        /// The product name.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// The subscription Id.
        /// </summary>
        public string SubscriptionId { get; set; }


        /// <summary>
        /// The usage date.
        /// </summary>
        public DateTime UsageDate { get; set; }


        /// <summary>
        /// The meter category.
        /// </summary>
        public string MeterCategory { get; set; }


        /// <summary>
        /// The meter ID.
        /// </summary>
        public string MeterId { get; set; }


        /// <summary>
        /// The meter sub category.
        /// </summary>
        public string MeterSubCategory { get; set; }


        /// <summary>
        /// The meter name.
        /// </summary>
        public string MeterName { get; set; }

        /// <summary>
        /// The unit of measure.
        /// </summary>

        public string Unit { get; set; }


        /// <summary>
        /// The resource location.
        /// </summary>
        public string ResourceLocation { get; set; }


        /// <summary>
        /// The resource group.
        /// </summary>
        public string ResourceGroup { get; set; }


        /// <summary>
        /// The resource URI.
        /// </summary>
        public string ResourceUri { get; set; }


        /// <summary>
        /// The unit price.
        /// </summary>
        public float UnitPrice { get; set; }


        /// <summary>
        /// The quantity.
        /// </summary>
        public float Quantity { get; set; }

        /// <summary>
        /// The billing pre-tax total.
        /// </summary>
        public float BillingPreTaxTotal { get; set; }


        /// <summary>
        /// The billing currency.
        /// </summary>
        public string BillingCurrency { get; set; }


        /// <summary>
        /// The pricing pre-tax total.
        /// </summary>
        public float PricingPreTaxTotal { get; set; }


        /// <summary>
        /// The pricing currency.
        /// </summary>
        public string PricingCurrency { get; set; }

        /// <summary>
        /// The unique identifier of the entitlement.
        /// </summary>
        public string EntitlementId { get; set; }

        /// <summary>
        /// The entitlement description.
        /// </summary>
        public string EntitlementDescription { get; set; }


        /// <summary>
        /// The effective unit price.
        /// </summary>
        public float EffectiveUnitPrice { get; set; }


        /// <summary>
        /// Rate of partner earned credit.
        /// </summary>
        public decimal RateOfPartnerEarnedCredit { get; set; }

        /// <summary>
        /// Attributes obtained from the invoice line item.
        /// </summary>
        public Attributes Attributes { get; set; }
    }

    /// <summary>
    /// Unlike most entities here, neither this class nor InvoiceLineItem sets JsonProperty names.
    /// By default, Newtonsoft.Json therefore binds each member by its C# name, and matches names
    /// case-insensitively when reading. Renaming a property such as ObjectType, CustomerId or
    /// UsageDate changes which JSON field it reads and the name it is written under. ObjectType
    /// stays null when the line item has no attributes object or that object lacks the field.
    /// InvoiceLineItem.Attributes also stays null when the whole attributes object is missing.
    /// </summary>
    public class Attributes {
        public string ObjectType { get; set; }
    }
}
