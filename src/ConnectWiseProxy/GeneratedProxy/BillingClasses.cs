
/*
 * Maps billing-related JSON objects to and from C# classes through Newtonsoft.Json attributes,
 * with no logic beyond lazily creating one dictionary per instance. BillingCycle and BillingSetup
 * mark some properties as required on read. BillableOptionsInfo, BillingCycleInfo and
 * BillingSetupInfo make every named property optional but never null. Every class collects JSON
 * keys it does not declare into its AdditionalProperties dictionary, so reading an object and
 * writing it again keeps those keys. The classes share no state; BillingSetup and BillingSetupInfo
 * nest objects such as SystemLocationReference and CurrencyReference, which pass through the same
 * serializer.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class BillableOptionsInfo 
    {
        /// <summary>
        /// Backing store for AdditionalProperties. It stays null until the getter is first used, so
        /// an instance whose extension data is never touched holds no dictionary.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        /// <summary>
        /// An absent "id" leaves 0, and an explicit JSON null makes deserialization throw because
        /// of DisallowNull. An int can never be null, so NullValueHandling.Ignore never omits it,
        /// and a newly constructed object writes "id": 0.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// An absent key leaves the string null; a JSON null value throws on read instead of being
        /// stored.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("optionId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OptionId { get; set; }

        /// <summary>
        /// This flag and the ones after it are plain bools: an absent flag reads as false and a
        /// JSON null throws. Once an object is read, an absent flag cannot be told apart from one
        /// sent as false.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("billableFlag", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool BillableFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("invoiceFlag", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool InvoiceFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("timeFlag", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool TimeFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("expenseFlag", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ExpenseFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("productFlag", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ProductFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("defaultFlag", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool DefaultFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("includeNoDefaultFlag", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IncludeNoDefaultFlag { get; set; }

        /// <summary>
        /// Like OptionId, this is optional on read and never null when the key is present; nothing
        /// here requires a name to be sent.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }

        [global::Newtonsoft.Json.JsonProperty("enumId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EnumId { get; set; }


        /// <summary>
        /// JsonExtensionData makes Newtonsoft put each JSON key that matches no declared property
        /// into this dictionary on read, and write its entries back as top-level keys on write. For
        /// example, reading {"id":5,"extra":1} sets Id to 5 and leaves one entry keyed "extra"
        /// here.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Creates the dictionary on first access, so the getter never returns null, even after
            // null was assigned. Code that adds entries never needs a null check.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            // Assigning a new dictionary discards the entries gathered so far. Assigning null only
            // clears the backing field, and the next get starts an empty dictionary.
            set { _additionalProperties = value; }
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class BillingCycle 
    {
        /// <summary>
        /// Null until AdditionalProperties is first read; no other member of BillingCycle touches
        /// it.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// Required.Always makes deserialization throw when "identifier" is absent or null. The
        /// DataAnnotations attribute also rejects null during validation, but with
        /// AllowEmptyStrings it accepts "", so an empty identifier passes both checks.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("identifier", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Identifier { get; set; }

        /// <summary>
        /// Checked the same way as Identifier. A BillingCycle built in code starts with Name null,
        /// which fails DataAnnotations validation until the property is set.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Name { get; set; }

        [global::Newtonsoft.Json.JsonProperty("defaultFlag", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool DefaultFlag { get; set; }

        /// <summary>
        /// AllowNull requires the key to be present but accepts null. No NullValueHandling is
        /// given, so a null value is written as "billingOptions": null and output from this class
        /// always carries the key. StringEnumConverter reads and writes the enum by member name
        /// rather than by number.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("billingOptions", Required = global::Newtonsoft.Json.Required.AllowNull)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public BillingCycleBillingOptions? BillingOptions { get; set; }
        /// <summary>
        /// An optional string-to-string map: an absent key leaves null and a JSON null throws. When
        /// the key is present, Newtonsoft creates a Dictionary&lt;string,string&gt; to fill it.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        /// <summary>
        /// Optional like the other DisallowNull strings; a BillingCycle can be read without it.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }


        /// <summary>
        /// Only keys that match no JsonProperty name land here. Newtonsoft falls back to
        /// case-insensitive matching, so a key spelled "Name" fills Name and not this dictionary.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Same lazy creation as the other classes; each BillingCycle owns a separate
            // dictionary.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class BillingCycleInfo 
    {
        /// <summary>
        /// Null until AdditionalProperties is first read.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        /// <summary>
        /// No property of BillingCycleInfo uses Required.Always, so reading {} succeeds and gives
        /// Id 0, Name null and DefaultFlag false.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// Unlike BillingCycle.Name, this name is optional and carries no DataAnnotations check.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }

        [global::Newtonsoft.Json.JsonProperty("defaultFlag", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool DefaultFlag { get; set; }

        /// <summary>
        /// The C# name keeps the leading underscore, so it matches the "_info" key exactly; an
        /// explicit null for it throws on read.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }


        /// <summary>
        /// Collects keys of the JSON object that this class does not declare, such as "identifier",
        /// which BillingCycle does declare.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Built on first access and kept for the life of the instance unless the setter
            // replaces it.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class BillingSetup 
    {
        /// <summary>
        /// Backing store for AdditionalProperties, created lazily by its getter.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// One of six BillingSetup properties marked Required.Always: three strings and three
        /// nested objects. JSON that omits any one of them, or sends it as null, cannot be read
        /// into this class.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("remitName", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string RemitName { get; set; }

        [global::Newtonsoft.Json.JsonProperty("addressOne", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AddressOne { get; set; }

        [global::Newtonsoft.Json.JsonProperty("addressTwo", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AddressTwo { get; set; }

        [global::Newtonsoft.Json.JsonProperty("city", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string City { get; set; }

        /// <summary>
        /// A nested object read by the same serializer. An absent key leaves null, and an explicit
        /// null throws.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("state", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public StateReference State { get; set; }

        [global::Newtonsoft.Json.JsonProperty("zip", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Zip { get; set; }

        /// <summary>
        /// Shares its type with LocalizedCountry below, but the two are read from separate keys and
        /// are independent.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("country", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public CountryReference Country { get; set; }

        [global::Newtonsoft.Json.JsonProperty("phone", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Phone { get; set; }

        /// <summary>
        /// Required on read like RemitName; an empty string satisfies both the Newtonsoft and the
        /// DataAnnotations checks.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("invoiceTitle", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string InvoiceTitle { get; set; }

        /// <summary>
        /// The third required string. A BillingSetup built in code starts with this, RemitName and
        /// InvoiceTitle all null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("payableName", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string PayableName { get; set; }

        /// <summary>
        /// The JSON name is all lower case. Newtonsoft's case-insensitive fallback would also match
        /// a key spelled "topComment".
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("topcomment", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Topcomment { get; set; }

        [global::Newtonsoft.Json.JsonProperty("invoiceFooter", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceFooter { get; set; }

        [global::Newtonsoft.Json.JsonProperty("quoteFooter", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string QuoteFooter { get; set; }

        /// <summary>
        /// This and the next seven invoice template slots are optional and independent of one
        /// another; only OverallInvoiceDefault below is required.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("standardInvoiceActual", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public InvoiceTemplateReference StandardInvoiceActual { get; set; }

        [global::Newtonsoft.Json.JsonProperty("standardInvoiceFixed", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public InvoiceTemplateReference StandardInvoiceFixed { get; set; }

        [global::Newtonsoft.Json.JsonProperty("progressInvoice", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public InvoiceTemplateReference ProgressInvoice { get; set; }

        [global::Newtonsoft.Json.JsonProperty("agreementInvoice", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public InvoiceTemplateReference AgreementInvoice { get; set; }

        [global::Newtonsoft.Json.JsonProperty("creditMemoInvoice", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public InvoiceTemplateReference CreditMemoInvoice { get; set; }

        [global::Newtonsoft.Json.JsonProperty("downPaymentInvoice", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public InvoiceTemplateReference DownPaymentInvoice { get; set; }

        [global::Newtonsoft.Json.JsonProperty("miscInvoice", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public InvoiceTemplateReference MiscInvoice { get; set; }

        [global::Newtonsoft.Json.JsonProperty("salesOrderInvoice", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public InvoiceTemplateReference SalesOrderInvoice { get; set; }

        /// <summary>
        /// The initializer gives every new BillingSetup a non-null instance here, so an object
        /// built in code has a value before anything is assigned. Reading JSON still throws when
        /// the key is absent or null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("overallInvoiceDefault", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public InvoiceTemplateReference OverallInvoiceDefault { get; set; } = new InvoiceTemplateReference();

        /// <summary>
        /// This and the following bool? flags use Required.Default: an absent key and a JSON null
        /// both leave null, and null is left out when writing. Unlike the plain bool properties, a
        /// caller can tell an unset flag from false.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("excludeDoNotBillTimeFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExcludeDoNotBillTimeFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("excludeDoNotBillExpenseFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExcludeDoNotBillExpenseFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("excludeDoNotBillProductFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExcludeDoNotBillProductFlag { get; set; }

        /// <summary>
        /// A nullable enum read and written by member name. An absent key or null leaves null, and
        /// a null value is omitted from output.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("prefixSuffixFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public BillingSetupPrefixSuffixFlag? PrefixSuffixFlag { get; set; }

        /// <summary>
        /// An optional string next to PrefixSuffixFlag; nothing here ties the two together or
        /// checks one against the other.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("prefixSuffixText", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PrefixSuffixText { get; set; }

        [global::Newtonsoft.Json.JsonProperty("chargeAdjToFirmFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ChargeAdjToFirmFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("noWatermarkFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NoWatermarkFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("displayTaxFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DisplayTaxFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("allowRestrictedDeptOnRoutingFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowRestrictedDeptOnRoutingFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("billTicketSeparatelyFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillTicketSeparatelyFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("billTicketCompleteFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillTicketCompleteFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("billTicketUnapprovedFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillTicketUnapprovedFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("billProjectCompleteFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillProjectCompleteFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("billProjectUnapprovedFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillProjectUnapprovedFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("progressTimeFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProgressTimeFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("restrictProjectDownpaymentFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RestrictProjectDownpaymentFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("billSalesOrderCompleteFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillSalesOrderCompleteFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("billProductAfterShipFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillProductAfterShipFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("restrictDownpaymentFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RestrictDownpaymentFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("copyNonServiceProductsFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CopyNonServiceProductsFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("copyServiceProductsFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CopyServiceProductsFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("copyAgreementProductsFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CopyAgreementProductsFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("printLogoFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PrintLogoFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("readReceiptFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ReadReceiptFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("deliveryReceiptFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DeliveryReceiptFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("attachXmlInvoiceFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AttachXmlInvoiceFlag { get; set; }

        [global::Newtonsoft.Json.JsonProperty("disableRoutingEmailFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DisableRoutingEmailFlag { get; set; }

        /// <summary>
        /// Required like OverallInvoiceDefault and likewise given a non-null instance at
        /// construction.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("location", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public SystemLocationReference Location { get; set; } = new SystemLocationReference();

        /// <summary>
        /// Optional and separate from Country; both may be absent.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("localizedCountry", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public CountryReference LocalizedCountry { get; set; }

        [global::Newtonsoft.Json.JsonProperty("businessNumber", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BusinessNumber { get; set; }

        /// <summary>
        /// An optional nested object; in BillingSetupInfo the same key is optional too.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("currency", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public CurrencyReference Currency { get; set; }

        [global::Newtonsoft.Json.JsonProperty("customLabel", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomLabel { get; set; }

        [global::Newtonsoft.Json.JsonProperty("customText", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomText { get; set; }

        [global::Newtonsoft.Json.JsonProperty("companyCode", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CompanyCode { get; set; }

        /// <summary>
        /// The third required nested object. With the three initializers, a new BillingSetup
        /// already holds non-null Location, OverallInvoiceDefault and EmailTemplate, while its
        /// three required strings start null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("emailTemplate", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public EmailTemplateReference EmailTemplate { get; set; } = new EmailTemplateReference();

        /// <summary>
        /// A nullable flag like the ones above: omitted from output when null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("excludeAvalaraFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExcludeAvalaraFlag { get; set; }
        /// <summary>
        /// A string map that is optional on read; a JSON null throws.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }

        /// <summary>
        /// Optional; absent leaves null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("connectWiseId", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConnectWiseId { get; set; }


        /// <summary>
        /// Holds every key of the billing setup JSON that none of the declared properties claims,
        /// and writes them back on output.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Lazily created so the getter never yields null.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class BillingSetupInfo 
    {
        /// <summary>
        /// Backing store for AdditionalProperties, null until first use.
        /// </summary>
        private global::System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        /// <summary>
        /// BillingSetupInfo declares only five properties. Every other key of a full billing setup
        /// object, such as "invoiceTitle", goes into AdditionalProperties when read into this
        /// class.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// Optional here, unlike BillingSetup.RemitName, so reading {} gives RemitName null without
        /// an error.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("remitName", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RemitName { get; set; }

        /// <summary>
        /// Here Location is optional and has no initializer. A BillingSetupInfo read from JSON
        /// without "location" has Location null, whereas a BillingSetup cannot be read from such
        /// JSON at all.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("location", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference Location { get; set; }

        /// <summary>
        /// Optional nested object; an explicit null throws on read.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("currency", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public CurrencyReference Currency { get; set; }
        /// <summary>
        /// Same optional string map as on the other classes.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }


        /// <summary>
        /// Keeps the undeclared keys of the JSON object for the next write.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // Created on first access; a null assigned through the setter is replaced by a new
            // empty dictionary on the next get.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }
}
