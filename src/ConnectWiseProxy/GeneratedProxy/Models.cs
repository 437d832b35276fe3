namespace ConnectWiseProxy.GeneratedProxy
{
	#pragma warning disable 1591

	/// <summary>
	/// Prepare Accounting Extract Request
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
	public class ExportAccountingBatchRequest
	{
	    /// <summary>
	    /// Unique ConnectWise Desktop batch id.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("batchIdentifier", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string BatchIdentifier { get; set; } = default!;

	    /// <summary>
	    /// General Ledger Interface identifier within ConnectWise: Manage
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("glInterfaceIdentifier", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string GlInterfaceIdentifier { get; set; } = default!;

	    /// <summary>
	    /// Ending date to gather records for the Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("thruDate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.DateTimeOffset ThruDate { get; set; }

	    /// <summary>
	    /// ConnectWise: Manage Location Id to process Invoices in Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("locationId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int? LocationId { get; set; }

	    /// <summary>
	    /// Whether to summarize invoice records when exporting to a Desktop.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("summarizeInvoices", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
	    public ExportAccountingBatchRequestSummarizeInvoices SummarizeInvoices { get; set; } = default!;

	    /// <summary>
	    /// Whether to include invoices in the Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("exportInvoicesFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? ExportInvoicesFlag { get; set; }

	    /// <summary>
	    /// Invoice record ids to include in the Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("includedInvoiceIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<int?> IncludedInvoiceIds { get; set; } = default!;

	    /// <summary>
	    /// Invoice record ids to exclude from the Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("excludedInvoiceIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<int?> ExcludedInvoiceIds { get; set; } = default!;

	    /// <summary>
	    /// Whether to include expenses in the Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("exportExpensesFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? ExportExpensesFlag { get; set; }

	    /// <summary>
	    /// Expense id's to include in the Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("includedExpenseIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<int?> IncludedExpenseIds { get; set; } = default!;

	    /// <summary>
	    /// Expense id's to exclude from the Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("excludedExpenseIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<int?> ExcludedExpenseIds { get; set; } = default!;

	    /// <summary>
	    /// Whether to include payments in the Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("exportPaymentsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? ExportPaymentsFlag { get; set; }

	    /// <summary>
	    /// Payment id's to include in the Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("includedPaymentIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<int> IncludedPaymentIds { get; set; } = default!;

	    /// <summary>
	    /// Whether to include product transactions in the Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("exportProductsFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? ExportProductsFlag { get; set; }

	    /// <summary>
	    /// Product identifiers to include in the Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("includedProductIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<string> IncludedProductIds { get; set; } = default!;

	    /// <summary>
	    /// Product identifiers to exclude from the Accounting Extract process.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("excludedProductIds", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<string> ExcludedProductIds { get; set; } = default!;


	    private System.Collections.Generic.IDictionary<string, object?>? _additionalProperties;

	    [Newtonsoft.Json.JsonExtensionData]
	    public System.Collections.Generic.IDictionary<string, object?> AdditionalProperties
	    {
	        get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object?>()); }
	        set { _additionalProperties = value; }
	    }
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
	public class FileUploadSetting
	{
	    /// <summary>
	    /// record id of the object being stored
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int Id { get; set; }

	    /// <summary>
	    /// flag indicating whether there are any restrictions on file types
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("restrictFileTypesFlag", Required = Newtonsoft.Json.Required.AllowNull)]
	    public bool? RestrictFileTypesFlag { get; set; }

	    /// <summary>
	    /// maximum allowable file size (in bytes) that can be uploaded
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("globalFileSizeLimit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int? GlobalFileSizeLimit { get; set; }

	    
	    [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.IDictionary<string, string> _info { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("connectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ConnectWiseId { get; set; } = default!;


	    private System.Collections.Generic.IDictionary<string, object?>? _additionalProperties;

	    [Newtonsoft.Json.JsonExtensionData]
	    public System.Collections.Generic.IDictionary<string, object?> AdditionalProperties
	    {
	        get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object?>()); }
	        set { _additionalProperties = value; }
	    }
	}

	/// <summary>
	/// Values used to create the JSON object in system/queries.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
	public class FilterValues
	{
	    
	    [Newtonsoft.Json.JsonProperty("conditions", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Conditions { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("orderBy", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string OrderBy { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("childconditions", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Childconditions { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("customfieldconditions", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Customfieldconditions { get; set; } = default!;


	    private System.Collections.Generic.IDictionary<string, object?>? _additionalProperties;

	    [Newtonsoft.Json.JsonExtensionData]
	    public System.Collections.Generic.IDictionary<string, object?> AdditionalProperties
	    {
	        get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object?>()); }
	        set { _additionalProperties = value; }
	    }
	}

	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
	public class Currency
	{
	    
	    [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int Id { get; set; }

	    
	    [Newtonsoft.Json.JsonProperty("currencyIdentifier", Required = Newtonsoft.Json.Required.Always)]
	    [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
	    public string CurrencyIdentifier { get; set; } = default!;

	    /// <summary>
	    /// Name of currency.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Always)]
	    [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
	    public string Name { get; set; } = default!;

	    /// <summary>
	    /// Symbol of currency.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("symbol", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Symbol { get; set; } = default!;

	    /// <summary>
	    /// Flag to indicate whether Id is display.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("displayIdFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? DisplayIdFlag { get; set; }

	    /// <summary>
	    /// Flag to indicate whether Symbol is display.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("displaySymbolFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? DisplaySymbolFlag { get; set; }

	    /// <summary>
	    /// Currency Code value, in format: "ISO 4217: Currency Code". Maps to the BIL_CURR_CODES.ISP_DESCRIPTION table value.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("currencyCode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public CurrencyCodeReference CurrencyCode { get; set; } = default!;

	    /// <summary>
	    /// Thousands separator amount.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("thousandsSeparator", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ThousandsSeparator { get; set; } = default!;

	    /// <summary>
	    /// Decimal separator amount.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("decimalSeparator", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string DecimalSeparator { get; set; } = default!;

	    /// <summary>
	    /// Flag to indicate whether to display Negative Parentheses.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("negativeParenthesesFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? NegativeParenthesesFlag { get; set; }

	    /// <summary>
	    /// Flag to indicate right alignment.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("rightAlign", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool? RightAlign { get; set; }

	    /// <summary>
	    /// Number of decimals in format.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("numberOfDecimals", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int? NumberOfDecimals { get; set; }

	    /// <summary>
	    /// Description of the report format.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("reportFormat", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ReportFormat { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.IDictionary<string, string> _info { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("connectWiseId", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ConnectWiseId { get; set; } = default!;


	    private System.Collections.Generic.IDictionary<string, object?>? _additionalProperties;

	    [Newtonsoft.Json.JsonExtensionData]
	    public System.Collections.Generic.IDictionary<string, object?> AdditionalProperties
	    {
	        get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object?>()); }
	        set { _additionalProperties = value; }
	    }
	}

	/// <summary>
	/// Holds revenue information and total values about products and services in CW:M.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
	public class Forecast
	{
	    
	    [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int Id { get; set; }

	    /// <summary>
	    /// Value used to create a list of forecast products.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("forecastItems", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.ICollection<ForecastItem> ForecastItems { get; set; } = default!;

	    /// <summary>
	    /// Object containing the information about product revenue.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("productRevenue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public ProductRevenueReference ProductRevenue { get; set; } = default!;

	    /// <summary>
	    /// An object containing the information about service revenue.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("serviceRevenue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public ServiceRevenueReference ServiceRevenue { get; set; } = default!;

	    /// <summary>
	    /// An object containing the information about agreement revenue.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("agreementRevenue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public AgreementRevenueReference AgreementRevenue { get; set; } = default!;

	    /// <summary>
	    /// An object containing the information about time revenue.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("timeRevenue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public TimeRevenueReference TimeRevenue { get; set; } = default!;

	    /// <summary>
	    /// An object containing the information about expense revenue.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("expenseRevenue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public ExpenseRevenueReference ExpenseRevenue { get; set; } = default!;

	    /// <summary>
	    /// An object containing the information about the revenue totals.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("forecastRevenueTotals", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public ForecastRevenueReference ForecastRevenueTotals { get; set; } = default!;

	    /// <summary>
	    /// An object containing the information about the revenue totals.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("inclusiveRevenueTotals", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public InclusiveRevenueReference InclusiveRevenueTotals { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("recurringTotal", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double? RecurringTotal { get; set; }

	    /// <summary>
	    /// An object containing the information about the Won revenue.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("wonRevenue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public WonRevenueReference WonRevenue { get; set; } = default!;

	    /// <summary>
	    /// An object containing the information about the lost revenue.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("lostRevenue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public LostRevenueReference LostRevenue { get; set; } = default!;

	    /// <summary>
	    /// An object containing the information about the open revenue.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("openRevenue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public OpenRevenueReference OpenRevenue { get; set; } = default!;

	    /// <summary>
	    /// An object containing the information about the other1 revenue.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("otherRevenue1", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public Other1RevenueReference OtherRevenue1 { get; set; } = default!;

	    /// <summary>
	    /// An object containing the information about the other2 revenue.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("otherRevenue2", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public Other2RevenueReference OtherRevenue2 { get; set; } = default!;

	    /// <summary>
	    /// The sales tax revenue.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("salesTaxRevenue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double? SalesTaxRevenue { get; set; }

	    /// <summary>
	    /// The Forecast total with tax.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("forecastTotalWithTaxes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double? ForecastTotalWithTaxes { get; set; }

	    
	    [Newtonsoft.Json.JsonProperty("expectedProbability", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int ExpectedProbability { get; set; }

	    /// <summary>
	    /// An object containing the information about the tax code revenue.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("taxCode", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public TaxCodeReference TaxCode { get; set; } = default!;

	    /// <summary>
	    /// An object containing the information about the billing terms related to the opportunity.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("billingTerms", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public BillingTermsReference BillingTerms { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("currency", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public CurrencyReference Currency { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.IDictionary<string, string> _info { get; set; } = default!;


	    private System.Collections.Generic.IDictionary<string, object?>? _additionalProperties;

	    [Newtonsoft.Json.JsonExtensionData]
	    public System.Collections.Generic.IDictionary<string, object?> AdditionalProperties
	    {
	        get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object?>()); }
	        set { _additionalProperties = value; }
	    }
	}

	/// <summary>
	/// Forecast item object.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
	public class ForecastItem
	{
	    
	    [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int Id { get; set; }

	    /// <summary>
	    /// description of the item
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("forecastDescription", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ForecastDescription { get; set; } = default!;

	    /// <summary>
	    /// quantity
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("quantity", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double Quantity { get; set; }

	    
	    [Newtonsoft.Json.JsonProperty("bill", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string Bill { get; set; } = default!;

	    /// <summary>
	    /// This field is for informal purposes. TimeEntry object uses it as the qty!
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("quantityCancelled", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double? QuantityCancelled { get; set; }

	    /// <summary>
	    /// identifier of the status of the item
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("teStatusID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int? TeStatusID { get; set; }

	    /// <summary>
	    /// Points to a record in BIL_Billing_Log table - one record per billing posting per recurring forecast item.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("billingLogRecID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int? BillingLogRecID { get; set; }

	    /// <summary>
	    /// This field is the reference to record the Forecast is converted to at the end of its cycle. Holds the BillingLogRecID value. Associated with OppConversionType.BillingLog. Only on forecast item record one record per posted cycle.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("convertedRecID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int? ConvertedRecID { get; set; }

	    /// <summary>
	    /// This field is used to hold the reference to the AgreementDetail record it is converted to at the end of its cycle.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("convertedAGRDetailRecID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int? ConvertedAGRDetailRecID { get; set; }

	    /// <summary>
	    /// Catalog item associated to the opportunity or quote.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("catalogItem", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public IvItemReference CatalogItem { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("productDescription", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ProductDescription { get; set; } = default!;

	    /// <summary>
	    /// Maps to a value in the ZMA_PROD_CODES table.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("productClass", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string ProductClass { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("revenue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double Revenue { get; set; }

	    /// <summary>
	    /// Preferred cost of one unit.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("cost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double? Cost { get; set; }

	    /// <summary>
	    /// Margin per unit - if calculated by yourself then revenue-cost. Read only field.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("margin", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double Margin { get; set; }

	    /// <summary>
	    /// The margin percentage.  This can be a calculated value.  Percentage = margin/revenue. Read only field.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("percentage", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int Percentage { get; set; }

	    /// <summary>
	    /// Flag indicating if the product is included.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("includeFlag", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool IncludeFlag { get; set; }

	    
	    [Newtonsoft.Json.JsonProperty("quoteWerksDocNo", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string QuoteWerksDocNo { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("quoteWerksDocName", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string QuoteWerksDocName { get; set; } = default!;

	    /// <summary>
	    /// Field to indicate actual quantity included in the quotation.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("quoteWerksQuantity", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int QuoteWerksQuantity { get; set; }

	    /// <summary>
	    /// Forecast Type.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("forecastType", Required = Newtonsoft.Json.Required.AllowNull)]
	    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
	    public ForecastItemForecastType? ForecastType { get; set; }

	    /// <summary>
	    /// Flag indicating if the forecast item is linked to an existing product.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("linkFlag", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool LinkFlag { get; set; }

	    /// <summary>
	    /// Amount that the client pays each recurring cycle.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("recurringRevenue", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double RecurringRevenue { get; set; }

	    /// <summary>
	    /// Amount an item costs each recurring cycle.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("recurringCost", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double? RecurringCost { get; set; }

	    /// <summary>
	    /// If agreement is flagged as both billing and period termination, these fields are the start and ending dates of the period termination. This is the date the agreement started.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("recurringDateStart", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.DateTimeOffset RecurringDateStart { get; set; }

	    /// <summary>
	    /// If agreement is flagged as both billing and period termination, these fields are the start and ending dates of the period termination. This is the date the agreement ends, regardless of cancellation.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("recurringDateEnd", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.DateTimeOffset RecurringDateEnd { get; set; }

	    /// <summary>
	    /// Billing Cycle.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("billCycle", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public BillingCycleReference BillCycle { get; set; } = default!;

	    
	    [Newtonsoft.Json.JsonProperty("cycleBasis", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public string CycleBasis { get; set; } = default!;

	    /// <summary>
	    /// Amount of cycles to run for this service.  0 = forever, negative value = field not used.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("cycles", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int Cycles { get; set; }

	    /// <summary>
	    /// Indicates flag to use the recurring values on forecast.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("recurringFlag", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool RecurringFlag { get; set; }

	    /// <summary>
	    /// With manual inventory tracking keeps section orders. With integrated Inventory application is used as a Bundle flag.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("sequenceNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public double SequenceNumber { get; set; }

	    /// <summary>
	    /// Product bundling.  The sub detail identifier of the forecast item record.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("subNumber", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public int SubNumber { get; set; }

	    /// <summary>
	    /// Set to true to enable taxes on product.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("taxableFlag", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public bool TaxableFlag { get; set; }

	    
	    [Newtonsoft.Json.JsonProperty("_info", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
	    public System.Collections.Generic.IDictionary<string, string> _info { get; set; } = default!;


	    private System.Collections.Generic.IDictionary<string, object?>? _additionalProperties;

	    [Newtonsoft.Json.JsonExtensionData]
	    public System.Collections.Generic.IDictionary<string, object?> AdditionalProperties
	    {
	        get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object?>()); }
	        set { _additionalProperties = value; }
	    }

	    /// <summary>
	    /// Opportunity associated to the forecast.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("opportunity", Required = Newtonsoft.Json.Required.Always)]
	    [System.ComponentModel.DataAnnotations.Required]
	    public OpportunityReference Opportunity { get; set; } = new OpportunityReference();

	    /// <summary>
	    /// Object of the current status of the related opportunity.
	    /// </summary>
	    [Newtonsoft.Json.JsonProperty("status", Required = Newtonsoft.Json.Required.Always)]
	    [System.ComponentModel.DataAnnotations.Required]
	    public OpportunityStatusReference Status { get; set; } = new OpportunityStatusReference();

	}

	#pragma warning restore 1591
}
