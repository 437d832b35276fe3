namespace ConnectWiseProxy.GeneratedProxy
{
    /// <summary>
    /// Purchase Order object. This object reproduces the data found in Finance &gt; Purchase Order screens.
    /// For more non-API specific documentation, please refer to the product manuals.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class PurchaseOrder
    {
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("businessUnitId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BusinessUnitId { get; set; }

        [Newtonsoft.Json.JsonProperty("businessUnit", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public BillingUnitReference BusinessUnit { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("cancelReason", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CancelReason { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("closedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ClosedFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("closedBy", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ClosedBy { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerCity", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomerCity { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerCompany", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CompanyReference CustomerCompany { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerContact", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ContactReference CustomerContact { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerCountry", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CountryReference CustomerCountry { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerExtension", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomerExtension { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomerName { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerPhone", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomerPhone { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerSite", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SiteReference CustomerSite { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerSiteName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomerSiteName { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerState", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomerState { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerStreetLine1", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomerStreetLine1 { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerStreetLine2", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomerStreetLine2 { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customerZip", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomerZip { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("dateClosed", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset DateClosed { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("dropShipCustomerFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DropShipCustomerFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("enteredBy", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EnteredBy { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("freightCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? FreightCost { get; set; }

        [Newtonsoft.Json.JsonProperty("freightPackingSlip", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FreightPackingSlip { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("freightTaxTotal", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? FreightTaxTotal { get; set; }

        [Newtonsoft.Json.JsonProperty("internalNotes", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InternalNotes { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("locationId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? LocationId { get; set; }

        [Newtonsoft.Json.JsonProperty("location", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference Location { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("poDate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset PoDate { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("poNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PoNumber { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("salesTax", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? SalesTax { get; set; }

        [Newtonsoft.Json.JsonProperty("shipmentDate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset ShipmentDate { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("shipmentMethod", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ShipmentMethodReference ShipmentMethod { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("shippingInstructions", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShippingInstructions { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("subTotal", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? SubTotal { get; set; }

        [Newtonsoft.Json.JsonProperty("taxCode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public TaxCodeReference TaxCode { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("taxFreightFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TaxFreightFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("taxPoFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TaxPoFlag { get; set; }

        [Newtonsoft.Json.JsonProperty("total", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Total { get; set; }

        [Newtonsoft.Json.JsonProperty("trackingNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TrackingNumber { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("updateShipmentInfo", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? UpdateShipmentInfo { get; set; }

        [Newtonsoft.Json.JsonProperty("updateVendorOrderNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? UpdateVendorOrderNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("vendorContact", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ContactReference VendorContact { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("vendorInvoiceDate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset VendorInvoiceDate { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("vendorInvoiceNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorInvoiceNumber { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("vendorOrderNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorOrderNumber { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("vendorSite", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SiteReference VendorSite { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("warehouse", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WarehouseReference Warehouse { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("warehouseContact", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ContactReference WarehouseContact { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("currency", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CurrencyReference Currency { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string> _info { get; set; } = default!;

        [Newtonsoft.Json.JsonProperty("customFields", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<CustomFieldValue> CustomFields { get; set; } = default!;


        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

        /// <summary>
        /// PO status.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("status", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public PurchaseOrderStatusReference Status { get; set; } = new PurchaseOrderStatusReference();

        /// <summary>
        /// Billing terms.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("terms", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public BillingTermsReference Terms { get; set; } = new BillingTermsReference();

        /// <summary>
        /// Vendor company.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("vendorCompany", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public CompanyReference VendorCompany { get; set; } = new CompanyReference();
    }
}
