namespace ConnectWiseProxy.GeneratedProxy
{
    /// <summary>
    /// This class represents the entity "GLExportPurchaseTransaction".
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class GLExportPurchaseTransaction
    {
        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Id { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("documentDate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? DocumentDate { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("documentNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? DocumentNumber { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("description", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Description { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("memo", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Memo { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("apAccountNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? ApAccountNumber { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("purchaseDate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? PurchaseDate { get; set; }
        
        /// <summary>
        /// A reference to the CompanyEntity Entity. The ID property is always
        /// required.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("company", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CompanyReference? Company { get; set; }
        
        /// <summary>
        /// A reference to the CompanyType Entity. The ID property is always
        /// required.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("companyType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CompanyTypeReference? CompanyType { get; set; }
        
        /// <summary>
        /// A reference to the contact Entity. The ID property is always required.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("contact", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ContactReference? Contact { get; set; }
        
        /// <summary>
        /// A reference to the Site Entity. The ID property is always required. See
        /// https://developer.connectwise.com/Products/Manage/REST/Developer_Guide#Partial_
        /// Properties for more information on the ID property.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("site", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SiteReference? Site { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("purchaseClass", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? PurchaseClass { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("freightAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? FreightAmount { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("freightPackingSlip", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? FreightPackingSlip { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("packingSlip", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? PackingSlip { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("dropshipFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DropshipFlag { get; set; }
        
        /// <summary>
        /// A reference to the a currency.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("currency", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CurrencyReference? Currency { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("total", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Total { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("billingTerms", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public BillingTermsReference? BillingTerms { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("billingTermsXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? BillingTermsXref { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("dueDays", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? DueDays { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("vendorNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? VendorNumber { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("vendorAccountNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? VendorAccountNumber { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("vendorInvoiceDate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? VendorInvoiceDate { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("vendorInvoiceNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? VendorInvoiceNumber { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("taxAgencyXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? TaxAgencyXref { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("stateTaxXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? StateTaxXref { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("countyTaxXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? CountyTaxXref { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("cityTaxXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? CityTaxXref { get; set; }
        
        /// <summary>
        /// A reference to the CompanyEntity Entity. The ID property is always
        /// required.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("shipToCompany", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CompanyReference? ShipToCompany { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("shipToCompanyAccountNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? ShipToCompanyAccountNumber { get; set; }
        
        /// <summary>
        /// A reference to the CompanyType Entity. The ID property is always
        /// required.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("shipToCompanyType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CompanyTypeReference? ShipToCompanyType { get; set; }
        
        /// <summary>
        /// A reference to the contact Entity. The ID property is always required.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("shipToContact", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ContactReference? ShipToContact { get; set; }
        
        /// <summary>
        /// A reference to the Site Entity. The ID property is always required. See
        /// https://developer.connectwise.com/Products/Manage/REST/Developer_Guide#Partial_
        /// Properties for more information on the ID property.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("shipToSite", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SiteReference? ShipToSite { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("shipToTaxGroup", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? ShipToTaxGroup { get; set; }
        
        /// <summary>
        /// A reference to the invoice schedule Entity. The ID property is always
        /// required.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("taxCode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public TaxCodeReference? TaxCode { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("taxGroupRate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TaxGroupRate { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("useAvalaraTaxFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? UseAvalaraTaxFlag { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("purchaseHeaderTaxGroup", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? PurchaseHeaderTaxGroup { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("purchaseHeaderTaxableFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PurchaseHeaderTaxableFlag { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("purchaseHeaderFreightTaxableFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PurchaseHeaderFreightTaxableFlag { get; set; }
        
        /// <summary>
        /// At least one tax level record must be provided when posting a GL Export
        /// Transaction
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("taxLevels", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<GLExportPurchaseTransactionTaxLevel>? TaxLevels { get; set; }
        
        /// <summary>
        /// At least one detail record must be provided when posting a GL Export
        /// Transaction
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("purchaseDetail", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<GLExportPurchaseTransactionDetail>? PurchaseDetail { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("purchaseDetailTax", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<GLExportPurchaseTransactionDetailTax>? PurchaseDetailTax { get; set; }
        
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
    }
    
    /// <summary>
    /// This class represents the entity "GLExportPurchaseTransactionDetail".
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class GLExportPurchaseTransactionDetail
    {
        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Id { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("documentDate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? DocumentDate { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("glClass", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? GlClass { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("glTypeId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? GlTypeId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("glItemId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? GlItemId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("salesCode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? SalesCode { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("description", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Description { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("cost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Cost { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("memo", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Memo { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("taxNote", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? TaxNote { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("vendorNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? VendorNumber { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("accountNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? AccountNumber { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("costAccountNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? CostAccountNumber { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("inventoryAccountNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? InventoryAccountNumber { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("vendorAccountNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? VendorAccountNumber { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("item", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IvItemReference? Item { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("itemDescription", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? ItemDescription { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("salesDescription", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? SalesDescription { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("taxable", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Taxable { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("itemPrice", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ItemPrice { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("itemCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ItemCost { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("unitOfMeasure", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public UnitOfMeasureReference? UnitOfMeasure { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("quantity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Quantity { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("total", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Total { get; set; }
        
        /// <summary>
        /// A reference to the a currency.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("currency", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CurrencyReference? Currency { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("serializedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SerializedFlag { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("serialNumbers", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? SerialNumbers { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("dropShippedFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DropShippedFlag { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("lineNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int LineNumber { get; set; } = default!;
        
        /// <summary>
        /// A reference to a warehouse bin.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("warehouseBin", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WarehouseBinReference? WarehouseBin { get; set; }
        
        /// <summary>
        /// A reference to the warehouse site.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("warehouseSite", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SiteReference? WarehouseSite { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("subCategory", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ProductSubCategoryReference? SubCategory { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("shipmentMethod", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ShipmentMethodReference? ShipmentMethod { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("itemTypeXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? ItemTypeXref { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("inventoryXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? InventoryXref { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("cogsXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? CogsXref { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("uomScheduleXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? UomScheduleXref { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("priceLevelXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? PriceLevelXref { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("locationXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? LocationXref { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("taxCode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public TaxCodeReference? TaxCode { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("purchaseHeaderTaxGroup", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? PurchaseHeaderTaxGroup { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("taxCodeXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? TaxCodeXref { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("taxRate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double TaxRate { get; set; } = default!;
        
        [Newtonsoft.Json.JsonPropertyAttribute("taxAgencyXref", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? TaxAgencyXref { get; set; }
        
        private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
    }
}
