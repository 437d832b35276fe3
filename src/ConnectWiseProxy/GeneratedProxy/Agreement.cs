/*
 * Maps one agreement record to and from JSON through Newtonsoft.Json, each property bound to the
 * member name in its attribute. On read, name, type, company and contact must be present and
 * non-null, DisallowNull rejects explicit nulls for the other members that carry it, and unnamed
 * members are kept in AdditionalProperties. On write, null properties are skipped, except those
 * marked Required.Always, which throw instead. Enum-typed properties travel as member names
 * through StringEnumConverter. Type, company and contact start as new empty objects, so a fresh
 * instance can be written without those Always checks failing.
 */
#pragma warning disable // Disable all warnings

namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public class Agreement
    {
        /// <summary>
        /// As a plain int, Id is never null, so NullValueHandling cannot omit it: under default
        /// settings a new agreement writes "id":0.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }
        
        /// <summary>
        /// Required.Always with no NullValueHandling makes a read fail when "name" is missing or
        /// null, and makes a write throw rather than omit a null Name. The DataAnnotations Required
        /// with AllowEmptyStrings lets Validator accept "" but reject null, so an empty name passes
        /// both checks.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("name", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Name { get; set; }
        
        /// <summary>
        /// Reference-typed members marked DisallowNull, like this one, may be absent from the JSON,
        /// but an explicit null fails the read; a null value here is simply dropped on write.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("site", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public SiteReference Site { get; set; }
        
        /// <summary>
        /// SubContractCompany follows the same absent-or-non-null rule as Site; nothing in this
        /// class ties it to SubContractContact, so either can be set alone.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("subContractCompany", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public CompanyReference SubContractCompany { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("subContractContact", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ContactReference SubContractContact { get; set; }
        
        /// <summary>
        /// ParentAgreement is a separate reference object; this class does not check for an
        /// agreement referring to itself.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("parentAgreement", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public AgreementReference ParentAgreement { get; set; }
        
        /// <summary>
        /// String members with DisallowNull tell null and empty apart: null is omitted on write,
        /// while "" is written as an empty string.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("customerPO", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CustomerPO { get; set; }
        
        /// <summary>
        /// Location and Department are independent references; setting RestrictLocationFlag or
        /// RestrictDepartmentFlag does not require them here.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("location", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference Location { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("department", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemDepartmentReference Department { get; set; }
        
        /// <summary>
        /// Nullable flags have three states: null is omitted on write, while false is written as
        /// false, because only null values are skipped.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("restrictLocationFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RestrictLocationFlag { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("restrictDepartmentFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RestrictDepartmentFlag { get; set; }
        
        /// <summary>
        /// StartDate is a non-nullable DateTimeOffset, so an unset value goes out as
        /// 0001-01-01T00:00:00+00:00 under default settings, and a JSON null for it fails the read.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("startDate", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset StartDate { get; set; }
        
        /// <summary>
        /// EndDate is written whether or not NoEndingDateFlag is true; the class keeps no link
        /// between the two, so an unset end date is sent as the DateTimeOffset default.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("endDate", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset EndDate { get; set; }
        
        /// <summary>
        /// Like the other nullable flags, a null NoEndingDateFlag is left out of the JSON, leaving
        /// the choice to the receiving service.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("noEndingDateFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NoEndingDateFlag { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("opportunity", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public OpportunityReference Opportunity { get; set; }
        
        /// <summary>
        /// CancelledFlag, DateCancelled and ReasonCancelled are set independently; nothing here
        /// requires a date or reason when the flag is true.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("cancelledFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CancelledFlag { get; set; }
        
        /// <summary>
        /// DateCancelled cannot be null, so an agreement that was never cancelled still carries a
        /// default date here unless one is assigned.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("dateCancelled", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset DateCancelled { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("reasonCancelled", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReasonCancelled { get; set; }
        
        /// <summary>
        /// Sla follows the same DisallowNull rule as the other reference members: absent is fine,
        /// explicit null is not.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("sla", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public SLAReference Sla { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("workOrder", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string WorkOrder { get; set; }
        
        /// <summary>
        /// InternalNotes, like WorkOrder, is plain text with no length or content checks in this
        /// class.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("internalNotes", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InternalNotes { get; set; }
        
        /// <summary>
        /// StringEnumConverter writes the enum member name as a JSON string and reads it back by
        /// name; a string that matches no member fails the read, and a null value is omitted.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("applicationUnits", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public AgreementApplicationUnits? ApplicationUnits { get; set; }
        
        /// <summary>
        /// ApplicationLimit is a nullable double with no range check here; it is stored apart from
        /// ApplicationUnits and ApplicationCycle, which are not needed for it to be set.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("applicationLimit", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ApplicationLimit { get; set; }
        
        /// <summary>
        /// ApplicationCycle uses the same name-based enum conversion as ApplicationUnits.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("applicationCycle", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public AgreementApplicationCycle? ApplicationCycle { get; set; }
        
        /// <summary>
        /// ApplicationUnlimitedFlag and ApplicationLimit can both hold values at once; this class
        /// leaves any conflict between them to the receiver.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("applicationUnlimitedFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ApplicationUnlimitedFlag { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("oneTimeFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OneTimeFlag { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("coverAgreementTime", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CoverAgreementTime { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("coverAgreementProduct", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CoverAgreementProduct { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("coverAgreementExpense", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CoverAgreementExpense { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("coverSalesTax", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CoverSalesTax { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("carryOverUnused", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CarryOverUnused { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("allowOverruns", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowOverruns { get; set; }
        
        /// <summary>
        /// ExpiredDays and Limit are nullable ints with no bounds checks, so negative numbers pass
        /// through unchanged.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("expiredDays", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ExpiredDays { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("limit", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Limit { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("expireWhenZero", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExpireWhenZero { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("chargeToFirm", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ChargeToFirm { get; set; }
        
        /// <summary>
        /// EmployeeCompRate and EmployeeCompNotExceed are converted as enum names, so JSON values
        /// must match member names of their enum types.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("employeeCompRate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public AgreementEmployeeCompRate? EmployeeCompRate { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("employeeCompNotExceed", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public AgreementEmployeeCompNotExceed? EmployeeCompNotExceed { get; set; }
        
        /// <summary>
        /// CompHourlyRate and CompLimitAmount are binary doubles; amounts such as 0.1 are not
        /// exact, so 0.1 + 0.2 gives 0.30000000000000004 in sums built from them.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("compHourlyRate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? CompHourlyRate { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("compLimitAmount", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? CompLimitAmount { get; set; }
        
        /// <summary>
        /// BillingCycle and BillingTerms are separate reference objects, each absent or non-null on
        /// read.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("billingCycle", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public BillingCycleReference BillingCycle { get; set; }
        
        /// <summary>
        /// BillOneTimeFlag is held apart from OneTimeFlag; the two are serialized independently.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("billOneTimeFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillOneTimeFlag { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("billingTerms", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public BillingTermsReference BillingTerms { get; set; }
        
        /// <summary>
        /// InvoicingCycle is read and written by name like the other enum members; null leaves it
        /// out.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("invoicingCycle", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public AgreementInvoicingCycle? InvoicingCycle { get; set; }
        
        /// <summary>
        /// The bill-to company, contact and site are three separate references; the class does not
        /// check that the contact or site belongs to the company.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("billToCompany", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public CompanyReference BillToCompany { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("billToContact", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ContactReference BillToContact { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("billToSite", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public SiteReference BillToSite { get; set; }
        
        /// <summary>
        /// BillAmount is a double, so money values carry binary rounding; for example 19.99 * 3
        /// evaluates to 59.97000000000000 only approximately, and totals should be rounded before
        /// comparison.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("billAmount", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? BillAmount { get; set; }
        
        /// <summary>
        /// Taxable is independent of TaxCode; either can be set without the other.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("taxable", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Taxable { get; set; }
        
        /// <summary>
        /// ProrateFirstBill is numeric while ProrateFlag is a flag; both are sent as set, with no
        /// rule linking them here.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("prorateFirstBill", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ProrateFirstBill { get; set; }
        
        /// <summary>
        /// BillStartDate is non-nullable, so an unset value is written as the DateTimeOffset
        /// default and a JSON null fails the read.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("billStartDate", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset BillStartDate { get; set; }
        
        /// <summary>
        /// TaxCode is a reference object dropped on write when null.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("taxCode", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public TaxCodeReference TaxCode { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("restrictDownPayment", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RestrictDownPayment { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("prorateFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ProrateFlag { get; set; }
        
        /// <summary>
        /// InvoiceProratedAdditionsFlag is a nullable flag: false is written, null is omitted.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("invoiceProratedAdditionsFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? InvoiceProratedAdditionsFlag { get; set; }
        
        /// <summary>
        /// InvoiceDescription separates null, which is omitted, from "", which is written.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("invoiceDescription", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceDescription { get; set; }
        
        /// <summary>
        /// TopComment and BottomComment are nullable flags serialized like the others, not text.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("topComment", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? TopComment { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("bottomComment", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BottomComment { get; set; }
        
        /// <summary>
        /// WorkRole, WorkType and ProjectType are references that may be absent but not null in the
        /// JSON.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("workRole", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkRoleReference WorkRole { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("workType", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkTypeReference WorkType { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("projectType", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ProjectTypeReference ProjectType { get; set; }
        
        /// <summary>
        /// InvoiceTemplate follows the same rule: a null value is dropped on write, an explicit
        /// null fails the read.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("invoiceTemplate", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public InvoiceTemplateReference InvoiceTemplate { get; set; }
        
        /// <summary>
        /// BillTime, BillExpenses and BillProducts are three separate enum settings, each converted
        /// by member name and each omitted when null.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("billTime", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public AgreementBillTime? BillTime { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("billExpenses", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public AgreementBillExpenses? BillExpenses { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("billProducts", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public AgreementBillProducts? BillProducts { get; set; }
        
        /// <summary>
        /// The billable invoice flags are independent of BillTime, BillExpenses and BillProducts;
        /// the class does not keep them consistent.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("billableTimeInvoice", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillableTimeInvoice { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("billableExpenseInvoice", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillableExpenseInvoice { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("billableProductInvoice", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillableProductInvoice { get; set; }
        
        /// <summary>
        /// Currency is a reference object; amounts such as BillAmount carry no currency of their
        /// own here.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("currency", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public CurrencyReference Currency { get; set; }
        
        /// <summary>
        /// PeriodType is read and written as the enum member name.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("periodType", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public AgreementPeriodType? PeriodType { get; set; }
        
        /// <summary>
        /// AutoInvoiceFlag and BillZeroAmountFlag are plain nullable flags with no dependency on
        /// NextInvoiceDate.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("autoInvoiceFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AutoInvoiceFlag { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("billZeroAmountFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? BillZeroAmountFlag { get; set; }
        
        /// <summary>
        /// NextInvoiceDate is held as a string, unlike the DateTimeOffset dates, so this class
        /// neither parses nor validates it; callers must parse it themselves before doing date
        /// arithmetic.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("nextInvoiceDate", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string NextInvoiceDate { get; set; }
        
        /// <summary>
        /// CompanyLocation is a second location reference, held separately from Location.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("companyLocation", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public SystemLocationReference CompanyLocation { get; set; }
        
        /// <summary>
        /// The ship-to company, contact and site mirror the bill-to trio and are not checked
        /// against it.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("shipToCompany", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public CompanyReference ShipToCompany { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("shipToContact", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public ContactReference ShipToContact { get; set; }
        
        [global::Newtonsoft.Json.JsonPropertyAttribute("shipToSite", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public SiteReference ShipToSite { get; set; }
        
        /// <summary>
        /// Inside the class, the type position of this declaration resolves to the AgreementStatus
        /// enum type even though the property has the same name, so both can be used here.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("agreementStatus", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public AgreementStatus? AgreementStatus { get; set; }
        
        /// <summary>
        /// _info maps string keys to string values; a null dictionary is omitted on write, while an
        /// explicit JSON null fails the read.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("_info", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.IDictionary<string, string> _info { get; set; }
        
        /// <summary>
        /// CustomFields is omitted when null but written as [] when it is an empty collection, so
        /// clearing fields and leaving them unset produce different JSON.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("customFields", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.ICollection<CustomFieldValue> CustomFields { get; set; }

        private global::System.Collections.Generic.IDictionary<string, object> _additionalProperties;
        /// <summary>
        /// JsonExtensionData collects every JSON member that matches no named property on read and
        /// writes those entries back on write, so round-tripping keeps fields this class does not
        /// declare.
        /// </summary>
        [global::Newtonsoft.Json.JsonExtensionData]
        public global::System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            // The getter creates the dictionary lazily, so reads never return null and no
            // dictionary is allocated until something uses it.
            get { return _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object>()); }
            // Assigning null is allowed; the next get replaces it with a new empty dictionary,
            // discarding nothing that was stored before the null.
            set { _additionalProperties = value; }
        }
        
        /// <summary>
        /// The type of the new Agreement.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("type", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public AgreementTypeReference Type { get; set; } = new global::ConnectWiseProxy.GeneratedProxy.AgreementTypeReference();
        
        /// <summary>
        /// The Company which the new Agreement is for.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("company", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public CompanyReference Company { get; set; } = new global::ConnectWiseProxy.GeneratedProxy.CompanyReference();
        
        /// <summary>
        /// The Contact which the new Agreement is for.
        /// </summary>
        [global::Newtonsoft.Json.JsonPropertyAttribute("contact", Required = global::Newtonsoft.Json.Required.Always)]
        [global::System.ComponentModel.DataAnnotations.Required]
        public ContactReference Contact { get; set; } = new global::ConnectWiseProxy.GeneratedProxy.ContactReference();
    }
}

#pragma warning restore  // Enable all warnings
